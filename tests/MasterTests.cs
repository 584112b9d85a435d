/*
 * Exercises the master-data repositories for units, item groups, items, parties and terms against
 * the shared host fixture, one round trip per test. Every repository call goes through host.With
 * with a lambda, and the test checks IsSuccess or Message on the response it gets back, using Rows
 * and Row to read the listed or single record. Tests that need linked records take them from
 * host.Masters with their own suffix, so records made by different tests carry different names.
 * Within a test, an id is first found in the list and then reused for get, update and delete in
 * that order.
 */
using Domain;
using Domain.Shared.Enums;
using InterfaceManager.RepositoryInterface;
using Xunit;
using static Tests.HostFixture;

namespace Tests
{
    /// <summary>Units, item groups, items, parties and terms.</summary>
    [Collection("host")]
    public class MasterTests(HostFixture host)
    {
        [Fact]
        public async Task Units_add_list_get_update_delete()
        {
            // Metre is added before Litre on purpose, so the order check below can tell sorted
            // output from insertion order.
            Assert.True((await host.With((IUnitRepo r) => r.AddUnit(new Unit { unitName = "Metre" }))).IsSuccess);
            Assert.True((await host.With((IUnitRepo r) => r.AddUnit(new Unit { unitName = "Litre" }))).IsSuccess);
            var units = Rows(await host.With((IUnitRepo r) => r.GetAllUnit()));
            var names = units.Select(u => u.unitName).ToList();
            // GetAllUnit must return units by name rather than by insertion: Litre, added second,
            // has to sit before Metre.
            Assert.True(names.IndexOf("Litre") < names.IndexOf("Metre"));
            // Single fails the test if the name appears more than once, so unit names used here
            // must not be reused by any other test sharing the host.
            var id = units.Single(u => u.unitName == "Litre").unitId;

            Assert.Equal("Litre", Row(await host.With((IUnitRepo r) => r.GetUnitById(id))).unitName);
            Assert.True((await host.With((IUnitRepo r) => r.UpdateUnit(new Unit { unitId = id, unitName = "Litres" }))).IsSuccess);
            Assert.Equal("Litres", Row(await host.With((IUnitRepo r) => r.GetUnitById(id))).unitName);
            Assert.True((await host.With((IUnitRepo r) => r.DeleteUnit(id))).IsSuccess);
            // After the delete, a get on the same id must come back as a failed response.
            Assert.False((await host.With((IUnitRepo r) => r.GetUnitById(id))).IsSuccess);
            // A null unit has to yield a failed response; an exception would escape the await and
            // fail the test instead.
            Assert.False((await host.With((IUnitRepo r) => r.AddUnit(null))).IsSuccess);
        }

        [Fact]
        public async Task Item_groups_add_list_get_update_delete()
        {
            Assert.True((await host.With((IItemGroupRepo r) => r.AddItemGroup(new ItemGroup { itemGroupName = "Pipes" }))).IsSuccess);
            // The new group's id is found by name because the add response is only checked for
            // success.
            var id = Rows(await host.With((IItemGroupRepo r) => r.GetAllItemGroup())).Single(g => g.itemGroupName == "Pipes").itemGroupId;

            Assert.Equal("Pipes", Row(await host.With((IItemGroupRepo r) => r.GetItemGroupById(id))).itemGroupName);
            Assert.True((await host.With((IItemGroupRepo r) => r.UpdateItemGroup(new ItemGroup { itemGroupId = id, itemGroupName = "Tubes" }))).IsSuccess);
            Assert.Equal("Tubes", Row(await host.With((IItemGroupRepo r) => r.GetItemGroupById(id))).itemGroupName);
            Assert.True((await host.With((IItemGroupRepo r) => r.DeleteItemGroup(id))).IsSuccess);
            Assert.False((await host.With((IItemGroupRepo r) => r.GetItemGroupById(id))).IsSuccess);
        }

        [Fact]
        public async Task Items_add_list_get_update_delete()
        {
            // Masters supplies the group and unit ids the new item must reference.
            var m = await host.Masters("items");
            Assert.True((await host.With((IItemMasterRepo r) => r.AddItemMaster(new ItemMaster { itemName = "Valve", itemGroupId = m.group, unitId = m.unit }))).IsSuccess);
            var id = Rows(await host.With((IItemMasterRepo r) => r.GetAllItemMaster())).Single(i => i.itemName == "Valve").itemId;

            var item = Row(await host.With((IItemMasterRepo r) => r.GetItemMasterById(id)));
            // Both foreign keys are compared at once as a tuple, so losing either one on save
            // fails the assert.
            Assert.Equal((m.group, m.unit), (item.itemGroupId, item.unitId));
            // Only the description changes on the fetched item, so the update sends every other
            // field back as it was read.
            item.description = "Brass valve";
            Assert.True((await host.With((IItemMasterRepo r) => r.UpdateItemMaster(item))).IsSuccess);
            Assert.Equal("Brass valve", Row(await host.With((IItemMasterRepo r) => r.GetItemMasterById(id))).description);
            Assert.True((await host.With((IItemMasterRepo r) => r.DeleteItemMaster(id))).IsSuccess);
            Assert.False((await host.With((IItemMasterRepo r) => r.GetItemMasterById(id))).IsSuccess);
        }

        [Fact]
        public async Task Parties_add_list_get_update_delete()
        {
            Assert.True((await host.With((IPartyMasterRepo r) => r.AddPartyMaster(Party("Bharat Traders", "27BBBBB0000B1Z5")))).IsSuccess);
            var id = Rows(await host.With((IPartyMasterRepo r) => r.GetAllPartyMaster())).Single(p => p.partyName == "Bharat Traders").partyId;

            var party = Row(await host.With((IPartyMasterRepo r) => r.GetPartyMasterById(id)));
            // The gstin given at add must read back unchanged.
            Assert.Equal("27BBBBB0000B1Z5", party.gstin);
            party.partyAddress = "2 Mill Road";
            Assert.True((await host.With((IPartyMasterRepo r) => r.UpdatePartyMaster(party))).IsSuccess);
            Assert.Equal("2 Mill Road", Row(await host.With((IPartyMasterRepo r) => r.GetPartyMasterById(id))).partyAddress);
            Assert.True((await host.With((IPartyMasterRepo r) => r.DeletePartyMaster(id))).IsSuccess);
            Assert.False((await host.With((IPartyMasterRepo r) => r.GetPartyMasterById(id))).IsSuccess);
            // As with units, a null party must give a failed response rather than throw.
            Assert.False((await host.With((IPartyMasterRepo r) => r.AddPartyMaster(null))).IsSuccess);
        }

        [Fact]
        public async Task Terms_add_list_get_update_delete()
        {
            Assert.True((await host.With((ITermsRepo r) => r.AddTerms(new Terms { type = "payment", content = "30 days" }))).IsSuccess);
            Assert.True((await host.With((ITermsRepo r) => r.AddTerms(new Terms { type = "delivery", content = "Ex works" }))).IsSuccess);
            var terms = Rows(await host.With((ITermsRepo r) => r.GetAllTerms()));
            // GetAllTerms must return rows in ascending termsId order; comparing the list with a
            // sorted copy of itself checks this without knowing the ids.
            Assert.Equal(terms.OrderBy(t => t.termsId).Select(t => t.termsId), terms.Select(t => t.termsId));
            var id = terms.Single(t => t.content == "30 days").termsId;

            Assert.Equal("payment", Row(await host.With((ITermsRepo r) => r.GetTermsById(id))).type);
            // The update resends the same type, so content is the only field expected to change
            // between the two reads.
            Assert.True((await host.With((ITermsRepo r) => r.UpdateTerms(new Terms { termsId = id, type = "payment", content = "45 days" }))).IsSuccess);
            Assert.Equal("45 days", Row(await host.With((ITermsRepo r) => r.GetTermsById(id))).content);
            Assert.True((await host.With((ITermsRepo r) => r.DeleteTerms(id))).IsSuccess);
            Assert.False((await host.With((ITermsRepo r) => r.GetTermsById(id))).IsSuccess);
            Assert.False((await host.With((ITermsRepo r) => r.AddTerms(null))).IsSuccess);
        }

        [Fact]
        public async Task Duplicates_get_their_messages()
        {
            // Masters("dup") has already made a unit, group, item and party under the dup suffix,
            // so each add below repeats a name that exists.
            var m = await host.Masters("dup");
            // Units and item groups share one duplicate message, trailing space included; items
            // use their own wording on the next line.
            Assert.Equal("This record already exist....! ", (await host.With((IUnitRepo r) => r.AddUnit(new Unit { unitName = "Unit dup" }))).Message);
            Assert.Equal("This record already exist....! ", (await host.With((IItemGroupRepo r) => r.AddItemGroup(new ItemGroup { itemGroupName = "Group dup" }))).Message);
            Assert.Equal("Item name already exist....! ", (await host.With((IItemMasterRepo r) => r.AddItemMaster(new ItemMaster { itemName = "Item dup", itemGroupId = m.group, unitId = m.unit }))).Message);

            // Party uniqueness rests on the name and gstin pair: the same name with gstin Gdup
            // clashes, and the failure message carries the database index name rather than a
            // written text.
            var party = await host.With((IPartyMasterRepo r) => r.AddPartyMaster(Party("Party dup", "Gdup")));
            Assert.False(party.IsSuccess);
            Assert.Contains("IX_PartyMaster_partyName_gstin", party.Message);
            // The same name with a different gstin is accepted, which shows the name alone is not
            // unique.
            Assert.True((await host.With((IPartyMasterRepo r) => r.AddPartyMaster(Party("Party dup", "Gother")))).IsSuccess);
        }

        [Fact]
        public async Task Units_and_groups_in_use_stay_and_items_need_known_ones()
        {
            // The item made by Masters("use") references this unit and group, and the expected
            // messages say both are in use, so neither delete may go through.
            var m = await host.Masters("use");
            Assert.Equal("Unit is in use and cannot be deleted.", (await host.With((IUnitRepo r) => r.DeleteUnit(m.unit))).Message);
            Assert.Equal("Item group is in use and cannot be deleted.", (await host.With((IItemGroupRepo r) => r.DeleteItemGroup(m.group))).Message);
            // Each add has exactly one unknown id, 999999, so the message shows which link failed:
            // first an unknown group, then an unknown unit.
            Assert.Equal("Item group id not exist!", (await host.With((IItemMasterRepo r) => r.AddItemMaster(new ItemMaster { itemName = "Stray 1", itemGroupId = 999999, unitId = m.unit }))).Message);
            Assert.Equal("Unit id not exist!", (await host.With((IItemMasterRepo r) => r.AddItemMaster(new ItemMaster { itemName = "Stray 2", itemGroupId = m.group, unitId = 999999 }))).Message);
        }

        [Fact]
        public async Task Unknown_ids_are_not_found()
        {
            // Each repository reports missing rows with its own message constant: units and terms
            // use Not_Found, item groups and items noDataMsg, parties NotFound, and get, update
            // and delete within one repository must agree.
            const int none = 999999;
            await host.NotFound((IUnitRepo r) => r.GetUnitById(none), Message.Not_Found);
            await host.NotFound((IUnitRepo r) => r.UpdateUnit(new Unit { unitId = none, unitName = "x" }), Message.Not_Found);
            await host.NotFound((IUnitRepo r) => r.DeleteUnit(none), Message.Not_Found);
            await host.NotFound((IItemGroupRepo r) => r.GetItemGroupById(none), Message.noDataMsg);
            await host.NotFound((IItemGroupRepo r) => r.UpdateItemGroup(new ItemGroup { itemGroupId = none }), Message.noDataMsg);
            await host.NotFound((IItemGroupRepo r) => r.DeleteItemGroup(none), Message.noDataMsg);
            await host.NotFound((IItemMasterRepo r) => r.GetItemMasterById(none), Message.noDataMsg);
            await host.NotFound((IItemMasterRepo r) => r.UpdateItemMaster(new ItemMaster { itemId = none }), Message.noDataMsg);
            await host.NotFound((IItemMasterRepo r) => r.DeleteItemMaster(none), Message.noDataMsg);
            await host.NotFound((IPartyMasterRepo r) => r.GetPartyMasterById(none), Message.NotFound);
            await host.NotFound((IPartyMasterRepo r) => r.UpdatePartyMaster(new PartyMaster { partyId = none }), Message.NotFound);
            await host.NotFound((IPartyMasterRepo r) => r.DeletePartyMaster(none), Message.NotFound);
            await host.NotFound((ITermsRepo r) => r.GetTermsById(none), Message.Not_Found);
            await host.NotFound((ITermsRepo r) => r.UpdateTerms(new Terms { termsId = none }), Message.Not_Found);
            await host.NotFound((ITermsRepo r) => r.DeleteTerms(none), Message.Not_Found);
        }
    }
}
