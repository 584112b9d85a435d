/*
 * Carries a party between callers and the repositories: its type, name, address, gstin and five
 * contact name and number pairs.
 */
namespace Domain
{
    /// <summary>
    /// Party as callers see it; maps by name to Repository.Models.PartyMaster.
    /// </summary>
    public class PartyMaster
    {
        /// <summary>
        /// Left at 0 on add. Callers find the stored id by reading the list back by name.
        /// </summary>
        public int partyId { get; set; }
        public string partyType { get; set; }
        public string partyName { get; set; }
        public string? partyAddress { get; set; }
        public string? gstin { get; set; }
        /// <summary>
        /// The shown callers pass "" for unused contact slots.
        /// </summary>
        public string? contactName1 { get; set; }
        public string? contactNo1 { get; set; }
        public string? contactName2 { get; set; }
        public string? contactNo2 { get; set; }
        public string? contactName3 { get; set; }
        public string? contactNo3 { get; set; }
        public string? contactName4 { get; set; }
        public string? contactNo4 { get; set; }
        public string? contactName5 { get; set; }
        public string? contactNo5 { get; set; }
    }
}
