using System;
using System.IO;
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
    }
}
