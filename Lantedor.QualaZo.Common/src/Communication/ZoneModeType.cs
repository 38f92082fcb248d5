namespace Lantedor.QualaZo.Common.Communication
{
  /// <summary>
  /// Values are explicit so stored or exchanged numbers keep their meaning; append new modes rather
  /// than renumber.
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true)]
  public enum ZoneModeType
  {
    City = 0,
    University = 1,
    MLPI = 2,
    ParkingEnforcementEssential = 3,
    Motoscan = 4,
    /// <summary>Reads are tied to the polygon (parking lot) the unit is in.</summary>
    PolygonMode = 5,
    /// <summary>Reads are tied to the overtime zone the user selected.</summary>
    ShortTermMode = 6,
    /// <summary>Reads are tied to the selected overtime zone, for long-term inventory.</summary>
    OvertimeLpiMode = 7,
    /// <summary>Zones are managed by the back office.</summary>
    BackOffice = 8
  }
}
