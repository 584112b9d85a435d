/*
 * Carries one priced line of a quotation: the item, quantity, rate, amount and unit.
 */
using System;

namespace Domain
{
    /// <summary>
    /// One quotation line; maps by name to Repository.Models.QuotationLedger.
    /// </summary>
    public class QuotationLedger
    {
        public int Id { get; set; }
        /// <summary>
        /// Left unset by the shown callers when a quotation is added.
        /// </summary>
        public int quotationId { get; set; }
        public string vNo { get; set; }
        public DateTime vDate { get; set; }
        public string finYear { get; set; }
        public int itemId { get; set; }
        public decimal qty { get; set; }
        public decimal rate { get; set; }
        /// <summary>
        /// Callers fill this as qty × rate, for example 4 × 80 = 320.
        /// </summary>
        public decimal amount { get; set; }
        public int unitId { get; set; }
    }
}
