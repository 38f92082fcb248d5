/*
 * Where the tool runs: on the server or on a Patroller. The member names are what the XML
 * configuration stores under ToolLocationKey and what MainWindow compares them with.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums
{
    public enum ToolLocation
    {
        Server,
        Patroller
    }
}
