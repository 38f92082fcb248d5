IF OBJECT_ID(N'dbo.FK_HitAttributes_Attributes', N'F') IS NULL
ALTER TABLE dbo.HitAttributes ADD CONSTRAINT FK_HitAttributes_Attributes FOREIGN KEY (attributeID) REFERENCES dbo.Attributes (attributeID);

IF OBJECT_ID(N'dbo.FK_HitAttributes_Hits', N'F') IS NULL
ALTER TABLE dbo.HitAttributes ADD CONSTRAINT FK_HitAttributes_Hits FOREIGN KEY (hitID) REFERENCES dbo.Hits (hitID);

IF OBJECT_ID(N'dbo.FK_ReadAttributes_Attributes', N'F') IS NULL
ALTER TABLE dbo.ReadAttributes ADD CONSTRAINT FK_ReadAttributes_Attributes FOREIGN KEY (attributeID) REFERENCES dbo.Attributes (attributeID);

IF OBJECT_ID(N'dbo.FK_ReadAttributes_Reads', N'F') IS NULL
ALTER TABLE dbo.ReadAttributes ADD CONSTRAINT FK_ReadAttributes_Reads FOREIGN KEY (readID) REFERENCES dbo.Reads (readID);
