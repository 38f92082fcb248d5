/*
 * Writes the clicked read to the export folder: the XML template named by PlateCopySettings is
 * filled with the pay-by-plate header and the vehicle tokens, its images are written beside it,
 * and the result is saved as FileName.xml in ExportDirectory.
 */
using System;
using System.IO;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.QualaZo.Common.Enumerations;
using QualaZo.Mobile.ServerContext.Common;

namespace QualaZo.Mobile.ServerContext.PlateCopy
{
    public class PlateCopyExporter : DataExporter
    {
        /// <summary>
        /// Exports the vehicle; returns true once the XML file is written, false on any failure,
        /// which is logged.
        /// </summary>
        public bool ExportData(Vehicle vehicle, bool isPayByPlateSupported, PlateStatus plateStatus)
        {
            try
            {
                var template = File.ReadAllText(PlateCopySettings.TemplateFile);

                // The expiry is known only when pay-by-plate answered for this plate.
                bool? isPlateExpired = isPayByPlateSupported && plateStatus != PlateStatus.NotChecked && plateStatus != PlateStatus.None ? plateStatus == PlateStatus.Expired : (bool?)null;

                var content = FillHeaderInformation(template, PlateCopySettings.ExportDirectory, isPlateExpired, isPayByPlateSupported, plateStatus);
                content = FillVehicleInformation(vehicle, string.Empty, content, PlateCopySettings.FileName, PlateCopySettings.ExportDirectory);
                WriteXmlFile(content, PlateCopySettings.FileName, PlateCopySettings.ExportDirectory);
                return true;
            }
            catch (Exception e)
            {
                Logger.TraceError(e, "Exception while exporting the plate copy to '{0}'.", PlateCopySettings.ExportDirectory);
                return false;
            }
        }
    }
}
