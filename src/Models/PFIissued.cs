using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Repository.Models
{
    /// <summary>
    /// A proforma issued for a quotation, matched by vNo and finYear strings.
    /// </summary>
    public class PFIissued
    {
        public int Id { get; set; }
        public string vNo { get; set; }
        public string finYear { get; set; }
        public string pfiNo { get; set; }
        public DateTime pfiDate { get; set; }
        public decimal pfiamount { get; set; }

        // Read by the mapper for the party name; the link is by strings, so it stays out of the
        // EF model and the schema.
        [NotMapped]
        public Quotation Quotation { get; set; }
    }
}
