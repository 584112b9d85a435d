/*
 * Carries a quotation header and its lines between callers and the repository. It holds the party,
 * texts, amount, status and the purchase order, dispatch and delivery details that later lifecycle
 * updates fill in.
 */
using System;
using System.Collections.Generic;

namespace Domain
{
    /// <summary>
    /// Quotation header with its lines; maps by name to Repository.Models.Quotation.
    /// </summary>
    public class Quotation
    {
        public int Id { get; set; }
        /// <summary>
        /// Together with finYear, vNo is the key that IQuotationRepo's get and delete calls take.
        /// </summary>
        public string vNo { get; set; }
        public DateTime vDate { get; set; }
        public string finYear { get; set; }
        public int partyId { get; set; }
        public string? subject { get; set; }
        public string? termsAndConditions { get; set; }
        public string footer { get; set; }
        public decimal amount { get; set; }
        /// <summary>
        /// The example creates quotations with status "p".
        /// </summary>
        public string status { get; set; }
        public DateTime statusChangeDate { get; set; }
        public string? rejectedReason { get; set; }
        public string? poNo { get; set; }
        public DateTime? poDate { get; set; }
        public decimal poAmount { get; set; }
        public string? poConfirmationType { get; set; }
        public string? poFile { get; set; }
        public DateTime? dispatchDate { get; set; }
        public DateTime? deliveredDate { get; set; }
        public string? dispatchRemarks { get; set; }

        /// <summary>
        /// In the example, every line repeats the header's vNo, vDate and finYear.
        /// </summary>
        public List<QuotationLedger> QuotationLedger { get; set; }
    }
}
