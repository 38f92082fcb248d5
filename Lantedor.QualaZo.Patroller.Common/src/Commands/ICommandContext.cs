/*
 * Interface holding the command target as integer identifiers plus a local flag; it declares
 * change events only for IsLocal and Monitor.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Common.Commands
{
    public interface ICommandContext
    {
        int Entity { get; set; }
        
        bool IsLocal { get; set; }
        
        int Monitor { get; set; }
        
        int Tile { get; set; }
        
        int ScratchPad { get; set; }

        event EventHandler IsLocalChanged;
        event EventHandler MonitorChanged;

        void UpdateContext();
    }
}
