/*
 * The events of the patroller that IPatroller and IHitProvider declare and that the other parts
 * of PatrollerBusinessLogic raise (through TriggerEvent, EventLauncher.Fire or Invoke).
 */
using System;
using Lantedor.QualaZo.Cloud.Infrastructure.Events;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Core
{
    public partial class PatrollerBusinessLogic
    {
        public event ProviderEventArgsDelegate<IHitProvider, HitChangedEventArgs> HitChanged;
        public event PermitFileParsedDelegate PermitFileParsed;
        public event EventHandler ActiveCameraChanged;
        public event EventHandler<AddressEventargs> AddressChanged;
        public event EventHandler<ConnectionStateChangedEventArgs> DataSharingConnectionStateChanged;
        public event EventHandler<DiskOccupancyEventArgs> DatabaseDiskOccupancy;
        public event EventHandler<DatabaseFullEventArgs> DatabaseFull;
        public event EventHandler DateTimeChanged;
        public event EventHandler<PatrollerInitializationErrorEventArgs> ErrorOnInitialization;
        public event EventHandler ExitReady;
        public event EventHandler FileParsingStarted;
        public event EventHandler<GenerateZipFileEventArgs> GenerateZipFileCompleted;
        public event EventHandler<HitEventArgs> HitMatched;
        public event EventHandler<HitEventArgs> HitModified;
        public event EventHandler HotlistsParsedFirstTime;
        public event EventHandler Initialized;
        public event DelegateImage LiveImageChanged;
        public event EventHandler LoggedOff;
        public event EventHandler LoggedOn;
        public event EventHandler MLPILocationChanged;
        public event EventHandler<Common.Facades.MessageChangedEventArgs> MessageChanged;
        public event EventHandler<DiskOccupancyEventArgs> OffloadDiskOccupancy;
        public event EventHandler OffloadStatusChanged;
        public event EventHandler PatrollerSettingsChanged;
        public event EventHandler PermitParsed;
        public event EventHandler PlateListsPropertiesLoaded;
        public event EventHandler<UnitGpsPositionEventArgs> PositionChanged;
        public event EventHandler<ReadDeletedEventArgs> ReadDeleted;
        public event EventHandler<ReadEventArgs> ReadReceived;
        public event EventHandler<RequestUserChangePasswordEventArg> RequestUserChangePassword
        {
            // Login reads the handlers from m_requestUserChangePassword.
            add { m_requestUserChangePassword += value; }
            remove { m_requestUserChangePassword -= value; }
        }
        public event EventHandler STSLoginExpired;
        public event EventHandler ServerConnectionChanged;
        public event EventHandler<ShowDueReadsEventArgs> ShowDueReadsChanged;
        public event EventHandler<MlpiTooManyReadsEventArgs> TooManyReadsInMlpiLocation;
        public event EventHandler<WindowStateEventArgs> WindowStateChanged;
    }
}
