/*
 * Names mapping methods by explicit number, with None as zero.
 */
namespace Lantedor.QualaZo.Common.Communication
{
  [System.Reflection.Obfuscation(Exclude = true)]
  public enum MappingMethodType
  {
    None = 0,
    CalveRix = 1,
    /// <summary>
    /// No member has the value 2.
    /// </summary>
    SmartNode = 3
  }
}
