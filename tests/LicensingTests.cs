/*
 * Tests the singleton licence validator and the time helpers on the JWT payload.
 * LicenseValidator.Instance keeps whatever SetLicense last stored, so each test sets its own value
 * first. SetLicense accepts even bad input without throwing, and the expected exceptions appear
 * only when HasFeature is called.
 */
using System;
using System.Security.Cryptography;
using Ixnetec.Licensing;
using Xunit;

// The licence validator and the XMP schema registry are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LicensingTests
{
    [Fact]
    public void HasFeatureWithoutLicenceThrows()
    {
        LicenseValidator.Instance.SetLicense(null);

        // A missing licence is reported by HasFeature with this exact message, not by SetLicense.
        var error = Assert.Throws<ArgumentException>(() => LicenseValidator.Instance.HasFeature("BAXTER_ACCESS"));
        Assert.Equal("License not set!", error.Message);
    }

    [Fact]
    public void TokenSignedWithAnotherKeyIsRejected()
    {
        // A fresh key stands in for any signer other than the one the validator expects; otherwise
        // the token is well formed and valid for a day (86400 seconds).
        using (RSA otherKey = RSA.Create(2048))
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var payload = new { iat = now, exp = now + 86400, type = "full", rights = new[] { "BAXTER_ACCESS" } };
            LicenseValidator.Instance.SetLicense(Jose.JWT.Encode(payload, otherKey, Jose.JwsAlgorithm.RS256));

            // A signature mismatch must raise Jose.IntegrityException in particular.
            Assert.Throws<Jose.IntegrityException>(() => LicenseValidator.Instance.HasFeature("BAXTER_ACCESS"));
        }
    }

    [Fact]
    public void TextThatIsNoTokenIsRejected()
    {
        LicenseValidator.Instance.SetLicense("not a token");

        // ThrowsAny accepts any JoseException subtype, because malformed text can fail while
        // parsing rather than during signature checks.
        Assert.ThrowsAny<Jose.JoseException>(() => LicenseValidator.Instance.HasFeature("BAXTER_ACCESS"));
    }

    [Fact]
    public void PayloadTimesAreSecondsFromTheUnixEpoch()
    {
        // The values 3600 and 86400 are one hour and one day after the Unix epoch, and the getters
        // return these times converted to local time.
        var payload = new JwtPayloadData { iat = 3600, exp = 86400 };

        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Assert.Equal(epoch.AddDays(1).ToLocalTime(), payload.GetExpirationTime());
        Assert.Equal(epoch.AddHours(1).ToLocalTime(), payload.GetIssuedAtTime());
    }

    [Fact]
    public void NonPositivePayloadTimeThrows()
    {
        // Zero is rejected just like a negative value, so the epoch itself is not accepted as a
        // payload time.
        var payload = new JwtPayloadData { iat = 0, exp = 86400 };
        Assert.Throws<ArgumentException>(() => payload.GetIssuedAtTime());

        payload = new JwtPayloadData { iat = 3600, exp = -1 };
        Assert.Throws<ArgumentException>(() => payload.GetExpirationTime());
    }
}
