/*
 * Keeps a user name and secret per target name through the single shared Manager instance, and
 * picks the backend on each call. On Win32NT it uses the advapi32 CredRead, CredWrite and
 * CredDelete functions; elsewhere it uses a per-target subkey of the current user's registry with
 * UserName and Secret values. On Windows the secret is stored as UTF-16 bytes, so a read divides
 * the byte count by two to get characters. A not-found error makes a read return null and makes a
 * delete do nothing; any other Win32 error throws Win32Exception.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Braletor.Goujianwu.Tools.OS
{
    /// <summary>
    /// Generic credentials (a user name and a secret) kept under a target name. On Windows they
    /// live in the Windows Credential Manager; elsewhere (Mono) under HKCU\Software\Braletor\Credentials.
    /// </summary>
    public class WindowsCredentialManager
    {
        /// <summary>
        /// All three native calls pass this same type, so they address the same entry for a given
        /// target.
        /// </summary>
        private const int CredTypeGeneric = 1;
        private const int CredPersistLocalMachine = 2;
        private const int ErrorNotFound = 1168;
        private const string FallbackKey = @"Software\Braletor\Credentials";

        /// <summary>
        /// The constructor is private, so this field is the only instance.
        /// </summary>
        public static readonly WindowsCredentialManager Manager = new WindowsCredentialManager();

        private WindowsCredentialManager()
        {
        }

        /// <summary>
        /// This is checked on every call; Mono on other platforms reports a different PlatformID
        /// and takes the registry path.
        /// </summary>
        private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// Item1 is the user name and Item2 the secret; null when nothing is stored under the target.
        /// </summary>
        public Tuple<string, string> ReadCredential(string target)
        {
            if (!IsWindows)
            {
                // The key is opened read-only, and a missing subkey gives null, which becomes the
                // null result; a value that is not a string reads as a null item.
                using (var key = Registry.CurrentUser.OpenSubKey($@"{FallbackKey}\{target}", false))
                {
                    return key == null ? null : Tuple.Create(key.GetValue("UserName") as string, key.GetValue("Secret") as string);
                }
            }

            // On success the pointer refers to a native credential block that the finally below
            // must release.
            if (!CredRead(target, CredTypeGeneric, 0, out var pointer))
            {
                // This is read straight after the failed call, because SetLastError = true on the
                // import keeps the error code for this moment.
                var error = Marshal.GetLastWin32Error();
                if (error == ErrorNotFound)
                {
                    return null;
                }
                throw new Win32Exception(error);
            }

            try
            {
                // Copies the native struct into the managed Credential, marshalling its string
                // fields from Unicode pointers.
                var credential = Marshal.PtrToStructure<Credential>(pointer);
                // The blob size is in bytes, and WriteCredential stores UTF-16 at two bytes per
                // character, so a 10-byte blob gives 5 characters.
                var secret = credential.CredentialBlobSize > 0
                    ? Marshal.PtrToStringUni(credential.CredentialBlob, credential.CredentialBlobSize / 2)
                    : string.Empty;
                return Tuple.Create(credential.UserName, secret);
            }
            finally
            {
                // Runs even when marshalling throws, so the native block is never leaked.
                CredFree(pointer);
            }
        }

        public void WriteCredential(string target, string userName, string secret)
        {
            if (!IsWindows)
            {
                // Opens or creates the per-target key; null arguments are stored as empty strings,
                // so a later read returns "" rather than null.
                using (var key = Registry.CurrentUser.CreateSubKey($@"{FallbackKey}\{target}"))
                {
                    key.SetValue("UserName", userName ?? string.Empty);
                    key.SetValue("Secret", secret ?? string.Empty);
                }
                return;
            }

            // UTF-16 bytes, matching the divide-by-two on read.
            var blob = Encoding.Unicode.GetBytes(secret ?? string.Empty);
            // At least one byte is allocated so an empty secret still gets a real pointer, while
            // CredentialBlobSize stays 0.
            var blobPointer = Marshal.AllocHGlobal(Math.Max(blob.Length, 1));
            try
            {
                Marshal.Copy(blob, 0, blobPointer, blob.Length);
                var credential = new Credential
                {
                    Type = CredTypeGeneric,
                    TargetName = target,
                    UserName = userName,
                    CredentialBlob = blobPointer,
                    CredentialBlobSize = blob.Length,
                    Persist = CredPersistLocalMachine
                };
                if (!CredWrite(ref credential, 0))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            finally
            {
                // Freed after CredWrite returns, whether it succeeded or threw.
                Marshal.FreeHGlobal(blobPointer);
            }
        }

        /// <summary>
        /// Nothing happens when no credential is stored under the target.
        /// </summary>
        public void DeleteCredential(string target)
        {
            if (!IsWindows)
            {
                // The false argument means a missing subkey does not throw, which matches the
                // Windows path ignoring not-found.
                Registry.CurrentUser.DeleteSubKeyTree($@"{FallbackKey}\{target}", false);
                return;
            }

            if (!CredDelete(target, CredTypeGeneric, 0))
            {
                var error = Marshal.GetLastWin32Error();
                // Deleting a target that does not exist is ignored; other failures surface.
                if (error != ErrorNotFound)
                {
                    throw new Win32Exception(error);
                }
            }
        }

        [DllImport("advapi32.dll", EntryPoint = "CredReadW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredRead(string target, int type, int flags, out IntPtr credential);

        [DllImport("advapi32.dll", EntryPoint = "CredWriteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredWrite(ref Credential credential, int flags);

        [DllImport("advapi32.dll", EntryPoint = "CredDeleteW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CredDelete(string target, int type, int flags);

        [DllImport("advapi32.dll")]
        private static extern void CredFree(IntPtr buffer);

        /// <summary>
        /// The field order and types follow the native credential layout that CredRead and
        /// CredWrite exchange, so reordering or retyping a field corrupts marshalling in both
        /// directions.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct Credential
        {
            public int Flags;
            public int Type;
            public string TargetName;
            public string Comment;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
            public int CredentialBlobSize;
            public IntPtr CredentialBlob;
            public int Persist;
            public int AttributeCount;
            public IntPtr Attributes;
            public string TargetAlias;
            public string UserName;
        }
    }
}
