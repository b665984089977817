using Ixnetec.Licensing;
using XmpCore;
using System.IO;
using System.Linq;


namespace BaXterX
{
    public static class Utility
    {
        /// <summary>
        /// Checks to see whether or not the document contains
        /// the Barbera namespace URI.
        /// </summary>
        /// <returns>Whether or not the document is a Barbera formatted eNote.</returns>
        public static bool containsBarberaMetadata(Stream xmp_stream)
        {
            // The answer comes from the parsed document's own properties, not from the
            // process-wide schema registry, which keeps namespaces from earlier documents.
            return XmpMetaFactory.Parse(xmp_stream, null)
                                 .Properties
                                 .Any(property => property.Namespace == ElementNames.WGSS_NAMESPACE_URI);
        }


        /// <summary>
        /// Checks to see whether or not the document contains
        /// the Barbera namespace URI.
        /// </summary>
        /// <returns>Whether or not the document is a Barbera formatted eNote.</returns>
        public static bool containsBarberaMetadata(string xmp_string)
        {
            // Same check as the stream overload, parsing from text instead.
            return XmpMetaFactory.ParseFromString(xmp_string, null)
                                 .Properties
                                 .Any(property => property.Namespace == ElementNames.WGSS_NAMESPACE_URI);
        }



        public static void setLicense(string license)
        {
            m_license_validator.SetLicense(license);
        }



        /// <summary>
        /// Checks the license for the provided feature name.
        /// </summary>
        /// <returns>Whether or not the provided feature exists in the asserted licensesource.</returns>
        internal static bool checkLicense(string feature)
        {
            return m_license_validator.HasFeature(feature);
        }

        private static string m_license = "";

        /// <summary>
        /// Shared singleton validator, so the licence set here applies to every caller of
        /// checkLicense.
        /// </summary>
        private static LicenseValidator m_license_validator = LicenseValidator.Instance;

    }
}
