using System;
using Lantedor.QualaZo.Common.Services.GeneratedProxy;
using Lantedor.LicensePlateManagement.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters.Offload
{
    internal sealed class FileWriterFactory : IFileWriterFactory
    {
        /// <exception cref="System.ArgumentException">When <paramref name="fileWriterType"/> is unknown or <paramref name="offloadDataType"/> is not supported.</exception>
        /// <exception cref="System.NotImplementedException">If this <paramref name="fileWriterType"/> is valid but not yet implemented.</exception>
        /// <exception cref="System.ArgumentNullException">When any argument is null.</exception>
        public IFileWriterStrategy New(FileWriterType fileWriterType, OffloadDataType offloadDataType, PatrollerInfo patrollerInfo)
        {
            Guard.EnumValueIsDefined(typeof(FileWriterType), fileWriterType, "fileWriterType");
            Guard.ArgumentNotNull(patrollerInfo, "patrollerInfo");

            // Unknown passes the defined-enum check but falls through to NotImplementedException.
            switch (fileWriterType)
            {
                case FileWriterType.Legacy:
                    return new BinaryFileWriterStrategy(offloadDataType, patrollerInfo);

                case FileWriterType.Xml:
                    return new XmlFileWriterStrategy(patrollerInfo);

                default:
                    throw new NotImplementedException($"IFileWriterStrategy available for FileWriterType {fileWriterType}");
            }
        }
    }
}
