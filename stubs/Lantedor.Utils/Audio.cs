// Stand-in for the maker's Lantedor.Utils.Audio volume control: the program's own volume and mute
// state in the Windows mixer, which the Patroller sets at start-up from its user settings. Windows
// audio is not reached: the stand-in keeps the values it is given.
namespace Lantedor.Utils.Audio
{
    public class ApplicationVolumeController
    {
        public ApplicationVolumeController(bool notifyChanges)
        {
        }

        /// <summary>The volume, 0 to 100.</summary>
        public uint Volume { get; set; }

        public bool IsMuted { get; set; }
    }
}
