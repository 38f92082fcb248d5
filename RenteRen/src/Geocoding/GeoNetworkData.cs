/*
 * Carries the attributes of one road segment as read-only values. These are flags such as tunnel
 * or bridge, toll and tax bytes, lane counts, speeds, length, a key, per-mode flow directions and
 * up to four conditional speed limits. The fields are internal, so they can be set from within
 * this assembly, while the public members only read them and Dispose releases nothing.
 */
namespace RenteRen.Geocoding
{
    using System;
    using System.Runtime.InteropServices;
    using RenteRen.Carto;

    public sealed class GeoNetworkData : Object, IDisposable
    {
        internal bool mUrban;
        internal bool mTunnel;
        internal bool mBridge;
        internal bool mMaxSpVerified;
        internal bool mCarPool;
        internal bool mMainCategory;
        internal bool mDualCarriageway;
        /// <summary>
        /// NoThroughTraffic, Toll and Tax are raw bytes rather than Booleans, so any value from 0
        /// to 255 can be returned.
        /// </summary>
        internal byte mNoThroughTr;
        internal byte mToll;
        internal byte mTax;
        internal byte mMatchDir;
        internal byte mNbLanePos;
        internal byte mNbLaneNeg;
        internal byte mPedType;
        internal byte mMaxSpeed;
        internal byte mAvgSpeed;
        internal uint mLength;
        internal uint mKey;
        /// <summary>
        /// Indexed by the integer value of a TransMode in GetTrafficFlowDir; null means no per-mode
        /// data.
        /// </summary>
        internal byte[] mDirFlow;
        internal ConditionalSpeedLimit mCondMaxSpeed1;
        internal ConditionalSpeedLimit mCondMaxSpeed2;
        internal ConditionalSpeedLimit mCondMaxSpeed3;
        internal ConditionalSpeedLimit mCondMaxSpeed4;
        public bool Urban
        {
            // MarshalAs U1 marshals each of these Boolean getters as one byte across interop.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mUrban;
            }
        }
        public bool Tunnel
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mTunnel;
            }
        }
        public bool Bridge
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mBridge;
            }
        }
        public bool MaxSpeedVerified
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mMaxSpVerified;
            }
        }
        public bool CarPool
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mCarPool;
            }
        }
        public bool MainCategory
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mMainCategory;
            }
        }
        public bool DualCarriageway
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.mDualCarriageway;
            }
        }
        public byte NoThroughTraffic
        {
            get
            {
                return this.mNoThroughTr;
            }
        }
        public byte Toll
        {
            get
            {
                return this.mToll;
            }
        }
        public byte Tax
        {
            get
            {
                return this.mTax;
            }
        }

        /// <summary>
        /// Passed through unchanged; this class gives no meaning to its values.
        /// </summary>
        public byte MatchDir
        {
            get { return mMatchDir; }
        }
        
        public byte LanePosCount
        {
            get
            {
                return this.mNbLanePos;
            }
        }
        public byte LaneNegCount
        {
            get
            {
                return this.mNbLaneNeg;
            }
        }
        /// <summary>
        /// The stored byte is cast straight to PedestrianType, so a value with no named member is
        /// returned as a bare number.
        /// </summary>
        public RenteRen.Carto.Constants.PedestrianType PedestrianPathType
        {
            get
            {
                return (RenteRen.Carto.Constants.PedestrianType) (this.mPedType);
            }
        }
        /// <summary>
        /// Widened from a byte, so MaxSpeed and AvgSpeed range from 0 to 255.
        /// </summary>
        public ushort MaxSpeed
        {
            get
            {
                return this.mMaxSpeed;
            }
        }
        public ushort AvgSpeed
        {
            get
            {
                return this.mAvgSpeed;
            }
        }
        public uint Length
        {
            get
            {
                return mLength;
            }
        }
        public uint Key
        {
            get
            {
                return mKey;
            }
        }
        /// <summary>
        /// Uses the mode's integer value as the array index, so a mode with value 2 reads
        /// mDirFlow[2]. With no array it returns 3 for every mode. A mode at or past
        /// mDirFlow.Length throws IndexOutOfRangeException.
        /// </summary>
        public byte GetTrafficFlowDir(RenteRen.Carto.Constants.TransMode transMode)
        {
            byte toReturn;
            if (this.mDirFlow!= null)
            {
                toReturn  = mDirFlow[(int) transMode];
            }
            else
            {
                toReturn = 3;
            }
            return toReturn;
        }
        /// <summary>
        /// Each of the four slots is null unless set, and nothing here requires them to be filled
        /// in order.
        /// </summary>
        public ConditionalSpeedLimit ConditionalMaxSpeed1
        {
            get
            {
                return mCondMaxSpeed1;
            }
        }
        public ConditionalSpeedLimit ConditionalMaxSpeed2
        {
            get
            {
                return mCondMaxSpeed2;
            }
        }
        public ConditionalSpeedLimit ConditionalMaxSpeed3
        {
            get
            {
                return mCondMaxSpeed3;
            }
        }
        public ConditionalSpeedLimit ConditionalMaxSpeed4
        {
            get
            {
                return mCondMaxSpeed4;
            }
        }

        /// <summary>
        /// Holds no native resource, so Dispose only suppresses finalization and leaves the four
        /// ConditionalSpeedLimit objects undisposed.
        /// </summary>
        void native_dispose()
        { }

        /// <summary>
        /// Every field starts at false, 0 or null, so a getter read before the fields are filled
        /// returns those defaults and GetTrafficFlowDir returns 3.
        /// </summary>
        private GeoNetworkData()
        {
            this.mUrban = false;
            this.mTunnel = false;
            this.mBridge = false;
            this.mMaxSpVerified = false;
            this.mCarPool = false;
            this.mMainCategory = false;
            this.mDualCarriageway = false;
            this.mNoThroughTr = 0;
            this.mToll = 0;
            this.mTax = 0;
            this.mMatchDir = 0;
            this.mNbLanePos = 0;
            this.mNbLaneNeg = 0;
            this.mPedType = 0;
            this.mMaxSpeed = 0;
            this.mAvgSpeed = 0;
            this.mLength = 0;
            this.mKey = 0;
            this.mDirFlow = null;
            this.mCondMaxSpeed1 = null;
            this.mCondMaxSpeed2 = null;
            this.mCondMaxSpeed3 = null;
            this.mCondMaxSpeed4 = null;
        }
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if( disposing )
            {
                native_dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
