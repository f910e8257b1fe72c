namespace Braletor.Goujianwu.Tools.Revit.RevitAddinDetector
{
    /// <summary>
    /// One AddIn entry of a Revit .addin manifest.
    /// </summary>
    public class Addin
    {
        public string AddInId { get; set; }

        public string Assembly { get; set; }

        public string FullClassName { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// "Application", "DBApplication" or "Command".
        /// </summary>
        public string Type { get; set; }

        public string VendorId { get; set; }
    }
}
