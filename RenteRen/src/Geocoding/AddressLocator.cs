/*
 * Wraps a native address locator pointer. The last error, the POI class ID of a result item and
 * whether more items remain are each read by passing that pointer to a native call. Nested types
 * carry a street-number range and the numeric error and search-mode codes.
 */
namespace RenteRen.Geocoding
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public sealed partial class AddressLocator : Object, IDisposable
    {
        SVSMgr mSVSMgr;
        unsafe CBAddressLocator* mAddlocator;
        internal unsafe CBAddressLocator* getNativeObject()
        {
            return mAddlocator;
        }
        /// <summary>
        /// Starts with no manager and a null native pointer; the accessors below pass mAddlocator
        /// as it stands.
        /// </summary>
        protected unsafe AddressLocator()
        {
            mSVSMgr = null;
            mAddlocator = (CBAddressLocator*) 0;
        }
        /// <summary>
        /// The native code is cast straight to Error, so a code with no named member still comes
        /// through as a bare number.
        /// </summary>
        public unsafe Error LastError
        {
            get
            {
                return (AddressLocator.Error) AddressLocator.native_lastError(mAddlocator);
            }
        }
        /// <summary>
        /// IndexerName makes other .NET languages see this indexer as POIClassID instead of Item;
        /// itemIdx is passed to native code without any check here.
        /// </summary>
        [IndexerName("POIClassID")]
        public unsafe UInt32 this[UInt32 itemIdx]
        {
            get
            {
                return AddressLocator.native_getClassID(mAddlocator, itemIdx);
            }
        }
        /// <summary>
        /// MarshalAs U1 makes the Boolean cross interop as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe Boolean MoreItems()
        {
            return AddressLocator.native_moreItems(mAddlocator);
        }
        protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if( disposing )
            {
                native_dispose();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Pairs a street-number location with a Min and a Max number. Nothing checks that Min is
        /// not above Max, and the parameterless form leaves both at 0 and the location null.
        /// </summary>
        public class StreetAddressNumbers
        {
            internal GeoStreetNumber mGeoSN = null;
            internal uint mMinNumber = 0, mMaxNumber = 0;

            public StreetAddressNumbers(GeoStreetNumber geoSN, uint minNumber, uint maxNumber)
            {
                this.mGeoSN = geoSN;
                this.mMinNumber = minNumber;
                this.mMaxNumber = maxNumber;
            }
            public StreetAddressNumbers()
            {
            }

            public GeoStreetNumber StreetNumberLocation
            {
                get
                {
                    return mGeoSN;
                }
                set
                {
                    mGeoSN = value;
                }
            }

            public uint Min
            {
                get
                {
                    return this.mMinNumber;
                }
                set
                {
                    this.mMinNumber = value;
                }
            }

            public uint Max
            {
                get
                {
                    return mMaxNumber;
                }
                set
                {
                    this.mMaxNumber = value;
                }
            }
        }

        /// <summary>
        /// These values match the numeric codes cast in LastError, so the number on each member
        /// must stay fixed, while the order of the members does not matter.
        /// </summary>
        public enum Error
        {
            NotEnoughMemory = 1,
            None = 0,
            SelectRoadNumberFirst = 17,
            SelectPostalFirst = 16,
            Cancelled = 15,
            PostalFileNotCompatible = 14,
            CityFileNotCompatible = 13,
            PostalFileNotFound = 12,
            CityFileNotFound = 11,
            InvalidItemIndex = 10,
            SelectPOIFirst = 9,
            SelectCrossRoadFirst = 8,
            SelectRoadFirst = 7,
            SelectCityOrPostalFirst = 6,
            SelectCountryFirst = 5,
            NoCountries = 4,
            InvalidPattern = 3,
            InternalError = 2,
        }
        public enum SearchType
        {
            WordBeginning = 2,
            StrictBeginning = 1,
            Strict = 0,
        }
    }
}
