/*
 * Keeps the desktop session, a machine code plus a session id, in the Windows credential store and
 * hands it out through CurrentSession. Reading that property returns the stored pair when both
 * parts are present. Otherwise it asks the service for a new session, persists it and returns it.
 * ClearSession deletes the entry, so the next read starts over. Reads-and-creates and deletes are
 * serialised by locking one shared static string.
 */
using System;
using System.Runtime.Serialization;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using Braletor.JalneBex.Goujianwu.Tools.Windows;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    [DataContract]
    class DesktopSession
    {
        private static ILog Logger { get; } = LogManager.Manager.GetLogger<DesktopSession>();

        [DataMember(Name = "sessionId")]
        public long? SessionId { get; set; }

        [DataMember(Name = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "nonce")]
        public string Nonce { get; set; }

        /// <summary>
        /// Not a DataMember, so data-contract serialization leaves it out.
        /// </summary>
        public string MachineCode { get; set; }

        /// <summary>
        /// Name of the credential entry. Being a single static string instance, it also serves as
        /// the lock object shared by CurrentSession and ClearSession.
        /// </summary>
        private static string CredentialBox { get; } = "GoujianwuCredential";

        internal static DesktopSession CurrentSession
        {
            get
            {
                lock (CredentialBox)
                {
                    var credential = WindowsCredentialManager.Manager.ReadCredential(CredentialBox);
                    // Logs the machine code but masks the session id as *** whenever one is
                    // present.
                    Logger.Info($"Credential:{credential?.Item1},{(string.IsNullOrWhiteSpace(credential?.Item2) ? string.Empty : "***")}");
                    // The stored entry is reused only if both parts are non-blank. Convert.ToInt64
                    // throws FormatException if the stored id is not a whole number.
                    if (!string.IsNullOrWhiteSpace(credential?.Item1) && !string.IsNullOrWhiteSpace(credential?.Item2))
                        return new DesktopSession
                        {
                            MachineCode = credential.Item1,
                            SessionId = Convert.ToInt64(credential.Item2)
                        };

                    Logger.Info($"Get New Credential!");
                    // Passes along any stored machine code, so an entry holding only a code keeps
                    // that code. With none stored, a fresh code is calculated.
                    var newSession = GetNewSession(credential?.Item1);
                    Logger.Debug($"New Session:{newSession.Id}");
                    WindowsCredentialManager.Manager.WriteCredential(CredentialBox, newSession.MachineCode, newSession.SessionId.ToString());
                    // Reads back what was just written. A failed write is only logged and the new
                    // session is still returned, so the next read will request yet another
                    // session.
                    var result = WindowsCredentialManager.Manager.ReadCredential(CredentialBox);
                    Logger.Info($"New credential:{result?.Item1},{(string.IsNullOrWhiteSpace(result?.Item2) ? string.Empty : "***")}");
                    if (string.IsNullOrWhiteSpace(result?.Item1) || string.IsNullOrWhiteSpace(result?.Item2))
                    {
                        Logger.Error("Fail to write credential");
                    }
                    return newSession;
                }
            }
        }

        public void UpdateSessionId(long? sessionId)
        {
            // Writes without taking the lock. A null id is written as an empty string, which
            // CurrentSession treats as missing and replaces with a new session.
            WindowsCredentialManager.Manager.WriteCredential(CredentialBox, MachineCode, sessionId.ToString());
        }

        internal static void ClearSession()
        {
            lock (CredentialBox)
            {
                WindowsCredentialManager.Manager.DeleteCredential(CredentialBox);
            }
        }

        private static DesktopSession GetNewSession(string machineCode)
        {
            var info = MachineInformation.Generate(machineCode);

            var sessionId = GoujianwuServices.Services.GetSessionByMachineInfo(info);
            return new DesktopSession
            {
                SessionId = sessionId,
                MachineCode = info.MachineCode
            };
        }
    }
}
