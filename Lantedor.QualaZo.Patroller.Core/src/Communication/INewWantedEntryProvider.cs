/*
 * Two-step contract for turning a valid plate read into a new wanted entry. CreateNewWanted builds
 * a NewWanted object from the hit provider's information, and AddNewWanted then stores that object
 * in the database. The attributes tie each step to its PlateReaderException type: insufficient
 * data when creating, and a generic database error when adding.
 */
using System.Linq;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.ExceptionHandling;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    public interface INewWantedEntryProvider
    {
        /// <summary>
        /// This method reads information from the hit provider for a valid LP read
        /// and returns a
        /// </summary>
        /// <returns>Returns a NewWanted entity object to be used by the device from the read</returns>
        [PlateReaderException(PlateReaderExceptionType.InsufficientDataToCreateNewWanted)]
        NewWanted CreateNewWanted();

        /// <summary>
        /// This method accepts a newWanted object and sends it to the database with information
        /// retrieved from HitProvider.
        /// </summary>
        /// <param name="newWanted">new wanted object created by createNewWanted()</param>
        /// <returns>True if addNewWanted was successful</returns>
        [PlateReaderException(PlateReaderExceptionType.GenericLPRDatabaseError)]
        bool AddNewWanted(NewWanted newWanted);
    }
}
