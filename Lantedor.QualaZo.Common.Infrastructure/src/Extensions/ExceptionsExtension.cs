using System;
using Lantedor.QualaZo.Common.Infrastructure.Constants;

namespace Lantedor.QualaZo.Common.Infrastructure.Extensions
{
    public static class ExceptionsExtension
    {
        /// <summary>
        /// Unwraps <see cref="AggregateException"/>s and returns the underlying inner exception.<br/>
        /// It assumes the aggregate exception doesn't contain more than one inner exception and returns the first inner exception starting from the deepest level.
        /// </summary>
        /// <param name="e">The exception to be unwrapped.</param>
        /// <returns>The first inner exception that isn't aggregated.</returns>
        public static Exception FirstNonAggregateException(this Exception e)
        {
            // Recurses through nested aggregates; an aggregate with no inner exception yields
            // null.
            if (e is AggregateException ae)
            {
                // InnerException is the first of the inner exceptions, so any others are ignored.
                return FirstNonAggregateException(ae.InnerException);
            }

            return e;
        }

        /// <summary>
        /// Unwraps <see cref="AggregateException"/> and returns the underlying inner exception.<br/>
        /// It assumes the aggregate exception doesn't contain more than one inner exception and returns the first inner exception starting from the deepest level.
        /// </summary>
        /// <param name="e">The exception to be unwrapped.</param>
        /// <returns>The first inner exception that isn't aggregated.</returns>
        public static Exception FirstNonAggregateException(this AggregateException e)
        {
            // This overload is chosen for AggregateException arguments and starts directly at the
            // first inner exception.
            return e.InnerException.FirstNonAggregateException();
        }

        /// <summary>
        /// Determines if the exception is due to a cancellation.<br/>
        /// It assumes there is only one inner exception.
        /// </summary>
        /// <param name="e">The exception to test.</param>
        /// <returns>Returns <see langword="true"/> if the exception is a <see cref="OperationCanceledException"/>; otherwise <see langword="false"/>.</returns>
        public static bool IsCancellation(this Exception e)
        {
            return e.FirstNonAggregateException() is OperationCanceledException;
        }

        /// <summary>
        /// Determines if the exception is due to a cancellation.<br/>
        /// It assumes there is only one inner exception.
        /// </summary>
        /// <param name="e">The exception to test.</param>
        /// <returns>Returns <see langword="true"/> if the exception is a <see cref="OperationCanceledException"/>; otherwise <see langword="false"/>.</returns>
        public static bool IsCancellation(this AggregateException e)
        {
            return e.FirstNonAggregateException() is OperationCanceledException;
        }

        /// <summary>
        /// Determines if the exception is due to a cancellation or the operation has already been disposed.<br/>
        /// It assumes there is only one inner exception.
        /// </summary>
        /// <param name="e">The exception to test.</param>
        /// <returns>Returns <see langword="true"/> if the exception is a <see cref="OperationCanceledException"/> or a <see cref="ObjectDisposedException"/>; otherwise <see langword="false"/>.</returns>
        public static bool IsCancellationOrDisposed(this Exception e)
        {
            var ex = e.FirstNonAggregateException();

            // Both types are treated as expected shutdown outcomes rather than real failures.
            return ex is OperationCanceledException || ex is ObjectDisposedException;
        }

        /// <summary>
        /// Determines if the disk is full by testing all the inner exception recursively until finding the one which isn't an aggregate exception.<br/>
        /// </summary>
        /// <param name="e">The exception to test.</param>
        /// <returns>Returns <see langword="true"/> if the context indicated that a disk is full.</returns>
        /// <remarks>It assumes there is only one inner exception.</remarks>
        public static bool IsDiskFull(this AggregateException e)
        {
            return e.FirstNonAggregateException().IsDiskFullInternal();
        }

        /// <summary>
        /// Determines if the disk is full by testing all the inner exception recursively until finding the one which isn't an aggregate exception.<br/>
        /// </summary>
        /// <param name="e">The exception to test.</param>
        /// <returns>Returns <see langword="true"/> if the context indicated that a disk is full.</returns>
        /// <remarks>It assumes there is only one inner exception.</remarks>
        public static bool IsDiskFull(this Exception e)
        {
            return e.FirstNonAggregateException().IsDiskFullInternal();
        }

        /// <summary>
        /// Determines if the exception is due to the operation being already disposed.<br/>
        /// It assumes there is only one inner exception.
        /// </summary>
        /// <param name="e">The exception to test.</param>
        /// <returns>Returns <see langword="true"/> if the exception is a <see cref="ObjectDisposedException"/>; otherwise <see langword="false"/>.</returns>
        public static bool IsDisposed(this Exception e)
        {
            return e.FirstNonAggregateException() is ObjectDisposedException;
        }

        /// <summary>
        /// Determines if the exception is due to the operation being already disposed.<br/>
        /// It assumes there is only one inner exception.
        /// </summary>
        /// <param name="e">The exception to test.</param>
        /// <returns>Returns <see langword="true"/> if the exception is a <see cref="AggregateException"/> containing an <see cref="ObjectDisposedException"/>; otherwise <see langword="false"/>.</returns>
        public static bool IsDisposed(this AggregateException e)
        {
            return e.FirstNonAggregateException() is ObjectDisposedException;
        }

        public static string NonAggregateMessage(this AggregateException e)
        {
            // A null unwrapped exception gives the text "(null)" instead of throwing.
            return e.FirstNonAggregateException()?.Message ?? "(null)";
        }

        public static string NonAggregateMessage(this Exception e)
        {
            return e.FirstNonAggregateException()?.Message ?? "(null)";
        }

        public static string FullMessage(this Exception e)
        {
            if (e == null)
            {
                // An empty string keeps the recursion safe when the chain ends or the argument is
                // null.
                return "";
            }

            // For example "A ---> B ---> C" for three nested exceptions.
            return e.InnerException == null ? e.Message : e.Message + " ---> " + FullMessage(e.InnerException);
        }

        private static bool IsDiskFullInternal(this Exception e)
        {
            // Checks HResult instead of the exception type, because a full disk surfaces as a
            // plain IOException.
            return e.HResult == ExceptionCodes.ErrorDiskFull || e.HResult == ExceptionCodes.ErrorHandleDiskFull;
        }
    }
}
