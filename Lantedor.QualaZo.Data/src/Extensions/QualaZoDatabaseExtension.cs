using System;
using System.Data;
using System.Data.Common;
using Lantedor.QualaZo.Data.DataSet;

namespace Lantedor.QualaZo.Data.Extensions
{
    /// <summary>
    /// Extends an <see cref="IQualaZoDatabase"/> instance.
    /// </summary>
    public static class QualaZoDatabaseExtension
    {
        private const string TransactionErrorMessage = "Database Exception raised which caused the transaction to be rolled back";

        /// <summary>
        /// Runs a <see cref="Action"/> <paramref name="action"/> on an <see cref="IQualaZoDatabase"/> <paramref name="database"/> instance in a secured transaction.
        /// </summary>
        /// <typeparam name="T">Concrete type of the DbTransaction</typeparam>
        /// <param name="database">Database to execute the action on.</param>
        /// <param name="action">Action to execute.</param>
        public static void ExecuteSafeTransaction<T>(this IQualaZoDatabase database, Action<T> action) where T : IDbTransaction
        {
            using (var connection = database.CreateConnection())
            {
                connection.Open();
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        action((T)transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        Exception exception = new Exception(TransactionErrorMessage, ex);
                        try
                        {
                            transaction.Rollback();
                        }
                        catch (Exception rollbackException)
                        {
                            exception = new AggregateException(TransactionErrorMessage, ex, rollbackException);
                        }
                        throw exception;
                    }
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Executes a secured <see cref="DbTransaction"/> on a <see cref="IQualaZoDatabase"/> instance.
        /// </summary>
        /// <param name="database">Database to execute the action on.</param>
        /// <param name="action">Action to execute.</param>
        public static void ExecuteSafeTransaction(this IQualaZoDatabase database, Action<DbTransaction> action)
        {
            ExecuteSafeTransaction<DbTransaction>(database, action);
        }
    }
}
