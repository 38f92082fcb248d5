namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// This class was used to characterize network encoders / decoders / video servers.
    /// This has now become obsolete and should no longer be used, since NVR does not support
    /// these devices.
    /// </summary>
    public class Hardware
    {
        /// <summary>
        /// The encoder model.
        /// </summary>
        internal int Model { get; set; }
        /// <summary>
        /// The name of the encoder.
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Hardware()
        {
            // Fallback identity used when the device could not be characterized; model 0 pairs
            // with this name.
            Name  = "Not recognized";
            Model = 0;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pName">The name of the encoder.</param>
        /// <param name="pModel">The encoder model.</param>
        public Hardware(string pName, int pModel)
        {
            // Values are stored as given; null or empty names are not rejected.
            Name  = pName;
            Model = pModel;
        }
    }
}
