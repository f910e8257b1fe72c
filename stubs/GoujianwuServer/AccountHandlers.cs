// GoujianwuServer (stand-in for the content server, see README.md): the account host. Sign-in with a user
// name and password gives an auth code, an auth code gives tokens, a token names the user on later requests.
using System;
using System.Linq;

namespace GoujianwuServer
{
    internal static class AccountHandlers
    {
        internal static void Register(Router r)
        {
            r.Add("POST", "/authcode", SignIn);          // SignInRequestData
            r.Add("DELETE", "/authcode", SignOut);       // SignOutRequestData
            r.Add("POST", "/virtual_users", SignUpVirtual); // VirtualUserSignUpRequestData (path chosen here)
            r.Add("GET", "/token", Token);               // TokenRequestData (path chosen here)
            r.Add("POST", "/token", Token);
            r.Add("GET", "/user", Me);                   // UserRequestData (path chosen here)
            r.Add("GET", "/sso/url", SingleSignOn);      // SingleSignOnRequestData
        }

        internal static object UserJson(User u) =>
            new { id = u.Id, name = u.Name, email = u.Email, mobile = u.Mobile, avatar = u.Avatar, type = u.Type };

        private static Session NewSession(Db db, long userId)
        {
            var s = new Session { AuthCode = Db.NewKey("ac_"), UserId = userId };
            db.Sessions.Add(s);
            return s;
        }

        /// <summary>Body RequestSignInEntity {loginname, password, virtualUserId}; data: the auth code.</summary>
        private static object SignIn(Ctx c)
        {
            var name = c.Q("loginname", "userName");
            var password = c.Q("password");
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrEmpty(password))
                throw new ApiError(Codes.InvalidArgument, "loginname and password are required");
            bool Is(string a) => string.Equals(a, name.Trim(), StringComparison.OrdinalIgnoreCase);
            var user = c.Db.Users.FirstOrDefault(u => u.Type == 0 && (Is(u.LoginName) || Is(u.Mobile) || Is(u.Email)));
            if (user == null || user.Password != password)
                throw new ApiError(Codes.InvalidArgument, "wrong user name or password");
            // The favorites the machine's virtual user made before signing in pass to the signed-in user.
            var virtualId = c.L("virtualUserId");
            if (virtualId.HasValue && virtualId != user.Id && c.Db.Favorites.TryGetValue(virtualId.Value, out var earlier))
            {
                var mine = c.Db.FavoritesOf(user.Id);
                mine.AddRange(earlier.Where(id => !mine.Contains(id)));
                earlier.Clear();
            }
            return NewSession(c.Db, user.Id).AuthCode;
        }

        private static object SignOut(Ctx c)
        {
            var session = c.Session ?? throw new ApiError(Codes.AuthenticationFailed, "sign-in required");
            c.Db.Sessions.Remove(session);
            return true;
        }

        /// <summary>Body RequestVirtualUserSignUpEntity {machineCode, os, resolution}; one virtual user a machine.</summary>
        private static object SignUpVirtual(Ctx c)
        {
            var machine = c.Q("machineCode") ?? c.H("Local-machine-code");
            if (string.IsNullOrWhiteSpace(machine)) throw new ApiError(Codes.InvalidArgument, "machineCode is required");
            var user = c.Db.Users.FirstOrDefault(u => u.Type == 1 && u.MachineCode == machine);
            if (user == null)
            {
                user = new User { Id = c.Db.NextId(), Type = 1, MachineCode = machine };
                user.Name = "访客" + user.Id;
                c.Db.Users.Add(user);
            }
            return NewSession(c.Db, user.Id).AuthCode;
        }

        /// <summary>The auth code may come as a parameter or a header; an unknown one is "invalid authCode".</summary>
        private static object Token(Ctx c)
        {
            var code = c.Q("authcode", "auth_code", "code") ?? c.H("Authcode") ?? c.H("X-Auth-Code")
                       ?? (c.H("Authorization") ?? "").Replace("Bearer ", "").Trim();
            var session = c.Db.Sessions.FirstOrDefault(s => s.AuthCode == code);
            if (session == null) throw new ApiError(Codes.AuthenticationFailed, "invalid authCode");
            var token = Db.NewKey("tk_");
            session.Tokens.Add(token);
            return token;
        }

        private static object Me(Ctx c) => UserJson(c.User);

        /// <summary>The destination with a ticket of the signed-in user appended.</summary>
        private static object SingleSignOn(Ctx c)
        {
            var user = c.User;
            var dest = c.Q("dest");
            if (string.IsNullOrWhiteSpace(dest)) throw new ApiError(Codes.InvalidArgument, "dest is required");
            var ticket = NewSession(c.Db, user.Id).AuthCode;
            var hash = dest.IndexOf('#') < 0 ? dest.Length : dest.IndexOf('#');
            var url = dest.Substring(0, hash);
            return url + (url.Contains("?") ? "&" : "?") + "ticket=" + Uri.EscapeDataString(ticket) + dest.Substring(hash);
        }
    }
}
