/*
 * Names a group of items; each ItemMaster in the list refers back through itemGroupId.
 */
using System.Collections.Generic;

namespace Repository.Models
{
    public class ItemGroup
    {
        public int itemGroupId { get; set; }
        public string itemGroupName { get; set; }

        // Navigation property
        public List<ItemMaster> ItemMaster { get; set; }
    }
}
