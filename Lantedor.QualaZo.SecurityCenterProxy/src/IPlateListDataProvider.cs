using System;
using Lantedor.Matcher.Strategies.Simple;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    /// <summary>
    /// Source of the plate lists and settings packets downloaded by the patroller.
    /// </summary>
    public interface IPlateListDataProvider
    {
        bool IsConnected { get; }

        event EventHandler<IsConnectedChangedEventArgs> IsConnectedChanged;

        byte[] GetData(Common.Services.GeneratedProxy.DataType dataType, Guid senderId, bool firstGetSinceLogon = false, bool expeditiveOnly = false);

        byte[] GetNbDeltaPacket(Guid plateListId, string outdatedHash, TextParser xmlParser, Guid senderId);

        byte[] GetSpecificPacket(bool isHotlistFile, Guid id, int packetNb, bool isXmlFile);

        byte[] GetSpecificDeltaPacket(bool isHotlistFile, Guid id, int packetNb, string oldHash, int totalNbPacket);
    }
}
