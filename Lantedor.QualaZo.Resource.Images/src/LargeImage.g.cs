namespace Lantedor.QualaZo.Resource.Images
{
    public enum LargeImage
    {
        /// <summary>
        /// No Image
        /// </summary>
        None,
        /// <summary>
        /// Images/Large/ParkingInventory.png
        /// </summary>
        ParkingInventory,
        /// <summary>
        /// Images/Large/ReportDailyUsagePerPatroller.png
        /// </summary>
        ReportDailyUsagePerPatroller,
        /// <summary>
        /// Images/Large/ReportHits.png
        /// </summary>
        ReportHits,
        /// <summary>
        /// Images/Large/ReportLogonsPerPatroller.png
        /// </summary>
        ReportLogonsPerPatroller,
        /// <summary>
        /// Images/Large/ReportParkingInventory.png
        /// </summary>
        ReportParkingInventory,
        /// <summary>
        /// Images/Large/ReportPatrollerPlayback.png
        /// </summary>
        ReportPatrollerPlayback,
        /// <summary>
        /// Images/Large/ReportReads.png
        /// </summary>
        ReportReads,
        /// <summary>
        /// Images/Large/ReportReadsHitsPerDay.png
        /// </summary>
        ReportReadsHitsPerDay,
        /// <summary>
        /// Images/Large/ReportReadsHitsPerZone.png
        /// </summary>
        ReportReadsHitsPerZone,
        /// <summary>
        /// Images/Large/ReportZoneOccupancy.png
        /// </summary>
        ReportZoneOccupancy,
        /// <summary>
        /// Images/Large/Tire.png
        /// </summary>
        Tire,
        /// <summary>
        /// Images/Large/Information.png
        /// </summary>
        Information,
        /// <summary>
        /// Images/Large/CriticalError.png
        /// </summary>
        CriticalError,
        /// <summary>
        /// Images/Large/Warning.png
        /// </summary>
        Warning,
        /// <summary>
        /// Images/Large/Question.png
        /// </summary>
        Question,
        /// <summary>
        /// Images/Large/Hotlist.png
        /// </summary>
        Hotlist,
        /// <summary>
        /// Images/Large/HotlistPartial.png
        /// </summary>
        HotlistPartial,
        /// <summary>
        /// Images/Large/SelectAll.png
        /// </summary>
        SelectAll,
        /// <summary>
        /// Images/Large/DeselectAll.png
        /// </summary>
        DeselectAll,
        /// <summary>
        /// Images/Large/Permit.png
        /// </summary>
        Permit,
        /// <summary>
        /// Images/Large/Overtime.png
        /// </summary>
        Overtime,
        /// <summary>
        /// Images/Large/Add.png
        /// </summary>
        Add,
        /// <summary>
        /// Images/Large/Remove.png
        /// </summary>
        Remove,
        /// <summary>
        /// Images/Large/Edit.png
        /// </summary>
        Edit,
        /// <summary>
        /// Images/Large/DiscoveryTool.png
        /// </summary>
        DiscoveryTool,
        /// <summary>
        /// Images/Large/User.png
        /// </summary>
        User,
        /// <summary>
        /// Images/Large/ParkingFacility.png
        /// </summary>
        ParkingFacility,
        /// <summary>
        /// Images/Large/ServiceLPRManager.png
        /// </summary>
        ServiceLprManager,
        /// <summary>
        /// Images/Large/Patroller.png
        /// </summary>
        Patroller,
        /// <summary>
        /// Images/Large/Plate.png
        /// </summary>
        Plate,
        /// <summary>
        /// Images/Large/Directory2.png
        /// </summary>
        Directory2,
        /// <summary>
        /// Images/Large/UnitSharp.png
        /// </summary>
        UnitSharp,
        /// <summary>
        /// Images/Large/GenericApplication.png
        /// </summary>
        GenericApplication,
        /// <summary>
        /// Images/Large/PuzzleBlue.png
        /// </summary>
        PuzzleBlue,
        /// <summary>
        /// Images/Large/Alarm.png
        /// </summary>
        Alarm,
        /// <summary>
        /// Images/Large/UpdateService.png
        /// </summary>
        UpdateService,
        /// <summary>
        /// Images/Large/Shared.png
        /// </summary>
        Shared,
        /// <summary>
        /// Images/Large/PatrollerConfigTool.png
        /// </summary>
        PatrollerConfigTool,
        /// <summary>
        /// Images/Large/Import.png
        /// </summary>
        Import,
        /// <summary>
        /// Images/Large/Export.png
        /// </summary>
        Export,
        /// <summary>
        /// Images/Large/PayByPlate.png
        /// </summary>
        PayByPlate,
        /// <summary>
        /// Images/Large/AddAndMatch.png
        /// </summary>
        AddAndMatch,
        /// <summary>
        /// Images/Large/TeamPicture.png
        /// </summary>
        TeamPicture,
        /// <summary>
        /// Images/Large/DataSharing.png
        /// </summary>
        DataSharing,
        /// <summary>
        /// Images/Large/City.png
        /// </summary>
        City,
        /// <summary>
        /// Images/Large/Editor.png
        /// </summary>
        Editor,
        /// <summary>
        /// Images/Large/Error16.png
        /// </summary>
        Error16,
        /// <summary>
        /// Images/Large/OverTimer16.png
        /// </summary>
        OverTimer16,
        /// <summary>
        /// Images/Large/TrayIconGreen16.png
        /// </summary>
        TrayIconGreen16,
        /// <summary>
        /// Images/Large/TrayIconRed16.png
        /// </summary>
        TrayIconRed16,
        /// <summary>
        /// Images/Large/QualaZoLicensePlateRecognitionMobile.png
        /// </summary>
        QualaZoLicensePlateRecognitionMobile,
    }
}
