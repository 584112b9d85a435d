namespace Repository.Model.Custom
{
    /// <summary>
    /// Custom Resource Manager Model
    /// </summary>
    public class CustomResourceManagerModel
    {
        #region ModelProperties

        /// <summary>
        /// CallAddress
        /// </summary>
        public string CallAddress { get; set; }

        /// <summary>
        /// ResourceType
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// Arabic name
        /// </summary>
        public string ArabicName { get; set; }

        /// <summary>
        /// English name
        /// </summary>
        public string EnglishName { get; set; }

        /// <summary>
        /// LegalEntityID
        /// </summary>
        public long LegalEntityID { get; set; }

        /// <summary>
        /// IsActive
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// IsAvailibleByDefault
        /// </summary>
        public bool IsAvailableByDefault { get; set; }

        /// <summary>
        /// IsDeleted
        /// </summary>
        public bool IsDeleted { get; set; }
        #endregion
    }
}
