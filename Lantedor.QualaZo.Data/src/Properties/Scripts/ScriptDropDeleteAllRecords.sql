IF OBJECT_ID(N'dbo.FK_HitAttributes_Attributes', N'F') IS NOT NULL ALTER TABLE dbo.HitAttributes DROP CONSTRAINT FK_HitAttributes_Attributes;
IF OBJECT_ID(N'dbo.FK_HitAttributes_Hits', N'F') IS NOT NULL ALTER TABLE dbo.HitAttributes DROP CONSTRAINT FK_HitAttributes_Hits;
IF OBJECT_ID(N'dbo.FK_ReadAttributes_Attributes', N'F') IS NOT NULL ALTER TABLE dbo.ReadAttributes DROP CONSTRAINT FK_ReadAttributes_Attributes;
IF OBJECT_ID(N'dbo.FK_ReadAttributes_Reads', N'F') IS NOT NULL ALTER TABLE dbo.ReadAttributes DROP CONSTRAINT FK_ReadAttributes_Reads;

DELETE FROM dbo.HitAttributes;
DELETE FROM dbo.ReadAttributes;
DELETE FROM dbo.Attributes;
DELETE FROM dbo.Hits;
DELETE FROM dbo.Images;
DELETE FROM dbo.TireImages;
DELETE FROM dbo.ReadLinks;
DELETE FROM dbo.Links;
DELETE FROM dbo.Reads;
DELETE FROM dbo.UnitStates;
DELETE FROM dbo.UserLogins;
DELETE FROM dbo.UnitActivePeriods;
