using Microsoft.Office.Interop.Excel;
using System.Collections.Concurrent;
using System.Reflection;
using System.Windows.Forms;

namespace QualaZo.Common.Utilities
{
    /// <summary>
    /// Enumeration for distance comparison types for plates comparison
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum DistanceType
    {
        /// <summary>
        /// Members are implicitly numbered 0 to 2, so Euclidian is the value of an unassigned
        /// DistanceType.
        /// </summary>
        Euclidian,
        Absolute,
        None
    }
}
