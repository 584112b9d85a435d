/*
 * Tests login and refresh tokens against the shared host. Users are written straight into the
 * context, then IAuthRepo is called, each call in its own scope. The database is dropped only when
 * the fixture starts, so every test uses its own user names and token texts.
 */
using Domain;
using InterfaceManager.RepositoryInterface;
using Repository.dbContect;
using Xunit;

namespace Tests
{
    /// <summary>Login of active users, and refresh tokens.</summary>
    [Collection("host")]
    public class AuthTests(HostFixture host)
    {
        /// <summary>
        /// Users are saved through AppicationContext because IAuthRepo has no call that adds a
        /// user. Every user gets the password "secret".
        /// </summary>
        Task SaveUser(string name, bool active) => host.With((AppicationContext c) =>
        {
            c.Users.Add(new Repository.Models.Users { userName = name, userPass = "secret", userType = "admin", mobileNo = "9800000000", isActive = active, CompCode = "C1", CompanyName = "Acme" });
            return c.SaveChangesAsync();
        });

        Task<Users> Login(string name, string password) => host.With((IAuthRepo r) => r.Login(new LoginRequest { Username = name, Password = password }));

        Task<RefreshToken> Find(string token) => host.With((IAuthRepo r) => r.RefreshToken(new RefreshTokenRequest { RefreshToken = token }));

        [Fact]
        public async Task Login_stores_a_token_that_leads_to_its_user()
        {
            await SaveUser("asha", true);
            // This must come after SaveUser, whose scope has already saved the row.
            var user = await Login("asha", "secret");
            Assert.Equal("Acme", user.CompanyName);
            // Login must not return the password.
            Assert.Null(user.userPass);

            // The token is valid for one hour after UtcNow.
            var added = await host.With((IAuthRepo r) => r.AddToken(new RefreshToken { Token = "tok-asha", UserId = user.userId, Expires = DateTime.UtcNow.AddHours(1) }));
            Assert.True(added.IsSuccess);
            var token = await Find("tok-asha");
            Assert.Equal(user.userId, token.UserId);
            var owner = await host.With((IAuthRepo r) => r.UserDetauils(token));
            // The tuple checks that the owner is the right user and that the password is blanked
            // here too.
            Assert.Equal(("asha", null), (owner.userName, owner.userPass));
        }

        [Fact]
        public async Task Wrong_password_inactive_user_and_expired_or_revoked_tokens_are_refused()
        {
            await SaveUser("bina", true);
            await SaveUser("chetan", false);
            Assert.Null(await Login("bina", "wrong"));
            // The password is correct, but the user is inactive, so login is still refused.
            Assert.Null(await Login("chetan", "secret"));

            // A real login of the active user supplies the id that the tokens below belong to.
            var userId = (await Login("bina", "secret")).userId;
            // This token expired an hour ago.
            await host.With((IAuthRepo r) => r.AddToken(new RefreshToken { Token = "tok-old", UserId = userId, Expires = DateTime.UtcNow.AddHours(-1) }));
            // This token is revoked even though it is still within its expiry.
            await host.With((IAuthRepo r) => r.AddToken(new RefreshToken { Token = "tok-revoked", UserId = userId, Expires = DateTime.UtcNow.AddHours(1), IsRevoked = true }));
            Assert.Null(await Find("tok-old"));
            Assert.Null(await Find("tok-revoked"));
        }
    }
}
