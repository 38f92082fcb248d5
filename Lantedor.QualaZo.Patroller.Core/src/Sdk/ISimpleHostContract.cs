using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace Lantedor.QualaZo.Patroller.Core.Sdk
{
    /// <summary>
    /// Allow an external host to communicate with Patroller.
    /// </summary>
    [ServiceContract(Name = "SimpleHost", Namespace = "http://qualazo.com")]
    public interface ISimpleHostContract
    {
        /// <summary>
        /// Get the latest X GUIDs of the queued read plates from new to old.
        /// </summary>
        /// <param name="lastX">Last number of reads that should be returned.
        /// If the number is higher than the number of reads in Patroller, all the ready plates will be returned.
        /// If the value is less than zero, an empty string will be returned.</param>
        /// <returns>Expected output format: "plateRead_1_ID&lt;TAG&gt;plateRead_1_Text;plateRead_2_ID&lt;TAG&gt;plateRead_2_Text".
        /// The output string is controlled by three constants: _EndOfPlateReadTag, _EndOfPlateReadLineTag and _DisplayMaximumPlateReadCount.</returns>
        [OperationContract]
        string GetLatestXGuidAndPlateNumber(int lastX);

        /// <summary>
        /// Get the required hit information using the Hit's unique ID.
        /// </summary>
        /// <param name="hitGuid"> Queued (unhandled) and already handled hit IDs are valid.</param>
        /// <returns>
        /// Expected output format: tagname1(value);tagname2(value).
        /// The possible list of tags is available as constants in the Genetec.QualaZo.Patroller.Core.Sdk.SimpleHostDefinitions class.
        /// If the guid does not exists or is invalid, a string.Empty will be returned.
        /// </returns>
        [OperationContract]
        string GetHitData(Guid hitGuid);

        /// <summary>
        /// Gets a list of reads taken during the specified time range.
        /// </summary>
        /// <param name="from">Range start time.</param>
        /// <param name="to">Range end time.</param>
        /// <returns>List of Read Id.</returns>
        [OperationContract]
        // ReSharper disable once TooManyArguments
        List<Guid> GetReadIds(DateTime from, DateTime to);

        /// <summary>
        /// Get read information from the read's unique ID.
        /// </summary>
        /// <param name="readGuid">The read's unique ID.</param>
        /// <returns>
        /// Expected output format: <br/>tagname1(value); <br/>tagname2(value).<br/>
        /// The possible list of tags is available as constants in the Genetec.QualaZo.Patroller.Core.Sdk.SimpleHostDefinitions class.<br/>
        /// Any missing information will have its corresponding tag set with an empty string value.<br/>
        /// This call returns successfully even if the read's id is invalid (i.e. A read where the license plate was not retrieved by the LPR engine reading is still valid).
        /// </returns>
        [OperationContract]
        string GetReadData(Guid readGuid);

        /// <summary>
        /// Gets the currently pending hits that were created after the specified last hit id.<br/>
        /// This method will return all hits when the last hit id given is 'Guid.Empty'.
        /// </summary>
        /// <param name="lastReceivedHitId">
        /// The last hit id. When 'Guid.Empty', all hits will be returned.
        /// </param>
        /// <returns>      
        /// Expected output format: tagname1(value);tagname2(value).
        /// The possible list of tags is available as constants in the Genetec.QualaZo.Patroller.Core.Sdk.SimpleHostDefinitions class.
        /// </returns>
        [OperationContract]
        string GetLastPendingHits(Guid lastReceivedHitId);

        /// <summary>
        /// Close the Patroller program.
        /// </summary>
        [OperationContract]
        void ExitPatroller();

        /// <summary>
        /// Add a new wanted hit in Hotlist.
        /// </summary>
        /// <param name="plateNumber">The plate number.</param>
        /// <param name="plateState">The plate state.</param>
        /// <param name="expirationDuration">Number of hours until the wanted expires. 
        /// Use int.MaxValue for infinite duration</param>
        [OperationContract]
        void AddNewWanted(string plateNumber, string plateState, int expirationDuration);

        /// <summary>
        /// Raise a hit when either Patroller has only one camera option configured, or only one POC is assigned to the LPR unit.
        /// </summary>
        /// <param name="readGuid">Unique ID of the read.</param>
        /// <param name="hitPlateNumber">The plate number to be displayed in the hit window.</param>
        /// <param name="hitPlateState">The plate state to be displayed in the hit window.</param>
        /// <param name="category">The category of the hit.</param>
        /// <param name="hitColor">The color of the hit.</param>
        /// <param name="attributeKeyValuePairs">The extra data to be printed in the hit window, semi-colon separated.</param>
        [OperationContract]
        void RaiseHit(Guid readGuid, string hitPlateNumber, string hitPlateState, string category, HitColorEnum hitColor, string attributeKeyValuePairs);
    }
}
