/*
 * The four transfers the wizard can run; TransferViewModel picks its worker and TransferInfo its
 * images from this value.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums
{
    public enum TransferTask
    {
        ExportOffload,
        ImportOffload,
        ExportSettings,
        ImportSettings
    }
}
