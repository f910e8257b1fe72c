/*
 * Builds the sign-up request body for a virtual user. On first read it fills the OS version and
 * screen resolutions from the local machine and caches them in static fields, so every instance
 * shares them.
 */
namespace Braletor.Goujianwu.Services.Entities
{
    using System.Linq;
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Tools.OS;

    [JsonObject]
    [DataContract]
    internal class RequestVirtualUserSignUpEntity
    {
        private static string _screenResolutions;
        private static string _osVersion;

        [JsonProperty(PropertyName = "os")]
        [DataMember(Name = "os")]
        public string OsVersion
        {
            get { return _osVersion ?? (_osVersion = WindowsRegistry.OsVersion); }
            // Setting null makes the next read query the registry again.
            set { _osVersion = value; }
        }


        [JsonProperty(PropertyName = "machineCode")]
        [DataMember(Name = "machineCode")]
        public string MachineCode { get; set; }


        [JsonProperty(PropertyName = "resolution")]
        [DataMember(Name = "resolution")]
        public string ScreenResolution
        {
            get
            {
                string result = _screenResolutions;
                if (result == null)
                {
                    // Writes each screen size as WidthxHeight and joins them with commas, e.g. two
                    // screens of 1920x1080 and 1280x1024 give "1920x1080,1280x1024"; the result is
                    // then cached for all instances.
                    result = string.Join(",",
                        Machine.ScreenResolutions().Select(size => string.Format("{0}x{1}", size.Width, size.Height)));
                    _screenResolutions = result;
                }

                return result;
            }
            set { _screenResolutions = value; }
        }
    }
}
