SELECT r.readID AS id,
       r.timeStamp AS timestamp,
       r.source AS source,
       r.plateOrPrimaryIdentifier AS plate,
       r.userID AS userid,
       r.latitude AS latitude,
       r.longitude AS longitude,
       r.analyticsInfo AS analyticsInfo,
       r.watermark AS watermark,
       r.streetNumber AS streetNumber,
       r.streetName AS streetname,
       r.city AS city,
       r.postalCode AS postalCode,
       r.backwardIntersectionStreetName AS backwardIntersectionStreetName,
       r.forwardIntersectionStreetName AS forwardIntersectionStreetName,
       STUFF((SELECT N'{0}' + a.attributeName + N'{1}' + ISNULL(a.value, N'') FROM ReadAttributes ra INNER JOIN Attributes a ON a.attributeID = ra.attributeID WHERE ra.readID = r.readID FOR XML PATH(''), TYPE).value('.', 'nvarchar(max)'), 1, 1, N'') AS Attributes,
       u.unitStateID AS unitstateid,
       u.timeStamp AS positiontimestamp,
       u.latitude AS positionlatitude,
       u.longitude AS positionlongitude,
       u.heading AS positionheading,
       u.speed AS positionspeed,
       u.streetNumber AS positionstreetNumber,
       u.streetName AS positionstreetname,
       u.city AS positionCity,
       u.postalCode AS positionPostalCode,
       u.backwardIntersectionStreetName AS positionbackwardIntersectionStreetName,
       u.forwardIntersectionStreetName AS positionforwardIntersectionStreetName,
       li.imageID AS lprimageid,
       li.timeStamp AS lprimagetimestamp,
       li.data AS lprimagedata,
       li.watermark AS lprimagewatermark,
       ci.imageID AS contextimageid,
       ci.timeStamp AS contextimagetimestamp,
       ci.data AS contextimagedata,
       ci.watermark AS contextimagewatermark,
       ti.imageID AS tireimageid,
       ti.timeStamp AS tireimagetimestamp,
       ti.data AS tireimagedata,
       ti.watermark AS tireimagewatermark
FROM Reads r
LEFT OUTER JOIN UnitStates u ON u.unitStateID = r.unitStateID
OUTER APPLY (SELECT TOP 1 i.imageID, i.timeStamp, i.data, i.watermark FROM Images i WHERE i.readID = r.readID AND i.purpose = N'LPR') li
OUTER APPLY (SELECT TOP 1 i.imageID, i.timeStamp, i.data, i.watermark FROM Images i WHERE i.readID = r.readID AND i.purpose = N'Context') ci
OUTER APPLY (SELECT TOP 1 i.imageID, i.timeStamp, i.data, i.watermark FROM Images i WHERE i.readID = r.readID AND i.purpose = N'Overview') ti
WHERE r.unitID = '{2}'
AND NOT EXISTS (SELECT * FROM Hits h WHERE h.readID = r.readID)
AND NOT EXISTS (SELECT * FROM Attributes a WHERE a.attributeName = N'VehicleOvertimeGUID' AND a.value = CAST(r.readID AS nvarchar(50)))
