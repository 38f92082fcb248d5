/*
 * Converts between internal entities and the facade types in both directions, mostly by copying
 * fields one to one. The outbound methods build facade objects, and some of them ask a provider
 * for extra data such as a plate list colour. Turning a Read into a Vehicle queries the database
 * for the user and the unit state, copies the read's images, and converts the first-seen read by
 * calling itself again. Hit conversion uses that method for the latest and the earliest read. Many
 * converters return null for null input, but several (diagnostic, message, download info, heading,
 * position) dereference the input without a check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;

using Color = System.Drawing.Color;
using Lantedor.QualaZo.Common.Data;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Geometry;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Infrastructure.ValueObjects.Communication;
using Lantedor.QualaZo.Common.Interfaces.Identity;
using Lantedor.QualaZo.Common.Services;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.Geolocation;
using Lantedor.Geometry;
using PatrollerDiagnostic = Lantedor.QualaZo.Common.Facades.Diagnostic;
using PatrollerMessage = Lantedor.QualaZo.Common.Facades.Message;
using PatrollerDownloadInfo = Lantedor.QualaZo.Common.Facades.DownloadInfo;
using PatrollerMlpi = Lantedor.QualaZo.Common.Facades.Mlpi;
using PatrollerMlpiLocation = Lantedor.QualaZo.Common.Facades.MlpiLocation;
using Hotlist = Lantedor.QualaZo.Common.Facades.Hotlist;
using Permit = Lantedor.QualaZo.Common.Facades.Permit;
using Zone = Lantedor.QualaZo.Common.Facades.Zone;
using PatrollerNamedPolygon2D = Lantedor.QualaZo.Common.Facades.PatrollerNamedPolygon2D;
using Read = Lantedor.QualaZo.Common.Facades.Read;
using Hit = Lantedor.QualaZo.Common.Entities.Hit;

namespace Lantedor.QualaZo.Patroller.Core
{
    /// <summary>
    /// Extensions methods used to convert internal object to external object and vice versa.
    /// </summary>
    public static class PatrollerExtensions
    {
        #region Internal to External

        /// <summary>
        /// Copies category, state, message and timestamp into the facade diagnostic; a null d
        /// throws as soon as its first property is read.
        /// </summary>
        public static PatrollerDiagnostic ToExternal(this Diagnostic d)
        {
            return new PatrollerDiagnostic(d.Category, d.State, d.Message, d.TimeStamp);
        }

        /// <summary>
        /// Copies every message field in order with no null check.
        /// </summary>
        public static PatrollerMessage ToExternal(this QualaZo.Common.Diagnostics.Message message)
        {
            return new PatrollerMessage(
                message.MessageType,
                message.Category,
                message.ShortMessage,
                message.LongMessage,
                message.SourceProcess,
                message.TimeStamp);
        }

        /// <summary>
        /// The converted locations carry name, delimiter and id only; SpaceCount is not copied
        /// here, unlike in the single-location overload below.
        /// </summary>
        public static PatrollerMlpi ToExternal(this Mlpi mlpi)
        {
            if (mlpi == null)
                return null;

            var patrollerMlpi = new PatrollerMlpi(mlpi.Name)
            {
                Id = mlpi.UniqueId,
            };
            // Each location points back to the new parent, so the parent must exist before its
            // locations are added.
            patrollerMlpi.Locations.AddRange(mlpi.Locations.Select(l => new PatrollerMlpiLocation()
            {
                Name = l.Name,
                Delimiter = l.Delimiter,
                MlpiParent = patrollerMlpi,
                UniqueId = l.UniqueId,
            }));
            return patrollerMlpi;
        }

        /// <summary>
        /// The parent is converted through the overload above, which builds a new parent with its
        /// own new location copies, so the returned location is not one of its parent's Locations.
        /// A location without a parent gets a null parent, because ToExternal on a null Mlpi
        /// returns null.
        /// </summary>
        public static PatrollerMlpiLocation ToExternal(this MlpiLocation mlpiLocation)
        {
            if (mlpiLocation == null)
                return null;

            return new PatrollerMlpiLocation()
            {
                Delimiter = mlpiLocation.Delimiter,
                Name = mlpiLocation.Name,
                UniqueId = mlpiLocation.UniqueId,
                SpaceCount = mlpiLocation.SpaceCount,
                MlpiParent = mlpiLocation.MlpiParent.ToExternal(),
            };
        }

        /// <summary>
        /// Returns null when either argument is null. Without a schema, Name is null and IsMutable
        /// and ColorArgb keep the facade's defaults.
        /// </summary>
        public static Hotlist ToExternal(this PlateList source, IProviderProvider manager)
        {
            if (source == null || manager == null)
                return null;

            var hotlist = new Hotlist
            {
                UniqueId = source.Identity.Id,
                Name = source.Schema?.Name,
                IsMuted = source.IsMuted,
            };

            if (source.Schema != null)
            {
                // Priority 0 marks a special hotlist that the user cannot mute.
                hotlist.IsMutable = (source.Schema.Priority != UInt32.MinValue);   // Is not mutable (special hotlist), if priority equals 0.
                // The schema colour is packed into one ARGB integer for the facade.
                hotlist.ColorArgb = source.Schema.Color.ToArgb();
            }

            return hotlist;
        }

        /// <summary>
        /// The colour comes from the manager's plate list properties, looked up with the permit's
        /// own UniqueId.
        /// </summary>
        public static Permit ToExternal(this QualaZo.Common.Entities.Permit source, IProviderProvider manager)
        {
            if (source == null || manager == null)
                return null;

            var permit = new Permit
            {
                UniqueId = source.UniqueId,
                Name = source.Name,
                DistanceFromPatroller = source.DistanceFromPatroller
            };
            var plateListInfo = manager.GetPlateListProperties(source.UniqueId);
            // Stays 0 when the manager has no properties for this permit's list.
            var color = 0;
            if (plateListInfo != null)
                color = plateListInfo.Color.ToArgb();
            permit.ColorArgb = color;
            return permit;
        }

        /// <summary>
        /// IsActive is worked out against the local clock at conversion time, so the result is a
        /// snapshot: converting the same zone before and after its active window gives different
        /// values.
        /// </summary>
        public static Zone ToExternal(this QualaZo.Common.Entities.Zone source)
        {
            if (source == null)
                return null;

            return new Zone(source.Name)
            {
                UniqueId = source.UniqueId,
                ColorArgb = source.ColorArgb,
                IsActive = source.IsActive(DateTime.Now),
                DistanceFromPatroller = source.DistanceFromPatroller,
                LongTermOvertimeInDays = source.LongTermOvertimeInDays,
                IsOvertime = source.IsZoneOvertime
            };
        }

        /// <summary>
        /// Points are read through the Polygon2D view and copied into new Point2D values. Permit
        /// and Zone go through the overloads above, so a missing permit or zone stays null.
        /// </summary>
        public static PatrollerNamedPolygon2D ToExternal(this NamedPolygon2D source, IProviderProvider manager)
        {
            if (source == null || manager == null)
                return null;

            return new PatrollerNamedPolygon2D(
                source.Name,
                new List<Point2D>(((Polygon2D)source).Points
                                .Select(p => new Point2D(p.X, p.Y))))
            {
                UniqueId = source.UniqueId,
                DistanceFromPatroller = source.DistanceFromPatroller,
                Permit = source.Permit.ToExternal(manager),
                Zone = source.Zone.ToExternal()
            };
        }
        #endregion

        #region External to Internal

        /// <summary>
        /// Returns null if the database, unit provider or read is missing.
        /// </summary>
        public static Vehicle ToInternal(this Read read, IDatabaseProvider database, IUnitProvider unitProvider)
        {
            if (database == null || unitProvider == null || read == null)
                return null;

            // Get User (null if not found, which is ok since the user is optional).
            var user = read.UserId == Guid.Empty ? null : database.UserReader.ReadUser(read.UserId);

            // Only analytics metadata with a non-empty value becomes an attribute; for example, a
            // key with an empty value is left out of AnalyticsInfoAttributes.
            var analyticsAttributes = new List<RecordAttribute>();
            if (read.VideoAnalyticsMetadata != null)
            {
                foreach (var metadata in read.VideoAnalyticsMetadata)
                {
                    // Analytics entries with a null or empty value are dropped.
                    if (!string.IsNullOrEmpty(metadata.Value))
                    {
                        analyticsAttributes.Add(new RecordAttribute(metadata.Key, metadata.Value));
                    }
                }
            }

            // Get UnitState (is normally never null, otherwise there is a database integrity problem);
            var unitState = database.ReadUnitStateFromVehicleId(read.Id) ?? read.UnitState;

            // A missing location or a missing longitude gives Point2D(0, 0); otherwise longitude
            // is used as X and latitude as Y. The three images are tagged with the camera names
            // Lpr, Context and Tire, all with source "source". Address is taken from the read's
            // own UnitState, not from the unitState looked up in the database.
            var vehicle = new Vehicle(
                read.Id,
                read.Timestamp,
                unitProvider.Unit,
                user,
                read.IsManualEntry ? ReadSourceType.Manual : ReadSourceType.LPR,
                read.PlateNumber,
                unitState,
                read.LifeTimeManager)
            {
                Location = read.Location?.Longitude == null ? new Point2D(0, 0) : new Point2D(read.Location.Value.Longitude, read.Location.Value.Latitude),
                LprImage = ToInternal(read.Timestamp, "Lpr", "source", read.PlateImage),
                ContextImage = ToInternal(read.Timestamp, "Context", "source", read.ContextImage),
                AnalyticsInfoAttributes = new RecordAttributeList(analyticsAttributes),
                Address = read.UnitState?.Address,
                OverviewOrTireImage = ToInternal(read.Timestamp, "Tire", "source", read.OverviewOrTireImage),
            };

            // This has to go after the location has been set.
            vehicle = vehicle.AddAttributes(
                read.Metadata.Select(m => new RecordAttribute(m.Key, m.Value)).ToList());

            // Converting a different first-seen read runs this whole method again, including its
            // database lookups, and that read may in turn convert its own FirstSeen.
            if (read.FirstSeen != null)
            {
                // When the read is its own first sighting, the vehicle refers to itself, which
                // also avoids endless recursion.
                vehicle.FirstSeen = read.FirstSeen.Id == read.Id
                    ? vehicle
                    : ToInternal(read.FirstSeen, database, unitProvider);
            }
            else
            {
                vehicle.FirstSeen = null;
            }

            return vehicle;
        }

        /// <summary>
        /// Returns null when there is no image; otherwise the encoded bytes become the image data,
        /// and their length becomes its size.
        /// </summary>
        public static CameraImage ToInternal(DateTime dateTime, string cameraName, string sourceName, System.Windows.Media.ImageSource imageSource)
        {
            if (imageSource == null)
                return null;

            // The image source must be a BitmapSource; any other ImageSource makes the cast throw.
            var bytes = ImageTransformation.ImageToByteArray(((BitmapSource)imageSource));

            // The constructor takes sourceName before cameraName, which is the reverse of this
            // method's parameter order.
            return new CameraImage(dateTime, sourceName, cameraName, bytes, bytes.Length);
        }

        /// <summary>
        /// Field-by-field copy in which FilePath becomes LocalFilePath; a null di throws on the
        /// first property read.
        /// </summary>
        public static PatrollerDownloadInfo ToExternal(this QualaZo.Common.Entities.DownloadInfo di)
        {
            return new PatrollerDownloadInfo
            {
                Category = di.Category,
                Count = di.Count,
                DeltaCounters = di.DeltaCounters,
                PlateListId = di.PlateListId,
                PlateListName = di.PlateListName,
                LocalFilePath = di.FilePath,
                HitType = di.HitType,
                LastWriteTime = di.LastWriteTime,
                SchemaFilePath = di.SchemaFilePath,
                SourceLastModified = di.SourceLastModified,
                Status = di.Status,
                IsSimpleMatcherForced = di.IsSimpleMatcherForced,
                PlateListUpdateType = di.PlateListUpdateType,
                IsCovert = di.IsCovert
            };
        }
        #region InternalHit

        /// <summary>
        /// Only a null hit returns null; null database or unit provider values reach the Read
        /// conversion, which then returns null vehicles.
        /// </summary>
        public static Hit ToInternal(this Common.Facades.Hit hit, IDatabaseProvider database, IUnitProvider unitProvider)
        {
            if (hit == null)
                return null;

            // Read loading
            Vehicle vehicle = null;
            Vehicle firstSeen = null;
            if (hit.Reads != null)
            {
                // Null reads are skipped and the rest sorted by timestamp; the earliest becomes
                // the first sighting.
                var orderedReads = hit.Reads.Where(read => read != null)
                    .OrderBy(read => read.Timestamp);
                // orderedReads is a deferred query, so FirstOrDefault and LastOrDefault each run
                // the filter and sort again. Example: reads at 10:00, 10:05 and 10:02 give a first
                // sighting at 10:00 and a vehicle from the 10:05 read.
                var firstSeenRead = orderedReads.FirstOrDefault();
                // The latest non-null read by timestamp becomes the vehicle.
                var lastRead = orderedReads.LastOrDefault();
                if (lastRead != null)
                {
                    vehicle = lastRead.ToInternal(database, unitProvider);

                    // Load the first seen if there are many and if the FirstSeen is not the LastRead
                    if (firstSeenRead != null && lastRead != firstSeenRead)
                    {
                        // With a single read, first and last are the same read, so firstSeen stays
                        // null and only the vehicle is built.
                        firstSeen = firstSeenRead.ToInternal(database, unitProvider);
                    }
                }
            }

            // The hit colour is rebuilt from the facade's A, R, G and B parts, and the user action
            // is mapped through the switch below.
            var internalHit = new Hit(hit.Id, hit.Type, hit.UserAction.ToInternal(), hit.Timestamp, hit.Metadatas, hit.CovertType,
                                      hit.MatchPlate, Color.FromArgb(hit.HitColor.A, hit.HitColor.R, hit.HitColor.G, hit.HitColor.B),
                                      hit.PlateState, hit.RejectReason, hit.Category, hit.AudioPath,
                                      hit.Priority, hit.HotlistName, hit.MultipleHit, vehicle, firstSeen, hit.AcceptedHitCanEnforce,
                                      hit.AcceptedHitCanNotEnforce, processMessage: hit.ProcessMessage);

            //Tires
            if (hit.TireImage1 != Guid.Empty)
            {
                // Guid.Empty means no tire image was picked, so the record's selection is left as
                // the constructor set it.
                internalHit.HitRecord.SelectedTireImage1 = hit.TireImage1;
            }

            if (hit.TireImage2 != Guid.Empty)
            {
                // Same rule as the first tire image.
                internalHit.HitRecord.SelectedTireImage2 = hit.TireImage2;
            }
            return internalHit;
        }
        #endregion

        /// <summary>
        /// Mirror of the outbound Mlpi conversion; as there, SpaceCount is not copied for the
        /// locations.
        /// </summary>
        public static Mlpi ToInternal(this PatrollerMlpi mlpi)
        {
            if (mlpi == null)
                return null;

            var qualazoMlpi = new Mlpi()
            {
                Name = mlpi.Name,
                UniqueId = mlpi.Id,
            };
            // Each location points back to the new parent, so the parent is created first.
            qualazoMlpi.Locations.AddRange(mlpi.Locations.Select(l => new MlpiLocation()
            {
                Name = l.Name,
                Delimiter = l.Delimiter,
                MlpiParent = qualazoMlpi,
                UniqueId = l.UniqueId,
            }));
            return qualazoMlpi;
        }

        /// <summary>
        /// Returns a new Heading that has the same degree value.
        /// </summary>
        public static Heading ToInternal(this Heading heading)
        {
            return new Heading(heading.Degree);
        }

        public static UserActionType ToInternal(this HitUserAction userAction)
        {
            // The mapping is not one-to-one by name: Accepted becomes Enforced, Expired becomes
            // Accepted and Ignored becomes Viewed.
            switch (userAction)
            {
                case HitUserAction.Accepted:
                    return UserActionType.Enforced;
                case HitUserAction.Expired:
                    return UserActionType.Accepted;
                case HitUserAction.Ignored:
                    return UserActionType.Viewed;
                case HitUserAction.None:
                    return UserActionType.None;
                case HitUserAction.Rejected:
                    return UserActionType.Reject;
                // Any unknown action falls back to None.
                default:
                    return UserActionType.None;
            }
        }

        /// <summary>
        /// Returns a new point with the same X and Y.
        /// </summary>
        public static Point2D ToInternal(this Point2D point)
        {
            return new Point2D(point.X, point.Y);
        }

        /// <summary>
        /// Location and heading are copied through the two overloads above, and the timestamp is
        /// carried over unchanged.
        /// </summary>
        public static Position ToInternal(this Position position)
        {
            return new Position(position.Location.ToInternal(), position.Heading.ToInternal())
            {
                Timestamp = position.Timestamp
            };
        }
        #endregion
    }
}
