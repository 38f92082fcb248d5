using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Lantedor;
using Lantedor.Drawing;
using Lantedor.Matcher;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Represents a record that contains hot list match information.
    /// </summary>
    [Serializable]
    public sealed class HitRecord
    {
        #region Fields

        /// <summary>
        /// The hit type attribute key.
        /// </summary>
        public const string HitTypeAttributeKey = "HitType";

        /// <summary>
        /// The hit type  key.
        /// </summary>
        public const string HitTypeKey = "HitType";

        /// <summary>
        /// The  the reject attribute key.
        /// </summary>
        public const string RejectAttributeKey = "RejectReason";

        /// <summary>
        /// The user edited rejected plate attribute key.
        /// </summary>
        public const string UserEditedRejectedPlateAttributeKey = "UserEditedPlate";

        /// <summary>
        /// Holds the guid of the tire image to display in the UI (tyre image 1 of 4)
        /// </summary>
        public const string TireImage1Key = "TireImage1";

        /// <summary>
        /// Holds the guid of the tire image to display in the UI (tyre image 2 of 4)
        /// </summary>
        public const string TireImage2Key = "TireImage2";

        /// <summary>
        /// The second Vehicle Overtime Guid if applicable, otherwise Guid.Empty
        /// </summary>
        public const string VehicleOvertimeGuidKey = "VehicleOvertimeGUID";

        /// <summary>
        /// The name of the permit that triggered the hit
        /// </summary>
        public const string PermitNameKey = "PermitName";

        /// <summary>
        /// List of attributes associated with the hit.
        /// </summary>
        private readonly System.Collections.Generic.List<RecordAttribute> m_attributes = new List<RecordAttribute>();

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the attributes of the hit record.
        /// </summary>
        public RecordAttributeList Attributes
        {
            get
            {
                // A fresh wrapper is returned on every read; whether it copies or shares the list
                // depends on RecordAttributeList.
                return new RecordAttributeList(m_attributes);
            }
        }

        /// <summary>
        /// Gets/sets the hit audio path.
        /// </summary>
        public string AudioPath
        {
            get
            {
                // Absent keys give empty or default values instead of null throughout these
                // properties.
                if (IsAttributeKeyPresent("hitaudiopath"))
                {
                    return this["hitaudiopath"];
                }

                return string.Empty;
            }
            set
            {
                this["hitaudiopath"] = value;
            }
        }

        /// <summary>
        /// Gets the category of the matched plate.
        /// </summary>
        public string Category { get; internal set; }

        /// <summary>
        /// Gets/sets the hit covert type.
        /// </summary>
        public CovertType CovertType
        {
            get
            {
                if (IsAttributeKeyPresent("hide_coverttype"))
                {
                    // Stored as the numeric form ("d") by the setter; Enum.Parse also accepts
                    // names, and throws on text that is neither.
                    return (CovertType)Enum.Parse(typeof(CovertType), this["hide_coverttype"]);
                }

                return CovertType.VISIBLE;
            }
            set
            {
                this["hide_coverttype"] = Enum.Format(typeof(CovertType), value, "d");
            }
        }

        /// <summary>
        /// Gets the plate number to display in the console.
        /// </summary>
        public string DisplayPlateNumber { get; internal set; }

        /// <summary>
        /// Gets the email notification
        /// </summary>
        public string EmailNotification
        {
            get
            {
                if (IsAttributeKeyPresent("hide_emailnotification"))
                {
                    return this["hide_emailnotification"];
                }

                return string.Empty;
            }
        }


        /// <summary>
        /// Gets/sets the color of the hit.
        /// </summary>
        public Color HitColor
        {
            get
            {
                if (IsAttributeKeyPresent("hitcolor"))
                {
                    return this["hitcolor"].ConvertXStringToColor();
                }

                return Color.Empty;
            }
            set
            {
                // Stored as text via ConvertARGBtoXString and read back with
                // ConvertXStringToColor, so both must stay matched.
                this["hitcolor"] = value.ConvertARGBtoXString();
            }
        }

        /// <summary>
        /// Gets the Hit count
        /// </summary>
        public int HitCount
        {
            get
            {
                // Expected format is "index/count", for example "2/5" gives HitIndex 2 and
                // HitCount 5; anything unparsable gives 1.
                string multihit = this["MultipleHit"];
                if (string.IsNullOrEmpty(multihit))
                {
                    return 1;
                }

                int index = multihit.IndexOf("/");
                if (index == -1)
                {
                    return 1;
                }

                int hitCount;
                // "3/" or "3/x" fails to parse and gives 1.
                if (int.TryParse(multihit.Substring(index + 1, multihit.Length - index - 1), out hitCount))
                {
                    return hitCount;
                }

                return 1;
            }
        }

        /// <summary>
        /// Gets the Hit index
        /// </summary>
        public int HitIndex
        {
            get
            {
                string multihit = this["MultipleHit"];
                if (string.IsNullOrEmpty(multihit))
                {
                    return 1;
                }

                int index = multihit.IndexOf("/");
                if (index == -1)
                {
                    return 1;
                }

                int hitIndex;
                if (int.TryParse(multihit.Substring(0, index), out hitIndex))
                {
                    return hitIndex;
                }

                return 1;
            }
        }

        /// <summary>
        /// Gets/sets the priority of the hit.
        /// </summary>
        public int HitPriority
        {
            get
            {
                if (IsAttributeKeyPresent("hitpriority"))
                {
                    // Convert.ToInt32 throws FormatException on non-numeric text; it is not caught
                    // here.
                    return Convert.ToInt32(this["hitpriority"]);
                }

                // A missing priority sorts as the lowest possible priority, if smaller numbers
                // mean higher priority.
                return int.MaxValue;
            }
            set
            {
                this["hitpriority"] = value.ToString();
            }
        }

        /// <summary>
        /// Gets/sets the type of the hit.
        /// </summary>
        public HitType HitType
        {
            get
            {
                // HitTypeAttributeKey and HitTypeKey hold the same text, so both refer to this
                // attribute.
                if (IsAttributeKeyPresent(HitTypeAttributeKey))
                {
                    return (HitType)Enum.Parse(typeof(HitType), this[HitTypeAttributeKey]);
                }
                return Entities.HitType.Hotlist;
            }
            set
            {
                // Stored by name, unlike CovertType which is stored by number; both forms are read
                // back by Enum.Parse.
                this[HitTypeAttributeKey] = Enum.GetName(typeof(HitType), value);
            }
        }

        /// <summary>
        /// Gets/sets the plate list name.
        /// </summary>
        public string HotlistName
        {
            get
            {
                if (IsAttributeKeyPresent("hotlistname"))
                {
                    return this["hotlistname"];
                }

                return string.Empty;
            }
            set
            {
                this["hotlistname"] = value;
            }
        }

        /// <summary>
        /// Gets the plate number to use as a match.
        /// </summary>
        public string MatchPlateNumber { get; private set; }

        /// <summary>
        /// Gets/sets the hit multiple hits
        /// </summary>
        public string MultipleHit
        {
            get
            {
                if (IsAttributeKeyPresent("MultipleHit"))
                {
                    return this["MultipleHit"];
                }
                return string.Empty;
            }
            set
            {
                this["MultipleHit"] = value;
            }
        }

        /// <summary>
        /// Gets the jurisdiction associated with the hit record.
        /// </summary>
        public string PlateState { get; private set; }

        /// <summary>
        /// Gets a reference to the tire image to display in the UI. If no tire image has ever been associated to this hit Guid.Empty is returned.
        /// </summary>
        public Guid SelectedTireImage1
        {
            get
            {
                if (IsAttributeKeyPresent(TireImage1Key))
                {
                    // new Guid throws FormatException if the stored text is not a Guid.
                    return new Guid(this[TireImage1Key]);
                }

                return Guid.Empty;
            }
            set
            {
                this[TireImage1Key] = value.ToString();
            }
        }

        /// <summary>
        /// Gets a reference to the tire image to display in the UI. If no tire image has ever been associated to this hit Guid.Empty is returned.
        /// </summary>
        public Guid SelectedTireImage2
        {
            get
            {
                if (IsAttributeKeyPresent(TireImage2Key))
                {
                    return new Guid(this[TireImage2Key]);
                }

                return Guid.Empty;
            }
            set
            {
                this[TireImage2Key] = value.ToString();
            }
        }

        /// <summary>
        /// Gets extra attribute from the hit record.
        /// </summary>
        /// <param name="pAttributeKey">Key to look up.</param>
        /// <returns>Attribute associated with the key.</returns>
        public string this[string pAttributeKey]
        {
            get
            {
                return Attributes[pAttributeKey];
            }

            // Private so that attributes change only through the typed properties or AddAttribute.
            private set
            {
                // AddAttribute already replaces an existing value in place, so removing first
                // moves the key to the end of the list, which changes the order SequenceEqual
                // compares in Equals.
                if (IsAttributeKeyPresent(pAttributeKey))
                {
                    // Remove previous attribute before setting new attribute
                    foreach (RecordAttribute attribute in m_attributes)
                    {
                        if (attribute.Key == pAttributeKey)
                        {
                            // Breaking right after Remove is required; continuing to enumerate the
                            // modified list would throw.
                            m_attributes.Remove(attribute);
                            break;
                        }
                    }
                }
                // A null value is refused by AddAttribute, so assigning null removes the key.
                AddAttribute(pAttributeKey, value);
            }
        }

        /// <summary>
        /// Gets/sets the unique Guid of the overtime vehicle
        /// </summary>
        public Guid VehicleOvertimeGuid
        {
            get
            {
                if (IsAttributeKeyPresent(VehicleOvertimeGuidKey))
                {
                    return new Guid(this[VehicleOvertimeGuidKey]);
                }

                return Guid.Empty;
            }

            set
            {
                this[VehicleOvertimeGuidKey] = value.ToString();
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HitRecord"/> class.
        /// </summary>
        /// <param name="pMatchPlateNumber">Plate number associated with the hit.</param>
        /// <param name="pDisplayPlateNumber">Plate number to display.</param>
        /// <param name="pPlateState">Plate state.</param>
        /// <param name="pCategory">Hit record category.</param>
        /// <param name="pAttributes">Attributes associated with the hit record.</param>
        public HitRecord(string pMatchPlateNumber, string pDisplayPlateNumber, string pPlateState,
            string pCategory, IEnumerable<RecordAttribute> pAttributes)
        {
            // Values are trimmed and null becomes empty, so the plates, state and category are
            // never null.
            MatchPlateNumber = string.IsNullOrEmpty(pMatchPlateNumber) ? string.Empty : pMatchPlateNumber.Trim();
            DisplayPlateNumber = string.IsNullOrEmpty(pDisplayPlateNumber) ? string.Empty : pDisplayPlateNumber.Trim();
            PlateState = string.IsNullOrEmpty(pPlateState) ? string.Empty : pPlateState.Trim();
            Category = string.IsNullOrEmpty(pCategory) ? string.Empty : pCategory.Trim();

            if (pAttributes != null)
            {
                foreach (RecordAttribute attribute in pAttributes)
                {
                    // Null entries are skipped here, but duplicate keys are kept; lookups and
                    // IsAttributeKeyPresent then act on the first match.
                    if (attribute != null && attribute.Key != null && attribute.Value != null)
                    {
                        m_attributes.Add(attribute);
                    }
                }
            }

            // Each plate falls back on the other, so both are empty only when both inputs are
            // empty.
            if (DisplayPlateNumber == string.Empty)
            {
                DisplayPlateNumber = MatchPlateNumber;
            }

            if (MatchPlateNumber == string.Empty)
            {
                MatchPlateNumber = DisplayPlateNumber;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HitRecord"/> class.
        /// </summary>
        /// <param name="pMatchPlateNumber">Plate number associated with hit</param>
        /// <param name="pDisplayPlateNumber">Plate number to display</param>
        /// <param name="pPlateState">jurisdiction associated with hit</param>
        /// <param name="pCategory">hit record category</param>
        /// <param name="pAttributes">attributes associated with hit record.</param>
        /// <param name="pHitType">Hit record type</param>
        public HitRecord(string pMatchPlateNumber, string pDisplayPlateNumber, string pPlateState,
            string pCategory, IEnumerable<RecordAttribute> pAttributes, HitType pHitType)
            : this(pMatchPlateNumber, pDisplayPlateNumber, pPlateState, pCategory, pAttributes)
        {
            // Runs after the chained constructor, so it overrides any HitType attribute in
            // pAttributes.
            HitType = pHitType;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Adds a record attribute to the hit record.
        /// </summary>
        /// <param name="pAttribute">Attribute to add.</param>
        /// <returns>this.</returns>
        public HitRecord AddAttribute(RecordAttribute pAttribute)
        {
            if (pAttribute != null && !string.IsNullOrEmpty(pAttribute.Key) && pAttribute.Value != null)
            {
                // Only the first attribute with the key is updated; its object is changed in place
                // and may be shared with other lists.
                RecordAttribute attribute = m_attributes.FirstOrDefault(a => a.Key.Equals(pAttribute.Key));
                if (attribute == null)
                {
                    m_attributes.Add(pAttribute);
                }
                else
                {
                    attribute.Value = pAttribute.Value;
                }
            }
            return this;
        }

        /// <summary>
        /// Adds a record attribute to the hit record.
        /// </summary>
        /// <param name="pKey">Key of the attribute to add.</param>
        /// <param name="pValue">Value of the attribute to add.</param>
        /// <returns>this.</returns>
        public HitRecord AddAttribute(string pKey, string pValue)
        {
            return AddAttribute(new RecordAttribute(pKey, pValue));
        }

        /// <summary>
        /// Indicates whether the current <see cref="HitRecord "/> is equal to another <see cref="HitRecord "/>.
        /// </summary>
        /// <param name="pObject">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public override bool Equals(object pObject)
        {
            var o = pObject as HitRecord;

            // Attribute order matters here; the same attributes in a different order are not
            // equal.
            return o != null
                && DisplayPlateNumber == o.DisplayPlateNumber
                && PlateState == o.PlateState
                && Category == o.Category
                && Attributes.GetAttributes().SequenceEqual(o.Attributes.GetAttributes());
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="HitRecord "/>.</returns>
        public override int GetHashCode()
        {
            // HotlistName is hashed though Equals ignores it; equal records with different hotlist
            // attributes would hash differently.
            return DisplayPlateNumber.GetHashCode() ^ PlateState.GetHashCode() ^ HotlistName.GetHashCode();
        }

        /// <summary>
        /// Indicates whether this hit record contains the specified key.
        /// </summary>
        /// <param name="pAttributeKey">Key</param>
        /// <returns>True if this instance contains the specified key, otherwise false.</returns>
        public bool IsAttributeKeyPresent(string pAttributeKey)
        {
            foreach (RecordAttribute attribute in m_attributes)
            {
                // Ordinal, case-sensitive key match.
                if (attribute.Key == pAttributeKey)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the hit.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the hit.</returns>
        public override string ToString()
        {
            return DisplayPlateNumber + "(" + PlateState + ")";
        }

        #endregion Methods
    }
}
