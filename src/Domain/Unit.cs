namespace Domain
{
    /// <summary>
    /// Unit as callers see it; maps by name to Repository.Models.Unit.
    /// </summary>
    public class Unit
    {
        public int unitId { get; set; }
        public string unitName { get; set; }
    }
}
