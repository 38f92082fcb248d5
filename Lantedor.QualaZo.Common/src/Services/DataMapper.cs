/*
 * Translates values between the internal QualaZo types and the plate reader WCF proxy types. Every
 * enum conversion here matches members by name: Enum.GetName turns the source value into its name,
 * and that name is parsed in the target enum. The two enums must therefore declare the same names,
 * although their numeric values may differ. The image methods return null for null input.
 * Otherwise they build a new image from the source fields, converting the colour format by the
 * same name matching.
 */
using System;
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Imaging;
using Lantedor.QualaZo.Common.Services.GeneratedProxy.PlateReaderWCF;
using CameraPurposeType = Lantedor.QualaZo.Common.Imaging.CameraPurposeType;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// Class that handles the conversion of data for the  WCF services.
    /// </summary>
    public static class DataMapper
    {
        #region Service Methods

        /// <summary>
        /// Convert the LPR Associate Service Type into the service type.
        /// </summary>
        public static PlateReaderServiceLprAssociatedType ConvertLprAssociatedToPlateReaderServiceLprAssociated(LprAssociatedType lprAssociated)
        {
            // Suppose LprAssociatedType declares a member X; the result is the service member also
            // named X. A value with no declared name, such as a cast integer, makes Enum.GetName
            // return null, and Enum.Parse then throws ArgumentNullException. A name missing from
            // the target enum throws ArgumentException.
            return
                (PlateReaderServiceLprAssociatedType)
                    Enum.Parse(typeof(PlateReaderServiceLprAssociatedType), Enum.GetName(typeof(LprAssociatedType), lprAssociated));
        }

        /// <summary>
        /// Converts the Pixel Average Service Type into the service type.
        /// </summary>
        public static PlateReaderServicePixelAverageType ConvertPixelAverageToPlateReaderServicePixelAverage(PixelAverageType pixelAverage)
        {
            return
                (PlateReaderServicePixelAverageType)
                    Enum.Parse(typeof(PlateReaderServicePixelAverageType), Enum.GetName(typeof(PixelAverageType), pixelAverage));
        }

        /// <summary>
        /// Converts the LPR Associated Type into the enum type.
        /// </summary>
        public static LprAssociatedType ConvertPlateReaderServiceLprAssociatedToLprAssociated(PlateReaderServiceLprAssociatedType lprAssociated)
        {
            return
                (LprAssociatedType)
                    Enum.Parse(typeof(LprAssociatedType), Enum.GetName(typeof(PlateReaderServiceLprAssociatedType), lprAssociated));
        }

        /// <summary>
        /// Converts the Pixel Average Service Type into the enum type.
        /// </summary>
        public static PixelAverageType ConvertPlateReaderServicePixelAverageToPixelAverage(PlateReaderServicePixelAverageType pixelAverage)
        {
            return
                (PixelAverageType)
                    Enum.Parse(typeof(PixelAverageType), Enum.GetName(typeof(PlateReaderServicePixelAverageType), pixelAverage));
        }


        /// <summary>
        /// Converts the Rate Service Type into the enum type.
        /// </summary>
        public static RateType ConvertPlateReaderServiceRateToRate(PlateReaderServiceRateType rate)
        {
            // ConvertRateToPlateReaderServiceRate does the reverse direction. A rate survives a
            // round trip only if both enums declare its name.
            return (RateType)
                Enum.Parse(typeof(RateType), Enum.GetName(typeof(PlateReaderServiceRateType), rate));
        }

        #endregion Service Methods

        public static RawImage ConvertPlateReaderServiceRawImageToRawImage(PlateReaderServiceRawImage image)
        {
            // A missing service image maps to null rather than throwing, so callers must check the
            // result.
            if (image == null)
            {
                return null;
            }

            // The service timestamp is wrapped in an ImageStamp before it is passed to the
            // RawImage constructor.
            var timeStamp = new ImageStamp(image.Timestamp);

            // ExposureIndex is not a constructor argument. It is set through the object
            // initializer after the constructor has run.
            return new RawImage(image.Width, image.Height, ConvertColourFormatTypeToColourFormat(image.ColourFormat), image.Data, timeStamp)
            {
                ExposureIndex = image.ExposureIndex
            };
        }

        public static PlateReaderServiceRateType ConvertRateToPlateReaderServiceRate(RateType rate)
        {
            return (PlateReaderServiceRateType)
                Enum.Parse(typeof(PlateReaderServiceRateType), Enum.GetName(typeof(RateType), rate));
        }

        public static TireRawImage ConvertRawImageToTireRawImage(RawImage image)
        {
            if (image == null)
            {
                return null;
            }

            // Fields are assigned one to one and no pixel conversion happens, so Stride, IsColour
            // and IsCompressed describe Data exactly as they do on the source image.
            return new TireRawImage
            {
                Data = image.Data,
                Height = image.Height,
                Width = image.Width,
                IsColour = image.IsColour,
                IsCompressed = image.IsCompressed,
                Stride = image.Stride,
                Timestamp = image.TimeStamp
            };
        }


        #region Utilities

        private static PlateReaderServiceCameraPurposeType ConvertCameraPurposeToCameraPurposeType(CameraPurposeType cameraPurpose)
        {
            return
                (PlateReaderServiceCameraPurposeType)
                    Enum.Parse(typeof(PlateReaderServiceCameraPurposeType), Enum.GetName(typeof(CameraPurposeType), cameraPurpose));
        }

        private static CameraPurposeType ConvertCameraPurposeTypeToCameraPurpose(PlateReaderServiceCameraPurposeType cameraPurpose)
        {
            // Uses the untyped ConvertEnums helper. It gives the same name-based result as the
            // explicit Enum.Parse calls beside it but returns object, hence the cast.
            return (CameraPurposeType)ConvertEnums(typeof(PlateReaderServiceCameraPurposeType), typeof(CameraPurposeType), cameraPurpose);
        }

        private static PlateReaderServiceRawImage.ColourFormatType ConvertColourFormatToColourFormatType(RawImage.ColourFormat colourFormat)
        {
            return
                (PlateReaderServiceRawImage.ColourFormatType)Enum.Parse(typeof(PlateReaderServiceRawImage.ColourFormatType),
                                    Enum.GetName(typeof(RawImage.ColourFormat), colourFormat));
        }

        private static RawImage.ColourFormat ConvertColourFormatTypeToColourFormat(PlateReaderServiceRawImage.ColourFormatType colourFormat)
        {
            return (RawImage.ColourFormat)Enum.Parse(typeof(RawImage.ColourFormat),
                                    Enum.GetName(typeof(PlateReaderServiceRawImage.ColourFormatType), colourFormat));
        }

        /// <summary>
        /// Works for any pair of enum types. obj must be a value of inputType or of its underlying
        /// type, otherwise Enum.GetName throws ArgumentException.
        /// </summary>
        private static object ConvertEnums(Type inputType, Type outputType, object obj)
        {
            return Enum.Parse(outputType, Enum.GetName(inputType, obj));
        }

        #endregion Utilities
    }
}
