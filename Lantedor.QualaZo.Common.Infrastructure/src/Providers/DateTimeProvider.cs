/*
 * Implements IDateTimeProvider by reading DateTime.UtcNow on each call; it keeps no state between
 * calls.
 */
using System;

using Lantedor.QualaZo.Common.Infrastructure.Interfaces;

namespace Lantedor.QualaZo.Common.Infrastructure.Providers
{
    public class DateTimeProvider : IDateTimeProvider
    {
        public DateTime GetUtcNowDateTime()
        {
            return DateTime.UtcNow;
        }
    }
}
