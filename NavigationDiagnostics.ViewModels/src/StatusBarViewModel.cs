/*
 * Supplies the status bar texts. The app version is read from the running assembly's file version.
 * The board name is refreshed on the UI thread on each board-type change and gets the minimum
 * firmware note appended once a board is detected.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class StatusBarViewModel : BindableBase
    {
        private readonly IEventAggregator m_eventAggregator;

        public StatusBarViewModel(IEventAggregator eventAggregator)
        {
            m_eventAggregator = eventAggregator;
            eventAggregator.GetEvent<BoardTypeChangedEvent>().Subscribe(OnBoardTypeChanged, ThreadOption.UIThread);
        }

        public static string AppVersion
        {
            // CodeBase is a URI, so it is turned into a local path before FileVersionInfo reads
            // the file.
            get { return "Version " + FileVersionInfo.GetVersionInfo(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath).FileVersion; }
        }

        public string BoardTypeName { get; private set; }

        public static string MinimumFirmwareVersion
        {
            get { return "- NAV Fw v3.0.15 or later required"; }
        }

        private void OnBoardTypeChanged(BoardTypeId boardTypeId)
        {
            BoardTypeName = BoardTypeIds.GetName(boardTypeId);
            // When no board is detected, the bare name is shown without the firmware note.
            if(boardTypeId != BoardTypeId.NotDetected)
            {
                BoardTypeName += " " + MinimumFirmwareVersion;
            }
            RaisePropertyChanged("BoardTypeName");
        }
    }
}
