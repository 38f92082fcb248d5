/*
 * Holds the URL format for an SNTP server; {0} is host, {1} port.
 */
namespace Lantedor.QualaZo.Common.Sntp;

public class SntpConsts
{
	#region  Constants

	//Format: SNTP HostIp
	public const string ServerAddressPattern = "http://{0}:{1}/Sntp";

	#endregion
}
