namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Handles a delegate that receives serial data.
	/// </summary>
	public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);
}
