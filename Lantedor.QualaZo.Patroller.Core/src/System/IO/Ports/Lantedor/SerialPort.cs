// Serial port of this namespace: wraps System.IO.Ports.SerialPort and raises its events with this
// namespace's argument types (the enumerations here share the values of System.IO.Ports).
namespace System.IO.Ports.Lantedor
{
	/// <summary>
	/// Serial port resource.
	/// </summary>
	public class SerialPort : IDisposable
	{
		private readonly System.IO.Ports.SerialPort m_port = new System.IO.Ports.SerialPort();

		public SerialPort()
		{
			m_port.ErrorReceived += (sender, e) => ErrorReceived?.Invoke(this, new SerialErrorReceivedEventArgs((SerialError)(int)e.EventType));
			m_port.DataReceived += (sender, e) => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs((SerialData)(int)e.EventType));
			m_port.PinChanged += (sender, e) => PinChanged?.Invoke(this, new SerialPinChangedEventArgs((SerialPinChange)(int)e.EventType));
		}

		public event SerialErrorReceivedEventHandler ErrorReceived;
		public event SerialDataReceivedEventHandler DataReceived;
		public event SerialPinChangedEventHandler PinChanged;

		public bool IsOpen => m_port.IsOpen;
		public string PortName { get => m_port.PortName; set => m_port.PortName = value; }
		public int BaudRate { get => m_port.BaudRate; set => m_port.BaudRate = value; }
		public bool DtrEnable { get => m_port.DtrEnable; set => m_port.DtrEnable = value; }
		public bool RtsEnable { get => m_port.RtsEnable; set => m_port.RtsEnable = value; }
		public int ReadTimeout { get => m_port.ReadTimeout; set => m_port.ReadTimeout = value; }
		public Handshake Handshake { get => (Handshake)(int)m_port.Handshake; set => m_port.Handshake = (System.IO.Ports.Handshake)(int)value; }

		public void Open() => m_port.Open();
		public void Close() => m_port.Close();
		public string ReadExisting() => m_port.ReadExisting();
		public void Write(string text) => m_port.Write(text);
		public void DiscardInBuffer() => m_port.DiscardInBuffer();
		public void DiscardOutBuffer() => m_port.DiscardOutBuffer();
		public void Dispose() => m_port.Dispose();
	}
}
