/*
 * Initial state, whose update step deliberately does nothing.
 */
namespace Lantedor.QualaZo.Matching.StateMachine
{
    internal sealed class NotStartedState : PlateListState
    {
        #region Methods

        public override void UpdatePlateList(Entities.UpdateContext updateContext)
        {
        }
        #endregion
    }
}
