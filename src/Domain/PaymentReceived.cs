using System;

namespace Domain
{
    /// <summary>
    /// Payment received as callers see it; partyName is filled when read back.
    /// </summary>
    public class PaymentReceived
    {
        public int Id { get; set; }
        public string receiptNo { get; set; }
        public DateTime receiptDate { get; set; }
        public string vNo { get; set; }
        public string pfiNo { get; set; }
        public decimal amountReceived { get; set; }
        public string partyName { get; set; }
    }
}
