#region Using Directives

using System.Reflection;

#endregion Using Directives

namespace Lantedor.QualaZo.Common.Enumerations
{
    /// <summary>
    /// Describes potential user-generated actions.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum UserActionType
    {
        /// <summary>
        /// No user action
        /// </summary>
        None,
        /// <summary>
        /// Vehicle has been enforced
        /// </summary>
        Enforced,
        /// <summary>
        /// Vehicle has not been enforced
        /// </summary>
        NotEnforced,
        /// <summary>
        /// Vehicle has been rejected
        /// </summary>
        Reject,
        /// <summary>
        /// Vehicle has been accepted
        /// </summary>
        Accepted,
        /// <summary>
        /// Hit raised for a plate looked up in a list
        /// </summary>
        Search,
        /// <summary>
        /// Hit accepted automatically, without the user
        /// </summary>
        AutoAccept,
        /// <summary>
        /// Plate of the hit's read edited by the user
        /// </summary>
        PlateEdited,
        /// <summary>
        /// Hit seen by the user and left as it was
        /// </summary>
        Viewed,
        /// <summary>
        /// Hit enforced manually by the user
        /// </summary>
        Manual
    }
}
