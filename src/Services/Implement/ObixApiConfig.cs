/*
 * Plain settings holding a base address, user name and password.
 */
namespace Repository.Services.Implement
{
    public class ObixApiConfig
    {
        public string ApiBase { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
