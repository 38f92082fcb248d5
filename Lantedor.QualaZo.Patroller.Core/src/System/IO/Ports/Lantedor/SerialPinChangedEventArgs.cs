namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Handles a method that will receive serial pin change information.
	/// </summary>
	public delegate void SerialPinChangedEventHandler(object sender, SerialPinChangedEventArgs e);
}
