/*
 * Holds a party record with its type, name and optional address and GSTIN, plus the quotations
 * that point to it through Quotation.partyId.
 */
using System.Collections.Generic;

namespace Repository.Models
{
    public class PartyMaster
    {
        public int partyId { get; set; }
        public string partyType { get; set; }
        public string partyName { get; set; }
        public string? partyAddress { get; set; }
        public string? gstin { get; set; }
        /// <summary>
        /// Contacts are five numbered name and number column pairs rather than a child list, so a
        /// sixth contact needs new properties.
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

        // Navigation property
        public List<Quotation> Quotation { get; set; }
    }
}
