namespace Domain
{
    /// <summary>
    /// User as AuthRepo returns it after a login or a token lookup.
    /// </summary>
    public class Users
    {
        public int userId { get; set; }
        public string userName { get; set; }
        public string userPass { get; set; }
        public string userType { get; set; }
        public string? mobileNo { get; set; }
        public bool isActive { get; set; }
        public string? Address { get; set; }
        public string CompCode { get; set; }
        public string CompanyName { get; set; }
        public string? ContactInformation { get; set; }
        public string? Role { get; set; }
    }
}
