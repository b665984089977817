/*
 * Base of Document, Field, Page and Reader; its internal constructor runs first and throws when
 * Utility.checkLicense returns false.
 */
using System;

namespace BaXterX
{
    public class LicensedConstructor
    {
        private readonly string BAXTER_LICENSE_STRING = "BAXTER_ACCESS";

		internal LicensedConstructor()
        {
			Boolean license_ok = Utility.checkLicense (BAXTER_LICENSE_STRING);

			if (!license_ok) {
				throw new Exception ("The provided License does not have rights to use BaXter.");
			}
        }
    }
}
