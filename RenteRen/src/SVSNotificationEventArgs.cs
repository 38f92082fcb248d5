/*
 * Event arguments that report a file being added or removed, or all files being removed; the
 * constructor sets the kind and file name once, and both are read-only afterwards.
 */
using System;

namespace RenteRen
{
    public class SVSNotificationEventArgs : EventArgs
    {
        public enum Type
        {
            /// <summary>
            /// Added is 0, so a default Type value means Added.
            /// </summary>
            Added = 0,
            Removed,
            AllRemoved
        };

        private Type mNotification;
        private String mFileName;

        public SVSNotificationEventArgs(Type notif, String fileName)
        {
            mNotification = notif;
            mFileName = fileName;
        }

        public SVSNotificationEventArgs.Type Notification
        {
            get { return mNotification; }
        }
        public System.String FileName
        {
            get { return mFileName; }
        }
    }
}
