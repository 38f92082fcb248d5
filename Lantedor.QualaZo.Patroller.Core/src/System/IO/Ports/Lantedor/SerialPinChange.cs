namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Specifies the hardware signal that changed on the serial port.
	/// </summary>
    public enum SerialPinChange
    {
        /// <summary>
        /// Detection of a break condition and transition from marking to spacing has occurred.
        /// </summary>
        Break = 0x40,
        /// <summary>
        /// A change in the Clear To Send line was detected.
        /// </summary>
        CtsChanged = 0x08,
        	/// <summary>
		/// A change in the Carrier Detect line was detected.
		/// </summary>
		CDChanged = 0x20,
		/// <summary>
		/// A change in the Data Set Ready (DSR) line was detected.
		/// </summary>
		DsrChanged = 0x10,
        /// <summary>
		/// A ring condition was detected. This is declared even if the duration of the ring condition occurs for less than the ring delay.
		/// </summary>
		Ring = 0x100
    }
}
