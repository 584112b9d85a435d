/*
 * Holds one quotation: voucher number, date and financial year, the party, text sections and
 * amount, then a status with its change date and the purchase order, dispatch and delivery details
 * recorded later.
 */
using System;
using System.Collections.Generic;

namespace Repository.Models
{
    public class Quotation
    {
        public int Id { get; set; }
        public string vNo { get; set; }
        public DateTime vDate { get; set; }
        public string finYear { get; set; }
        public int partyId { get; set; }
        public string? subject { get; set; }
        public string? termsAndConditions { get; set; }
        public string footer { get; set; }
        public decimal amount { get; set; }
        public string status { get; set; }
        public DateTime statusChangeDate { get; set; }
        public string? rejectedReason { get; set; }
        public string? poNo { get; set; }
        /// <summary>
        /// The purchase order and dispatch dates are nullable, but poAmount is a plain decimal and
        /// has no empty state.
        /// </summary>
        public DateTime? poDate { get; set; }
        public decimal poAmount { get; set; }
        public string? poConfirmationType { get; set; }
        public string? poFile { get; set; }
        public DateTime? dispatchDate { get; set; }
        public DateTime? deliveredDate { get; set; }
        public string? dispatchRemarks { get; set; }

        // Navigation property
        public PartyMaster PartyMaster { get; set; }
        public List<QuotationLedger> QuotationLedger { get; set; }
    }
}
