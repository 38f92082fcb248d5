/*
 * Read-only results of toll and tax cost calculations: fees, per-currency fee ranges, toll booths,
 * taxed sections and the two totals that hold them. Instances are made and filled only through
 * internal constructors and fields, and the public properties return the stored values and arrays
 * directly. Dispose cascades down: TollCost disposes its booths and sums, TaxCost its sections and
 * sums, and each booth or section its fees. Each level then nulls its arrays, so properties return
 * null afterwards and a second Dispose does nothing.
 */
using System;
using System.Runtime.InteropServices;

using RenteRenCs;
using RenteRen.Utils.WPF;
using RenteRen.Carto;

namespace RenteRen.Routing
{
    // misc.
    public sealed class TollFee : IDisposable
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        internal string mCurrencyCode;
        internal string mCategoryName;
        internal double mFee;

        public string CurrencyCode
        {
            get { return mCurrencyCode; }
        }

        public string Category
        {
            get { return mCategoryName; }
        }

        public double Fee
        {
            get { return mFee; }
        }

        // misc..
        public override string ToString()
        {
            // Shows the fee with at most two decimals, in the current culture, followed by the
            // currency code: 12.5 with EUR gives "12.5 EUR", 3.456 gives "3.46" and 7 gives "7".
            return String.Format("{0:0.##} {1}", mFee, mCurrencyCode);
        }


        // misc..
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Holds no resources, so disposing does nothing; owners still call it when they
            // cascade.
            if (disposing)
            {
            }
        }

        public void Dispose()
        {
            // Take yourself off the Finalization queue
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // constructor..
        internal TollFee()
        {
            mCurrencyCode = string.Empty;
            mCategoryName = string.Empty;
            mFee = 0;
        }
    }

    /// <summary>
    /// Holds a lowest and a highest total in one currency.
    /// </summary>
    public sealed class SumFee : IDisposable
    {
        //
        internal string mCurrencyCode;
        internal double mMinFee;
        internal double mMaxFee;

        //
        public string CurrencyCode
        {
            get { return mCurrencyCode; }
        }

        public double MinFee
        {
            get { return mMinFee; }
        }

        public double MaxFee
        {
            get { return mMaxFee; }
        }

        // misc..
        public override string ToString()
        {
            // Formats the range in brackets with a dash: a min of 4.2, a max of 9 and USD give
            // "[4.2-9] USD", and equal bounds still print both, as "[5-5] USD".
            return String.Format("[{0:0.##}-{1:0.##}] {2}", mMinFee, mMaxFee, mCurrencyCode);
        }

        // misc..
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both bounds start at 0, and the currency starts as an empty string.
        /// </summary>
        internal SumFee()
        {
            mCurrencyCode = string.Empty;
            mMinFee = 0;
            mMaxFee = 0;
        }
    }

    /// <summary>
    /// One toll with its toll type, accepted payment methods, fee list and form index.
    /// </summary>
    public sealed class TollBooth : IDisposable
    {
        //
        internal Constants.TollType mTollType;
        internal Constants.MethodOfPayment mMethodsOfPayment;
        internal TollFee[] mFees;
        /// <summary>
        /// No property of this class exposes this field.
        /// </summary>
        internal GeoPoint mPos;
        internal uint mFrmIdx;

        public Constants.TollType Type
        {
            get { return mTollType; }
        }

        public Constants.MethodOfPayment MethodsOfPayment
        {
            get { return mMethodsOfPayment; }
        }

        /// <summary>
        /// Returns the stored array itself, so changes to its elements are visible to every holder.
        /// </summary>
        public TollFee[] Fees
        {
            get { return mFees; }
        }

        public uint FormIndex
        {
            get { return mFrmIdx; }
        }

        // misc..
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // managed
                if (mFees != null)
                {
                    // Null entries are skipped, so a partly filled array can still be disposed.
                    for (ushort i = 0; (i < mFees.Length); ++i)
                    {
                        if (mFees[i] != null)
                        {
                            mFees[i].Dispose();
                        }
                    }
                    // Nulling the array turns a second Dispose into a no-op and makes Fees return
                    // null afterwards.
                    mFees = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal TollBooth()
        {
            // Defaults to a fixed-fee toll with an undefined payment method and no fees.
            mTollType = RenteRen.Carto.Constants.TollType.FixedFee;
            mMethodsOfPayment = RenteRen.Carto.Constants.MethodOfPayment.Undefined;
            mFees = null;
            mFrmIdx = 0;
        }
    }

    /// <summary>
    /// Collects the toll booths together with SumFee ranges, each range in its own currency.
    /// </summary>
    public sealed class TollCost : IDisposable
    {
        //
        internal TollBooth[] mTolls;
        internal SumFee[] mSumFees;

        public TollBooth[] Tolls
        {
            get { return mTolls; }
        }

        public SumFee[] SumFees
        {
            get { return mSumFees; }
        }

        // misc..
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // managed
                if (mTolls != null)
                {
                    // Disposes the booths first, which in turn disposes each booth's fees, then
                    // the sum entries; null entries in either array are skipped.
                    for (ushort i = (ushort)0U; (i < mTolls.Length); ++i)
                    {
                        if (mTolls[i] != null)
                        {
                            mTolls[i].Dispose();
                        }
                    }
                    mTolls = null;
                }
                if (mSumFees != null)
                {
                    for (ushort i = (ushort)0U; (i < mSumFees.Length); ++i)
                    {
                        if (mSumFees[i] != null)
                        {
                            mSumFees[i].Dispose();
                        }
                    }
                    mSumFees = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal TollCost()
        {
            mTolls = null;
            mSumFees = null;
        }
    }

    //

    public sealed class TaxSection : IDisposable
    {
        // attrib
        internal Constants.TaxCategory mTaxCategory;
        internal Constants.MethodOfPayment mMethodsOfPayment;
        /// <summary>
        /// Uses the same TollFee type as toll booths, so tax amounts print and dispose the same
        /// way.
        /// </summary>
        internal TollFee[] mFees;
        internal string mCountryCode;
        internal uint mLength;                  // in meters
        /// <summary>
        /// These two bounds are reported through FirstFormIdx and LastFormIdx, and both start at 0.
        /// </summary>
        internal uint mFirstFrmIdx;
        internal uint mLastFrmIdx;

        // accessors
        public Constants.TaxCategory TaxCategory
        {
            get { return mTaxCategory; }
        }

        public Constants.MethodOfPayment MethodsOfPayment
        {
            get { return mMethodsOfPayment; }
        }

        public TollFee[] Fees
        {
            get { return mFees; }
        }

        public string CountryCode
        {
            get { return mCountryCode; }
        }

        public uint Length
        {
            get { return mLength; }
        }

        public uint FirstFormIdx
        {
            get { return mFirstFrmIdx; }
        }

        public uint LastFormIdx
        {
            get { return mLastFrmIdx; }
        }

        // misc..
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    // managed
                    if (mFees != null)
                    {
                        // Disposes every non-null fee, then nulls the array, so Fees returns null
                        // and a repeat Dispose skips this block.
                        for (ushort i = 0; (i < mFees.Length); ++i)
                        {
                            if (mFees[i] != null)
                            {
                                mFees[i].Dispose();
                            }
                        }
                        mFees = null;
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal TaxSection()
        {
            // Starts with TaxCategory.None and an empty country code rather than null.
            mTaxCategory = Constants.TaxCategory.None;
            mMethodsOfPayment = Constants.MethodOfPayment.Undefined;
            mFees = null;
            mCountryCode = string.Empty;
            mLength = 0;
            mFirstFrmIdx = 0;
            mLastFrmIdx = 0;
        }
    }

    /// <summary>
    /// Collects the taxed sections together with SumFee ranges, in the same way TollCost does for
    /// tolls.
    /// </summary>
    public sealed class TaxCost : IDisposable
    {
        //
        internal TaxSection[] mTaxSections;
        internal SumFee[] mSumFees;

        // accesors
        public TaxSection[] TaxSections
        {
            get { return mTaxSections; }
        }

        public SumFee[] SumFees
        {
            get { return mSumFees; }
        }

        // misc..
        protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                unsafe
                {
                    // managed
                    if (mTaxSections != null)
                    {
                        // Disposes the sections first, each of which also disposes its fees, then
                        // the sums; both arrays are nulled, so TaxSections and SumFees return null
                        // afterwards.
                        for (ushort i = (ushort)0U; (i < mTaxSections.Length); ++i)
                        {
                            if (mTaxSections[i] != null)
                            {
                                mTaxSections[i].Dispose();
                            }
                        }
                        mTaxSections = null;
                    }
                    if (mSumFees != null)
                    {
                        for (ushort i = (ushort)0U; (i < mSumFees.Length); ++i)
                        {
                            if (mSumFees[i] != null)
                            {
                                mSumFees[i].Dispose();
                            }
                        }
                        mSumFees = null;
                    }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal TaxCost()
        {
            mTaxSections = null;
            mSumFees = null;
        }
    }
}
