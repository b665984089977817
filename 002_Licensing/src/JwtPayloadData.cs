/*
 * Holds the claims deserialized from a license token's JSON payload, and turns its exp and iat
 * Unix-second claims into local DateTime values that LicenseValidator compares.
 */
using System;
using System.Collections.Generic;

public class JwtPayloadData
{
  public string iss { get; set; } 
  public string aud { get; set; } 
  public int exp { get; set; } 
  public int iat { get; set; } 
  public string sub { get; set; } 
  public List<string> rights { get; set; } 
  public string given_name { get; set; } 
  public string family_name { get; set; } 
  public string email { get; set; } 
  public string type { get; set; } 
  public string lic_name { get; set; } 
  public string lic_uid { get; set; }
  public List<string> apps_windows { get; set; }

  private DateTime UnixTimeToDateTime(double unixTimestamp)
  {
    // Zero or negative values are rejected, including an exp or iat claim absent from the JSON and
    // left at the int default of 0.
    if (unixTimestamp <= 0)
    {
      throw new ArgumentException("unixTimestamp value must be positive");
    }
    System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
    // Seconds are added to the UTC epoch before conversion to local time, so 86400 gives one day
    // past the epoch.
    dtDateTime = dtDateTime.AddSeconds(unixTimestamp).ToLocalTime();
    return dtDateTime;
  }

  /// <summary>
  /// Gets the expiryTime defined in the license's payload.
  /// </summary>
  public DateTime GetExpirationTime()
  {
    return UnixTimeToDateTime(exp);
  }

  /// <summary>
  /// Gets the issue time defined in the license's payload
  /// </summary>
  public DateTime GetIssuedAtTime()
  {
    return UnixTimeToDateTime(iat);
  }
}
