/*
 * Base for requests that send five client headers: plugin version, machine code, OS, host version
 * and screen resolutions. Each value is computed on first read and kept in a static field. So all
 * request instances of every subclass share the same values for the life of the process.
 */
using System;
using System.Linq;
using Braletor.JalneBex.Goujianwu.Core;
using Braletor.JalneBex.Goujianwu.Core.Utilities;
using Braletor.JalneBex.Goujianwu.Tools.OS;
using Braletor.JalneBex.Goujianwu.Tools.Rest;

namespace Braletor.JalneBex.Goujianwu.Services.Request
{
    public abstract class BaseRequestData : RequestData
    {
        /// <summary>
        /// A null in any of these fields means the value has not been computed yet, or its last
        /// computation yielded null.
        /// </summary>
        private static string _desktopVersion;
        private static string _machineCode;
        private static string _osVersion;
        private static string _revitApplicationVersion;
        private static string _screenResolutions;

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-plugin-version")]
        public string DesktopVersion
        {
            get
            {
                // A failed read stores null again, so that request sends a null header and the
                // next access tries again.
                if (_desktopVersion == null)
                {
                    try
                    {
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

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-machine-code")]
        public string MachineCode { get { return _machineCode ?? (_machineCode = MachineIdentification.CalculateMachineIdentification()); } }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-os")]
        public string OsVersion { get { return _osVersion ?? (_osVersion = WindowsRegistry.OsVersion); } }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-host-version")]
        public string RevitApplicationVersion
        {
            get
            {
                if (_revitApplicationVersion == null)
                {
                    try
                    {
                        // A RevitVersion of 2019 gives "Revit2019", the same form UserAgent uses.
                        _revitApplicationVersion = string.Format("Revit{0}", GoujianwuRuntime.CurrentRuntime.RevitVersion);
                    }
                    catch (Exception)
                    {
                        _revitApplicationVersion = null;
                    }
                }
                return _revitApplicationVersion;
            }
        }

        [RequestDataProperty(RequestDataType = RequestDataType.Header, Alias = "Local-resolution")]
        public string ScreenResolution { get { return _screenResolutions ?? (_screenResolutions = string.Join(",", Machine.ScreenResolutions().Select(size => string.Format("{0}x{1}", size.Width, size.Height)))); } }
    }
}
