namespace Domain
{
    /// <summary>
    /// Credentials that AuthRepo.Login matches against Users.
    /// </summary>
    public class LoginRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
