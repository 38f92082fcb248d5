namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Specifies the control protocol used in establishing a serial port communication for a System.IO.Ports.Genetec.SerialPort object.
	/// </summary>
	public enum Handshake
	{
		/// <summary>
		/// No control is used for the handshaking protocol.
		/// </summary>
		None,
		/// <summary>
		/// The XON/XOFF software control protocol is used. This software control protocol uses XOn and XOff characters to control the flow of data between two communicating devices.
		/// </summary>
		XOnXOff,
		/// <summary>
		/// The Request to Send (RTS) hardware control protocol is used. The RTS control protocol requires that an RTS circuit wire connect two communicating devices.
		/// </summary>
		RequestToSend,
		/// <summary>
		/// Both the Request to Send (RTS) hardware control protocol and the XON/XOFF software control protocol are used.
		/// </summary>
		RequestToSendXOnXOff,
		/// <summary>
		/// The Request to Send (RTS) hardware control protocol is used. In RTS toggle mode, the serial driver enables the RTS control line when bytes are available for transmission;
		/// when the transmission is complete the serial driver disables the RTS control line.
		/// </summary>
		RequestToSendToggle,
	}
}
