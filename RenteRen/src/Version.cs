using System;
using System.Runtime.InteropServices;

namespace RenteRen
{
	/// <summary>
	/// Gives access to the version information of this library.
	/// </summary>
	public class Version
	{
		private Version()
		{
		}

        /// <summary>
        /// Checks the native binaries in RenteRen have the same version as this .NET dll.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
		public static bool CheckNativeVersion()
		{
            // Passes the version number this managed assembly was built against; a false result
            // means the native binaries do not match it.
            return Module1.BCheckSDKVersion(400128);
		}
		
        /// <summary>
		/// Returns the current assembly version number (of RenteRen.dll).
		/// </summary>
		/// <returns>the current assembly version</returns>
		public static global::System.Version Current()
		{
			// This reports the managed assembly version, not the version of the native binaries.
			return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
		}
	}
}
