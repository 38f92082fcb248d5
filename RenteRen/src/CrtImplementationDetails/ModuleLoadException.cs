/*
 * Defines a serializable exception type whose constructors pass a message, an inner exception or
 * serialization data straight to Exception. The Nested constant holds fixed text for a failure
 * raised after an earlier one during module load.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Versioning;
using System.Runtime;
using System.Runtime.ExceptionServices;
using Microsoft.Win32;

namespace CrtImplementationDetails
{
    [Serializable]
    class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused " +
            "the C++ module to fail to load.\n";


        /// <summary>
        /// Used when a serialized instance is read back, restoring the message and inner exception
        /// from the stored data.
        /// </summary>
        protected ModuleLoadException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }
}
