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
  }
}
