/*
 * Runs add, read, update and delete round trips for proforma invoices and payments, and checks the
 * not-found answers. Every repository call runs in a fresh scope, so each read sees what was
 * saved, not tracked state. Values such as P9, PFI-9 and R-10 are used once, because the database
 * is shared by the collection.
 */
using Domain;
using Domain.Shared.Enums;
using InterfaceManager.RepositoryInterface;
using Microsoft.EntityFrameworkCore;
using Repository.dbContect;
using Xunit;
using static Tests.HostFixture;

namespace Tests
{
    /// <summary>Proforma invoices issued and payments received.</summary>
    [Collection("host")]
    public class InvoiceTests(HostFixture host)
    {
        [Fact]
        public async Task Proforma_invoices_add_list_get_update_delete()
        {
            // Id is left at 0. The stored Id is found from the list below.
            var pfi = new PFIissued { vNo = "P9", finYear = "26-27", pfiNo = "PFI-9", pfiDate = DateTime.Today, pfiamount = 500 };
            Assert.True((await host.With((IPFIissuedRepo r) => r.AddPFIissued(pfi))).IsSuccess);
            // Single throws if no invoice, or more than one, has pfiNo PFI-9.
            var id = Rows(await host.With((IPFIissuedRepo r) => r.GetAllPFI())).Single(p => p.pfiNo == "PFI-9").Id;

            // pfi is replaced by the stored copy, so the update carries the real Id.
            pfi = Row(await host.With((IPFIissuedRepo r) => r.GetPFIissuedById(id)));
            Assert.Equal(500m, pfi.pfiamount);
            pfi.pfiamount = 650;
            Assert.True((await host.With((IPFIissuedRepo r) => r.UpdatePFIissued(pfi))).IsSuccess);
            // A new scope reads 650 back, which shows that 500 was replaced in the store.
            Assert.Equal(650m, Row(await host.With((IPFIissuedRepo r) => r.GetPFIissuedById(id))).pfiamount);
            Assert.True((await host.With((IPFIissuedRepo r) => r.DeletePFIissued(id))).IsSuccess);
            // After the delete, a get by the same id must fail.
            Assert.False((await host.With((IPFIissuedRepo r) => r.GetPFIissuedById(id))).IsSuccess);
        }

        [Fact]
        public async Task Payments_add_get_update_delete()
        {
            var payment = new PaymentReceived { receiptNo = "R-10", receiptDate = DateTime.Today, vNo = "P10", pfiNo = "PFI-10", amountReceived = 200 };
            Assert.True((await host.With((IPaymentReceivedRepo r) => r.AddPaymentReceived(payment))).IsSuccess);
            // The id is read from the context directly, because GetAllPaymentReceived returns
            // unpaid-invoice rows.
            var id = await host.With((AppicationContext c) => c.PaymentReceived.Where(p => p.receiptNo == "R-10").Select(p => p.Id).SingleAsync());

            payment = Row(await host.With((IPaymentReceivedRepo r) => r.GetPaymentReceivedById(id)));
            Assert.Equal("PFI-10", payment.pfiNo);
            payment.amountReceived = 250;
            // The update sends the fetched payment with its amount changed from 200 to 250.
            Assert.True((await host.With((IPaymentReceivedRepo r) => r.UpdatePaymentReceived(payment))).IsSuccess);
            Assert.Equal(250m, Row(await host.With((IPaymentReceivedRepo r) => r.GetPaymentReceivedById(id))).amountReceived);
            Assert.True((await host.With((IPaymentReceivedRepo r) => r.DeletePaymentReceived(id))).IsSuccess);
            Assert.False((await host.With((IPaymentReceivedRepo r) => r.GetPaymentReceivedById(id))).IsSuccess);
            // A null payment must come back as an unsuccessful response, not as an exception.
            Assert.False((await host.With((IPaymentReceivedRepo r) => r.AddPaymentReceived(null))).IsSuccess);
            // The unpaid-invoice SQL names tables this program lacks: its error comes back as a response.
            Assert.False((await host.With((IPaymentReceivedRepo r) => r.GetAllPaymentReceived())).IsSuccess);
        }

        [Fact]
        public async Task Unknown_invoices_and_payments_are_not_found()
        {
            // An id this high is not expected in the freshly created database.
            const int none = 999999;
            await host.NotFound((IPFIissuedRepo r) => r.GetPFIissuedById(none), Message.NotFound);
            // An update whose Id is unknown must answer not found instead of inserting a row.
            await host.NotFound((IPFIissuedRepo r) => r.UpdatePFIissued(new PFIissued { Id = none }), Message.NotFound);
            // Delete answers the same BadRequest and NotFound text as get.
            await host.NotFound((IPFIissuedRepo r) => r.DeletePFIissued(none), Message.NotFound);
            await host.NotFound((IPaymentReceivedRepo r) => r.GetPaymentReceivedById(none), Message.NotFound);
            await host.NotFound((IPaymentReceivedRepo r) => r.UpdatePaymentReceived(new PaymentReceived { Id = none }), Message.NotFound);
            // Payments answer with the same NotFound text as proforma invoices.
            await host.NotFound((IPaymentReceivedRepo r) => r.DeletePaymentReceived(none), Message.NotFound);
        }
    }
}
