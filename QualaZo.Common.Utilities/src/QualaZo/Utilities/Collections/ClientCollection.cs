/*
 * Declares a parameterless void callback signature for client count changes.
 */
using System.Timers;

namespace QualaZo.Utilities.Collections
{
    public delegate void ClientCountChangedDelegate();

}
