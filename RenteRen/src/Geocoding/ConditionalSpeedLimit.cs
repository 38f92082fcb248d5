/*
 * Decodes one packed conditional speed limit from native memory into a max speed, a condition type
 * and a condition value.
 */
namespace RenteRen.Geocoding
{
    using System;
    using System.Runtime.InteropServices;
    using RenteRen.Carto;

    public sealed class ConditionalSpeedLimit : Object, IDisposable
    {
        internal byte mMaxSpeed;
        internal RenteRen.Carto.Constants.SpeedCondition mType;
        internal int mValue;
        public UInt16 MaxSpeed
        {
            get { return this.mMaxSpeed; }
        }
        public RenteRen.Carto.Constants.SpeedCondition Type
        {
            get { return this.mType; }
        }
        public int Value
        {
            get { return this.mValue; }
        }

        /// <summary>
        /// Holds no native resource, so Dispose has nothing to release.
        /// </summary>
        void native_dispose()
        {
        }

        private ConditionalSpeedLimit()
        {
            this.mMaxSpeed = 0;
            this.mType = RenteRen.Carto.Constants.SpeedCondition.None;
            this.mValue = 0;
        }
        internal unsafe ConditionalSpeedLimit(TB_COND_SPEED_LIMIT* condSpeedLimit)
        {
            this.mMaxSpeed = 0;
            this.mType = RenteRen.Carto.Constants.SpeedCondition.None;
            this.mValue = 0;
            // Reads the struct's first four bytes as an int: bits 0-7 hold the speed, bits 8-13
            // the condition and bits 14-23 the value. For 82482, 82482 & 0xff = 50, (82482 >> 8) &
            // 0x3f = 2 and (82482 >> 14) & 0x3ff = 5. A null pointer leaves speed 0, type None and
            // value 0.
            if( condSpeedLimit != null )
            {
                this.mMaxSpeed = (byte)((*(int*) condSpeedLimit) & 0xff);
                this.mType = (RenteRen.Carto.Constants.SpeedCondition) (((*(int*) condSpeedLimit) >> 8) & 0x3f);
                this.mValue = ((*(int*) condSpeedLimit) >> 14) & 0x3ff;
            }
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
