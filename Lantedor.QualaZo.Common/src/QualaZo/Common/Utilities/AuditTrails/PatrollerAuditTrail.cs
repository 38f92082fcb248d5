/*
 * Holds one patroller audit event, timestamped in UTC when it is constructed, and renders it as
 * one comma-separated line: time, patroller id, patroller name, user id, user name, action type,
 * infos XML.
 */
namespace QualaZo.Common.Utilities.AuditTrails
{
    using System;

    public class PatrollerAuditTrail
    {
        public AuditTrailActionType ActionType { get; set; }

        public DateTime EventDateTime { get; private set; }

        public string InfosXml { get; set; }

        public Guid PatrollerId { get; set; }

        public string PatrollerName { get; set; }

        public Guid UserId { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Constructor with all details we need for an audit trail infos
        /// </summary>
        public PatrollerAuditTrail(Guid patrollerId, string patrollerName, Guid userId, string userName, AuditTrailActionType actionType, string infosXml)
        {
            // Set only here, as the setter is private, so it records creation time.
            this.EventDateTime = DateTime.UtcNow;
            this.PatrollerId = patrollerId;
            this.PatrollerName = patrollerName;
            this.UserId = userId;
            this.UserName = userName;
            this.ActionType = actionType;
            this.InfosXml = infosXml;
        }

        public override string ToString()
        {
            string str = string.Empty;

            str = str + this.EventDateTime.ToString() + ",";

            str = str + this.PatrollerId.ToString() + ",";
            // Commas in the name become spaces so they cannot split the field.
            str = str + this.PatrollerName.Replace(',', ' ') + ",";

            str = str + this.UserId.ToString() + ",";

            if (this.UserName != null)
            {
                str = str + this.UserName.Replace(',', ' ');
            }

            // Written even when the user name is null, which leaves an empty field and keeps the
            // column count the same.
            str = str + ",";

            str = str + this.ActionType.ToString() + ",";

            // Appended last with no trailing comma; commas inside the XML are not replaced.
            str += this.InfosXml;

            return str;
        }
    }
}
