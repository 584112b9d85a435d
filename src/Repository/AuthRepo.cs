/*
 * Stores refresh tokens and looks up users and tokens through the Entity Framework context,
 * mapping between Domain and Repository.Models types. AddToken inserts inside an explicit
 * transaction and reports the outcome as an ApiResponse. Login, RefreshToken and UserDetauils
 * project matching rows into Domain objects in the database query and return null when nothing
 * matches. A refresh flow can pass the token RefreshToken finds to UserDetauils to load its owner.
 */
using AutoMapper;
using Domain;
using InterfaceManager.RepositoryInterface;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Repository.dbContect;
using Repository.Models;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Repository.Repository
{
    public class AuthRepo : IAuthRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext  _context;
        private readonly ILogger<AuthRepo> _logger = null;
        /// <summary>
        /// Payload passed to both responses AddToken builds; it carries no data.
        /// </summary>
        private object objEmpty = new Object();
        public AuthRepo(IMapper mapper, AppicationContext context, ILogger<AuthRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger=logger;
        }

        public async Task<ApiResponse<string>> AddToken(Domain.RefreshToken refreshTokenEntity)
        {
            var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var ent=_mapper.Map<Domain.RefreshToken,Models.RefreshToken>(refreshTokenEntity);
                _context.RefreshToken.Add(ent);
                await _context.SaveChangesAsync();
               await transaction.CommitAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.saveMsg, Domain.Shared.Enums.MessageType.success, objEmpty);
            }
            catch (System.Exception ex)
            {
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while adding a booth coordinators.");
                // EF Core wraps database failures in an exception whose InnerException holds the
                // provider's error, so that message is preferred, falling back to the outer one.
                return new ApiResponse<String>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
            finally
            {
                transaction?.Dispose();
            }
        }

        public async Task<Domain.Users> Login(LoginRequest loginRequest)
        {
            // Both userName and userPass must equal the request values and isActive must be true.
            // An unknown user, a wrong password or an inactive account gives null.
            var user = await _context.Users.Where(w => w.userName == loginRequest.Username && w.userPass == loginRequest.Password && w.isActive).
                Select(w => new Domain.Users
                {
                    userId = w.userId,
                    userName = w.userName,
                    Role = w.Role,
                    userType = w.userType,
                    mobileNo = w.mobileNo,
                    isActive = w.isActive,
                    CompCode = w.CompCode,
                    CompanyName = w.CompanyName,
                    ContactInformation = w.ContactInformation,
                    Address = w.Address
                }).FirstOrDefaultAsync();
            return user;
        }

        public async Task<Domain.RefreshToken> RefreshToken(RefreshTokenRequest request)
        {
            // A token qualifies only if it is not revoked and Expires is later than
            // DateTime.UtcNow, so stored expiry times are read as UTC. A token that expired a
            // second ago gives null.
            var ent= await _context.RefreshToken
                .Where(r => r.Token == request.RefreshToken && !r.IsRevoked && r.Expires > DateTime.UtcNow)
                .Select(w => new Domain.RefreshToken
                {
                    Id = w.Id,
                    Token = w.Token,
                    UserId = w.UserId,
                    Expires = w.Expires,
                    IsRevoked = w.IsRevoked
                }).FirstOrDefaultAsync();
            return ent;
        }

        public async Task<Domain.Users> UserDetauils(Domain.RefreshToken response)
        {
          // Only the listed profile fields are copied, so userId and userType on the result keep
          // their default values. Null comes back if the owner is missing or inactive.
          var user=await _context.Users.Where(u => u.userId == response.UserId && u.isActive).Select(w=> new Domain.Users
          {

              userName = w.userName,
              Role = w.Role,
              mobileNo = w.mobileNo,
              isActive = w.isActive,
              CompCode = w.CompCode,
              CompanyName = w.CompanyName,
              ContactInformation = w.ContactInformation,
              Address = w.Address
          }).FirstOrDefaultAsync() ;
           return user;
        }
    }
}
