namespace Domain
{
    /// <summary>
    /// Item group as callers see it; maps by name to Repository.Models.ItemGroup.
    /// </summary>
    public class ItemGroup
    {
        public int itemGroupId { get; set; }
        public string itemGroupName { get; set; }
    }
}
