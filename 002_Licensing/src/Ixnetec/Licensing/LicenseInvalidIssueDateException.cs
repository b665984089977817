using System;

namespace Ixnetec.Licensing
{
  /// <summary>
  /// This exception is triggered if the expiration date of the license is not after its issue date.
  /// </summary>
  public class LicenseInvalidIssueDateException : Exception
  {
    /// <summary>
    /// The validator throws this when expiry equals or precedes the issue time. Equal times are
    /// rejected as well.
    /// </summary>
    public LicenseInvalidIssueDateException()
    { }

    public LicenseInvalidIssueDateException(string message) : base(message)
    { }

    public LicenseInvalidIssueDateException(string message, Exception inner) : base(message, inner)
    { }
  }
}
