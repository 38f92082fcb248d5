using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Formatters;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels;
using Xunit;

namespace PatrollerTransferTool.Tests
{
    public class TransferCompletedTests
    {
        [Fact]
        public void FinishPage_DriveNotRemovable_RemoveButtonDisabledWithReason()
        {
            // An export whose destination folder stands in for the stick: it is on no removable
            // drive, so there is nothing to eject.
            var transferInfo = new TransferInfo
            {
                TransferTask = TransferTask.ExportOffload,
                DestinationPath = Path.Combine(Path.GetTempPath(), "Patroller Transfer Tool", "Offload")
            };
            var viewModel = new TransferCompletedViewModel(transferInfo);

            Assert.Null(viewModel.UsbToRemove);
            Assert.False(viewModel.ClickCommand.CanExecute("RemoveDrive"));
            Assert.Equal("The drive is no longer connected to the computer.", viewModel.ErrorMessage);
            Assert.True(viewModel.ClickCommand.CanExecute("Finish"));
        }

        [Fact]
        public void FormatBytes_StepsUpByThousandTwentyFour()
        {
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("0 B", ByteFormatter.FormatBytes(0));
                Assert.Equal("1023 B", ByteFormatter.FormatBytes(1023));
                Assert.Equal("1.5 KB", ByteFormatter.FormatBytes(1536));
                Assert.Equal("1.2 GB", ByteFormatter.FormatBytes(1288490189));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
