using System;

namespace Ixnetec.Licensing
{
  /// <summary>
  /// This exception is triggered if the license is expired.
  /// </summary>
  public class LicenseExpiredException : Exception
  {
    /// <summary>
    /// Thrown by the validator only for evaluation licences whose expiry has passed.
    /// </summary>
    public LicenseExpiredException()
    { }

    public LicenseExpiredException(string message) : base(message)
    { }

    public LicenseExpiredException(string message, Exception inner) : base(message, inner)
    { }
  }
}
