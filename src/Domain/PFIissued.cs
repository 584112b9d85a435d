using System;

namespace Domain
{
    /// <summary>
    /// Proforma invoice as callers see it; partyName is filled when read back.
    /// </summary>
    public class PFIissued
    {
        public int Id { get; set; }
        public string vNo { get; set; }
        public string finYear { get; set; }
        public string pfiNo { get; set; }
        public DateTime pfiDate { get; set; }
        public decimal pfiamount { get; set; }
        public string partyName { get; set; }
    }
}
