using System;
using System.Text;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// Class containing event arguments from the network server manager "Connection Changed" event. 
    /// </summary>    
    public class ConnectionChangedEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating whether the client is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        public bool Connected { get; private set; }

        /// <summary>
        /// Gets the reason for not being connected.
        /// </summary>
        public NotConnectedReason NotConnectedReason { get; set; }

        /// <summary>
        /// Gets the name of the PlateReader for which the connection changed.
        /// </summary>
        /// <value>
        /// The name of the PlateReader.
        /// </value>
        public string PlateReaderName { get; private set; }

        /// <summary>
        /// Gets the serial number for the PlateReader for which the connection changed.
        /// </summary>
        /// <value>
        /// The serial number of the PlateReader.
        /// </value>
        public string PlateReaderSerialNumber { get; private set; }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionChangedEventArgs"/> class.
        /// </summary>
        /// <param name="plateReaderName">Name of the plate reader.</param>
        /// <param name="connected">if set to <c>true</c> [connected].</param>
        /// <param name="serialNumber">Serial number of the plate reader.</param>
        public ConnectionChangedEventArgs(string plateReaderName, bool connected, string serialNumber)
        {
            // Name and serial number are stored unchecked, so either may be null or empty.
            // NotConnectedReason is not set here and keeps its default until a caller assigns it,
            // since it alone has a public setter.
            PlateReaderName = plateReaderName;
            // When this is true, NotConnectedReason carries no meaning for this event.
            Connected = connected;
            PlateReaderSerialNumber = serialNumber;
        }

        #endregion

        #region System.Object Overrides


        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The summary covers only Connected and PlateReaderName. The serial number and
            // NotConnectedReason do not appear in it.
            var sb = new StringBuilder();
            sb.AppendLine("ConnectionChangedEventArgs");
            // String.Format writes a null PlateReaderName as an empty value rather than throwing.
            sb.AppendLine(String.Format("Connected:       {0}", Connected));
            sb.AppendLine(String.Format("PlateReaderName: {0}", PlateReaderName));
            // The trailing base line uses Object.ToString, which gives the type's full name unless
            // a base class overrides it.
            sb.AppendLine(String.Format("Base:\n\r\t{0}", base.ToString()));

            // Each AppendLine ends with Environment.NewLine, so the returned text ends with a line
            // break.
            return sb.ToString();
        }

        #endregion
    }
}
