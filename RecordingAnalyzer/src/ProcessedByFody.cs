/// <summary>
/// Holds two internal version strings, one named for Fody and one for Costura.
/// </summary>
internal class ProcessedByFody
{
    internal const string FodyVersion = "4.0.2.0";
    internal const string Costura = "3.3.3.0";
}
