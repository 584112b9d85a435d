using System.Net;
using Domain;
using InterfaceManager.RepositoryInterface;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Repository.dbContect;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's own host, built by Program.CreateHostBuilder in the Test environment (its
    /// database comes from appsettings.Test.json, or from ConnectionStrings__DefaultConnection).
    /// The database is dropped first, so Startup makes it afresh for each run.
    /// </summary>
    public sealed class HostFixture : IAsyncLifetime
    {
        public IHost Host { get; private set; }

        public async Task InitializeAsync()
        {
            Host = Repository.Program.CreateHostBuilder(new[] { "--urls", "http://127.0.0.1:0", "--contentRoot", AppContext.BaseDirectory, "--environment", "Test" }).Build();
            await With((AppicationContext c) => c.Database.EnsureDeletedAsync());
            await Host.StartAsync();
        }

        public async Task DisposeAsync()
        {
            await Host.StopAsync();
            Host.Dispose();
        }

        /// <summary>Runs one call in a new scope, as a request would.</summary>
        public async Task<T> With<TService, T>(Func<TService, Task<T>> call)
        {
            using var scope = Host.Services.CreateScope();
            return await call(scope.ServiceProvider.GetRequiredService<TService>());
        }

        /// <summary>An unknown id answers BadRequest with the repository's not-found message.</summary>
        public async Task NotFound<TRepo, T>(Func<TRepo, Task<ApiResponse<T>>> call, string message)
        {
            var response = await With(call);
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.Equal(message, response.Message);
        }

        /// <summary>Adds a unit, an item group, an item and a party named after tag; returns their ids.</summary>
        public async Task<(int unit, int group, int item, int party)> Masters(string tag)
        {
            await With((IUnitRepo r) => r.AddUnit(new Unit { unitName = "Unit " + tag }));
            await With((IItemGroupRepo r) => r.AddItemGroup(new ItemGroup { itemGroupName = "Group " + tag }));
            var unit = Rows(await With((IUnitRepo r) => r.GetAllUnit())).Single(u => u.unitName == "Unit " + tag).unitId;
            var group = Rows(await With((IItemGroupRepo r) => r.GetAllItemGroup())).Single(g => g.itemGroupName == "Group " + tag).itemGroupId;
            await With((IItemMasterRepo r) => r.AddItemMaster(new ItemMaster { itemName = "Item " + tag, itemGroupId = group, unitId = unit }));
            await With((IPartyMasterRepo r) => r.AddPartyMaster(Party("Party " + tag, "G" + tag)));
            var item = Rows(await With((IItemMasterRepo r) => r.GetAllItemMaster())).Single(i => i.itemName == "Item " + tag).itemId;
            var party = Rows(await With((IPartyMasterRepo r) => r.GetAllPartyMaster())).Single(p => p.partyName == "Party " + tag).partyId;
            return (unit, group, item, party);
        }

        public static PartyMaster Party(string name, string gstin) => new PartyMaster
        {
            partyType = "C", partyName = name, gstin = gstin, contactName1 = "Ravi", contactNo1 = "9800000001",
            contactName2 = "", contactNo2 = "", contactName3 = "", contactNo3 = "", contactName4 = "", contactNo4 = "",
            contactName5 = "", contactNo5 = ""
        };

        public static IList<T> Rows<T>(ApiResponse<IList<T>> response) => (IList<T>)response.Data;

        public static T Row<T>(ApiResponse<T> response) => (T)response.Data;
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture> { }
}
