namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Handles a method that will receive serial error information.
	/// </summary>
	public delegate void SerialErrorReceivedEventHandler(object sender, SerialErrorReceivedEventArgs e);
}
