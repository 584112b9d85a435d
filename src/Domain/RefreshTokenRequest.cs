namespace Domain
{
    /// <summary>
    /// The token text that AuthRepo.RefreshToken looks up.
    /// </summary>
    public class RefreshTokenRequest
    {
        public string RefreshToken { get; set; }
    }
}
