using System;

namespace Domain
{
    /// <summary>
    /// Refresh token as callers see it; maps by name to Repository.Models.RefreshToken.
    /// </summary>
    public class RefreshToken
    {
        public int Id { get; set; }
        public string Token { get; set; }
        public int UserId { get; set; }
        public DateTime Expires { get; set; }
        public bool IsRevoked { get; set; }
    }
}
