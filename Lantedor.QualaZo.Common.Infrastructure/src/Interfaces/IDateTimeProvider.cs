/*
 * Contract with a single method that returns the current time in UTC.
 */
using System;

namespace Lantedor.QualaZo.Common.Infrastructure.Interfaces
{
    public interface IDateTimeProvider
    {
        DateTime GetUtcNowDateTime();
    }
}
