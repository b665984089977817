using System;

namespace Ixnetec.Licensing
{
  /// <summary>
  /// This exception is triggered if your app is not part of the license for the supplied operating system.
  /// </summary>
  public class LicenseInvalidPlatformException : Exception
  {
    /// <summary>
    /// Constructors follow the standard exception pattern so callers can add a message or an inner
    /// cause.
    /// </summary>
    public LicenseInvalidPlatformException()
    { }

    public LicenseInvalidPlatformException(string message) : base(message)
    { }

    public LicenseInvalidPlatformException(string message, Exception inner) : base(message, inner)
    { }
  }
}
