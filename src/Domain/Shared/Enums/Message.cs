/*
 * Holds fixed texts that repositories place in ApiResponse.Message. Tests compare responses
 * against them, for example Message.NotFound for unknown ids.
 */
namespace Domain.Shared.Enums
{
    /// <summary>
    /// Texts the repositories pass as the message of an ApiResponse. Several names carry the same
    /// meaning because each repository uses its own set.
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// saveMsg, Saved and Success hold equal strings, so a comparison against any one of them
        /// matches all three.
        /// </summary>
        public const string saveMsg = "Record saved successfully.";
        public const string updateMsg = "Record updated successfully.";
        public const string deleteMsg = "Record deleted successfully.";
        public const string getMsg = "Records retrieved successfully.";
        /// <summary>
        /// noDataMsg, Not_Found and NotFound are equal, so an assert on NotFound cannot tell which
        /// name a repository used.
        /// </summary>
        public const string noDataMsg = "No record found.";

        public const string Saved = "Record saved successfully.";
        public const string Updated = "Record updated successfully.";
        public const string Deleted = "Record deleted successfully.";
        public const string Retrieved = "Records retrieved successfully.";
        public const string Not_Found = "No record found.";

        /// <summary>
        /// Despite its name, Success holds the save text, not a general success text.
        /// </summary>
        public const string Success = "Record saved successfully.";
        public const string Update = "Record updated successfully.";
        public const string Delete = "Record deleted successfully.";
        public const string Retrive = "Records retrieved successfully.";
        public const string NotFound = "No record found.";

        // Quotation messages.
        public const string msg002 = "Quotation saved successfully.";
        public const string msg003 = "Quotation updated successfully.";
        public const string msg004 = "Quotation deleted successfully.";
        public const string msg005 = "Quotations retrieved successfully.";
        /// <summary>
        /// The quotation texts differ from the general ones, so a quotation "not found" does not
        /// equal NotFound.
        /// </summary>
        public const string msg006 = "Quotation not found.";
    }
}
