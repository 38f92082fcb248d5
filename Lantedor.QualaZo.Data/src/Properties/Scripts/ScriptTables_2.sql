IF OBJECT_ID(N'dbo.Users', N'U') IS NULL
CREATE TABLE dbo.Users (
    userID uniqueidentifier NOT NULL CONSTRAINT PK_Users PRIMARY KEY,
    name nvarchar(255) NULL,
    identifier nvarchar(255) NOT NULL,
    password nvarchar(512) NULL,
    userStatus int NOT NULL CONSTRAINT DF_Users_userStatus DEFAULT 0,
    passwordExpirationDate datetime NULL,
    retryCount int NOT NULL CONSTRAINT DF_Users_retryCount DEFAULT 0,
    needChangePassword bit NOT NULL CONSTRAINT DF_Users_needChangePassword DEFAULT 0,
    userType int NOT NULL CONSTRAINT DF_Users_userType DEFAULT 0,
    tenantId nvarchar(255) NULL,
    principalId nvarchar(255) NULL
);

IF OBJECT_ID(N'dbo.Cameras', N'U') IS NULL
CREATE TABLE dbo.Cameras (
    cameraID uniqueidentifier NOT NULL CONSTRAINT PK_Cameras PRIMARY KEY,
    unitID uniqueidentifier NULL,
    name nvarchar(255) NULL,
    sourceName nvarchar(255) NULL
);

IF OBJECT_ID(N'dbo.HotlistCategory', N'U') IS NULL
CREATE TABLE dbo.HotlistCategory (
    hotlistCategoryID uniqueidentifier NOT NULL CONSTRAINT PK_HotlistCategory PRIMARY KEY,
    hotlistCategory nvarchar(255) NOT NULL
);

IF OBJECT_ID(N'dbo.UnitStates', N'U') IS NULL
CREATE TABLE dbo.UnitStates (
    unitStateID uniqueidentifier NOT NULL CONSTRAINT PK_UnitStates PRIMARY KEY,
    timeStamp datetime NOT NULL,
    unitID uniqueidentifier NULL,
    userID uniqueidentifier NULL,
    latitude float NULL,
    longitude float NULL,
    heading float NULL,
    speed float NULL,
    streetNumber int NULL,
    streetName nvarchar(255) NULL,
    city nvarchar(255) NULL,
    postalCode nvarchar(50) NULL,
    backwardIntersectionStreetName nvarchar(255) NULL,
    forwardIntersectionStreetName nvarchar(255) NULL,
    radiusOfCurvature float NULL,
    arcLengthDistance float NULL
);

IF OBJECT_ID(N'dbo.Reads', N'U') IS NULL
CREATE TABLE dbo.Reads (
    readID uniqueidentifier NOT NULL CONSTRAINT PK_Reads PRIMARY KEY,
    timeStamp datetime NOT NULL,
    source nvarchar(50) NOT NULL,
    plateOrPrimaryIdentifier nvarchar(50) NULL,
    unitStateID uniqueidentifier NULL,
    unitID uniqueidentifier NULL,
    latitude float NULL,
    longitude float NULL,
    userID uniqueidentifier NULL,
    analyticsInfo nvarchar(max) NULL,
    watermark varbinary(max) NULL,
    streetNumber int NULL,
    streetName nvarchar(255) NULL,
    city nvarchar(255) NULL,
    postalCode nvarchar(50) NULL,
    forwardIntersectionStreetName nvarchar(255) NULL,
    backwardIntersectionStreetName nvarchar(255) NULL,
    IsUploadedToCloud bit NOT NULL CONSTRAINT DF_Reads_IsUploadedToCloud DEFAULT 0,
    AreTireImagesUploadedToCloud bit NOT NULL CONSTRAINT DF_Reads_AreTireImagesUploadedToCloud DEFAULT 0,
    OldVehicleId uniqueidentifier NULL,
    Expiration datetime NULL,
    IsEdited bit NOT NULL CONSTRAINT DF_Reads_IsEdited DEFAULT 0,
    sourcename uniqueidentifier NULL
);

IF OBJECT_ID(N'dbo.Images', N'U') IS NULL
CREATE TABLE dbo.Images (
    imageID uniqueidentifier NOT NULL CONSTRAINT PK_Images PRIMARY KEY,
    timeStamp datetime NOT NULL,
    cameraID uniqueidentifier NULL,
    readID uniqueidentifier NULL,
    purpose nvarchar(50) NOT NULL,
    data varbinary(max) NULL,
    arcLengthDistance float NULL,
    watermark varbinary(max) NULL
);

IF OBJECT_ID(N'dbo.TireImages', N'U') IS NULL
CREATE TABLE dbo.TireImages (
    tireImageID uniqueidentifier NOT NULL CONSTRAINT PK_TireImages PRIMARY KEY,
    timeStamp datetime NOT NULL,
    cameraID uniqueidentifier NULL,
    purpose nvarchar(50) NULL,
    data varbinary(max) NULL,
    arcLengthDistance float NULL
);

IF OBJECT_ID(N'dbo.Hits', N'U') IS NULL
CREATE TABLE dbo.Hits (
    hitID uniqueidentifier NOT NULL CONSTRAINT PK_Hits PRIMARY KEY,
    readID uniqueidentifier NULL,
    dateTimeStamp datetime NOT NULL,
    hotlistCategoryID uniqueidentifier NULL,
    matchPlate nvarchar(50) NULL,
    displayPlate nvarchar(50) NULL,
    matchState nvarchar(50) NULL,
    userAction nvarchar(50) NOT NULL,
    acceptedHitCanEnforce bit NOT NULL CONSTRAINT DF_Hits_acceptedHitCanEnforce DEFAULT 0,
    acceptedHitCanNotEnforce bit NOT NULL CONSTRAINT DF_Hits_acceptedHitCanNotEnforce DEFAULT 0,
    watermark varbinary(max) NULL
);

IF OBJECT_ID(N'dbo.Attributes', N'U') IS NULL
CREATE TABLE dbo.Attributes (
    attributeID uniqueidentifier NOT NULL CONSTRAINT PK_Attributes PRIMARY KEY,
    attributeName nvarchar(255) NOT NULL,
    value nvarchar(max) NULL
);

IF OBJECT_ID(N'dbo.HitAttributes', N'U') IS NULL
CREATE TABLE dbo.HitAttributes (
    hitID uniqueidentifier NOT NULL,
    attributeID uniqueidentifier NOT NULL,
    CONSTRAINT PK_HitAttributes PRIMARY KEY (hitID, attributeID)
);

IF OBJECT_ID(N'dbo.ReadAttributes', N'U') IS NULL
CREATE TABLE dbo.ReadAttributes (
    readID uniqueidentifier NOT NULL,
    attributeID uniqueidentifier NOT NULL,
    CONSTRAINT PK_ReadAttributes PRIMARY KEY (readID, attributeID)
);

IF OBJECT_ID(N'dbo.Links', N'U') IS NULL
CREATE TABLE dbo.Links (
    linkID uniqueidentifier NOT NULL CONSTRAINT PK_Links PRIMARY KEY,
    plateNumber nvarchar(50) NULL
);

IF OBJECT_ID(N'dbo.ReadLinks', N'U') IS NULL
CREATE TABLE dbo.ReadLinks (
    readID uniqueidentifier NOT NULL,
    linkID uniqueidentifier NOT NULL,
    CONSTRAINT PK_ReadLinks PRIMARY KEY (readID, linkID)
);

IF OBJECT_ID(N'dbo.ManualHotlistEntries', N'U') IS NULL
CREATE TABLE dbo.ManualHotlistEntries (
    manualHotlistEntryID uniqueidentifier NOT NULL CONSTRAINT PK_ManualHotlistEntries PRIMARY KEY,
    timeStamp datetime NOT NULL,
    plate nvarchar(50) NOT NULL,
    state nvarchar(50) NULL,
    hotlistCategoryID uniqueidentifier NULL,
    userID uniqueidentifier NULL,
    expiryDays int NOT NULL,
    comment nvarchar(max) NULL,
    attributes nvarchar(max) NULL
);

IF OBJECT_ID(N'dbo.UserLogins', N'U') IS NULL
CREATE TABLE dbo.UserLogins (
    userLoginID uniqueidentifier NOT NULL CONSTRAINT PK_UserLogins PRIMARY KEY,
    userID uniqueidentifier NOT NULL,
    unitID uniqueidentifier NULL,
    logInTime datetime NOT NULL,
    logOutTime datetime NULL
);

IF OBJECT_ID(N'dbo.UnitActivePeriods', N'U') IS NULL
CREATE TABLE dbo.UnitActivePeriods (
    unitActiveID uniqueidentifier NOT NULL CONSTRAINT PK_UnitActivePeriods PRIMARY KEY,
    unitID uniqueidentifier NULL,
    startTime datetime NOT NULL,
    stopTime datetime NULL
);

IF OBJECT_ID(N'dbo.SystemVariables', N'U') IS NULL
CREATE TABLE dbo.SystemVariables (
    VariableName nvarchar(50) NOT NULL CONSTRAINT PK_SystemVariables PRIMARY KEY,
    VariableValue nvarchar(max) NULL
);

IF OBJECT_ID(N'dbo.XmlSettings', N'U') IS NULL
CREATE TABLE dbo.XmlSettings (
    Name nvarchar(255) NOT NULL CONSTRAINT PK_XmlSettings PRIMARY KEY,
    Value varbinary(max) NULL
);
