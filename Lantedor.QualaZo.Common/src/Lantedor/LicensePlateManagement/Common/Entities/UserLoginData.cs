using System;
using System.IO;
using Lantedor.Serialization;

namespace Lantedor.LicensePlateManagement.Common.Entities
{
    /// <summary>
    /// One session of a user on a patroller: when the user logged in and, once done, out.
    /// </summary>
    [Serializable]
    public class UserLoginData
    {
        public Guid UserLoginId { get; set; }

        public Guid UserId { get; set; }

        public DateTime LoginTimestampUtc { get; set; }

        public DateTime? LogoutTimestampUtc { get; set; }

        /// <summary>
        /// Writes the session to an offload stream; Deserialize reads it back.
        /// </summary>
        public void Serialize(BinaryWriter stream)
        {
            stream.SerializeGuid(UserLoginId);
            stream.SerializeGuid(UserId);
            stream.SerializeDateTime(LoginTimestampUtc);
            stream.SerializeBoolean(LogoutTimestampUtc.HasValue);
            if (LogoutTimestampUtc.HasValue)
            {
                stream.SerializeDateTime(LogoutTimestampUtc.Value);
            }
        }

        public static UserLoginData Deserialize(BinaryReader stream)
        {
            var data = new UserLoginData
            {
                UserLoginId = stream.DeserializeGuid(),
                UserId = stream.DeserializeGuid(),
                LoginTimestampUtc = stream.DeserializeDateTime()
            };
            if (stream.DeserializeBoolean())
            {
                data.LogoutTimestampUtc = stream.DeserializeDateTime();
            }
            return data;
        }
    }
}
