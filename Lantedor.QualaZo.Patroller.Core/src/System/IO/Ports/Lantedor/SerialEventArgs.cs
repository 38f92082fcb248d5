// The event arguments of the serial port wrapper in this namespace (SerialPort.cs); each carries
// the kind of event that System.IO.Ports reported, in this namespace's enumerations.
namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Serial error information for the ErrorReceived event.
	/// </summary>
	public class SerialErrorReceivedEventArgs : EventArgs
	{
		public SerialErrorReceivedEventArgs(SerialError eventType)
		{
			EventType = eventType;
		}

		public SerialError EventType { get; private set; }
	}

	/// <summary>
	/// Received data information for the DataReceived event.
	/// </summary>
	public class SerialDataReceivedEventArgs : EventArgs
	{
		public SerialDataReceivedEventArgs(SerialData eventType)
		{
			EventType = eventType;
		}

		public SerialData EventType { get; private set; }
	}

	/// <summary>
	/// Pin change information for the PinChanged event.
	/// </summary>
	public class SerialPinChangedEventArgs : EventArgs
	{
		public SerialPinChangedEventArgs(SerialPinChange eventType)
		{
			EventType = eventType;
		}

		public SerialPinChange EventType { get; private set; }
	}
}
