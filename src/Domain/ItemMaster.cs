namespace Domain
{
    /// <summary>
    /// Item as callers see it; maps by name to Repository.Models.ItemMaster.
    /// </summary>
    public class ItemMaster
    {
        public int itemId { get; set; }
        public string itemName { get; set; }
        public string? description { get; set; }
        public int itemGroupId { get; set; }
        public int unitId { get; set; }
    }
}
