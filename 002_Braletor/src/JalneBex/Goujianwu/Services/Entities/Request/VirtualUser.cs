/*
 * Keeps the identity the client presents to the server in one Windows credential entry named by
 * CredentialBox. CurrentUser reads the entry and returns the stored machine code and id when both
 * are present. Otherwise it calls GetVirtualUser, which generates machine information and gets an
 * id from GoujianwuServices.Services. It then writes the result and reads it back to log whether
 * the write held. UpdateVirtualUser overwrites the id, and ClearVirtualUser deletes the entry.
 * CurrentUser and ClearVirtualUser lock on the same CredentialBox string.
 */
using System;
using Braletor.JalneBex.Goujianwu.Tools.Logger;
using Braletor.JalneBex.Goujianwu.Tools.OS;
using Braletor.JalneBex.Goujianwu.Tools.Serialization;
using System.Runtime.Serialization;

namespace Braletor.JalneBex.Goujianwu.Services.Entities.Request
{
    /// <summary>
    /// 虚拟用户，用于与服务器标识用户的身份 
    /// </summary>
    [DataContract]
    class VirtualUser
    {
        #region Properties ...

        [DataMember(Name = "virtualUserId")]
        public long? VirtualUserId { get; set; }

        [DataMember(Name = "id")]
        public long? Id { get; set; }

        [DataMember(Name = "nonce")]
        public string Nonce { get; set; }

        /// <summary>
        /// Has no DataMember, so DataContract serialization leaves it out; it is kept only in the
        /// credential entry as Item1.
        /// </summary>
        public string MachineCode { get; set; }

        internal static VirtualUser CurrentUser
        {
            get
            {
                lock (CredentialBox)
                {
                    var credential = WindowsCredentialManager.Manager.ReadCredential(CredentialBox);
                    Logger.Info(string.Format("Credential:{0},{1}", !string.IsNullOrWhiteSpace(credential?.Item1), !string.IsNullOrWhiteSpace(credential?.Item2)));
                    // Both parts must be non-blank. Item2 is parsed with Convert.ToInt64, so a
                    // stored id that is not a number throws a FormatException.
                    if (!string.IsNullOrWhiteSpace(credential?.Item1) && !string.IsNullOrWhiteSpace(credential?.Item2))
                    {
                        // Id and Nonce stay null on this path; only the two stored values are
                        // restored.
                        return new VirtualUser
                        {
                            MachineCode = credential.Item1,
                            VirtualUserId = Convert.ToInt64(credential.Item2)
                        };
                    }
                    Logger.Info("Get New Credential!");
                    // The stored Item1 (the machine code, or null) is passed in as the machine code
                    // for the new registration.
                    var current = GetVirtualUser(credential?.Item1);
                    Logger.Debug(string.Format("New Session:{0}", current.Id));
                    // A null VirtualUserId is written as an empty string, which the next read
                    // treats as missing and registers again.
                    WindowsCredentialManager.Manager.WriteCredential(CredentialBox, current.MachineCode, current.VirtualUserId.ToString());
                    // This read-back only feeds the log; current is returned whether or not the
                    // write held.
                    var writenCredential = WindowsCredentialManager.Manager.ReadCredential(CredentialBox);
                    Logger.Info(string.Format("New credential:{0},{1}", !string.IsNullOrWhiteSpace(writenCredential?.Item1), !string.IsNullOrWhiteSpace(writenCredential?.Item2)));
                    if (string.IsNullOrWhiteSpace(writenCredential?.Item1) || string.IsNullOrWhiteSpace(writenCredential?.Item2))
                    {
                        Logger.Error("Fail to write credential");
                    }
                    return current;
                }
            }
        }

        /// <summary>
        /// Runs outside the lock. A null sessionId is stored as an empty string, so the next
        /// CurrentUser read registers anew.
        /// </summary>
        public void UpdateVirtualUser(long? sessionId)
        {
            WindowsCredentialManager.Manager.WriteCredential(CredentialBox, MachineCode, sessionId.ToString());
        }

        private static ILog Logger { get; } = LogManager.Manager.GetLogger<VirtualUser>();
        private static string CredentialBox { get; } = "GoujianwuCredential";
        #endregion

        #region Internal Methods ...
        internal static void ClearVirtualUser()
        {
            lock (CredentialBox)
            {
                WindowsCredentialManager.Manager.DeleteCredential(CredentialBox);
            }
        }

        internal static VirtualUser GetVirtualUser(string machineCode)
        {
            // The returned MachineCode is taken from the generated information, not copied from
            // the argument.
            var machineInfo = MachineInformation.Generate(machineCode);
            return new VirtualUser
            {
                VirtualUserId = GoujianwuServices.Services.GetVirtualUserIdByMachineInfo(machineInfo),
                MachineCode = machineInfo.MachineCode
            };
        }
        #endregion

    }
}
