namespace Domain
{
    /// <summary>
    /// Terms block as callers see it; maps by name to Repository.Models.Terms.
    /// </summary>
    public class Terms
    {
        public int termsId { get; set; }
        public string type { get; set; }
        public string content { get; set; }
    }
}
