// Example: starts the program's own host, then calls the repositories the way a request would,
// in a new scope per call, and prints each ApiResponse as JSON.
using System.Text.Json;
using Domain;
using InterfaceManager.RepositoryInterface;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

// Port 0 lets the server take any free local port, and the content root is the output folder, so
// the host's settings are read from beside the built example.
using var host = Repository.Program.CreateHostBuilder(new[] { "--urls", "http://127.0.0.1:0", "--contentRoot", AppContext.BaseDirectory }).Build();
// The host is started before any call, and the same host serves every scope made by Call.
await host.StartAsync();

// TRepo is fixed by the typed lambda parameter, and T is inferred from the call's result. The
// scope is disposed when Call returns, so services resolved for one call are not reused by the
// next.
async Task<ApiResponse<T>> Call<TRepo, T>(Func<TRepo, Task<ApiResponse<T>>> call)
{
    using var scope = host.Services.CreateScope();
    // GetRequiredService throws if TRepo is not registered in the host.
    var response = await call(scope.ServiceProvider.GetRequiredService<TRepo>());
    Console.WriteLine(JsonSerializer.Serialize(response));
    return response;
}

// Names and the voucher number carry a tag of this run, so the example can run again.
var tag = (DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 100000).ToString();
var today = DateTime.Today;

// With a tag of "34567", this adds the units "Nos 34567" and "Kg 34567".
await Call((IUnitRepo r) => r.AddUnit(new Unit { unitName = "Nos " + tag }));
await Call((IUnitRepo r) => r.AddUnit(new Unit { unitName = "Kg " + tag }));
await Call((IItemGroupRepo r) => r.AddItemGroup(new ItemGroup { itemGroupName = "Hardware " + tag }));
// Data is typed object, so the list must be cast back. The cast assumes the read succeeded.
var units = (IList<Unit>)(await Call((IUnitRepo r) => r.GetAllUnit())).Data;
var groups = (IList<ItemGroup>)(await Call((IItemGroupRepo r) => r.GetAllItemGroup())).Data;
// First throws if the added unit is not in the list, which stops the example before anything
// depends on it.
var nos = units.First(u => u.unitName == "Nos " + tag).unitId;
var kg = units.First(u => u.unitName == "Kg " + tag).unitId;
var group = groups.First(g => g.itemGroupName == "Hardware " + tag).itemGroupId;

// This needs the group and unit ids read above, so those reads must come first.
await Call((IItemMasterRepo r) => r.AddItemMaster(new ItemMaster { itemName = "Bolt " + tag, itemGroupId = group, unitId = nos }));
await Call((IPartyMasterRepo r) => r.AddPartyMaster(new PartyMaster
{
    partyType = "C", partyName = "Acme " + tag, partyAddress = "1 Main Road", gstin = "27AAACA" + tag,
    contactName1 = "Ravi", contactNo1 = "9800000001", contactName2 = "", contactNo2 = "", contactName3 = "",
    contactNo3 = "", contactName4 = "", contactNo4 = "", contactName5 = "", contactNo5 = ""
}));
var items = (IList<ItemMaster>)(await Call((IItemMasterRepo r) => r.GetAllItemMaster())).Data;
var parties = (IList<PartyMaster>)(await Call((IPartyMasterRepo r) => r.GetAllPartyMaster())).Data;
var bolt = items.First(i => i.itemName == "Bolt " + tag).itemId;
var party = parties.First(p => p.partyName == "Acme " + tag).partyId;

// Each line copies the header's vNo, date and finYear, and amount is qty × rate. For example, 100
// × 2.5 = 250 and 4 × 80 = 320.
QuotationLedger Line(decimal qty, decimal rate, int unitId) => new QuotationLedger
{
    vNo = tag, vDate = today, finYear = "26-27", itemId = bolt, qty = qty, rate = rate, amount = qty * rate, unitId = unitId
};
// The header amount is left at its default of 0 here. The two lines use different units.
await Call((IQuotationRepo r) => r.AddQuotation(new Quotation
{
    vNo = tag, vDate = today, finYear = "26-27", partyId = party, subject = "Bolts", footer = "Thank you",
    status = "p", statusChangeDate = today, poNo = "", poConfirmationType = "", dispatchRemarks = "",
    QuotationLedger = new List<QuotationLedger> { Line(100, 2.5m, nos), Line(4, 80, kg) }
}));
await Call((IQuotationRepo r) => r.GetAllQuotation("ALL"));

// The host is stopped before the using declaration disposes it.
await host.StopAsync();
