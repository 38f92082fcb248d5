-- caller: DataSet/BackOfficeDataSet.Designer.cs (SearchReads), DataSet/BackOfficeDataSet.SearchesAndUpdates.cs; procs below
EXEC(N'CREATE FUNCTION [dbo].[StringToGuidList]
(
    @List nvarchar(max)
)
RETURNS @Result TABLE (GUID uniqueidentifier NOT NULL)
AS
BEGIN
    DECLARE @Start int, @End int, @Item nvarchar(max)
    SET @Start = 1
    WHILE @List IS NOT NULL AND @Start <= LEN(@List) + 1
    BEGIN
        SET @End = CHARINDEX(N'','', @List, @Start)
        IF @End = 0
            SET @End = LEN(@List) + 1
        SET @Item = LTRIM(RTRIM(SUBSTRING(@List, @Start, @End - @Start)))
        IF @Item <> N''''
            INSERT INTO @Result (GUID) VALUES (CONVERT(uniqueidentifier, @Item))
        SET @Start = @End + 1
    END
    RETURN
END');

-- caller: BackOfficeDataSet.SharedHelpers.cs WriteRecordAttribute (command built in BackOfficeDataSet.CommandsAndReads.cs InitializeCommands)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateAttribute_Write]
    @AttributeName nvarchar(255),
    @Value nvarchar(max),
    @AttributeID uniqueidentifier OUTPUT
AS
SET NOCOUNT ON
IF @AttributeName IS NULL
    RETURN 1
SET @AttributeID = NEWID()
INSERT INTO dbo.Attributes (attributeID, attributeName, value)
VALUES (@AttributeID, @AttributeName, @Value)
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs WriteCamera
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateCamera_Write]
    @CameraName nvarchar(255),
    @SourceName nvarchar(255),
    @UnitID uniqueidentifier,
    @CameraID uniqueidentifier OUTPUT
AS
SET NOCOUNT ON
SET @CameraID = NULL
SELECT TOP 1 @CameraID = cameraID
FROM dbo.Cameras
WHERE ISNULL(name, N'''') = ISNULL(@CameraName, N'''')
  AND ISNULL(sourceName, N'''') = ISNULL(@SourceName, N'''')
  AND (unitID = @UnitID OR (unitID IS NULL AND @UnitID IS NULL))
IF @CameraID IS NULL
BEGIN
    SET @CameraID = NEWID()
    INSERT INTO dbo.Cameras (cameraID, unitID, name, sourceName)
    VALUES (@CameraID, @UnitID, @CameraName, @SourceName)
END
RETURN 0');

-- caller: BackOfficeDataSet.VehicleWriteAndReaders.Designer.cs WriteVehicle (ReadID) and BackOfficeDataSet.SearchesAndUpdates.cs WriteHit (HitID)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateEntityAttribute_Write]
    @ReadID uniqueidentifier = NULL,
    @HitID uniqueidentifier = NULL,
    @AttributeID uniqueidentifier
AS
SET NOCOUNT ON
IF @AttributeID IS NULL OR (@ReadID IS NULL AND @HitID IS NULL)
    RETURN 1
IF @ReadID IS NOT NULL
   AND NOT EXISTS (SELECT 1 FROM dbo.ReadAttributes WHERE readID = @ReadID AND attributeID = @AttributeID)
    INSERT INTO dbo.ReadAttributes (readID, attributeID) VALUES (@ReadID, @AttributeID)
IF @HitID IS NOT NULL
   AND NOT EXISTS (SELECT 1 FROM dbo.HitAttributes WHERE hitID = @HitID AND attributeID = @AttributeID)
    INSERT INTO dbo.HitAttributes (hitID, attributeID) VALUES (@HitID, @AttributeID)
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs WriteCameraImage
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateImage_Write]
    @TimeStamp datetime,
    @Purpose nvarchar(50),
    @ReadID uniqueidentifier,
    @Data varbinary(max) = NULL,
    @ImageID uniqueidentifier = NULL,
    @CameraName nvarchar(255) = N'''',
    @SourceName nvarchar(255) = N'''',
    @Watermark varbinary(max) = NULL
AS
SET NOCOUNT ON
DECLARE @CameraID uniqueidentifier
DECLARE @UnitID uniqueidentifier
IF @ImageID IS NULL
    SET @ImageID = NEWID()
IF EXISTS (SELECT 1 FROM dbo.Images WHERE imageID = @ImageID)
    RETURN 1
IF ISNULL(@CameraName, N'''') <> N'''' OR ISNULL(@SourceName, N'''') <> N''''
BEGIN
    SELECT @UnitID = unitID FROM dbo.Reads WHERE readID = @ReadID
    SELECT TOP 1 @CameraID = cameraID
    FROM dbo.Cameras
    WHERE ISNULL(name, N'''') = ISNULL(@CameraName, N'''')
      AND ISNULL(sourceName, N'''') = ISNULL(@SourceName, N'''')
    ORDER BY CASE WHEN unitID = @UnitID THEN 0 ELSE 1 END
    IF @CameraID IS NULL
    BEGIN
        SET @CameraID = NEWID()
        INSERT INTO dbo.Cameras (cameraID, unitID, name, sourceName)
        VALUES (@CameraID, @UnitID, @CameraName, @SourceName)
    END
END
INSERT INTO dbo.Images (imageID, timeStamp, cameraID, readID, purpose, data, arcLengthDistance, watermark)
VALUES (@ImageID, @TimeStamp, @CameraID, @ReadID, @Purpose, @Data, NULL, @Watermark)
RETURN 0');

-- caller: BackOfficeDataSet.VehicleWriteAndReaders.Designer.cs WriteVehicle (0 = read already there, 1 = written, >1 = error)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateRead_Write]
    @TimeStamp datetime,
    @Source nvarchar(50),
    @PlateOrPrimaryIdentifier nvarchar(50),
    @UnitStateID uniqueidentifier = NULL,
    @UnitID uniqueidentifier = NULL,
    @UserID uniqueidentifier = NULL,
    @Latitude float = NULL,
    @Longitude float = NULL,
    @ReadID uniqueidentifier,
    @Watermark varbinary(max) = NULL,
    @AnalyticsInfo xml = NULL,
    @StreetNumber int = NULL,
    @StreetName nvarchar(255) = NULL,
    @City nvarchar(255) = NULL,
    @PostalCode nvarchar(50) = NULL,
    @ForwardIntersectionStreetName nvarchar(255) = NULL,
    @BackwardIntersectionStreetName nvarchar(255) = NULL,
    @IsUploadedToCloud tinyint = 0,
    @AreTireImagesUploadedToCloud tinyint = 0,
    @OldVehicleId uniqueidentifier = NULL,
    @Expiration datetime = NULL,
    @IsEdited tinyint = 0
AS
SET NOCOUNT ON
IF @ReadID IS NULL OR @TimeStamp IS NULL
    RETURN 2
IF EXISTS (SELECT 1 FROM dbo.Reads WHERE readID = @ReadID)
    RETURN 0
INSERT INTO dbo.Reads (readID, timeStamp, source, plateOrPrimaryIdentifier, unitStateID, unitID,
    latitude, longitude, userID, analyticsInfo, watermark, streetNumber, streetName, city, postalCode,
    forwardIntersectionStreetName, backwardIntersectionStreetName, IsUploadedToCloud,
    AreTireImagesUploadedToCloud, OldVehicleId, Expiration, IsEdited)
VALUES (@ReadID, @TimeStamp, ISNULL(@Source, N''''), @PlateOrPrimaryIdentifier, @UnitStateID, @UnitID,
    @Latitude, @Longitude, @UserID, CAST(@AnalyticsInfo AS nvarchar(max)), @Watermark, @StreetNumber,
    @StreetName, @City, @PostalCode, @ForwardIntersectionStreetName, @BackwardIntersectionStreetName,
    CASE WHEN ISNULL(@IsUploadedToCloud, 0) = 0 THEN 0 ELSE 1 END,
    CASE WHEN ISNULL(@AreTireImagesUploadedToCloud, 0) = 0 THEN 0 ELSE 1 END,
    @OldVehicleId, @Expiration,
    CASE WHEN ISNULL(@IsEdited, 0) = 0 THEN 0 ELSE 1 END)
RETURN 1');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs WriteCameraTireImage
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateTireImage_Write]
    @TimeStamp datetime,
    @Purpose nvarchar(50) = NULL,
    @TireImageID uniqueidentifier,
    @CameraID uniqueidentifier = NULL,
    @ArcLengthDistance float = NULL,
    @data varbinary(max) = NULL
AS
SET NOCOUNT ON
IF @TireImageID IS NULL
    RETURN 1
IF EXISTS (SELECT 1 FROM dbo.TireImages WHERE tireImageID = @TireImageID)
    RETURN 1
INSERT INTO dbo.TireImages (tireImageID, timeStamp, cameraID, purpose, data, arcLengthDistance)
VALUES (@TireImageID, @TimeStamp, @CameraID, @Purpose, @data, @ArcLengthDistance)
RETURN 0');

-- caller: BackOfficeDataSet.CommandsAndReads.cs InitializeCommands (WriteLink: Parent, PlateNumber; WriteReadLink: NewRead, Parent)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateVehicleLink_Write]
    @Parent uniqueidentifier,
    @PlateNumber nvarchar(50) = NULL,
    @NewRead uniqueidentifier = NULL
AS
SET NOCOUNT ON
IF @Parent IS NULL
    RETURN 1
IF NOT EXISTS (SELECT 1 FROM dbo.Links WHERE linkID = @Parent)
BEGIN
    IF @PlateNumber IS NULL
        SELECT @PlateNumber = plateOrPrimaryIdentifier FROM dbo.Reads WHERE readID = @Parent
    INSERT INTO dbo.Links (linkID, plateNumber) VALUES (@Parent, @PlateNumber)
    IF EXISTS (SELECT 1 FROM dbo.Reads WHERE readID = @Parent)
       AND NOT EXISTS (SELECT 1 FROM dbo.ReadLinks WHERE readID = @Parent AND linkID = @Parent)
        INSERT INTO dbo.ReadLinks (readID, linkID) VALUES (@Parent, @Parent)
END
ELSE IF @PlateNumber IS NOT NULL
    UPDATE dbo.Links SET plateNumber = @PlateNumber WHERE linkID = @Parent
IF @NewRead IS NOT NULL
   AND NOT EXISTS (SELECT 1 FROM dbo.ReadLinks WHERE readID = @NewRead AND linkID = @Parent)
    INSERT INTO dbo.ReadLinks (readID, linkID) VALUES (@NewRead, @Parent)
RETURN 0');

-- caller: BackOfficeDataSet.CommandsAndReads.cs ReadAllDatabaseInfo
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetAllDatabaseInfo_Read]
AS
SET NOCOUNT ON
SELECT versionGuid, databaseUpdateDate
FROM dbo.DatabaseInfo
ORDER BY databaseUpdateDate');

-- caller: BackOfficeDataSet.VehicleWriteAndReaders.Designer.cs GetReadAttributes (ReadID) / ReadAttributes(Guid) (HitID); columns read by ordinal 1 and 2
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetAttributesByHotListOrUserOrRead_Read]
    @ReadID uniqueidentifier = NULL,
    @HitID uniqueidentifier = NULL
AS
SET NOCOUNT ON
SELECT A.attributeID, A.attributeName, ISNULL(A.value, N'''') AS value
FROM dbo.Attributes AS A
WHERE (@ReadID IS NOT NULL
       AND A.attributeID IN (SELECT RA.attributeID FROM dbo.ReadAttributes AS RA WHERE RA.readID = @ReadID))
   OR (@HitID IS NOT NULL
       AND A.attributeID IN (SELECT HA.attributeID FROM dbo.HitAttributes AS HA WHERE HA.hitID = @HitID))');

-- caller: BackOfficeDataSet.VehicleWriteAndReaders.Designer.cs ReadCameraInfo/ReadCameraInfoReader (CameraID), BackOfficeDataSet.CommandsAndReads.cs ReadCameras (CameraID NULL)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetCameras_Read]
    @CameraID uniqueidentifier = NULL
AS
SET NOCOUNT ON
SELECT cameraID, unitID, ISNULL(name, N'''') AS name, ISNULL(sourceName, N'''') AS sourceName
FROM dbo.Cameras
WHERE @CameraID IS NULL OR cameraID = @CameraID');

-- caller: BackOfficeDataSet.VehicleWriteAndReaders.Designer.cs ReadHit, BackOfficeDataSet.WritesAndDeletes.cs GetHitsFromReadId/GetHitsFromVehicle, BackOfficeDataSet.CommandsAndReads.cs ReadAllHits/ReadHit
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetHits_Read]
    @HitID uniqueidentifier = NULL,
    @ReadID uniqueidentifier = NULL
AS
SET NOCOUNT ON
SELECT hitID, readID, dateTimeStamp, hotlistCategoryID,
    ISNULL(matchPlate, N'''') AS matchPlate,
    ISNULL(displayPlate, N'''') AS displayPlate,
    ISNULL(matchState, N'''') AS matchState,
    ISNULL(userAction, N''None'') AS userAction,
    acceptedHitCanEnforce, acceptedHitCanNotEnforce, watermark
FROM dbo.Hits
WHERE (@HitID IS NULL OR hitID = @HitID)
  AND (@ReadID IS NULL OR readID = @ReadID)
ORDER BY dateTimeStamp');

-- caller: BackOfficeDataSet.VehicleWriteAndReaders.Designer.cs ReadHotlistCategory (HotListCategoryId), BackOfficeDataSet.Designer.cs ReadHitCategory (HotlistCategory), BackOfficeDataSet.CommandsAndReads.cs ReadAllHotlistCategories
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetHotlistCategories_Read]
    @HotListCategoryId uniqueidentifier = NULL,
    @HotlistCategory nvarchar(255) = NULL
AS
SET NOCOUNT ON
SELECT hotlistCategoryID, hotlistCategory
FROM dbo.HotlistCategory
WHERE (@HotListCategoryId IS NULL OR hotlistCategoryID = @HotListCategoryId)
  AND (@HotlistCategory IS NULL OR hotlistCategory = @HotlistCategory)
ORDER BY hotlistCategory');

-- caller: BackofficeDataset.cs ReadCameraImage (ReadID, Purpose), BackOfficeDataSet.CommandsAndReads.cs ReadCameraImage(Guid) (ImageID); 8 columns, read by ordinal 0,1,2,5,6,7
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetImagesRead]
    @ReadID uniqueidentifier = NULL,
    @Purpose nvarchar(50) = NULL,
    @ImageID uniqueidentifier = NULL
AS
SET NOCOUNT ON
SELECT imageID, timeStamp, cameraID, readID, purpose, data, arcLengthDistance, watermark
FROM dbo.Images
WHERE (@ReadID IS NULL OR readID = @ReadID)
  AND (@Purpose IS NULL OR purpose = @Purpose)
  AND (@ImageID IS NULL OR imageID = @ImageID)
ORDER BY timeStamp');

-- caller: BackofficeDataset.cs ReadLastXHitsPlateAndGuid (ordinal 0 = hit id, 1 = plate)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetLastXHitsPlateAndGuid]
    @LastX int
AS
SET NOCOUNT ON
IF @LastX IS NULL OR @LastX < 0
    SET @LastX = 0
SELECT TOP (@LastX) H.hitID, ISNULL(R.plateOrPrimaryIdentifier, N'''') AS plateOrPrimaryIdentifier
FROM dbo.Hits AS H
LEFT OUTER JOIN dbo.Reads AS R ON R.readID = H.readID
ORDER BY H.dateTimeStamp DESC');

-- caller: BackOfficeDataSet.CommandsAndReads.cs InitializeCommands (LastX); no reader yet, same shape as the hits one
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetLastXReadsPlateAndGuid]
    @LastX int
AS
SET NOCOUNT ON
IF @LastX IS NULL OR @LastX < 0
    SET @LastX = 0
SELECT TOP (@LastX) readID, ISNULL(plateOrPrimaryIdentifier, N'''') AS plateOrPrimaryIdentifier
FROM dbo.Reads
ORDER BY timeStamp DESC');

-- caller: BackOfficeDataSet.CommandsAndReads.cs ReadDatabaseInfo (newest row first)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetLatestDatabaseInfo_Read]
AS
SET NOCOUNT ON
SELECT TOP 1 versionGuid, databaseUpdateDate
FROM dbo.DatabaseInfo
ORDER BY databaseUpdateDate DESC');

-- caller: BackOfficeDataSet.Designer.cs ReadManualHotlistEntry (ManualHotlistEntryID), BackOfficeDataSet.CommandsAndReads.cs ReadAllManualHotlistEntries
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetManualHotlistEntries_Read]
    @ManualHotlistEntryID uniqueidentifier = NULL
AS
SET NOCOUNT ON
SELECT manualHotlistEntryID, timeStamp, plate, ISNULL(state, N'''') AS state, hotlistCategoryID, userID,
    expiryDays, ISNULL(comment, N'''') AS comment, attributes
FROM dbo.ManualHotlistEntries
WHERE @ManualHotlistEntryID IS NULL OR manualHotlistEntryID = @ManualHotlistEntryID
ORDER BY timeStamp');

-- caller: BackOfficeDataSet.CommandsAndReads.cs InitializeCommands (no parameters, result not read yet)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetMetadata]
AS
SET NOCOUNT ON
SELECT ConfigKey, ConfigValue
FROM dbo.DBConfigs
ORDER BY ConfigKey');

-- caller: BackOfficeDataSet.CommandsAndReads.cs InitializeCommands (no parameters, result not read yet)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetReadTypes]
AS
SET NOCOUNT ON
SELECT DISTINCT value AS ReadType
FROM dbo.Attributes
WHERE attributeName = N''ReadType'' AND value IS NOT NULL
ORDER BY ReadType');

-- caller: BackOfficeDataSet.Designer.cs ReadVehicle, BackOfficeDataSet.CommandsAndReads.cs ReadExists; read by ordinal 0..19 (MobileTranslator.CreateVehicle)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetReads_Read]
    @ReadID uniqueidentifier = NULL
AS
SET NOCOUNT ON
SELECT readID, timeStamp, source, plateOrPrimaryIdentifier, unitStateID, unitID, latitude, longitude, userID,
    watermark, analyticsInfo, streetNumber, streetName, backwardIntersectionStreetName,
    forwardIntersectionStreetName, city, postalCode, IsUploadedToCloud, AreTireImagesUploadedToCloud, OldVehicleId
FROM dbo.Reads
WHERE @ReadID IS NULL OR readID = @ReadID
ORDER BY timeStamp');

-- caller: BackOfficeDataSet.Designer.cs ReadUnitState; read by ordinal 0..15 (MobileTranslator.CreatePosition/CreateUnitState)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetUnitStates_Read]
    @UnitStateID uniqueidentifier = NULL
AS
SET NOCOUNT ON
SELECT unitStateID, unitID, timeStamp, latitude, longitude, heading,
    ISNULL(speed, 0) AS speed,
    ISNULL(radiusOfCurvature, 0) AS radiusOfCurvature,
    ISNULL(arcLengthDistance, 0) AS arcLengthDistance,
    userID,
    ISNULL(streetNumber, 0) AS streetNumber,
    streetName, backwardIntersectionStreetName, forwardIntersectionStreetName, city, postalCode
FROM dbo.UnitStates
WHERE @UnitStateID IS NULL OR unitStateID = @UnitStateID
ORDER BY timeStamp');

-- caller: BackOfficeDataSet.Designer.cs ReadUser (UserID) / ReadUsersByLoginName (Identifier), BackOfficeDataSet.CommandsAndReads.cs ReadAllUsers; read by ordinal 0..10 (MobileTranslator.CreateUser)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetUsers_Read]
    @UserID uniqueidentifier = NULL,
    @Identifier nvarchar(255) = NULL
AS
SET NOCOUNT ON
SELECT userID, ISNULL(name, N'''') AS name, identifier, ISNULL(password, N'''') AS password, userStatus,
    passwordExpirationDate, retryCount, needChangePassword, userType,
    ISNULL(tenantId, N'''') AS tenantId, ISNULL(principalId, N'''') AS principalId
FROM dbo.Users
WHERE (@UserID IS NULL OR userID = @UserID)
  AND (@Identifier IS NULL OR identifier = @Identifier)
ORDER BY identifier');

-- caller: BackOfficeDataSet.CommandsAndReads.cs InitializeCommands (hitID, attributeName, flagOrder, flagValue); flag string of 0/1 characters, flagOrder = 0-based position
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateHitFlagAttribute]
    @hitID uniqueidentifier,
    @attributeName nvarchar(255),
    @flagOrder int,
    @flagValue bit
AS
SET NOCOUNT ON
DECLARE @attributeID uniqueidentifier
DECLARE @value nvarchar(max)
IF @hitID IS NULL OR @attributeName IS NULL OR @flagOrder IS NULL OR @flagOrder < 0
    RETURN 1
IF NOT EXISTS (SELECT 1 FROM dbo.Hits WHERE hitID = @hitID)
    RETURN 2
SELECT TOP 1 @attributeID = A.attributeID, @value = A.value
FROM dbo.Attributes AS A
INNER JOIN dbo.HitAttributes AS HA ON HA.attributeID = A.attributeID
WHERE HA.hitID = @hitID AND A.attributeName = @attributeName
SET @value = ISNULL(@value, N'''')
IF LEN(@value) <= @flagOrder
    SET @value = @value + REPLICATE(CAST(N''0'' AS nvarchar(max)), @flagOrder + 1 - LEN(@value))
SET @value = STUFF(@value, @flagOrder + 1, 1, CASE WHEN @flagValue = 1 THEN N''1'' ELSE N''0'' END)
IF @attributeID IS NULL
BEGIN
    SET @attributeID = NEWID()
    INSERT INTO dbo.Attributes (attributeID, attributeName, value) VALUES (@attributeID, @attributeName, @value)
    INSERT INTO dbo.HitAttributes (hitID, attributeID) VALUES (@hitID, @attributeID)
END
ELSE
    UPDATE dbo.Attributes SET value = @value WHERE attributeID = @attributeID
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs UpdateCameraImage
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateImage_Write]
    @ImageID uniqueidentifier,
    @Data varbinary(max)
AS
SET NOCOUNT ON
UPDATE dbo.Images SET data = @Data WHERE imageID = @ImageID
IF @@ROWCOUNT = 0
    RETURN 1
RETURN 0');

-- caller: BackOfficeDataSet.CommandsAndReads.cs InitializeCommands (readID, attributeName, flagOrder, flagValue); flag string of 0/1 characters, flagOrder = 0-based position
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateReadFlagAttribute]
    @readID uniqueidentifier,
    @attributeName nvarchar(255),
    @flagOrder int,
    @flagValue bit
AS
SET NOCOUNT ON
DECLARE @attributeID uniqueidentifier
DECLARE @value nvarchar(max)
IF @readID IS NULL OR @attributeName IS NULL OR @flagOrder IS NULL OR @flagOrder < 0
    RETURN 1
IF NOT EXISTS (SELECT 1 FROM dbo.Reads WHERE readID = @readID)
    RETURN 2
SELECT TOP 1 @attributeID = A.attributeID, @value = A.value
FROM dbo.Attributes AS A
INNER JOIN dbo.ReadAttributes AS RA ON RA.attributeID = A.attributeID
WHERE RA.readID = @readID AND A.attributeName = @attributeName
SET @value = ISNULL(@value, N'''')
IF LEN(@value) <= @flagOrder
    SET @value = @value + REPLICATE(CAST(N''0'' AS nvarchar(max)), @flagOrder + 1 - LEN(@value))
SET @value = STUFF(@value, @flagOrder + 1, 1, CASE WHEN @flagValue = 1 THEN N''1'' ELSE N''0'' END)
IF @attributeID IS NULL
BEGIN
    SET @attributeID = NEWID()
    INSERT INTO dbo.Attributes (attributeID, attributeName, value) VALUES (@attributeID, @attributeName, @value)
    INSERT INTO dbo.ReadAttributes (readID, attributeID) VALUES (@readID, @attributeID)
END
ELSE
    UPDATE dbo.Attributes SET value = @value WHERE attributeID = @attributeID
RETURN 0');

-- caller: BackOfficeDataSet.CommandsAndReads.cs InitializeCommands (PlateOrPrimaryIdentifier, Watermark, ReadID, Source); watermark and source kept when not given
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateReadPlate_Write]
    @PlateOrPrimaryIdentifier nvarchar(50),
    @Watermark varbinary(max) = NULL,
    @ReadID uniqueidentifier,
    @Source nvarchar(50) = NULL
AS
SET NOCOUNT ON
IF @ReadID IS NULL
    RETURN 1
UPDATE dbo.Reads
SET plateOrPrimaryIdentifier = @PlateOrPrimaryIdentifier,
    watermark = ISNULL(@Watermark, watermark),
    source = ISNULL(@Source, source)
WHERE readID = @ReadID
IF @@ROWCOUNT = 0
    RETURN 1
RETURN 0');

-- caller: SqlDirectOperation.cs (BackupVehiclesForLongTermOvertime), into the empty OvertimeDB SqlInterop.cs makes
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_BackupDBForLongTermOvertime]
    @ZoneName nvarchar(255),
    @dateTimeStart datetime
AS
SET NOCOUNT ON
SELECT R.* INTO OvertimeDB.dbo.Reads
FROM dbo.Reads AS R
WHERE R.timeStamp >= @dateTimeStart
  AND EXISTS (SELECT 1 FROM dbo.ReadAttributes AS RA
              INNER JOIN dbo.Attributes AS A ON A.attributeID = RA.attributeID
              WHERE RA.readID = R.readID AND A.attributeName = N''ZoneName'' AND A.value = @ZoneName)
SELECT RA.* INTO OvertimeDB.dbo.ReadAttributes
FROM dbo.ReadAttributes AS RA
WHERE RA.readID IN (SELECT readID FROM OvertimeDB.dbo.Reads)
SELECT A.* INTO OvertimeDB.dbo.Attributes
FROM dbo.Attributes AS A
WHERE A.attributeID IN (SELECT attributeID FROM OvertimeDB.dbo.ReadAttributes)
SELECT US.* INTO OvertimeDB.dbo.UnitStates
FROM dbo.UnitStates AS US
WHERE US.unitStateID IN (SELECT unitStateID FROM OvertimeDB.dbo.Reads)
SELECT I.* INTO OvertimeDB.dbo.Images
FROM dbo.Images AS I
WHERE I.readID IN (SELECT readID FROM OvertimeDB.dbo.Reads)
SELECT C.* INTO OvertimeDB.dbo.Cameras
FROM dbo.Cameras AS C
WHERE C.cameraID IN (SELECT cameraID FROM OvertimeDB.dbo.Images)
RETURN 0');

-- caller: SqlDirectOperation.cs (DeleteOldRecords); a NULL date means no age limit for that group
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_DeleteRecords]
    @DateOfDelete datetime = NULL,
    @DateOfDeleteHit datetime = NULL
AS
SET NOCOUNT ON
DECLARE @OldReads TABLE (readID uniqueidentifier NOT NULL PRIMARY KEY)
BEGIN TRY
    BEGIN TRANSACTION
    IF @DateOfDeleteHit IS NOT NULL
    BEGIN
        DELETE HA FROM dbo.HitAttributes AS HA
        INNER JOIN dbo.Hits AS H ON H.hitID = HA.hitID
        WHERE H.dateTimeStamp < @DateOfDeleteHit
        DELETE FROM dbo.Hits WHERE dateTimeStamp < @DateOfDeleteHit
    END
    IF @DateOfDelete IS NOT NULL
    BEGIN
        INSERT INTO @OldReads (readID)
        SELECT R.readID FROM dbo.Reads AS R
        WHERE (R.timeStamp < @DateOfDelete OR R.Expiration < GETDATE())
          AND NOT EXISTS (SELECT 1 FROM dbo.Hits AS H WHERE H.readID = R.readID)
          AND NOT EXISTS (SELECT 1 FROM dbo.HitAttributes AS HA
                          INNER JOIN dbo.Attributes AS A ON A.attributeID = HA.attributeID
                          WHERE A.attributeName IN (N''vehicleRead'', N''VehicleOvertimeGUID'')
                            AND A.value = CONVERT(nvarchar(36), R.readID))
        DELETE RA FROM dbo.ReadAttributes AS RA INNER JOIN @OldReads AS O ON O.readID = RA.readID
        DELETE RL FROM dbo.ReadLinks AS RL INNER JOIN @OldReads AS O ON O.readID = RL.readID
        DELETE I FROM dbo.Images AS I INNER JOIN @OldReads AS O ON O.readID = I.readID
        DELETE R FROM dbo.Reads AS R INNER JOIN @OldReads AS O ON O.readID = R.readID
        DELETE FROM dbo.Images WHERE readID IS NULL AND timeStamp < @DateOfDelete
        DELETE L FROM dbo.Links AS L
        WHERE NOT EXISTS (SELECT 1 FROM dbo.ReadLinks AS RL WHERE RL.linkID = L.linkID)
        DELETE US FROM dbo.UnitStates AS US
        WHERE US.timeStamp < @DateOfDelete
          AND NOT EXISTS (SELECT 1 FROM dbo.Reads AS R WHERE R.unitStateID = US.unitStateID)
        DELETE FROM dbo.UserLogins WHERE logOutTime < @DateOfDelete
        DELETE FROM dbo.UnitActivePeriods WHERE stopTime < @DateOfDelete
    END
    DELETE A FROM dbo.Attributes AS A
    WHERE NOT EXISTS (SELECT 1 FROM dbo.ReadAttributes AS RA WHERE RA.attributeID = A.attributeID)
      AND NOT EXISTS (SELECT 1 FROM dbo.HitAttributes AS HA WHERE HA.attributeID = A.attributeID)
    COMMIT TRANSACTION
    RETURN 0
END TRY
BEGIN CATCH
    IF @@TRANCOUNT > 0
        ROLLBACK TRANSACTION
    RETURN ERROR_NUMBER()
END CATCH');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (SearchHitsByReadIDs); @readGuidList = comma-separated read ids
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetHitIDsFromReadIDs_Read]
    @readGuidList nvarchar(max)
AS
SET NOCOUNT ON
SELECT DISTINCT H.hitID AS [Guid]
FROM dbo.Hits AS H
WHERE H.readID IN (SELECT GUID FROM dbo.StringToGuidList(@readGuidList))');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (SearchAllHits without dates, SearchHitsByDate with both)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetHitsGuid_Read]
    @DateStart datetime = NULL,
    @DateEnd datetime = NULL
AS
SET NOCOUNT ON
SELECT H.hitID AS [Guid]
FROM dbo.Hits AS H
WHERE (@DateStart IS NULL OR H.dateTimeStamp >= @DateStart)
  AND (@DateEnd IS NULL OR H.dateTimeStamp <= @DateEnd)
ORDER BY H.dateTimeStamp');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (ReadLinkedLongTermReadsFromLastNHours); RETURN_VALUE 0 = success
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetLinkedLongTermOvertimeReadsFromLastNHours_Read]
    @NbHours int,
    @zoneName nvarchar(255)
AS
SET NOCOUNT ON
SELECT R.readID AS [Guid]
FROM dbo.Reads AS R
WHERE R.timeStamp >= DATEADD(HOUR, -@NbHours, GETDATE())
  AND EXISTS (SELECT 1 FROM dbo.ReadAttributes AS RA
              INNER JOIN dbo.Attributes AS A ON A.attributeID = RA.attributeID
              WHERE RA.readID = R.readID AND A.attributeName = N''ZoneName'' AND A.value = @zoneName)
ORDER BY R.timeStamp
RETURN 0');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (ReadLinkedReadsFromLastNHours); RETURN_VALUE 0 = success
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetLinkedReadsFromLastNHours_Read]
    @NbHours int
AS
SET NOCOUNT ON
SELECT R.readID AS [Guid]
FROM dbo.Reads AS R
WHERE R.timeStamp >= DATEADD(HOUR, -@NbHours, GETDATE())
ORDER BY R.timeStamp
RETURN 0');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (SearchAllManualHotlistEntries)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetManualHotlistEntriesGuid_Read]
AS
SET NOCOUNT ON
SELECT M.manualHotlistEntryID AS [Guid]
FROM dbo.ManualHotlistEntries AS M
ORDER BY M.timeStamp');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (ReadVehicle(DateTime, string)); columns read by ordinal 0-19 (MobileTranslator.CreateVehicle)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetReadByTimeStampAndPlateNumber]
    @TimeStamp datetime,
    @PlateNumber nvarchar(50)
AS
SET NOCOUNT ON
SELECT TOP 1
    R.readID, R.timeStamp, R.source, R.plateOrPrimaryIdentifier, R.unitStateID, R.unitID,
    R.latitude, R.longitude, R.userID, R.watermark, R.analyticsInfo,
    R.streetNumber, R.streetName, R.backwardIntersectionStreetName, R.forwardIntersectionStreetName,
    R.city, R.postalCode, R.IsUploadedToCloud, R.AreTireImagesUploadedToCloud, R.OldVehicleId
FROM dbo.Reads AS R
WHERE R.plateOrPrimaryIdentifier = @PlateNumber
  AND R.timeStamp BETWEEN DATEADD(MILLISECOND, -3, @TimeStamp) AND DATEADD(MILLISECOND, 3, @TimeStamp)
ORDER BY R.timeStamp');

-- caller: DataSet/BackofficeDataset.cs (ReadVehiclePlates); cameraOrientation: no column holds it, 0 as Vehicle.CameraOrientation of live reads
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetReadPlates_Read]
    @DateTimeStart datetime,
    @DateTimeEnd datetime,
    @PatrollerId uniqueidentifier
AS
SET NOCOUNT ON
SELECT
    R.readID,
    R.plateOrPrimaryIdentifier,
    R.source,
    R.timeStamp AS [timestamp],
    (SELECT MAX(A.value) FROM dbo.ReadAttributes AS RA
     INNER JOIN dbo.Attributes AS A ON A.attributeID = RA.attributeID
     WHERE RA.readID = R.readID AND A.attributeName = N''State'') AS [state],
    CAST(0 AS int) AS cameraOrientation
FROM dbo.Reads AS R
WHERE R.unitID = @PatrollerId
  AND R.timeStamp BETWEEN @DateTimeStart AND @DateTimeEnd
ORDER BY R.timeStamp');

-- caller: DataSet/BackofficeDataset.cs (GetEmptyRead); column 0 readID, column 1 unitStateID
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetRead_UnitState_IDs]
    @plateNumber nvarchar(50),
    @creationTime datetime
AS
SET NOCOUNT ON
SELECT TOP 1 R.readID, R.unitStateID
FROM dbo.Reads AS R
WHERE R.plateOrPrimaryIdentifier = @plateNumber
  AND R.timeStamp BETWEEN DATEADD(MILLISECOND, -3, @creationTime) AND DATEADD(MILLISECOND, 3, @creationTime)
ORDER BY R.timeStamp');

-- caller: DataSet/BackofficeDataset.cs (ReadTireImage); loaded into TireImagesDataTable
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetTireImagesRead]
    @TireImageID uniqueidentifier
AS
SET NOCOUNT ON
SELECT T.tireImageID AS imageID, T.timeStamp, T.cameraID, T.data, T.arcLengthDistance
FROM dbo.TireImages AS T
WHERE T.tireImageID = @TireImageID');

-- caller: DataSet/BackofficeDataset.cs (SearchUnitStates)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetUnitStatesGuid_Read]
AS
SET NOCOUNT ON
SELECT US.unitStateID AS [Guid]
FROM dbo.UnitStates AS US
ORDER BY US.timeStamp');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (SearchAllUserLogins)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetUserLoginsGuid_Read]
AS
SET NOCOUNT ON
SELECT UL.userLoginID AS [Guid]
FROM dbo.UserLogins AS UL
ORDER BY UL.logInTime');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (ReadUserLogin); loaded into UserLoginsDataTable
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetUserLogins_Read]
    @UserLoginID uniqueidentifier
AS
SET NOCOUNT ON
SELECT UL.userLoginID, UL.userID, UL.unitID, UL.logInTime, UL.logOutTime
FROM dbo.UserLogins AS UL
WHERE UL.userLoginID = @UserLoginID');

-- caller: DataSet/BackOfficeDataSet.Designer.cs (SearchAllUsers)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetUsersGuid_Read]
AS
SET NOCOUNT ON
SELECT U.userID AS [Guid]
FROM dbo.Users AS U');

-- caller: SqlInterop.cs (CheckDiskSpace, scalar, long.Parse): free bytes on the volume of the data file
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_MaintenanceReadAvailableBytes]
AS
SET NOCOUNT ON
SELECT TOP 1 CAST(VS.available_bytes AS bigint) AS AvailableBytes
FROM sys.database_files AS F
CROSS APPLY sys.dm_os_volume_stats(DB_ID(), F.file_id) AS VS
WHERE F.type = 0
ORDER BY F.file_id');

-- caller: SqlInterop.cs (CheckDatabaseSpace, scalar, double.Parse invariant): whole MB of the data files
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_MaintenanceReadDbSizeMb]
AS
SET NOCOUNT ON
SELECT SUM(CAST(F.size AS bigint)) * 8 / 1024 AS DbSizeMb
FROM sys.database_files AS F
WHERE F.type = 0');

-- caller: SqlInterop.cs (InitializeSpaceLeftPeriodicTest, scalar cast to int?): no row = no limit
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_MaintenanceReadMaxDbSizeMb]
AS
SET NOCOUNT ON
DECLARE @MaxMb int, @FileMaxMb bigint
IF CAST(SERVERPROPERTY(''EngineEdition'') AS int) = 4
    SET @MaxMb = 10240
IF NOT EXISTS (SELECT 1 FROM sys.database_files WHERE type = 0 AND max_size = -1)
    SELECT @FileMaxMb = SUM(CAST(CASE WHEN max_size = 0 THEN size ELSE max_size END AS bigint)) * 8 / 1024
    FROM sys.database_files
    WHERE type = 0
IF @FileMaxMb IS NOT NULL AND (@MaxMb IS NULL OR @FileMaxMb < @MaxMb)
    SET @MaxMb = CAST(@FileMaxMb AS int)
IF @MaxMb IS NOT NULL
    SELECT @MaxMb AS MaxDbSizeMb');

-- caller: SqlDirectOperation.cs (ReplicateDatabaseFromLongTermOvertime): restores the OvertimeDB backup, copies what is missing, drops it
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_ReplicateDataFromLongTermOvertime]
    @DatabaseFilePath nvarchar(4000),
    @DatabaseFolderPath nvarchar(4000)
AS
SET NOCOUNT ON
DECLARE @DataFile nvarchar(4000), @LogFile nvarchar(4000)
DECLARE @ErrorMessage nvarchar(4000), @ErrorSeverity int, @ErrorState int
SET @DataFile = @DatabaseFolderPath + N''OvertimeDB_cu_dat.mdf''
SET @LogFile = @DatabaseFolderPath + N''OvertimeDB_cu_log.ldf''
RESTORE DATABASE OvertimeDB FROM DISK = @DatabaseFilePath
    WITH REPLACE, MOVE N''ClientUnit'' TO @DataFile, MOVE N''ClientUnit_log'' TO @LogFile
BEGIN TRY
    BEGIN TRANSACTION
    INSERT INTO dbo.Attributes (attributeID, attributeName, value)
    SELECT S.attributeID, S.attributeName, S.value
    FROM OvertimeDB.dbo.Attributes AS S
    WHERE NOT EXISTS (SELECT 1 FROM dbo.Attributes AS T WHERE T.attributeID = S.attributeID)
    INSERT INTO dbo.UnitStates (unitStateID, timeStamp, unitID, userID, latitude, longitude, heading, speed,
        streetNumber, streetName, city, postalCode, backwardIntersectionStreetName, forwardIntersectionStreetName,
        radiusOfCurvature, arcLengthDistance)
    SELECT S.unitStateID, S.timeStamp, S.unitID, S.userID, S.latitude, S.longitude, S.heading, S.speed,
        S.streetNumber, S.streetName, S.city, S.postalCode, S.backwardIntersectionStreetName, S.forwardIntersectionStreetName,
        S.radiusOfCurvature, S.arcLengthDistance
    FROM OvertimeDB.dbo.UnitStates AS S
    WHERE NOT EXISTS (SELECT 1 FROM dbo.UnitStates AS T WHERE T.unitStateID = S.unitStateID)
    INSERT INTO dbo.Cameras (cameraID, unitID, name, sourceName)
    SELECT S.cameraID, S.unitID, S.name, S.sourceName
    FROM OvertimeDB.dbo.Cameras AS S
    WHERE NOT EXISTS (SELECT 1 FROM dbo.Cameras AS T WHERE T.cameraID = S.cameraID)
    INSERT INTO dbo.Reads (readID, timeStamp, source, plateOrPrimaryIdentifier, unitStateID, unitID, latitude, longitude,
        userID, analyticsInfo, watermark, streetNumber, streetName, city, postalCode, forwardIntersectionStreetName,
        backwardIntersectionStreetName, IsUploadedToCloud, AreTireImagesUploadedToCloud, OldVehicleId, Expiration, IsEdited)
    SELECT S.readID, S.timeStamp, S.source, S.plateOrPrimaryIdentifier, S.unitStateID, S.unitID, S.latitude, S.longitude,
        S.userID, S.analyticsInfo, S.watermark, S.streetNumber, S.streetName, S.city, S.postalCode, S.forwardIntersectionStreetName,
        S.backwardIntersectionStreetName, S.IsUploadedToCloud, S.AreTireImagesUploadedToCloud, S.OldVehicleId, S.Expiration, S.IsEdited
    FROM OvertimeDB.dbo.Reads AS S
    WHERE NOT EXISTS (SELECT 1 FROM dbo.Reads AS T WHERE T.readID = S.readID)
    INSERT INTO dbo.ReadAttributes (readID, attributeID)
    SELECT S.readID, S.attributeID
    FROM OvertimeDB.dbo.ReadAttributes AS S
    WHERE NOT EXISTS (SELECT 1 FROM dbo.ReadAttributes AS T WHERE T.readID = S.readID AND T.attributeID = S.attributeID)
    INSERT INTO dbo.Images (imageID, timeStamp, cameraID, readID, purpose, data, arcLengthDistance, watermark)
    SELECT S.imageID, S.timeStamp, S.cameraID, S.readID, S.purpose, S.data, S.arcLengthDistance, S.watermark
    FROM OvertimeDB.dbo.Images AS S
    WHERE NOT EXISTS (SELECT 1 FROM dbo.Images AS T WHERE T.imageID = S.imageID)
    COMMIT TRANSACTION
END TRY
BEGIN CATCH
    IF @@TRANCOUNT > 0
        ROLLBACK TRANSACTION
    SELECT @ErrorMessage = ERROR_MESSAGE(), @ErrorSeverity = ERROR_SEVERITY(), @ErrorState = ERROR_STATE()
END CATCH
ALTER DATABASE OvertimeDB SET SINGLE_USER WITH ROLLBACK IMMEDIATE
DROP DATABASE OvertimeDB
IF @ErrorMessage IS NOT NULL
BEGIN
    RAISERROR(N''%s'', @ErrorSeverity, @ErrorState, @ErrorMessage)
    RETURN 1
END
RETURN 0');

-- caller: DataSet/BackofficeDataset.cs (UpdateReadAttribute): sets the value of the read attribute of that name, adds it when missing
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateReadAttributes]
    @ReadID uniqueidentifier,
    @AttributeKey nvarchar(255),
    @AttributeValue nvarchar(max)
AS
SET NOCOUNT ON
DECLARE @AttributeID uniqueidentifier
UPDATE A SET value = @AttributeValue
FROM dbo.Attributes AS A
INNER JOIN dbo.ReadAttributes AS RA ON RA.attributeID = A.attributeID
WHERE RA.readID = @ReadID AND A.attributeName = @AttributeKey
IF @@ROWCOUNT = 0
BEGIN
    SET @AttributeID = NEWID()
    INSERT INTO dbo.Attributes (attributeID, attributeName, value) VALUES (@AttributeID, @AttributeKey, @AttributeValue)
    INSERT INTO dbo.ReadAttributes (readID, attributeID) VALUES (@ReadID, @AttributeID)
END
RETURN 0');

-- caller: DataSet/BackofficeDataset.cs (UpdateReadOdometry): RETURN_VALUE = unit states updated (0 = read missing or without unit state)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateReadOdometry]
    @plateNumber nvarchar(50),
    @creationTimeFrom datetime,
    @creationTimeTo datetime,
    @odometry float
AS
SET NOCOUNT ON
UPDATE US SET arcLengthDistance = @odometry
FROM dbo.UnitStates AS US
INNER JOIN dbo.Reads AS R ON R.unitStateID = US.unitStateID
WHERE R.plateOrPrimaryIdentifier = @plateNumber
  AND R.timeStamp BETWEEN @creationTimeFrom AND @creationTimeTo
RETURN @@ROWCOUNT');

-- caller: DataSet/BackofficeDataset.cs (UpdateReadUnitState): RETURN_VALUE = reads updated
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateReadUnitState]
    @readID uniqueidentifier,
    @unitStateID uniqueidentifier
AS
SET NOCOUNT ON
UPDATE dbo.Reads SET unitStateID = @unitStateID WHERE readID = @readID
RETURN @@ROWCOUNT');

-- caller: SqlInterop.cs (GetConfiguration, scalar as byte[])
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetXmlSettings]
    @Name nvarchar(255)
AS
SET NOCOUNT ON
SELECT X.Value
FROM dbo.XmlSettings AS X
WHERE X.Name = @Name');

-- caller: BackOfficeDataSet.SearchesAndUpdates.cs WriteDatabaseInfo
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateDatabaseInfo_Write]
    @versionGuid uniqueidentifier
AS
SET NOCOUNT ON
INSERT INTO [dbo].[DatabaseInfo] ([versionGuid], [databaseUpdateDate])
VALUES (@versionGuid, GETDATE())
RETURN 0');

-- caller: BackOfficeDataSet.SearchesAndUpdates.cs WriteManualHotlistEntry
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateManualHotlistEntry_Write]
    @HotlistCategory nvarchar(255),
    @Plate nvarchar(50),
    @State nvarchar(50),
    @TimeStamp datetime,
    @UserID uniqueidentifier,
    @ManualHotlistEntryID uniqueidentifier,
    @ExpiryDays int,
    @Comment nvarchar(max),
    @Attributes xml
AS
SET NOCOUNT ON
DECLARE @HotlistCategoryID uniqueidentifier
IF @HotlistCategory IS NOT NULL
BEGIN
    SELECT @HotlistCategoryID = [hotlistCategoryID] FROM [dbo].[HotlistCategory] WHERE [hotlistCategory] = @HotlistCategory
    IF @HotlistCategoryID IS NULL
    BEGIN
        SET @HotlistCategoryID = NEWID()
        INSERT INTO [dbo].[HotlistCategory] ([hotlistCategoryID], [hotlistCategory]) VALUES (@HotlistCategoryID, @HotlistCategory)
    END
END
INSERT INTO [dbo].[ManualHotlistEntries]
    ([manualHotlistEntryID], [timeStamp], [plate], [state], [hotlistCategoryID], [userID], [expiryDays], [comment], [attributes])
VALUES
    (@ManualHotlistEntryID, @TimeStamp, @Plate, @State, @HotlistCategoryID, @UserID, @ExpiryDays, @Comment, CONVERT(nvarchar(max), @Attributes))
RETURN 0');

-- caller: BackOfficeDataSet.SearchesAndUpdates.cs WriteHit
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateOrUpdateHit_Write]
    @ReadID uniqueidentifier,
    @MatchPlate nvarchar(50),
    @MatchState nvarchar(50),
    @UserAction nvarchar(50),
    @DisplayPlate nvarchar(50),
    @HitID uniqueidentifier,
    @HotlistCategory nvarchar(255),
    @DateTimeStamp datetime,
    @AcceptedHitCanEnforce bit,
    @AcceptedHitCanNotEnforce bit,
    @Watermark varbinary(max)
AS
SET NOCOUNT ON
DECLARE @HotlistCategoryID uniqueidentifier
IF @HotlistCategory IS NOT NULL
BEGIN
    SELECT @HotlistCategoryID = [hotlistCategoryID] FROM [dbo].[HotlistCategory] WHERE [hotlistCategory] = @HotlistCategory
    IF @HotlistCategoryID IS NULL
    BEGIN
        SET @HotlistCategoryID = NEWID()
        INSERT INTO [dbo].[HotlistCategory] ([hotlistCategoryID], [hotlistCategory]) VALUES (@HotlistCategoryID, @HotlistCategory)
    END
END
IF EXISTS (SELECT 1 FROM [dbo].[Hits] WHERE [hitID] = @HitID)
    UPDATE [dbo].[Hits]
    SET [readID] = @ReadID,
        [dateTimeStamp] = @DateTimeStamp,
        [hotlistCategoryID] = @HotlistCategoryID,
        [matchPlate] = @MatchPlate,
        [displayPlate] = @DisplayPlate,
        [matchState] = @MatchState,
        [userAction] = @UserAction,
        [acceptedHitCanEnforce] = @AcceptedHitCanEnforce,
        [acceptedHitCanNotEnforce] = @AcceptedHitCanNotEnforce,
        [watermark] = @Watermark
    WHERE [hitID] = @HitID
ELSE
    INSERT INTO [dbo].[Hits]
        ([hitID], [readID], [dateTimeStamp], [hotlistCategoryID], [matchPlate], [displayPlate], [matchState], [userAction], [acceptedHitCanEnforce], [acceptedHitCanNotEnforce], [watermark])
    VALUES
        (@HitID, @ReadID, @DateTimeStamp, @HotlistCategoryID, @MatchPlate, @DisplayPlate, @MatchState, @UserAction, @AcceptedHitCanEnforce, @AcceptedHitCanNotEnforce, @Watermark)
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs WriteUnitActivePeriod (same period rewritten every minute)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateUnitActivePeriod_Write]
    @UnitID uniqueidentifier,
    @StartTime datetime,
    @StopTime datetime,
    @UnitActiveID uniqueidentifier
AS
SET NOCOUNT ON
IF EXISTS (SELECT 1 FROM [dbo].[UnitActivePeriods] WHERE [unitActiveID] = @UnitActiveID)
    UPDATE [dbo].[UnitActivePeriods]
    SET [unitID] = @UnitID, [startTime] = @StartTime, [stopTime] = @StopTime
    WHERE [unitActiveID] = @UnitActiveID
ELSE
    INSERT INTO [dbo].[UnitActivePeriods] ([unitActiveID], [unitID], [startTime], [stopTime])
    VALUES (@UnitActiveID, @UnitID, @StartTime, @StopTime)
RETURN 0');

-- caller: BackOfficeDataSet.SearchesAndUpdates.cs/5.cs WriteUnitState (also from WriteVehicle, so a state may come twice)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateUnitState_Write]
    @UnitStateID uniqueidentifier,
    @TimeStamp datetime,
    @UnitID uniqueidentifier,
    @UserID uniqueidentifier,
    @Latitude float,
    @Longitude float,
    @Heading float,
    @Speed float,
    @StreetNumber int,
    @StreetName nvarchar(255),
    @City nvarchar(255),
    @PostalCode nvarchar(50),
    @BackwardIntersectionStreetName nvarchar(255),
    @ForwardIntersectionStreetName nvarchar(255),
    @RadiusOfCurvature float,
    @ArcLengthDistance float
AS
SET NOCOUNT ON
IF NOT EXISTS (SELECT 1 FROM [dbo].[UnitStates] WHERE [unitStateID] = @UnitStateID)
    INSERT INTO [dbo].[UnitStates]
        ([unitStateID], [timeStamp], [unitID], [userID], [latitude], [longitude], [heading], [speed], [streetNumber], [streetName], [city], [postalCode], [backwardIntersectionStreetName], [forwardIntersectionStreetName], [radiusOfCurvature], [arcLengthDistance])
    VALUES
        (@UnitStateID, @TimeStamp, @UnitID, @UserID, @Latitude, @Longitude, @Heading, @Speed, @StreetNumber, @StreetName, @City, @PostalCode, @BackwardIntersectionStreetName, @ForwardIntersectionStreetName, @RadiusOfCurvature, @ArcLengthDistance)
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs WriteUserLogin (same login written at log-in and again at log-out)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateUserLogin_Write]
    @UnitID uniqueidentifier,
    @UserID uniqueidentifier,
    @LogInTime datetime,
    @LogOutTime datetime,
    @UserLoginID uniqueidentifier
AS
SET NOCOUNT ON
IF EXISTS (SELECT 1 FROM [dbo].[UserLogins] WHERE [userLoginID] = @UserLoginID)
    UPDATE [dbo].[UserLogins]
    SET [userID] = @UserID, [unitID] = @UnitID, [logInTime] = @LogInTime, [logOutTime] = @LogOutTime
    WHERE [userLoginID] = @UserLoginID
ELSE
    INSERT INTO [dbo].[UserLogins] ([userLoginID], [userID], [unitID], [logInTime], [logOutTime])
    VALUES (@UserLoginID, @UserID, @UnitID, @LogInTime, @LogOutTime)
RETURN 0');

-- caller: BackOfficeDataSet.VehicleWriteAndReaders.Designer.cs WriteUser(IUser), BackOfficeDataSet.SearchesAndUpdates.cs WriteUser(Guid, ...)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_CreateUser_Write]
    @Name nvarchar(255),
    @Identifier nvarchar(255),
    @Password nvarchar(512),
    @UserID uniqueidentifier,
    @UserStatus int,
    @PasswordExpiryDate datetime,
    @NeedChangePassword bit,
    @UserType int,
    @TenantId nvarchar(255),
    @PrincipalId nvarchar(255)
AS
SET NOCOUNT ON
IF EXISTS (SELECT 1 FROM [dbo].[Users] WHERE [userID] = @UserID)
    UPDATE [dbo].[Users]
    SET [name] = @Name,
        [identifier] = @Identifier,
        [password] = @Password,
        [userStatus] = @UserStatus,
        [passwordExpirationDate] = @PasswordExpiryDate,
        [needChangePassword] = @NeedChangePassword,
        [userType] = @UserType,
        [tenantId] = @TenantId,
        [principalId] = @PrincipalId
    WHERE [userID] = @UserID
ELSE
    INSERT INTO [dbo].[Users]
        ([userID], [name], [identifier], [password], [userStatus], [passwordExpirationDate], [needChangePassword], [userType], [tenantId], [principalId])
    VALUES
        (@UserID, @Name, @Identifier, @Password, @UserStatus, @PasswordExpiryDate, @NeedChangePassword, @UserType, @TenantId, @PrincipalId)
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs DeleteHitByGuid (hit, its attributes and its tire images)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_DeleteHitByGuid]
    @HitId uniqueidentifier
AS
SET NOCOUNT ON
DECLARE @AttributeIDs TABLE ([attributeID] uniqueidentifier NOT NULL PRIMARY KEY)
INSERT INTO @AttributeIDs ([attributeID])
SELECT [attributeID] FROM [dbo].[HitAttributes] WHERE [hitID] = @HitId
DELETE ti FROM [dbo].[TireImages] ti
WHERE EXISTS (SELECT 1 FROM [dbo].[Attributes] a INNER JOIN @AttributeIDs x ON x.[attributeID] = a.[attributeID]
              WHERE a.[attributeName] IN (N''TireImage1'', N''TireImage2'') AND a.[value] = CONVERT(nvarchar(36), ti.[tireImageID]))
DELETE FROM [dbo].[HitAttributes] WHERE [hitID] = @HitId
DELETE a FROM [dbo].[Attributes] a INNER JOIN @AttributeIDs x ON x.[attributeID] = a.[attributeID]
WHERE NOT EXISTS (SELECT 1 FROM [dbo].[HitAttributes] ha WHERE ha.[attributeID] = a.[attributeID])
  AND NOT EXISTS (SELECT 1 FROM [dbo].[ReadAttributes] ra WHERE ra.[attributeID] = a.[attributeID])
DELETE FROM [dbo].[Hits] WHERE [hitID] = @HitId
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs DeleteReadByGuid (read, its images, hits, attributes and links)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_DeleteReadByGuid]
    @ReadId uniqueidentifier
AS
SET NOCOUNT ON
DECLARE @HitId uniqueidentifier
DECLARE @AttributeIDs TABLE ([attributeID] uniqueidentifier NOT NULL PRIMARY KEY)
DECLARE ReadHits CURSOR LOCAL STATIC FOR SELECT [hitID] FROM [dbo].[Hits] WHERE [readID] = @ReadId
OPEN ReadHits
FETCH NEXT FROM ReadHits INTO @HitId
WHILE @@FETCH_STATUS = 0
BEGIN
    EXEC [dbo].[DEBUG_OE_DeleteHitByGuid] @HitId
    FETCH NEXT FROM ReadHits INTO @HitId
END
CLOSE ReadHits
DEALLOCATE ReadHits
INSERT INTO @AttributeIDs ([attributeID])
SELECT [attributeID] FROM [dbo].[ReadAttributes] WHERE [readID] = @ReadId
DELETE FROM [dbo].[ReadAttributes] WHERE [readID] = @ReadId
DELETE a FROM [dbo].[Attributes] a INNER JOIN @AttributeIDs x ON x.[attributeID] = a.[attributeID]
WHERE NOT EXISTS (SELECT 1 FROM [dbo].[HitAttributes] ha WHERE ha.[attributeID] = a.[attributeID])
  AND NOT EXISTS (SELECT 1 FROM [dbo].[ReadAttributes] ra WHERE ra.[attributeID] = a.[attributeID])
DELETE FROM [dbo].[Images] WHERE [readID] = @ReadId
DELETE FROM [dbo].[ReadLinks] WHERE [readID] = @ReadId
DELETE FROM [dbo].[Reads] WHERE [readID] = @ReadId
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs DeleteUserByGuid (user, its reads as DeleteReadByGuid deletes them, its unit states and logins)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_DeleteUserByGuid_Write]
    @UserId uniqueidentifier
AS
SET NOCOUNT ON
DECLARE @ReadId uniqueidentifier
DECLARE UserReads CURSOR LOCAL STATIC FOR SELECT [readID] FROM [dbo].[Reads] WHERE [userID] = @UserId
OPEN UserReads
FETCH NEXT FROM UserReads INTO @ReadId
WHILE @@FETCH_STATUS = 0
BEGIN
    EXEC [dbo].[DEBUG_OE_DeleteReadByGuid] @ReadId
    FETCH NEXT FROM UserReads INTO @ReadId
END
CLOSE UserReads
DEALLOCATE UserReads
DELETE FROM [dbo].[UnitStates] WHERE [userID] = @UserId
DELETE FROM [dbo].[UserLogins] WHERE [userID] = @UserId
DELETE FROM [dbo].[Users] WHERE [userID] = @UserId
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs GetDeletableMlpiReads (reads with MLPI zone/row attributes that no hit uses; column readID)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetDeleteableMlpiReads]
    @ZoneId nvarchar(50) = NULL,
    @RowId nvarchar(50) = NULL
AS
SET NOCOUNT ON
SELECT m.[readID]
FROM (SELECT rd.[readID], rd.[timeStamp],
             (SELECT TOP 1 CONVERT(nvarchar(50), a.[value]) FROM [dbo].[ReadAttributes] ra INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ra.[attributeID]
              WHERE ra.[readID] = rd.[readID] AND a.[attributeName] = N''ZoneId'') AS [ZoneId],
             (SELECT TOP 1 CONVERT(nvarchar(50), a.[value]) FROM [dbo].[ReadAttributes] ra INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ra.[attributeID]
              WHERE ra.[readID] = rd.[readID] AND a.[attributeName] = N''RowId'') AS [RowId]
      FROM [dbo].[Reads] rd) m
WHERE m.[ZoneId] IS NOT NULL
  AND m.[RowId] IS NOT NULL
  AND (@ZoneId IS NULL OR m.[ZoneId] = @ZoneId)
  AND (@RowId IS NULL OR m.[RowId] = @RowId)
  AND NOT EXISTS (SELECT 1 FROM [dbo].[Hits] h WHERE h.[readID] = m.[readID])
  AND NOT EXISTS (SELECT 1 FROM [dbo].[HitAttributes] ha INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ha.[attributeID]
                  WHERE a.[attributeName] = N''VehicleOvertimeGUID'' AND a.[value] = CONVERT(nvarchar(36), m.[readID]))
ORDER BY m.[timeStamp]');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs GetReadCountPerMlpiZone (ordinals 0 zone id text, 2 row id text, 4 int count)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetReadCountPerZone]
AS
SET NOCOUNT ON
SELECT m.[ZoneId], MAX(m.[ZoneName]) AS [ZoneName], m.[RowId], MAX(m.[RowName]) AS [RowName], COUNT(*) AS [ReadCount]
FROM (SELECT rd.[readID],
             (SELECT TOP 1 CONVERT(nvarchar(50), a.[value]) FROM [dbo].[ReadAttributes] ra INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ra.[attributeID]
              WHERE ra.[readID] = rd.[readID] AND a.[attributeName] = N''ZoneId'') AS [ZoneId],
             (SELECT TOP 1 CONVERT(nvarchar(255), a.[value]) FROM [dbo].[ReadAttributes] ra INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ra.[attributeID]
              WHERE ra.[readID] = rd.[readID] AND a.[attributeName] = N''ZoneName'') AS [ZoneName],
             (SELECT TOP 1 CONVERT(nvarchar(50), a.[value]) FROM [dbo].[ReadAttributes] ra INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ra.[attributeID]
              WHERE ra.[readID] = rd.[readID] AND a.[attributeName] = N''RowId'') AS [RowId],
             (SELECT TOP 1 CONVERT(nvarchar(255), a.[value]) FROM [dbo].[ReadAttributes] ra INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ra.[attributeID]
              WHERE ra.[readID] = rd.[readID] AND a.[attributeName] = N''RowName'') AS [RowName]
      FROM [dbo].[Reads] rd) m
WHERE m.[ZoneId] IS NOT NULL
  AND m.[RowId] IS NOT NULL
GROUP BY m.[ZoneId], m.[RowId]');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs GetReadHitCount (3 result sets: orientation name + int count; manual read count; hit count)
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_GetReadHitCount]
    @UserID uniqueidentifier,
    @UserLoginTime datetime
AS
SET NOCOUNT ON
SELECT o.[CameraOrientation], COUNT(*) AS [ReadCount]
FROM (SELECT ISNULL((SELECT TOP 1 CONVERT(nvarchar(50), a.[value]) FROM [dbo].[ReadAttributes] ra INNER JOIN [dbo].[Attributes] a ON a.[attributeID] = ra.[attributeID]
                     WHERE ra.[readID] = rd.[readID] AND a.[attributeName] = N''CameraOrientation''), N''None'') AS [CameraOrientation]
      FROM [dbo].[Reads] rd
      WHERE rd.[userID] = @UserID
        AND rd.[timeStamp] >= @UserLoginTime
        AND rd.[source] NOT IN (N''Manual'', N''MobileKeyboard'', N''HandheldKeyboard'')) o
GROUP BY o.[CameraOrientation]

SELECT COUNT(*) AS [ManualReadCount]
FROM [dbo].[Reads] rd
WHERE rd.[userID] = @UserID
  AND rd.[timeStamp] >= @UserLoginTime
  AND rd.[source] IN (N''Manual'', N''MobileKeyboard'', N''HandheldKeyboard'')

SELECT COUNT(*) AS [HitCount]
FROM [dbo].[Hits] h
INNER JOIN [dbo].[Reads] rd ON rd.[readID] = h.[readID]
WHERE rd.[userID] = @UserID
  AND h.[dateTimeStamp] >= @UserLoginTime');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs/5.cs MarkReadAsUploaded
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_MarkReadAsUploaded]
    @ReadID uniqueidentifier,
    @IsUploaded bit
AS
SET NOCOUNT ON
UPDATE [dbo].[Reads] SET [IsUploadedToCloud] = @IsUploaded WHERE [readID] = @ReadID
RETURN 0');

-- caller: BackOfficeDataSet.WritesAndDeletes.cs/5.cs MarkTireImagesAsUploaded
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_MarkTireImagesAsUploaded]
    @ReadID uniqueidentifier,
    @IsUploaded bit
AS
SET NOCOUNT ON
UPDATE [dbo].[Reads] SET [AreTireImagesUploadedToCloud] = @IsUploaded WHERE [readID] = @ReadID
RETURN 0');

-- caller: BackOfficeDataSet.SearchesAndUpdates.cs TruncateTireImageTable
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_TruncateTireImagesTable]
AS
SET NOCOUNT ON
TRUNCATE TABLE [dbo].[TireImages]
RETURN 0');

-- caller: BackOfficeDataSet.SearchesAndUpdates.cs UpdateUser
EXEC(N'CREATE PROCEDURE [dbo].[DEBUG_OE_UpdateUser_Write]
    @UserId uniqueidentifier,
    @Name nvarchar(255),
    @Identifier nvarchar(255),
    @Password nvarchar(512),
    @UserStatus int,
    @PasswordExpiryDate datetime,
    @NeedChangePassword bit
AS
SET NOCOUNT ON
UPDATE [dbo].[Users]
SET [name] = @Name,
    [identifier] = @Identifier,
    [password] = @Password,
    [userStatus] = @UserStatus,
    [passwordExpirationDate] = @PasswordExpiryDate,
    [needChangePassword] = @NeedChangePassword
WHERE [userID] = @UserId
RETURN 0');
