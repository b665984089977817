using System;
using System.Linq;
using Newtonsoft.Json;

namespace Ixnetec.Licensing
{
    /// <summary>
    /// The main licensing class, used to verify the license provided by the Ixnetec Licensing System.
    /// </summary>
    public class LicenseValidator
    {
        /// <summary>
        /// This is the public key corresponding to the private key that was used to sign the JWT.
        /// </summary>
        private string m_publicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAvi9bZgApwqNJzd2OSUr7qNFnCZTgku67b9ZGRdAaQzjK8Pb0Pt / O1c17th6Cf0PNGOj8pRlRLokclaO + 1jHYs7JJfs6BxSEBpXZv3ZObJfXGmsIi7TQZU+LJ5TzzgekCcoauFwlaCRr14A1CBcllcM9EBKVwEtayEFsSnPKNAlZL9th19MK9Bffb/ZlePBZ3pU03NAbCZtbfYvAAmKWPqkZR4N5H9/A8S5OL66yi3h6yTOXNDW+Gbpp8kJKcka2/gJN3J9vJTQ7omLzVrVBFJ6i+9F/WMNqRAm9se+N9TrHYyAX3Zqf5UQaoIKfz8CDPvRkJgxaQpkIUU4X6ECBDrQIDAQAB";

        /// <summary>
        /// Retrieve a static instance
        /// </summary>
        public static readonly LicenseValidator Instance = new LicenseValidator();

        /// <summary>
        /// Internal handle to license.
        /// </summary>
        string m_license;

        #region Public methods

        /// <summary>
        /// Only stores the token. Nothing is decoded or checked until HasFeature runs, so a bad
        /// token fails there, not here.
        /// </summary>
        public void SetLicense(string license)
        {
            m_license = license;
        }


        /// <summary>
        /// Checks if the use has set right for the supplied feature.
        /// </summary>
        /// <param name="featureName">The name of the feature. This is supplied to you by the licensing portal.</param>
        /// <returns>true if the is part of the license, false in any other case or if the feature was invalid/unknown.</returns>
        public bool HasFeature(string featureName)
        {
            bool hasFeature = false;

            // The token is decoded and its signature checked on every call, so a later SetLicense
            // takes effect immediately.
            JwtPayloadData payload = GetPayloadData();
            // Validation runs before the rights lookup, so an invalid licence throws instead of
            // returning false.
            ValidateLicense(payload);

            // This is an exact, case-sensitive match. A payload without a rights claim leaves
            // rights null, and Any then throws.
            if (payload.rights.Any(right => right == featureName))
            {
                hasFeature = true;
            }

            return hasFeature;
        }


        #endregion

        #region Private methods
        /// <summary>
        /// The constructor is private, so the class is reached only through Instance.
        /// </summary>
        private LicenseValidator()
        { }


        /// <summary>
        /// Tests if all elements of the license match.
        /// </summary>
        private void ValidateLicense(JwtPayloadData payload)
        {
            // Deserializing the JSON literal null yields a null payload.
            if (payload == null)
            {
                throw new ArgumentException("No license has been provided!");
            }

            DateTime exp = payload.GetExpirationTime();
            DateTime iat = payload.GetIssuedAtTime();

            // Both values are local times from the same conversion, so they compare consistently.
            if (exp.CompareTo(iat) <= 0)
            {
                throw new LicenseInvalidIssueDateException("Expiration date/time should be after 'Issued at' date/time.");
            }

            // Only the exact type "eval" is checked for expiry. Any other type is accepted past
            // its exp.
            bool mustValidateExpireDate = (payload.type == "eval");
            if (mustValidateExpireDate)
            {
                // Both sides are local time, matching the conversion in JwtPayloadData.
                if (DateTime.Now >= exp)
                {
                    throw new LicenseExpiredException("The evaluation period has expired.");
                }
            }
        }


        /// <summary>
        /// Retrieves the payload of the application's license.
        /// </summary>
        private JwtPayloadData GetPayloadData()
        {
            if (string.IsNullOrEmpty(m_license))
            {
                throw new ArgumentException("License not set!");
            }

            // The key is parsed again on each call.
            var publicRsaKey = JosePCL.Keys.Rsa.PublicKey.Load(m_publicKey);
            // Only a token signed with the private key matching m_publicKey decodes here, so the
            // payload below comes from a verified token.
            string jwtPayload = JosePCL.Jwt.Decode(m_license, publicRsaKey);

            JwtPayloadData payload = (JwtPayloadData)JsonConvert.DeserializeObject(jwtPayload, typeof(JwtPayloadData));

            return payload;
        }

        #endregion
    }
}
