using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Services
{
    /// <summary>
    /// Service providing current Unit.
    /// </summary>
    public interface IUnitProvider
    {
        /// <summary>
        /// Gets the unit entity.
        /// </summary>
        Unit Unit { get; }

    }
}
