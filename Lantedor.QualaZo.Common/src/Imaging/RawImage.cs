using System;
using System.Drawing.Imaging;
using Lantedor.QualaZo.Common.Interfaces;

namespace Lantedor.QualaZo.Common.Imaging
{
	/// <summary>
	/// Values start at 1, so zero is not a valid format.
	/// </summary>
	public enum ImageFileFormatType
	{
		Jpeg = 1,
		Png = 2,
	}

    /// <summary>
    /// The Type of Image:
    /// None
    /// LPR
    /// Context
    /// Tire
    /// </summary>
    public enum ImagePurposeType
    {
        None,
        LPR,
        Context,
        Tire,
        Overview,
        /// <summary>Tire image copied onto an overtime read and its hit read</summary>
        TireOt,
    }

    /// <summary>
    /// The Type ImagePixelFormatType.
    /// GrayScale8bpp = 1
    /// RGB24bpp = 16
    /// </summary>
    public enum ImagePixelFormatType
    {
        /// <summary>
        /// Values are explicit and not contiguous; use the names and do not assume a range.
        /// </summary>
        GrayScale8bpp = 1,
        RGB24bpp = 16,
        Indexed = 65536,
    }
}
