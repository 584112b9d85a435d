using System;

namespace Domain
{
    /// <summary>
    /// A row of the unpaid-invoice list: one property per column alias of the SQL in
    /// PaymentReceivedRepo.GetAllPaymentReceived. The payment columns come from a left join and
    /// may be null.
    /// </summary>
    public class PaymentReceivedList
    {
        public string shipViaName { get; set; }
        public string TaxType { get; set; }
        public string partyShName { get; set; }
        public string gstin { get; set; }
        public string inVno { get; set; }
        public DateTime invDate { get; set; }
        public decimal pfiAmt { get; set; }
        public int? Id { get; set; }
        public DateTime? JsDate { get; set; }
        public DateTime? jdate { get; set; }
        public string PInv { get; set; }
        public DateTime? PInvDate { get; set; }
        public string BankFor { get; set; }
        public decimal? BankAmt { get; set; }
        public string Remark { get; set; }
    }
}
