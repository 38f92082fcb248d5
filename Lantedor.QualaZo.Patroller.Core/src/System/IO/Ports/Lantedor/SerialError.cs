namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Specifies errors that occur on the port.
	/// </summary>
	public enum SerialError
	{	
        /// <summary>
        /// A character-buffer overrun has occurred. The next character is lost.
        /// </summary>
        Overrun = 2,             
        /// <summary>
		/// An input buffer overflow has occurred. There is either no room in the input buffer,
		/// or a character was received after the end-of-file (EOF) character.
		/// </summary>
		RXOver = 0x01,
        /// <summary>
		/// The hardware detected a parity error.
		/// </summary>
		RXParity = 0x04,
		/// <summary>
		/// The hardware detected a framing error.
		/// </summary>
		Frame = 0x08,
		/// <summary>
		/// An output buffer overflow has occurred. There is no room in the output buffer.
		/// </summary>
		TXFull = 0x100,
    }
}
