/*
 * Event data holding one integer action, fixed at construction and read-only afterwards.
 */
using System;



namespace RenteRen.Rendering
{
    public class ViewEventArgs : EventArgs
    {
        #region Fields
        private int mAction;
        #endregion

        #region Constructors
        public ViewEventArgs(int action)
        {
            mAction = action;
        }
        #endregion

        #region Properties
        public int Action { get { return mAction; } }
        /// <summary>
        /// Moved is 1 and Zoomed is 2, so an Action of 3 has both bits set.
        /// </summary>
        public enum ActionMask
        {
            Moved = (1 << 0),
            Zoomed = (1 << 1),
        }
        #endregion
    }
}
