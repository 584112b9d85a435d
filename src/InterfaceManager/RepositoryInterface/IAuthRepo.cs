/*
 * Declares login, refresh-token storage and lookup, and finding a token's user.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Login and refresh tokens; implemented by Repository.Repository.AuthRepo.
    /// </summary>
    public interface IAuthRepo
    {
        Task<ApiResponse<string>> AddToken(RefreshToken refreshTokenEntity);
        /// <summary>
        /// The tests expect null for a wrong password or an inactive user.
        /// </summary>
        Task<Users> Login(LoginRequest loginRequest);
        /// <summary>
        /// The tests expect null for an expired or revoked token.
        /// </summary>
        Task<RefreshToken> RefreshToken(RefreshTokenRequest request);
        Task<Users> UserDetauils(RefreshToken response);
    }
}
