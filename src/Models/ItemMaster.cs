/*
 * Describes one item: its name, optional description and the group and unit it belongs to by id,
 * with navigations to those records and to quotation lines using it.
 */
using System.Collections.Generic;

namespace Repository.Models
{
    public class ItemMaster
    {
        public int itemId { get; set; }
        public string itemName { get; set; }
        public string? description { get; set; }
        public int itemGroupId { get; set; }
        public int unitId { get; set; }

        // Navigation properties
        public ItemGroup itemGroup { get; set; }
        public Unit unit { get; set; }
        public List<QuotationLedger> QuotationLedger { get; set; }
    }
}
