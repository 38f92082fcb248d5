using System;

namespace QualaZo.Common.Utilities.Geometry
{
    [Serializable]
    public static class Constants
    {
        /// <summary>
        /// DegreeToRadian - for converting between degrees and radians
        /// </summary>
        public  const double DegreeToRadian = 0.017453292519943295;    // pi / 180 

        /// <summary>
        /// RadianToDegree - for converting between degrees and radians
        /// </summary>
        public  const double RadianToDegree = 57.29577951308232;     // 180 / pi 

        /// <summary>
        /// PiOver2 
        /// </summary>
        public  const double PiOver2 = 1.5707963267948966;            // pi / 2 

        /// <summary>
        /// 2 X pi 
        /// </summary>
        public  const double PiTimes2 = 6.283185307179586;           // 2 * pi

        /// <summary>
        /// Callers give a Units value to state which range an angle is in.
        /// </summary>
        [Serializable]
        public enum Units
        {
            /// <summary>
            /// Radian and Degree each cover one full turn. For example, 90 * DegreeToRadian equals
            /// PiOver2, and PiOver2 * RadianToDegree equals 90.
            /// </summary>
            Radian,   // [0, 2pi] rad = [0, 360 deg]
            Degree,   // [0, 360]
            MapDegree // [0, 90, 180, 270, 360]
        }
    }
}
