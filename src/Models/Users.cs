/*
 * Holds a user account: login name and password field, type and role strings, optional mobile,
 * address and contact text, and the company code and name the user belongs to.
 */
namespace Repository.Models
{
    public class Users
    {
        public int userId { get; set; }
        public string userName { get; set; }
        public string userPass { get; set; }
        public string userType { get; set; }
        public string? mobileNo { get; set; }
        /// <summary>
        /// Login accepts only users with this flag set.
        /// </summary>
        public bool isActive { get; set; }
        public string? Address { get; set; }
        public string CompCode { get; set; }
        public string CompanyName { get; set; }
        public string? ContactInformation { get; set; }
        public string? Role { get; set; }
    }
}
