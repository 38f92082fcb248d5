/*
 * Walks the points of an SVSForm and hands each one out as a GeoPoint through the non-generic
 * IEnumerator interface. It keeps the current X and Y and a countdown of remaining points. Both
 * public constructors store the form and start index, then call InitAll. The buffer fields hold
 * point data between steps.
 */
using System;
using RenteRen.Carto;


namespace RenteRen
{
    /// <summary> Iterator for coordinates
    /// </summary>
    public partial class CoordIterator : System.Collections.IEnumerator 
	{
		private SVSForm.Type mGeoType;
		private SVSForm mForm;
		private int mFormIdx;
		private int mNbPts;
		private byte[] mBuf;
		private int mX;
		private int mY;
		private int mPtsInBuf;
		private int mCurBufIdx;
        private int mNbAllPoint;

        private CoordIterator()
        {
        }

        public CoordIterator(SVSForm form, int index)
		{
			mForm = form;
			mFormIdx = index;
			InitAll();
		}

		public CoordIterator(SVSForm form)
		{
			mForm = form;
			mFormIdx = 0;
			InitAll();
		}

		public int X
		{
			get
			{
				return mX;
			}
		}

		public int Y
		{
			get
			{
				return mY;
			}
		}

        public int RemainingPoints
        {
            get
            {
                return mNbPts;
            }
        }

		/// <summary>
		/// Restores the countdown from mNbAllPoint and clears the coordinates and buffer position.
		/// The form and start index are left unchanged.
		/// </summary>
		public virtual void Reset()
		{
			mNbPts = mNbAllPoint;
            mX = 0;
            mY = 0;
            mPtsInBuf = 0;
            mCurBufIdx = 0;
		}

		/// <summary>
		/// Builds a new GeoPoint on each call. It still succeeds when the count is 0, and throws
		/// only once the count has dropped below zero.
		/// </summary>
		public virtual object Current
		{
			get
			{
				if (mNbPts > - 1)
				{
					return new GeoPoint(mX, mY);
				}
				else
				{
					throw new System.InvalidOperationException();
				}
			}
		}
    }
}
