/*
 * Checks which users are logged in again after a connection drops, and how the server's user
 * records load into the login view model.
 */
using System.Linq;
using CommonCS;
using Control.ViewModel;
using Imported;
using Xunit;

namespace Tests.Control
{
    public class LoginTests
    {
        [Fact]
        public void AfterADropOnlyAUserWhoLoggedInByNameIsLoggedInAgainWithTheSameHash()
        {
            // A name, a hash and an access level together make this user count as logged in.
            Assert.True(new User { Username = "operator", PasswordHash = "aGFzaA==", Access = AccessLevels.FullControl }.IsLoggedIn());
            Assert.False(new User { PasswordHash = "", Access = AccessLevels.Admin }.IsLoggedIn());        // local administrator: empty login again
            Assert.False(new User { Username = "operator", PasswordHash = "aGFzaA==" }.IsLoggedIn());      // refused: the login dialog again
        }

        [Fact]
        public void TheServersUsersKeepTheNamedOnesWithinTheAccessLevelsAndAreNotSentBack()
        {
            var login = new LoginVM();
            login.FromKVS(new[]
            {
                new KVS { ["username"] = "ann", ["password"] = "h1", ["access"] = "3" },
                new KVS { ["username"] = "", ["access"] = "4" },
                new KVS { ["username"] = "bob", ["password"] = "h2", ["access"] = "9" },
            });

            // The record with an empty name is dropped, and the order of the others is kept.
            Assert.Equal(new[] { "ann", "bob" }, login.Users.Select(user => user.Username));
            Assert.Equal(AccessLevels.FullControl, login.Users[0].Access);
            // The out-of-range access 9 comes out as Admin.
            Assert.Equal(AccessLevels.Admin, login.Users[1].Access);
            // Loading from the server leaves nothing marked to send back.
            Assert.False(login.CheckAndResetDirty());
        }
    }
}
