using System.Collections.Generic;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Named field values a map object is built from.
    /// </summary>
    public class FieldsCollection : Dictionary<string, object>
    {
    }
}
