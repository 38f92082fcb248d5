using Lantedor.QualaZo.Common.Enumerations;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Search criteria entered on the search reviews page and applied to the reads or hits list.
    /// </summary>
    public sealed class ReadCriteria
    {
        public ReadCriteria(string plate, string state, CameraOrientationType cameraOrientation)
        {
            Plate = plate;
            State = state;
            CameraOrientation = cameraOrientation;
        }

        public string Plate { get; }

        public string State { get; }

        public CameraOrientationType CameraOrientation { get; }

        /// <summary>
        /// True when the criteria restrict anything: a plate, a state or one camera side.
        /// </summary>
        public bool HasValue()
        {
            return !string.IsNullOrEmpty(Plate) || !string.IsNullOrEmpty(State) || CameraOrientation != CameraOrientationType.Both;
        }
    }
}
