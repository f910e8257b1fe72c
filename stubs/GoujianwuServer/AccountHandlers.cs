// GoujianwuServer (stand-in for the content server, see README.md): the account host. Sign-in with a user
// name and password gives an auth code, an auth code gives tokens, a token names the user on later requests.
// SMS sign-in: a picture check (its answer kept per machine), then a code that is written to the log and the
// records (kind "sms") instead of being sent, then the code gives an auth code.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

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
            r.Add("GET", "/captcha/image", ImageCaptcha);                 // ImageCaptchaRequestData
            r.Add("GET", "/captcha/image/validation", ValidateCaptcha);  // ImageCaptchaValidationRequestData
            r.Add("POST", "/captcha/sms", SendSms);                       // SmsCaptchaRequestData
            r.Add("POST", "/authcode/sms", SmsSignIn);                    // SmsSignInRequestData
        }

        internal static object UserJson(User u, Db db) =>
            new { id = u.Id, name = u.Name, email = u.Email, mobile = u.Mobile, avatar = u.Avatar, type = u.Type,
                  accountType = EnterpriseHandlers.MemberOf(db, u.Id)?.AccountType ?? 0 };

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

        private static object Me(Ctx c) => UserJson(c.User, c.Db);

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

        private static string Machine(Ctx c) => c.H("Local-machine-code") ?? "";

        /// <summary>A new picture check for this machine: four digits drawn into a BMP (base64); the answer is kept.</summary>
        private static object ImageCaptcha(Ctx c)
        {
            var answer = new Random().Next(0, 10000).ToString("D4");
            c.Db.Captchas[Machine(c)] = answer;
            c.Db.Record("captcha", c, new JObject { ["answer"] = answer }, c.UserOrNull?.Id);
            return Convert.ToBase64String(Bitmap(answer));
        }

        private static bool Solves(Ctx c, string text) =>
            c.Db.Captchas.TryGetValue(Machine(c), out var answer) && string.Equals(answer, text?.Trim(), StringComparison.OrdinalIgnoreCase);

        private static object ValidateCaptcha(Ctx c) => Solves(c, c.Q("captcha"));

        /// <summary>Body {mobile, captcha}: the picture answer, then a code for a registered user's mobile; data: seconds to wait.</summary>
        private static object SendSms(Ctx c)
        {
            var mobile = c.Q("mobile")?.Trim();
            if (!Solves(c, c.Q("captcha"))) throw new ApiError(Codes.InvalidArgument, "wrong picture check");
            c.Db.Captchas.Remove(Machine(c));
            if (!c.Db.Users.Any(u => u.Type == 0 && u.Mobile == mobile)) throw new ApiError(Codes.InvalidArgument, "no user with mobile " + mobile);
            var code = new Random().Next(0, 1000000).ToString("D6");
            c.Db.SmsCodes[mobile] = code;
            c.Db.Record("sms", c, new JObject { ["mobile"] = mobile, ["code"] = code }, null);
            return 60;
        }

        /// <summary>Body {mobile, captcha}: the code last sent to the mobile (used once); data: the auth code.</summary>
        private static object SmsSignIn(Ctx c)
        {
            var mobile = c.Q("mobile")?.Trim();
            var code = c.Q("captcha")?.Trim();
            if (mobile == null || code == null || !c.Db.SmsCodes.TryGetValue(mobile, out var sent) || sent != code)
                throw new ApiError(Codes.InvalidArgument, "wrong SMS code");
            c.Db.SmsCodes.Remove(mobile);
            return NewSession(c.Db, c.Db.Users.First(u => u.Type == 0 && u.Mobile == mobile).Id).AuthCode;
        }

        /// <summary>The digits in a 3x5 dot font, 4 pixels a dot, dark on light, as a 24-bit BMP.</summary>
        private static byte[] Bitmap(string digits)
        {
            string[] font = { "111101101101111", "010110010010111", "111001111100111", "111001111001111", "101101111001001",
                              "111100111001111", "111100111101111", "111001001001001", "111101111101111", "111101111001111" };
            const int dot = 4, width = 80, height = 32;
            var stride = (width * 3 + 3) / 4 * 4;
            var pixels = new byte[stride * height];
            for (var y = 0; y < height; y++)
            for (var x = 0; x < width; x++)
            {
                var i = (x - 6) / 18;
                int gx = (x - 6 - i * 18) / dot, gy = (y - 6) / dot;
                var on = x >= 6 && y >= 6 && i < digits.Length && gx < 3 && gy < 5 && font[digits[i] - '0'][gy * 3 + gx] == '1';
                var row = (height - 1 - y) * stride + x * 3;
                pixels[row] = pixels[row + 1] = pixels[row + 2] = (byte)(on ? 40 : 235);
            }
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms, Encoding.ASCII))
            {
                w.Write((byte)'B'); w.Write((byte)'M'); w.Write(54 + pixels.Length); w.Write(0); w.Write(54);
                w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24); w.Write(0);
                w.Write(pixels.Length); w.Write(2835); w.Write(2835); w.Write(0); w.Write(0);
                w.Write(pixels);
                w.Flush();
                return ms.ToArray();
            }
        }
    }
}
