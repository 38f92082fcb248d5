using System.Linq;
using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// PlateListHit
    /// </summary>
    internal abstract class PlateListHit : Hit
    {
        /// <summary>
        /// PlateList
        /// </summary>
        public PlateList PlateList { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plateList">PlateList - Can be null in the case of an intermediate hit</param>
        /// <param name="read">Read of the hit</param>
        /// <param name="matchedPlate">Plate number returned from Lantedor Matcher</param>
        protected PlateListHit(PlateList plateList, Common.Entities.Vehicle read, MatchedPlate matchedPlate)
            : base(read, matchedPlate)
        {
            // The list can be null for an intermediate hit, so code that reads PlateList must
            // check for null.
            PlateList = plateList;
            // The hit copies its list's mute state only when a list is present; otherwise it keeps
            // whatever the base class set.
            if (plateList != null)
            {
                IsMuted = plateList.IsMuted;
            }
        }
    }
}
