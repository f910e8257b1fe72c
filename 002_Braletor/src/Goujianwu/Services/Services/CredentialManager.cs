/*
 * Keeps a machine code and auth code pair in the Windows credential store under one fixed target
 * name. When no usable pair is stored, it registers a virtual user through the "account" HTTP
 * service. Reads go through GetCredential, which returns the stored pair if both parts are
 * non-blank; otherwise it fetches an auth code for this machine's code, writes the pair back and
 * returns it. One single-slot semaphore serializes reads, sets and clears. Failures are logged
 * through Error and surface as false results or null rather than exceptions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Braletor.Goujianwu.Core.Entities.Authentication;
using Braletor.Goujianwu.Services.Entities;
using Braletor.Goujianwu.Services.Interfaces;
using Braletor.Goujianwu.Services.Requests.Authorization;
using Braletor.Goujianwu.Tools.Basic;
using Braletor.Goujianwu.Tools.Extensions;
using Braletor.Goujianwu.Tools.OS;
using Braletor.Goujianwu.Tools.Threading;

namespace Braletor.Goujianwu.Services.Services
{
    internal class CredentialManager : HttpService, ICredentialManager
    {
        /// <summary>
        /// Filled lazily by MachineInfo from the container on first use.
        /// </summary>
        private MachineInformation _machineInfo;
        /// <summary>
        /// Initial and maximum count of 1, so only one caller at a time is inside a locked using
        /// block.
        /// </summary>
        private SemaphoreSlim Semaphore { get; } = new SemaphoreSlim(1, 1);

        public CredentialManager() : base("account")
        {
        }

        /// <summary>
        /// Resolves on first access and reuses the cached instance afterward; if the container
        /// returns null, it is asked again on the next access.
        /// </summary>
        private MachineInformation MachineInfo => _machineInfo ?? (_machineInfo = Container.GetService<MachineInformation>());

        /// <summary>
        /// 清除授权码
        /// </summary>
        /// <returns></returns>
        public async Task<ResultWrapper> ClearAuthCode()
        {
            using (await Semaphore.LockAsync())
            {
                try
                {
                    // After the entry is removed, the next GetAuthCode or GetMachineCode finds
                    // nothing and signs up again.
                    WindowsCredentialManager.Manager.DeleteCredential(CredentialBox);
                    return await Task.FromResult(ResultWrapper.CreateByBoolean(true));
                }
                catch (Exception e)
                {
                    Error(e);
                    return await Task.FromResult(ResultWrapper.CreateByBoolean(false));
                }
            }
        }

        /// <summary>
        /// 获取授权码
        /// </summary>
        /// <returns></returns>
        public async Task<ResultWrapper<string>> GetAuthCode()
        {
            var credential = await GetCredential();
            var token = credential?.AuthCode;
            // Succeeds only when the token has non-whitespace text; a null credential from a
            // failed lookup yields a failed result.
            return ResultWrapper<string>.CreateByBoolean(!string.IsNullOrWhiteSpace(token), token);
        }

        /// <summary>
        /// 获取机器码
        /// </summary>
        /// <returns></returns>
        public async Task<ResultWrapper<string>> GetMachineCode()
        {
            var credential = await GetCredential();
            var machine = credential?.MachineCode;
            return ResultWrapper<string>.CreateByBoolean(!string.IsNullOrWhiteSpace(machine), machine);
        }

        /// <summary>
        /// 设置授权码
        /// </summary>
        /// <param name="authCode"></param>
        /// <returns></returns>
        public async Task<ResultWrapper> SetAuthCode(string authCode)
        {
            using (await Semaphore.LockAsync())
            {
                try
                {
                    // Pairs the given auth code with this machine's current code, not with any
                    // previously stored code.
                    WriteCredential(MachineInfo.MachineCode, authCode);
                    return await Task.FromResult(ResultWrapper.CreateByBoolean(true));
                }
                catch (Exception e)
                {
                    Error(e);
                    return await Task.FromResult(ResultWrapper.CreateByBoolean(false));
                }
            }
        }

        private async Task<Credential> GetCredential()
        {
            // The lock is held across the sign-up call too, so concurrent first reads wait here
            // instead of each registering.
            using (await Semaphore.LockAsync())
            {
                try
                {
                    var credential = WindowsCredentialManager.Manager.ReadCredential(CredentialBox);
                    // Item1 holds the machine code and Item2 the auth code, matching
                    // WriteCredential's argument order; a blank part counts as no credential.
                    if (credential != null && !string.IsNullOrWhiteSpace(credential.Item1) && !string.IsNullOrWhiteSpace(credential.Item2))
                    {
                        return await Task.FromResult(new Credential
                        {
                            MachineCode = credential.Item1,
                            AuthCode = credential.Item2,
                        });
                    }

                    var result = await SignUpVirtualUser();
                    if (result == null)
                    {
                        return null;
                    }
                    // WriteCredential swallows its own errors, so a failed write still returns the
                    // fetched pair, and the next read signs up again.
                    WriteCredential(result.MachineCode, result.AuthCode);

                    return result;
                }
                catch (Exception e)
                {
                    Error(e);
                    return null;
                }
            }
        }

        private async Task<Credential> SignUpVirtualUser()
        {
            try
            {
                var machineCode = MachineInfo.MachineCode;
                // The response body is used as the auth code as is; an empty reply is not rejected
                // here, but GetAuthCode will then report failure.
                string result = await FetchAsync<string>(new VirtualUserSignUpRequestData(new RequestVirtualUserSignUpEntity
                {
                    MachineCode = machineCode,
                })).ConfigureAwait(false);

                return new Credential
                {
                    MachineCode = machineCode,
                    AuthCode = result,
                };
            }
            catch (Exception e)
            {
                Error(e);
            }

            // Reached only after a logged exception; GetCredential then returns null without
            // writing anything.
            return null;
        }

        private void WriteCredential(string machineCode, string authCode)
        {
            try
            {
                WindowsCredentialManager.Manager.WriteCredential(CredentialBox, machineCode, authCode);
            }
            catch (Exception e)
            {
                Error("Write credential failed");
                Error(e);
            }
        }

        /// <summary>
        /// Single target name shared by every read, write and delete.
        /// </summary>
        private static string CredentialBox { get; } = "GoujianwuTokenContainer";
    }
}
