using System.Windows.Media.Imaging;
using Lantedor.Workspace;
using Lantedor.Workspace.Services;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Interface of the Patroller Print Service.
    /// </summary>
    public interface IPatrollerPrintService : IService
    {
        /// <summary>
        /// Prints the specified hit with one map snapshot.
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="readMapImage"></param>
        void Print(Hit hit, BitmapSource readMapImage);

        /// <summary>
        /// Prints the the specified hit with two map snapshots.
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="firstReadMapImage"></param>
        /// <param name="secondReadMapImage"></param>
        void Print(Hit hit, BitmapSource firstReadMapImage,
            BitmapSource secondReadMapImage);

        /// <summary>
        /// Prints the specified read.
        /// </summary>
        /// <param name="read"></param>
        /// <param name="readMapImage"></param>
        void Print(Read read, BitmapSource readMapImage);
    }
}
