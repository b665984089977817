using System;

namespace Ixnetec.Licensing
{
  /// <summary>
  /// This exception is triggered if your application is not part of the license.
  /// </summary>
  public class LicenseInvalidAppIdException : Exception
  {
    /// <summary>
    /// Constructors follow the standard exception pattern so callers can add a message or an inner
    /// cause.
    /// </summary>
    public LicenseInvalidAppIdException()
    { }

    public LicenseInvalidAppIdException(string message) : base(message)
    { }

    public LicenseInvalidAppIdException(string message, Exception inner) : base(message, inner)
    { }
  }
}
