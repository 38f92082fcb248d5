namespace Lantedor.Sharp.Hal.Gpio
{
    /// <summary>
    /// Collects the bytes between a start and an end character into one message of at most 1023
    /// characters.
    /// </summary>
    class SerialMessageParser
    {
        private const uint MaxMessageSize = 1024;

        //private varaibles
        private char _StartChar;
        private char _EndChar;
        private char[] _Message;
        private int _CharCount;
        private ParserState _State;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="StartChar">Starting character of message.</param>
        /// <param name="EndChar">Ending character of message.</param>
        public SerialMessageParser(char StartChar, char EndChar)
        {
            _StartChar = StartChar;
            _EndChar = EndChar;
            _Message = new char[MaxMessageSize];
        }

        /// <summary>
        /// Returns true if complete message has arrived.
        /// Call Reset after reading the message so that
        /// parsing can be continued.
        /// </summary>
        public bool IsMessageReady { get { return _State == ParserState.MessageReady; } }

        /// <summary>
        /// Returns the parsed message
        /// </summary>
        public string Message { get { return new string(_Message, 0, _CharCount); } }

        /// <summary>
        /// Resets the parser.
        /// </summary>
        public void Reset()
        {
            _CharCount = 0;
            _State = ParserState.WaitingForStart;
        }

        /// <summary>
        /// Call this method with one incoming byte
        /// </summary>
        /// <param name="InByte">Incoming byte.</param>
        public void AddByte(byte InByte)
        {
            switch (_State)
            {
                case ParserState.WaitingForStart:
                    if(InByte == (byte)_StartChar)
                    {
                        _State = ParserState.ParsingMessage;
                    }
                    break;
                case ParserState.ParsingMessage:
                    // A second start character drops what was collected and starts the message
                    // again.
                    if (InByte == (byte)_StartChar)
                    {
                        _CharCount = 0;
                    }
                    else if (InByte == (byte)_EndChar)
                    {
                        // An empty frame such as "><" gives no message and waits for the next
                        // start character.
                        if (_CharCount > 0)
                        {
                            _State = ParserState.MessageReady;
                        }
                        else
                        {
                            _State = ParserState.WaitingForStart;
                        }
                    }
                    else
                    {
                        _Message[_CharCount] = (char)InByte;
                        ++_CharCount;
                        // Reaching 1024 characters drops the message, so a message never fills the
                        // whole buffer.
                        if(_CharCount == MaxMessageSize)
                        {
                            Reset();
                        }
                    }
                    break;
                // The first byte after a finished message clears it and is then handled as a
                // normal byte, so a caller does not need to call Reset.
                case ParserState.MessageReady:
                    Reset();
                    AddByte(InByte);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Parser state
        /// </summary>
        private enum ParserState
        {
            WaitingForStart,
            ParsingMessage,
            MessageReady
        }
    }
}
