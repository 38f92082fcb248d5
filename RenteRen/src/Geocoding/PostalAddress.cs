using System;
using System.Runtime.InteropServices;

namespace RenteRen.Geocoding
{
    /// <summary>
    /// Postal Address Item.
    /// </summary>
    public class PostalAddressItem : ICloneable
    {
        /// <summary>
        /// Language defaults to AnyLang when the constructor is given none.
        /// </summary>
        internal ushort mLang;
        internal string mName;

        /// <summary>
        /// Constructor for PostalAddressItem
        /// </summary>
        /// <param name="name">Address Name.</param>
        /// <param name="langCode">Address Language.</param>
        public PostalAddressItem(string name, ushort langCode)
        {
            mLang = langCode;
            mName = name;
        }

        /// <summary>
        /// Constructor for PostalAddressItem
        /// </summary>
        /// <param name="name">Address Name.</param>
        public PostalAddressItem(string name)
        {
            mLang = (ushort)Carto.Constants.AttCode.AnyLang;
            mName = name;
        }

        /// <summary>
        /// Constructor for PostalAddressItem
        /// </summary>
        public PostalAddressItem()
        {
            mLang = (ushort)Carto.Constants.AttCode.AnyLang;
            mName = null;
        }

        /// <summary>
        /// The language code of this address item.
        /// </summary>
        public ushort LanguageCode
        {
            get
            {
                return mLang;
            }
            set
            {
                mLang = value;
            }
        }

        /// <summary>
        /// The name string of this address item.
        /// </summary>
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }

        /// <summary>
        /// Create a deep copy of this postal address item.
        /// </summary>
        /// <returns>The new postal address item.</returns>
        public virtual object Clone()
        {
            // Copies the name reference and language. Strings are immutable, so the copy is
            // independent.
            return new PostalAddressItem(mName, mLang);
        }

        /// <summary>
        /// Convert PostalAddressItem to string.
        /// </summary>
        /// <returns>Name as string.</returns>
        public override string ToString()
        {
            // Returns null when no name is set.
            return mName;
        }
    }

    /// <summary>
    /// Represent a postal address.
    /// </summary>
    public class PostalAddress : ICloneable
    {
        internal PostalAddressItem mCountry;
        internal PostalAddressItem mCity;
        internal PostalAddressItem mZip;
        internal PostalAddressItem mPlace;

        /// <summary>
        /// Builds from the native address. A null pointer throws. A null string field leaves the
        /// matching item null rather than holding an empty name.
        /// </summary>
        internal unsafe
        PostalAddress (CBAddress * natAddress, [MarshalAs (UnmanagedType.U1)] bool fromUTF8)
		{
			mCountry = null;
			mCity = null;
			mZip = null;
			mPlace = null;
			// Fields are cleared first so that every item not found in the native struct stays
			// null.
			if ((natAddress == null))
			{
				throw new System.ArgumentNullException();
			}
			if ((natAddress->country != (sbyte *) 0))
			{
				mCountry = new PostalAddressItem(StrConv.ToManaged(natAddress->country, - 1, fromUTF8), ((ushort) natAddress->eCtyCode));
			}
			if ((natAddress->city != (sbyte *) 0))
			{
				mCity = new PostalAddressItem(StrConv.ToManaged(natAddress->city, - 1, fromUTF8), ((ushort) natAddress->eCityCode));
			}
			if ((natAddress->zip != (sbyte *) 0))
			{
				// Uses AnyLang because the native struct supplies language codes only for country,
				// city and place, not zip.
				mZip = new PostalAddressItem(StrConv.ToManaged(natAddress->zip, - 1, fromUTF8), ((ushort) (int) Carto.Constants.AttCode.AnyLang));
			}
			if ((natAddress->place != (sbyte *) 0))
			{
				mPlace = new PostalAddressItem(StrConv.ToManaged(natAddress->place, - 1, fromUTF8), ((ushort) natAddress->ePlaceCode));
			}
		}

        /// <summary>
        /// Constructor for PostalAddress class.
        /// </summary>
        /// <param name="country">Country.</param>
        /// <param name="city">City.</param>
        /// <param name="zip">Zip.</param>
        /// <param name="place">Place.</param>
        /// <param name="langCode">Language.</param>
		public PostalAddress(string country, string city, string zip, string place, ushort langCode)
		{
			// The single langCode is applied to all four parts, zip included. A null string leaves
			// that part null.
			if (country != null)
			{
				mCountry = new PostalAddressItem(country, langCode);
			}
			else
            {
                mCountry = null;
            }
			if (city != null)
			{
				mCity = new PostalAddressItem(city, langCode);
			}
			else
            {
                mCity = null;
            }
			if (zip != null)
			{
				mZip = new PostalAddressItem(zip, langCode);
			}
			else
            {
                mZip = null;
            }
			if (place != null)
			{
				mPlace = new PostalAddressItem(place, langCode);
			}
			else
            {
                mPlace = null;
            }
		}

        /// <summary>
        /// Constructor for PostalAddress class.
        /// </summary>
        public PostalAddress()
		{
			mCountry = null;
			mCity = null;
			mZip = null;
			mPlace = null;
        }

        /// <summary>
        /// The country of this postal address.
        /// </summary>
        public PostalAddressItem Country
        {
            get
            {
                return mCountry;
            }
            set
            {
                mCountry = value;
            }
        }

        /// <summary>
        /// The city of this postal address.
        /// </summary>
        public PostalAddressItem City
        {
            get
            {
                return mCity;
            }
            set
            {
                mCity = value;
            }
        }

        /// <summary>
        /// The zip of this postal address.
        /// </summary>
        public PostalAddressItem Zip
        {
            get
            {
                return mZip;
            }
            set
            {
                mZip = value;
            }
        }

        /// <summary>
        /// The place of this postal address.
        /// </summary>
        public PostalAddressItem Place
        {
            get
            {
                return mPlace;
            }
            set
            {
                mPlace = value;
            }
        }

        /// <summary>
        /// Create a deep copy of this postal address.
        /// </summary>
        /// <returns>The new postal address.</returns>
        public virtual object Clone()
        {
            // Each non-null part is cloned, so later changes to the copy's items do not reach this
            // address.
            PostalAddress item = null;

            item = new PostalAddress();
            if (mCountry != null)
                item.mCountry = (PostalAddressItem)mCountry.Clone();
            if (mCity != null)
                item.mCity = (PostalAddressItem)mCity.Clone();
            if (mZip != null)
                item.mZip = (PostalAddressItem)mZip.Clone();
            if (mPlace != null)
                item.mPlace = (PostalAddressItem)mPlace.Clone();

            return item;
        }

        /// <summary>
        /// Convert PostalAddress to string.
        /// </summary>
        /// <returns>PostalAddress string format.</returns>
        public override string ToString()
        {
            // Always four fields separated by '|', with a missing part or name written as empty.
            // For example, city "Lyon" alone gives "|Lyon||".
            return string.Format("{0}|{1}|{2}|{3}",
                (mCountry != null && mCountry.Name != null) ? mCountry.Name : string.Empty,
                (mCity != null && mCity.Name != null) ? mCity.Name : string.Empty,
                (mZip != null && mZip.Name != null) ? mZip.Name : string.Empty,
                (mPlace != null && mPlace.Name != null) ? mPlace.Name : string.Empty);
        }

        internal unsafe
        void ToNative (CBAddress * natAddress, [MarshalAs (UnmanagedType.U1)] bool toUTF8)
        {
            // Language codes are written even for absent parts, falling back to AnyLang. Zip has
            // no language field in the native struct.
            natAddress->eCtyCode = (EB_LANGUAGE_CODE)(mCountry != null ? mCountry.LanguageCode : Carto.Constants.AttCode.AnyLang);
            natAddress->eCityCode = (EB_LANGUAGE_CODE)(mCity != null ? mCity.LanguageCode : Carto.Constants.AttCode.AnyLang);
            natAddress->ePlaceCode = (EB_LANGUAGE_CODE)(mPlace != null ? mPlace.LanguageCode : Carto.Constants.AttCode.AnyLang);
            // Country, city, zip and place are each converted with the toUTF8 choice. An absent
            // part becomes a null pointer; the caller frees the strings with MemoryUtil.Dispose
            // once the native call is done.
            if (mCountry != null)
            {
                sbyte* natStr = StrConv.ToNative(mCountry.Name, 0, toUTF8);
                natAddress->country = natStr;
            }
            else
                natAddress->country = null;

            if (mCity != null)
            {
                sbyte* natStr = StrConv.ToNative(mCity.Name, 0, toUTF8);
                natAddress->city = natStr;
            }
            else
                natAddress->city = null;

            if (mZip != null)
            {
                sbyte* natStr = StrConv.ToNative(mZip.Name, 0, toUTF8);
                natAddress->zip = natStr;
            }
            else
                natAddress->zip = null;

            if (mPlace != null)
            {
                sbyte* natStr = StrConv.ToNative(mPlace.Name, 0, toUTF8);
                natAddress->place = natStr;
                // placeEStreet is zeroed on both branches, so callers always get 0 there.
                natAddress->sPlaceEStreet.placeEStreet = 0;
            }
            else
            {
                natAddress->place = null;
                natAddress->sPlaceEStreet.placeEStreet = 0;
            }
        }
    }
}
