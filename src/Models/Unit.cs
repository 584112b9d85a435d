/*
 * Names a unit that items and quotation lines refer to through unitId; both lists are navigation
 * collections.
 */
using System.Collections.Generic;

namespace Repository.Models
{
    public class Unit
    {
        public int unitId { get; set; }
        public string unitName { get; set; }

        // Navigation properties
        public List<ItemMaster> ItemMaster { get; set; }
        public List<QuotationLedger> QuotationLedger { get; set; }
    }
}
