namespace Lantedor.QualaZo.Data.Properties {
    using System;
    
    
    /// <summary>
    ///   Classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lantedor.QualaZo.Data.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à SELECT   hitid AS hitID, unitID AS UnitId, platefound AS LicensePlate, licenseplateorigin AS LicenseOfOrigin, userAction AS UserAction, timestamp AS Timestamp, datetimestamp AS DateTimestamp, acuAction AS ACUAction,hitstate AS HitState
        ///FROM     HITS
        ///WHERE userAction in ({0}).
        /// </summary>
        internal static string GetAllHitsQuery {
            get {
                return ResourceManager.GetString("GetAllHitsQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à SELECT   readID AS ReadID, unitID AS UnitId, platefound AS LicensePlate, licenseplateorigin AS LicenseOfOrigin, userAction AS UserAction, timestamp as Timestamp
        ///FROM     Reads
        ///WHERE    readID NOT IN (SELECT readID FROM Hits).
        /// </summary>
        internal static string GetAllReads {
            get {
                return ResourceManager.GetString("GetAllReads", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à SELECT [readID]
        ///FROM (SELECT readID FROM Reads WHERE unitID= @patrollerId
        ///EXCEPT
        ///SELECT readID FROM Hits WHERE unitID = @patrollerId) AS temp.
        /// </summary>
        internal static string GetOrphanReads {
            get {
                return ResourceManager.GetString("GetOrphanReads", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à CREATE TABLE DBConfigs 
        ///(ConfigKey varchar (32) NOT NULL ,
        ///ConfigValue SQL_variant NULL 
        ///)
        ///
        ///ALTER TABLE DBConfigs WITH NOCHECK ADD 
        ///CONSTRAINT PK_DBConfigs PRIMARY KEY  CLUSTERED 
        ///(
        ///ConfigKey
        ///)  ON [PRIMARY] 
        ///
        ///INSERT INTO DBConfigs (ConfigKey, ConfigValue) Values
        ///(&apos;PhoneticLevenshtein&apos;, &apos;0.9&apos;)
        ///INSERT INTO DBConfigs (ConfigKey, ConfigValue) Values
        ///(&apos;NoPlates&apos;, &apos;AAA111&apos;)
        ///INSERT INTO DBConfigs (ConfigKey, ConfigValue) Values
        ///(&apos;VersionNumber&apos;, &apos;Auto&apos;). [le reste de la chaîne a été tronqué].
        /// </summary>
        internal static string ScriptDBConfigs_1 {
            get {
                return ResourceManager.GetString("ScriptDBConfigs_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à CREATE DATABASE [{0}]  ON (NAME = N&apos;{0}_Data&apos;, FILENAME = N&apos;{1}\{0}.mdf&apos;) LOG ON (NAME = N&apos;{0}_Log&apos;, FILENAME = N&apos;{1}\{0}_log.ldf&apos;); .
        /// </summary>
        internal static string ScriptDBCreate_0 {
            get {
                return ResourceManager.GetString("ScriptDBCreate_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à CREATE DATABASE [{0}]; .
        /// </summary>
        internal static string ScriptDBCreateDefaultDirectory_0 {
            get {
                return ResourceManager.GetString("ScriptDBCreateDefaultDirectory_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 
        ///DELETE FROM Attributes;
        ///DBCC CHECKIDENT (&apos;Attributes&apos;, RESEED, 1);
        ///
        ///DELETE FROM HitAttributes;
        ///DBCC CHECKIDENT (&apos;HitAttributes&apos;, RESEED, 1);
        ///
        ///DELETE FROM Hits;
        ///DBCC CHECKIDENT (&apos;Hits&apos;, RESEED, 1);
        ///
        ///DELETE FROM PlateReads;
        ///DBCC CHECKIDENT (&apos;PlateReads&apos;, RESEED, 1);
        ///
        ///DELETE FROM ReadAttributes;
        ///DBCC CHECKIDENT (&apos;ReadAttributes&apos;, RESEED, 1);
        ///
        ///DELETE FROM Reads;
        ///DBCC CHECKIDENT (&apos;Reads&apos;, RESEED, 1);. [le reste de la chaîne a été tronqué].
        /// </summary>
        internal static string ScriptDropDeleteAllRecords {
            get {
                return ResourceManager.GetString("ScriptDropDeleteAllRecords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 
        ///DELETE FROM Attributes;
        ///DBCC CHECKIDENT (&apos;Attributes&apos;, RESEED, 1);
        ///
        ///DELETE FROM HitAttributes;
        ///DBCC CHECKIDENT (&apos;HitAttributes&apos;, RESEED, 1);
        ///
        ///DELETE FROM Hits;
        ///DBCC CHECKIDENT (&apos;Hits&apos;, RESEED, 1);
        ///
        ///DELETE FROM PlateReads;
        ///DBCC CHECKIDENT (&apos;PlateReads&apos;, RESEED, 1);
        ///
        ///DELETE FROM ReadAttributes;
        ///DBCC CHECKIDENT (&apos;ReadAttributes&apos;, RESEED, 1);
        ///
        ///DELETE FROM Reads;
        ///DBCC CHECKIDENT (&apos;Reads&apos;, RESEED, 1);. [le reste de la chaîne a été tronqué].
        /// </summary>
        internal static string ScriptDropDeleteAllRecordsOnOffload {
            get {
                return ResourceManager.GetString("ScriptDropDeleteAllRecordsOnOffload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 
        ///ALTER TABLE HitAttributes WITH NOCHECK ADD 
        ///	CONSTRAINT FK_HitAttributes_Attributes FOREIGN KEY 
        ///	(
        ///		AttributeID
        ///	) REFERENCES Attributes (
        ///		AttributeID
        ///	),
        ///	CONSTRAINT FK_HitAttributes_Hits FOREIGN KEY 
        ///	(
        ///		HitID
        ///	) REFERENCES Hits (
        ///		HitID
        ///	)
        ///
        ///ALTER TABLE ReadAttributes WITH NOCHECK ADD 
        ///	CONSTRAINT FK_ReadAttributes_Attributes FOREIGN KEY 
        ///	(
        ///		AttributeID
        ///	) REFERENCES Attributes (
        ///		AttributeID
        ///	),
        ///	CONSTRAINT FK_ReadAttributes_Reads FOREIGN KEY 
        ///	(
        ///		ReadID
        ///	) REFERENCES Reads (
        ///		ReadID
        ///	)
        ///
        ///SET IDE [le reste de la chaîne a été tronqué].
        /// </summary>
        internal static string ScriptRelations_5 {
            get {
                return ResourceManager.GetString("ScriptRelations_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à SET QUOTED_IDENTIFIER ON 
        ///GO
        ///SET ANSI_NULLS ON 
        ///GO
        ///
        ///ALTER procedure [dbo].[DBManager_BackupDatabase]
        ///	@DeleteReads	bit
        ///
        ///AS
        ///
        ///SET NOCOUNT ON
        ///
        ///DECLARE @DeleteCount int
        ///SET @DeleteCount = -10 -- 10 million Default Value
        ///
        ///SELECT @DeleteCount = CAST(ConfigValue as int) FROM dbo.DBConfigs WHERE ConfigKey = &apos;ReadRetentionDays&apos;
        ///
        ///IF @DeleteReads = 1
        ///BEGIN
        ///DELETE FROM Reads WHERE timestamp &lt; DateAdd([dbo].[udf_TimeOffset](getdate()),0,@DeleteCount)
        ///END
        ///
        ///SE [le reste de la chaîne a été tronqué].
        /// </summary>
        internal static string ScriptStoredProcedures_3 {
            get {
                return ResourceManager.GetString("ScriptStoredProcedures_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à CREATE TABLE Attributes (
        ///AttributeID int IDENTITY (1, 1) NOT FOR REPLICATION NOT NULL ,
        ///AttributeName nvarchar (50) NOT NULL ,
        ///Value nvarchar (255) NOT NULL 
        ///) ON [PRIMARY]
        ///
        ///CREATE TABLE HitAttributes (
        ///HitID uniqueidentifier NOT NULL ,
        ///AttributeID int NOT NULL 
        ///) ON [PRIMARY]
        ///
        ///CREATE TABLE Hits (
        ///HitID uniqueidentifier NOT NULL ,
        ///UnitID uniqueidentifier NOT NULL ,
        ///PlateFound nvarchar (50) NOT NULL ,
        ///LicensePlateOrigin nvarchar (50) NOT NULL ,
        ///UserAction int NOT NULL ,
        ///Timestamp bigint NOT NULL ,
        ///DateTimeStamp DateTime NULL ,
        ///ACUAction int NULL ,
        ///HitState int NULL 
        ///) ON [PRIMARY]
        ///
        ///CREATE TABLE PlateReads (
        /// [le reste de la chaîne a été tronqué].
        /// </summary>
        internal static string ScriptTables_2 {
            get {
                return ResourceManager.GetString("ScriptTables_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à /*** Creation of tables RecordsLoader_GetOrphanReads 
        ///	and RecordsLoader_GetHits that have been missed in versionning. ** 
        ///
        ///If tables exists no action */
        ///
        ///ALTER PROCEDURE [dbo].[RecordsLoader_GetHits]
        ///
        ///AS
        ///SELECT	hitID AS hitID,
        ///	unitID AS UnitId,
        ///
        ///	platefound AS LicensePlate,
        ///	licenseplateorigin AS LicenseOfOrigin,
        ///	userAction AS UserAction,
        ///	timestamp AS Timestamp,
        ///	datetimestamp AS DateTimestamp,
        ///	acuAction AS ACUAction,
        ///	hitstate AS HitState
        ///FROM	HITS
        ///
        ///GO
        ///
        ///ALTER PROCEDURE [dbo].[RecordsLoader_GetRead [le reste de la chaîne a été tronqué].
        /// </summary>
        internal static string ScriptTriggers_4 {
            get {
                return ResourceManager.GetString("ScriptTriggers_4", resourceCulture);
            }
        }
    }
}
