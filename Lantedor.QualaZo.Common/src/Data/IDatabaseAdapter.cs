using System;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Services;

namespace Lantedor.QualaZo.Common.Data
{
    /// <summary>
    /// The patroller's database access: the database itself, and the unit, its active period and
    /// the user it holds.
    /// </summary>
    public interface IDatabaseAdapter : IDatabaseProvider, IUnitProvider, IUnitActivePeriodProvider, IUserProvider, IDisposable
    {
    }
}
