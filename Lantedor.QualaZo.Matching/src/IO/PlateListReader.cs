/*
 * Base class for plate list readers. It holds the list identity and file name, leaves the actual
 * reading to subclasses, and gives them a helper that tags records with the owning hotlist's id.
 */
using System;
using Lantedor.QualaZo.Matching.Entities;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.Matching.IO
{
    internal abstract class PlateListReader : IPlateListReader
    {
        public abstract long Count { get; }

        public abstract bool Eof { get; }

        public abstract string Line { get; }

        public abstract void Dispose();

        public abstract HotlistRecord ReadPlateListEntry();

        protected string Filename { get; private set; }

        protected PlateListIdentity PlateListIdentity { get; private set; }

        protected PlateListReader(PlateListIdentity plateListIdentity, string filename)
        {
            // A null identity is rejected here because AppendsHotlistGuidAttribute reads its Type
            // and Id for every record.
            if (plateListIdentity == null) throw new NullReferenceException("plateListIdentity");
            PlateListIdentity = plateListIdentity;
            Filename = filename;
        }

        protected void AppendsHotlistGuidAttribute(HotlistRecord plateListRecord)
        {
            if (PlateListIdentity.Type != PlateListType.HotList)
            {
                // Only need to stamp guids to Hotlist plates to enable multi categories support.
                return;
            }

            // The id is written in the "N" format, which is 32 hex digits with no hyphens.
            plateListRecord.AddOrReplaceAttribute(new HotlistRecordAttribute("hide_hotlistGuid", PlateListIdentity.Id.ToString("N")));
        }
    }
}
