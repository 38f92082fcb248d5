using System;

namespace Lantedor.QualaZo.Common.ExceptionHandling
{
    /// <summary>
    /// Marks an operation with the kind of plate reader failure it reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class PlateReaderExceptionAttribute : Attribute
    {
        public PlateReaderExceptionAttribute(PlateReaderExceptionType exceptionType)
        {
            ExceptionType = exceptionType;
        }

        public PlateReaderExceptionType ExceptionType { get; }
    }
}
