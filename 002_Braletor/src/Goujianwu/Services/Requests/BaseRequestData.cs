/*
 * Supplies the client-environment headers shared by request payloads: plugin version, host
 * application name plus version, machine code, OS version, screen resolutions and a trigger header
 * set by the caller. Each computed value is cached in a static field, so the first successful read
 * is reused by every instance. A null result is not cached, so it is computed again on the next
 * read. The host runtime is resolved lazily from the container for each instance.
 */
using System;
using System.Linq;
using Braletor.Goujianwu.Core.Interfaces;
using Braletor.Goujianwu.Core.Utilities;
using Braletor.Goujianwu.Tools.OS;
using Braletor.Goujianwu.Tools.Rest;

namespace Braletor.Goujianwu.Services.Requests
{
    public abstract class BaseRequestData : RequestData
    {
        /// <summary>
        /// Static caches shared across all request instances; null means the value is not yet
        /// computed or the last attempt failed.
        /// </summary>
        private static string _desktopVersion;
        private static string _machineCode;
        private static string _osVersion;
        private static string _revitApplicationVersion;
        private static string _screenResolutions;

        private IRuntime _runtime;

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-plugin-version")]
        public string DesktopVersion
        {
            get
            {
                if (_desktopVersion == null)
                {
                    try
                    {
                        // A failure to read the registry leaves the cache null, so the property
                        // returns null and the lookup is tried again on the next read.
                        _desktopVersion = RegistryManager.Manager.CurrentVersion;
                    }
                    catch (Exception)
                    {
                        _desktopVersion = null;
                    }
                }
                return _desktopVersion;
            }
        }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-host-version")]
        public string HostingAppVersion
        {
            get
            {

                if (_revitApplicationVersion == null)
                {

                    try
                    {
                        // Name and version are joined with no separator. The cache is static while
                        // Runtime belongs to each instance, so the first instance to succeed fixes
                        // the value for all.
                        _revitApplicationVersion = Runtime.GetAppName() + Runtime.GetAppVersion();
                    }
                    catch (Exception)
                    {
                        _revitApplicationVersion = null;
                    }
                }
                return _revitApplicationVersion;
            }
        }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-machine-code")]
        public string MachineCode
        {
            get { return _machineCode ?? (_machineCode = MachineIdentification.CalculateMachineIdentification()); }
        }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-os")]
        public string OsVersion
        {
            get { return _osVersion ?? (_osVersion = WindowsRegistry.OsVersion); }
        }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-resolution")]
        public string ScreenResolution
        {
            get
            {
                // Joins every screen as WidthxHeight, so two screens give "1920x1080,1280x1024".
                return _screenResolutions ??
                       (_screenResolutions =
                           string.Join(",",
                               Machine.ScreenResolutions()
                                   .Select(size => string.Format("{0}x{1}", size.Width, size.Height))));
            }
        }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-trigger")]
        public string Trigger { get; set; }

        protected IRuntime Runtime
        {
            get { return _runtime ?? (_runtime = Container.GetService<IRuntime>()); }
        }
    }
}
