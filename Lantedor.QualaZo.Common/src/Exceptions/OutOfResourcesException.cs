using System;

namespace Lantedor.QualaZo.Common.Exceptions
{
    /// <summary>
    /// A device refused a request because it has no resources left for it (e.g. the navigation
    /// box with no streams available).
    /// </summary>
    [Serializable]
    public class OutOfResourcesException : Exception
    {
        public OutOfResourcesException(string message)
            : base(message)
        {
        }
    }
}
