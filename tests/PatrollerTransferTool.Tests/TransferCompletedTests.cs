using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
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

        // The export page shows the transfer's size as set on the transfer, in steps of 1024.
        [Fact]
        public void TransferSize_IsShownInStepsOfThousandTwentyFour()
        {
            CultureInfo previous = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                var transferInfo = new TransferInfo { TransferSize = 1023 };
                Assert.Equal("1023 B", transferInfo.TransferSizeString);
                transferInfo.TransferSize = 1536;
                Assert.Equal("1.5 KB", transferInfo.TransferSizeString);
                transferInfo.TransferSize = 1288490189;
                Assert.Equal("1.2 GB", transferInfo.TransferSizeString);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }
    }
}
