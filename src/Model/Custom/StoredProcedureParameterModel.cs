namespace Repository.Model.Custom
{
    /// <summary>
    /// Stored Procedure Parameter Model
    /// </summary>
    public class StoredProcedureParameterModel
    {
        /// <summary>
        /// Parameter Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Parameter Value
        /// </summary>
        public object Value { get; set; }
    }
}
