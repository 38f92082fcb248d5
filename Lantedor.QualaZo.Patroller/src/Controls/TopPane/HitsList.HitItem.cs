/*
 * Copies a hit's identity, plate, priority, type, user action and colour into read-only
 * properties, plus the timestamp, image and orientation of its last read. Every value is set once
 * in the constructor and never updated afterward.
 */
using System;
using System.Windows.Media;
using Lantedor.QualaZo.Common.Entities;
using Hit = Lantedor.QualaZo.Common.Facades.Hit;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Monitors;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    public partial class HitsList
    {
        /// <summary>
        /// Will serve for grey out items
        /// </summary>
        internal sealed class HitItem
        {
            #region Public Properties

            public Guid Id { get; private set; }
            public ImageSource ContextImage { get; private set; }
            public HitType HitType { get; private set; }
            public SolidColorBrush HitColor { get; private set; }
            public string PlateNumber { get; private set; }
            public Int32 Priority { get; private set; }
            public DateTime Timestamp { get; private set; }
            public HitUserAction UserAction { get; private set; }
            public CameraOrientationType CameraOrientation { get; private set; }


            #endregion


            #region Constructors
            /// <summary>
            /// A null hit throws on the first property access, and hit.Reads must not be null
            /// because its Count is read unguarded.
            /// </summary>
            public HitItem(Hit hit)
            {
                Id = hit.Id;
                // Unlike HitToPlateNumberConverter, this keeps the raw match plate even for
                // wanted-plate hits or blank plates.
                PlateNumber = hit.MatchPlate;
                Priority = hit.Priority;
                HitType = hit.Type;
                UserAction = hit.UserAction;
                // The colour is kept as returned, without the alpha forced to 255 as in the
                // ListBoxItem HitItem.
                HitColor = PatrollerContext.GetHitColorImp(hit);

                // Timestamp, image and orientation come from the last read. With no reads they
                // keep their default values: a null image, DateTime.MinValue and the enum default.
                if (hit.Reads.Count > 0)
                {
                    // Count - 1 picks the last read; with three reads, index 2.
                    Timestamp = hit.Reads[hit.Reads.Count - 1].Timestamp;
                    ContextImage = hit.Reads[hit.Reads.Count - 1].ContextImage;
                    CameraOrientation = hit.Reads[hit.Reads.Count - 1].CameraOrientation;
                }
            }
            #endregion
        }

    }
}
