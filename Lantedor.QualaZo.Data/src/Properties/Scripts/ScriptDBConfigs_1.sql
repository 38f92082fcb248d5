CREATE TABLE dbo.DBConfigs (
    ConfigKey varchar(32) NOT NULL CONSTRAINT PK_DBConfigs PRIMARY KEY,
    ConfigValue sql_variant NULL
);

INSERT INTO dbo.DBConfigs (ConfigKey, ConfigValue) VALUES ('PhoneticLevenshtein', '0.9');
INSERT INTO dbo.DBConfigs (ConfigKey, ConfigValue) VALUES ('NoPlates', 'AAA111');
INSERT INTO dbo.DBConfigs (ConfigKey, ConfigValue) VALUES ('VersionNumber', 'Auto');

CREATE TABLE dbo.DatabaseInfo (
    versionGuid uniqueidentifier NOT NULL,
    databaseUpdateDate datetime NOT NULL CONSTRAINT DF_DatabaseInfo_databaseUpdateDate DEFAULT GETDATE()
);
