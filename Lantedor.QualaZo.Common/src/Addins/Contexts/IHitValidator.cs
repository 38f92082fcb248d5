using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Addins.Contexts
{
    /// <summary>
    /// This interface is used to control patroller behavior after hits are analyzed
    /// </summary>
    public interface IHitValidator
    {
        /// <summary>
        /// Controls whether the application should be minimized after a hit is validated.
        /// </summary>
        bool MinimizeApplication { get; }

        /// <summary>
        /// Controls whether the accept and reject buttons are presented to the user or if the hit status should be displayed instead
        /// </summary>
        bool DisplayHitAcceptReasons { get; }

        /// <summary>
        /// This method resolves potential conflicts that occur when another application has enforced control over a customized hit.
        /// </summary>
        bool IsHitValid { get; }

        /// <summary>
        /// This method controls patroller behavior when a hit is accpted by the parking operator
        /// </summary>
        /// <param name="hit">The hit accepted</param>
        /// <param name="isAccepted">Indicates whether the hit was accepted or enforced</param>
        void OnHitAccept(Hit hit, bool isAccepted);

        /// <summary>
        /// This method controls patroller behavior when a hit is enforced by the parking operator
        /// </summary>
        /// <param name="hit">The hit enforced</param>
        /// <param name="isEnforced">Indicates whether the hit was accepted or enforced</param>
        void OnHitEnforced(Hit hit, bool isEnforced);

        /// <summary>
        /// This method controls patroller behavior when a hit status is displayed to the user via popup window. Use this method as opposed to OnHitAccept or OnHitEnforced if the patroller requires manual approval
        /// but does not allow the parking enforcement officer to accept or enforce the hit (This option is offered by DisplayHitAcceptanceReasons)
        /// </summary>
        /// <param name="hit">The hit submitted for approval</param>
        void OnHitStatusDisplayed(Hit hit);
    }
}
