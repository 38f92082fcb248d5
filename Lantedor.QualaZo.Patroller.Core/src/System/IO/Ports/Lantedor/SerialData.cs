namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Specifies the type of characters that were received on the serial port.
	/// </summary>
	public enum SerialData
	{
		/// <summary>
		/// A character was received.
		/// </summary>
		Chars = 1,
		/// <summary>
		/// The end of file character was received.
		/// </summary>
		Eof = 2,
	}
}
