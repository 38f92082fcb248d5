namespace Lantedor.QualaZo.Common.Facades
{
    using System.IO;
    using System.Runtime.Serialization;
    using System.Text;
    using Lantedor.Serialization;

    /// <summary>
    /// Generic plate data.
    /// </summary>
    [DataContract]
    public sealed class Plate
    {
        #region Private Fields

        private string m_state;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets or sets the state of the plate.
        /// </summary>
        /// <remarks>The state is always uppercase.</remarks>
        [DataMember]
        public string State
        {
            // A Plate built only from its value has a null m_state, so State still reads as an
            // empty string and never as null.
            get { return m_state ?? string.Empty; }
            // State is upper-cased with the current culture's ToUpper, so the stored text can
            // differ by machine locale. A null value is stored as an empty string.
            set { m_state = value != null ? value.ToUpper() : string.Empty; }
        }

        /// <summary>
        /// Gets or sets the plate's value.
        /// </summary>
        [DataMember]
        public string Value { get; set; }

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Plate"/> class.
        /// </summary>
        /// <param name="value">The number of the plate.</param>
        public Plate(string value)
        {
            Value = value;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Deserializes a plate from the provided binary stream.
        /// </summary>
        /// <param name="stream">The stream containing the serialized data.</param>
        public static Plate Deserialize(BinaryReader stream)
        {
            // The read order must match Serialize: Value first, then State. Swapping either side
            // corrupts every stored plate.
            Plate plateMember = new Plate(SerializationHelper.DeserializeString(stream));
            // State goes through its setter here, so deserialized states are upper-cased even if
            // the stream held lowercase.
            plateMember.State = SerializationHelper.DeserializeString(stream);
            return plateMember;
        }

        /// <summary>
        /// Determines whether two instances of <see cref="Plate"/> are equal.
        /// </summary>
        /// <param name="obj">The object to be compared to the current instance of <see cref="Plate"/>.</param>
        /// <returns><b>true</b> if both objects are equal; <b>false</b> otherwise.</returns>
        public override bool Equals(object obj)
        {
            Plate plate = obj as Plate;
            if (plate == null)
            {
                return false;
            }

            // CompareStringNullEmptySame treats a null Value and an empty Value as the same plate.
            if (!CompareObjects.CompareStringNullEmptySame(Value, plate.Value))
            {
                return false;
            }

            if (!CompareObjects.CompareStringNullEmptySame(State, plate.State))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the hash code for the current instance of <see cref="Plate"/>.
        /// </summary>
        /// <returns>Hash code of the object.</returns>
        public override int GetHashCode()
        {
            // The hash is derived from Value and State, with a null Value hashed as an empty one,
            // so equal plates land in the same bucket of a dictionary or set.
            unchecked
            {
                return ((Value ?? string.Empty).GetHashCode() * 397) ^ State.GetHashCode();
            }
        }

        /// <summary>
        /// Serializes a given plate into a binary stream.
        /// </summary>
        /// <param name="stream">The stream into which the serialized data will be written to.</param>
        public void Serialize(BinaryWriter stream)
        {
            SerializationHelper.SerializeString(stream, Value);
            SerializationHelper.SerializeString(stream, State);
        }

        /// <summary>
        /// Returns a text representation of the plate.
        /// </summary>
        /// <returns>The value and state of the plate, one per line.</returns>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("Plate.Value = {0}", Value));
            builder.AppendLine(string.Format("Plate.State = {0}", State));
            return builder.ToString();
        }

        #endregion Public Methods
    }
}
