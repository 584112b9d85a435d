/*
 * One line of a quotation: it repeats the parent's voucher number, date and financial year beside
 * quotationId, and holds the item, unit, quantity, rate and amount.
 */
using System;

namespace Repository.Models
{
    public class QuotationLedger
    {
        public int Id { get; set; }
        public int quotationId { get; set; }
        public string vNo { get; set; }
        public DateTime vDate { get; set; }
        public string finYear { get; set; }
        public int itemId { get; set; }
        public decimal qty { get; set; }
        public decimal rate { get; set; }
        public decimal amount { get; set; }
        public int unitId { get; set; }

        // Navigation properties
        public Quotation Quotation { get; set; }
        public ItemMaster ItemMaster { get; set; }
        public Unit Unit { get; set; }
    }
}
