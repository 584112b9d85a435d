/*
 * Records a refresh token string for a user id, with expiry and a revoked flag.
 */
using System;

namespace Repository.Models
{
    public class RefreshToken
    {
        public int Id { get; set; }
        public string Token { get; set; }
        public int UserId { get; set; }
        public DateTime Expires { get; set; }
        public bool IsRevoked { get; set; }
    }
}
