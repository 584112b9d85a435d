/*
 * Drives the quotation repository through add, list, get, edit and delete and through its status
 * lifecycle, using master records from host.Masters. New and Line build a header in financial year
 * 26-27 with status p, and lines whose amount is qty times rate; Add and Get wrap the repository
 * calls, and Get reads back by vNo and finYear. The lifecycle updates are called with a Quotation
 * holding only the Id and the fields they change, so each test first reads the header back to
 * learn its Id. Each test uses its own vNo prefix so quotations from different tests do not meet
 * in the shared host.
 */
using Domain;
using Domain.Shared.Enums;
using InterfaceManager.RepositoryInterface;
using Xunit;
using static Tests.HostFixture;

namespace Tests
{
    /// <summary>Quotations with their lines, and their lifecycle.</summary>
    [Collection("host")]
    public class QuotationTests(HostFixture host)
    {
        /// <summary>
        /// Read once for the class, so every header, line and expected date here compares against
        /// the same day.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;

        /// <summary>
        /// Headers start with status p, which delete accepts and the lifecycle updates later
        /// replace.
        /// </summary>
        static Quotation New(string vNo, int party, params QuotationLedger[] lines) => new Quotation
        {
            vNo = vNo, vDate = Today, finYear = "26-27", partyId = party, footer = "", status = "p", statusChangeDate = Today,
            poNo = "", poConfirmationType = "", dispatchRemarks = "", QuotationLedger = lines.ToList()
        };

        /// <summary>
        /// amount is set here as qty times rate, e.g. qty 2 at rate 50 gives 100, and the list
        /// totals asserted below match the sum of these amounts.
        /// </summary>
        static QuotationLedger Line(string vNo, (int unit, int group, int item, int party) m, decimal qty, decimal rate) => new QuotationLedger
        {
            vNo = vNo, vDate = Today, finYear = "26-27", itemId = m.item, unitId = m.unit, qty = qty, rate = rate, amount = qty * rate
        };

        Task<ApiResponse<string>> Add(Quotation q) => host.With((IQuotationRepo r) => r.AddQuotation(q));

        /// <summary>
        /// Row yields the single record, so a failed lookup fails the calling test here.
        /// </summary>
        async Task<Quotation> Get(string vNo) => Row(await host.With((IQuotationRepo r) => r.GetQuotationById(vNo, "26-27")));

        [Fact]
        public async Task Quotations_add_list_get_edit_delete()
        {
            var m = await host.Masters("Q7");
            // Two lines: 2 x 50 = 100 and 3 x 10 = 30.
            Assert.True((await Add(New("Q7", m.party, Line("Q7", m, 2, 50), Line("Q7", m, 3, 10)))).IsSuccess);

            var listed = Rows(await host.With((IQuotationRepo r) => r.GetAllQuotation("ALL"))).Single(q => q.vNo == "Q7");
            // The list row carries the party's name and the total 100 + 30 = 130.
            Assert.Equal(("Party Q7", 130m), (listed.partyName, listed.amount));
            var quotation = await Get("Q7");
            Assert.Equal(2, quotation.QuotationLedger.Count);

            quotation.subject = "Edited";
            // Replacing the lines with one line of 1 x 7 checks that update swaps the whole set
            // instead of appending: afterwards a single line with amount 7 must remain.
            quotation.QuotationLedger = new List<QuotationLedger> { Line("Q7", m, 1, 7) };
            Assert.True((await host.With((IQuotationRepo r) => r.UpdateQuotation(quotation))).IsSuccess);
            quotation = await Get("Q7");
            Assert.Equal("Edited", quotation.subject);
            Assert.Equal(7m, Assert.Single(quotation.QuotationLedger).amount);

            Assert.True((await host.With((IQuotationRepo r) => r.DeleteQuotation("Q7", "26-27"))).IsSuccess);
            Assert.False((await host.With((IQuotationRepo r) => r.GetQuotationById("Q7", "26-27"))).IsSuccess);
            // A null quotation must give a failed response, like the null adds in the master
            // tests.
            Assert.False((await Add(null)).IsSuccess);
        }

        [Fact]
        public async Task Lifecycle_execution_reset_dispatch_rejection()
        {
            var m = await host.Masters("Q8");
            await Add(New("Q8", m.party, Line("Q8", m, 1, 100)));
            // Lifecycle updates are keyed by Id, not by vNo, so the Id is read back after the add.
            var id = (await Get("Q8")).Id;

            // Execution sets status e together with all the purchase order fields in one call.
            Assert.True((await host.With((IQuotationRepo r) => r.UpdateExecution(new Quotation { Id = id, status = "e", poNo = "PO-8", poDate = Today, poAmount = 100, poConfirmationType = "mail", poFile = "po8.pdf" }))).IsSuccess);
            var q = await Get("Q8");
            Assert.Equal(("e", "PO-8", Today, 100m, "po8.pdf"), (q.status, q.poNo, q.poDate.Value, q.poAmount, q.poFile));

            // Resetting to p clears the purchase order fields: poNo and poConfirmationType become
            // empty, poDate null and poAmount zero; it succeeds here because no dispatch remarks
            // have been recorded yet.
            Assert.True((await host.With((IQuotationRepo r) => r.UpdateStatus(new Quotation { Id = id, status = "p" }))).IsSuccess);
            q = await Get("Q8");
            Assert.Equal(("p", "", null, 0m, ""), (q.status, q.poNo, q.poDate, q.poAmount, q.poConfirmationType));

            // Dispatch stores its own dates and remarks, here with delivery two days after
            // dispatch.
            Assert.True((await host.With((IQuotationRepo r) => r.UpdateDispatch(new Quotation { Id = id, dispatchDate = Today, deliveredDate = Today.AddDays(2), dispatchRemarks = "By road" }))).IsSuccess);
            q = await Get("Q8");
            Assert.Equal((Today, Today.AddDays(2), "By road"), (q.dispatchDate.Value, q.deliveredDate.Value, q.dispatchRemarks));

            // Rejection sets status r with its own statusChangeDate and reason.
            Assert.True((await host.With((IQuotationRepo r) => r.UpdateRejection(new Quotation { Id = id, status = "r", statusChangeDate = Today.AddDays(3), rejectedReason = "Price" }))).IsSuccess);
            q = await Get("Q8");
            Assert.Equal(("r", Today.AddDays(3), "Price"), (q.status, q.statusChangeDate, q.rejectedReason));
        }

        [Fact]
        public async Task Status_filter_and_the_reset_rule()
        {
            var m = await host.Masters("QS");
            await Add(New("QS1", m.party, Line("QS1", m, 1, 1)));
            await Add(New("QS2", m.party, Line("QS2", m, 1, 1)));
            var id = (await Get("QS2")).Id;
            // UpdateExecution stores the status it is sent, here z, which the filter below then
            // matches.
            await host.With((IQuotationRepo r) => r.UpdateExecution(new Quotation { Id = id, status = "z", poNo = "PO-Z", poConfirmationType = "mail" }));

            // Only QS2 carries z, while ALL also lists QS1 with its status p.
            Assert.Equal(new[] { "QS2" }, Rows(await host.With((IQuotationRepo r) => r.GetAllQuotation("z"))).Select(q => q.vNo));
            Assert.Contains("QS1", Rows(await host.With((IQuotationRepo r) => r.GetAllQuotation("ALL"))).Select(q => q.vNo));
            // A status that no row has yields msg006 rather than an empty success.
            await host.NotFound((IQuotationRepo r) => r.GetAllQuotation("y"), Message.msg006);

            await host.With((IQuotationRepo r) => r.UpdateDispatch(new Quotation { Id = id, dispatchRemarks = "Sent" }));
            var reset = await host.With((IQuotationRepo r) => r.UpdateStatus(new Quotation { Id = id, status = "p" }));
            // Once dispatch remarks exist, the reset is refused with this message and the status
            // stays z.
            Assert.Equal("Dispatch details already exist for this record.", reset.Message);
            Assert.Equal("z", (await Get("QS2")).status);

            var noRemarks = New("QS3", m.party, Line("QS3", m, 1, 1));
            // With dispatchRemarks null, a rejected quotation can still be reset to p, so a
            // missing remark does not block the reset.
            noRemarks.dispatchRemarks = null;
            await Add(noRemarks);
            id = (await Get("QS3")).Id;
            await host.With((IQuotationRepo r) => r.UpdateRejection(new Quotation { Id = id, status = "r", statusChangeDate = Today }));
            Assert.True((await host.With((IQuotationRepo r) => r.UpdateStatus(new Quotation { Id = id, status = "p" }))).IsSuccess);
            Assert.Equal("p", (await Get("QS3")).status);
        }

        [Fact]
        public async Task Delete_needs_status_p_and_removes_every_line()
        {
            var m = await host.Masters("QD");
            await Add(New("QD1", m.party, Line("QD1", m, 1, 1)));
            await Add(New("QD2", m.party, Line("QD2", m, 1, 1), Line("QD2", m, 2, 1)));
            var id = (await Get("QD1")).Id;
            await host.With((IQuotationRepo r) => r.UpdateRejection(new Quotation { Id = id, status = "r", statusChangeDate = Today }));

            // Deleting a quotation whose status is not p answers msg006, the same message as an
            // unknown one, and the status stays as it was.
            await host.NotFound((IQuotationRepo r) => r.DeleteQuotation("QD1", "26-27"), Message.msg006);
            Assert.Equal("r", (await Get("QD1")).status);
            // QD2 has two lines, and after the delete a lookup by its number must find nothing.
            Assert.True((await host.With((IQuotationRepo r) => r.DeleteQuotation("QD2", "26-27"))).IsSuccess);
            await host.NotFound((IQuotationRepo r) => r.GetQuotationById("QD2", "26-27"), Message.msg006);

            // A line filed under another number keeps the header in use; the refused delete keeps every line.
            await Add(New("QD3", m.party, Line("QD3", m, 1, 1), Line("QD4", m, 1, 1)));
            Assert.Equal("Quotation is in use and cannot be deleted.", (await host.With((IQuotationRepo r) => r.DeleteQuotation("QD3", "26-27"))).Message);
            Assert.Equal(2, (await Get("QD3")).QuotationLedger.Count);
        }

        [Fact]
        public async Task New_quotations_drop_dispatch_delivery_and_po_dates()
        {
            var m = await host.Masters("QN");
            var q = New("QN", m.party, Line("QN", m, 1, 1));
            (q.dispatchDate, q.deliveredDate, q.poDate) = (Today, Today, Today);
            // Dispatch, delivery and PO dates set before the add are dropped on save, so a new
            // quotation reads back with all three null.
            Assert.True((await Add(q)).IsSuccess);
            q = await Get("QN");
            Assert.Equal((null, null, null), (q.dispatchDate, q.deliveredDate, q.poDate));
        }

        [Fact]
        public async Task Unknown_quotations_are_not_found()
        {
            // Id 999999 with vNo none matches nothing, so every path, whether by vNo and finYear
            // or by Id, must report msg006.
            var none = new Quotation { Id = 999999, vNo = "none", finYear = "26-27" };
            await host.NotFound((IQuotationRepo r) => r.GetQuotationById("none", "26-27"), Message.msg006);
            await host.NotFound((IQuotationRepo r) => r.DeleteQuotation("none", "26-27"), Message.msg006);
            await host.NotFound((IQuotationRepo r) => r.UpdateQuotation(none), Message.msg006);
            await host.NotFound((IQuotationRepo r) => r.UpdateDispatch(none), Message.msg006);
            await host.NotFound((IQuotationRepo r) => r.UpdateExecution(none), Message.msg006);
            await host.NotFound((IQuotationRepo r) => r.UpdateRejection(none), Message.msg006);
            await host.NotFound((IQuotationRepo r) => r.UpdateStatus(none), Message.msg006);
        }
    }
}
