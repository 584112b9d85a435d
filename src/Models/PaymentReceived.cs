using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Repository.Models
{
    /// <summary>
    /// A receipt against a proforma, linked by the vNo and pfiNo strings, not by foreign keys.
    /// </summary>
    public class PaymentReceived
    {
        public int Id { get; set; }
        public string receiptNo { get; set; }
        public DateTime receiptDate { get; set; }
        public string vNo { get; set; }
        public string pfiNo { get; set; }
        public decimal amountReceived { get; set; }

        // Read by the mapper for the party name; the link is by strings, so it stays out of the
        // EF model and the schema.
        [NotMapped]
        public Quotation Quotation { get; set; }
    }
}
