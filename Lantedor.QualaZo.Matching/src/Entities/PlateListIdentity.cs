using System;

using Lantedor.QualaZo.Matching.Enumerations;


namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Identity of a plate list and its type
    /// </summary>
    public sealed class PlateListIdentity
    {
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plateListType">Type of plate list</param>
        /// <param name="plateListId">Id of the plate list</param>
        public PlateListIdentity(PlateListType plateListType, Guid plateListId)
        {
            Type = plateListType;
            Id = plateListId;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Determines whether the specified object is equal to the current object. 
        /// </summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // This is a reference check on the same instance. The operator is not overloaded, so
            // it cannot call back into Equals.
            if (this == obj)
                return true;

            var other = obj as PlateListIdentity;
            if (other == null)
                return false;

            // Two identities are equal only when both the Id and the Type match. The same Guid
            // under a different list type counts as a different list.
            if (Id.Equals(other.Id))
                return Type.Equals(other.Type);

            return false;
        }

        /// <summary>
        /// Returns hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // This is consistent with Equals because it combines the same two fields. Ids are set
            // only in the constructor, so the hash stays stable while the object is used as a
            // dictionary key.
            return Id.GetHashCode() ^ Type.GetHashCode();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Id of the plate list
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Type of plate list
        /// </summary>
        public PlateListType Type { get; private set; }
        #endregion
    }
}
