using System;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Gets all the builtin contextual action context GUIDs.
    /// </summary>
    public static class ContextualActionContextGuids
    {
        /// <summary>
        /// The context of a map, filling the screen.
        /// </summary>
        public static Guid Map = new Guid("{53E56221-8912-42BE-84B7-12238BE18A17}");
    }
}
