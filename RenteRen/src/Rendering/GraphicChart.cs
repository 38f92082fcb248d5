/*
 * Wraps a native graphic chart loaded from a file, plus the option types used to describe it.
 * Every public constructor nulls the native pointer and then calls Init, with strict mode
 * defaulting to true and the base directory to null. The BackgroundBrush and DefaultFont setters
 * check a GraphicRes's Type and hand its raw handle to the native chart. Font mapping is loaded
 * and released by separate static calls. ClassProperties and StyleProperties are plain value
 * holders, and StyleProperties owns GraphicRes wrappers that it disposes along with itself.
 */
using System;
using System.Runtime.InteropServices;

using RenteRen.Fleet;
using RenteRen.Geocoding;

namespace RenteRen.Rendering
{
	public sealed partial class GraphicChart : IDisposable
	{
		private unsafe CBGraphicChart* mChart;

		// Class methods
		
		//
		// Load internal font mapping table
		//
		[return: MarshalAs(UnmanagedType.U1)]
			public static unsafe bool LoadFontMapping()
		{
			// Static and independent of any chart instance; the native result is returned as a
			// one-byte bool.
			return CBGraphicChartLoadFontMapping(null);
		}
		//
		// Release font mapping
		//
		public static void CleanupFontMapping()
		{
			CBGraphicChartCleanupFontMapping();
		}

		
		// Constructors / Destructors
		private unsafe GraphicChart()
		{
			// forbidden, do nothing
			mChart = null;
		}

		public unsafe GraphicChart(string fileName, [MarshalAs(UnmanagedType.U1)]bool strictMode, string baseDirectory)
		{
			mChart = null;
			Init(fileName, strictMode, baseDirectory);
		}

		public unsafe GraphicChart(string fileName, [MarshalAs(UnmanagedType.U1)]bool strictMode)
		{
			mChart = null;
			Init(fileName, strictMode, null);
		}

		public unsafe GraphicChart(string fileName, string baseDirectory)
		{
			mChart = null;
			Init(fileName, true, baseDirectory);
		}
	
		public unsafe GraphicChart(string fileName)
		{
			mChart = null;
			Init(fileName, true, null);
		}

		// Properties

		//
		// Background brush property
		//
		public unsafe GraphicRes BackgroundBrush
		{
			set
			{
				// Write-only, since there is no getter. A null value raises ArgumentNullException,
				// and any type other than SolidBrush or PatternBrush raises ArgumentException, so
				// for example a Pen resource is rejected before the native call.
				if ( value == null )  throw new ArgumentNullException();
				if ( value.Type == ResourceType.SolidBrush || value.Type == ResourceType.PatternBrush )
				{
					IntPtr handle = value.Handle;
					CBGraphicChartSetBkgndBrush(mChart, (void*)handle);
				}
				else
				{
					throw new ArgumentException("Invalid resource type");
				}
			}
		}

		//
		// Default font property
		//
		public unsafe GraphicRes DefaultFont
		{
			set
			{
				if (value == null) throw new ArgumentNullException();
				// Only a Font resource is accepted, and the chart receives the handle, not the
				// GraphicRes object.
				if (value.Type == ResourceType.Font)
				{
					IntPtr handle = value.Handle;
					CBGraphicChartSetDefaultFont(mChart, (void*)handle);
				}
				else
				{
					throw new ArgumentException("Invalid resource type");
				}
			}
		}


		internal unsafe CBGraphicChart* getNativeObject()
		{
			return mChart;
		}

		internal unsafe void setNativeObject(CBGraphicChart* chart)
		{
			// Replaces the stored pointer without deleting any native chart held before.
			mChart = chart;	
		}

		// Disposable stuff
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool inDisposing)
		{
			if (inDisposing)
			{
				Clean_Up();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Suppress garbage collection request on this object
			GC.SuppressFinalize(this);
		}
		
		// ----- NESTED TYPES
		//

		[Flags]
			public enum BrightnessMask : uint
		{
			Background = 1 << 0,		// Blend color with the chart background
			PenOpen = 1 << 1,		// Blend color with the open pen color
			PenClosed = 1 << 2,		// Blend color with the closed pen colors
			SolidBrush = 1 << 3,		// Blend color with the solid brush  color
			PatternBrush = 1 << 4,		// Blend color with the pattern brush primary color
			ImageBrush = 1 << 5,		// Blend color with the image brush primary color
			EmbedImageBrush = 1 << 7,		// Blend color with the embedded image brush primary
			Font = 1 << 6,		// Blend color with the font color
			/// <summary>
			/// All is 0xFF, bits 0 to 7, so it covers every flag above; EmbedImageBrush takes bit 7
			/// and Font bit 6, so the values do not follow declaration order.
			/// </summary>
			All = 0xFF			// Blend color with ALL the colors listed above
		}

		public enum Version
		{
			V1_0 = 10,	// not used anymore, require conversion of the files and fonts
			V1_1 = 11,	// lack editable multiline text styles and area patterns
			V1_2 = 12,	// required by very few charts
			V1_3 = 13,	// require a specific conversion of text symbol sets
			V1_4 = 14,	// ******** current version as of v4 *********
			/// <summary>
			/// VLast shares the value 14 with V1_4, so Enum.ToString on 14 can return either name.
			/// </summary>
			VLast = 14	// ******** current version as of v4 *********
		}

		// Specify how the viewport reacts to a zoom request
		public enum ZoomModes
		{
			Continuous = 0,
			Stepped = 1
		}

		// Class property strings
		public class ClassProperties
		{
			// property mask specifiying which element is valid
			// note: ClassID and SchemeIndex are missing, cannot be modified
			[Flags]
			public enum Mask : byte
			{
				/// <summary>
				/// The values are independent bits meant to be combined, e.g. MinScale | Name gives
				/// 0x09.
				/// </summary>
				MinScale = 0x01,
				MaxScale = 0x02,
				Visibility = 0x04,
				Name = 0x08,
				All = 0xFF
			}

			public bool mVisibility = false;				// is layer visible
			public float mMinScale = 0;
			public float mMaxScale = 0;
			public string mName = string.Empty;

		
			// Constructors

			// Copy constructor
			public ClassProperties(ClassProperties inOther)
			{
				// Copies field by field, and a null inOther throws NullReferenceException; the
				// shared name string is immutable.
				this.mVisibility = inOther.mVisibility;
				this.mMinScale = inOther.mMinScale;
				this.mMaxScale = inOther.mMaxScale;
				this.mName = inOther.mName;
			}

			public ClassProperties(string name, [MarshalAs(UnmanagedType.U1)]bool visible, float minScale, float maxScale)
			{
				mVisibility = visible;
				mMinScale = minScale;
				mMaxScale = maxScale;
				mName = name;
			}

			// default constructor
			public ClassProperties()
			{
				mVisibility = false;
				mMinScale = 0.0f;
				mMaxScale = 0.0f;
				mName = string.Empty;
			}
		}

		public class StyleProperties : IDisposable
		{
			// property mask specifiying which element is valid
			// note: StyleID and ClassID are missing, cannot be modified
			[Flags]
				public enum Mask : ushort
			{
				None = 0x0,		// No field requested
				MinScale = 0x01,		// 1
				MaxScale = 0x02,		// 2
				Visibility = 0x04,		// 4
				Name = 0x08,		// 8
				Pen = 0x10,		// 16
				Brush = 0x20,		// 32
				Font = 0x40,		// 64
				TextOpts = 0x80,		// 128
				AttCond = 0x100,		// 256
				/// <summary>
				/// All is 0x0FFF, which sets every defined bit from MinScale (0x01) to AttCond
				/// (0x100) plus the unused bits up to 0x800.
				/// </summary>
				All = 0x0FFF		// 4095
			}

			/// <summary>
			/// Defaults to All, so a fresh instance marks every field valid even while pen, brush,
			/// font and options are null.
			/// </summary>
			public Mask mMask = Mask.All;				// specify what fields are valid
			public bool mVisibility = false;				// layer visibility
			public float mMinScale = 0;
			public float mMaxScale = 0;
			public string mName = string.Empty;

			public GraphicRes mPen = null;
			public GraphicRes mBrush = null;
			public GraphicRes mFont = null;

			// Local deep copy - callers may want multiple instances
			public TextStyleOptions mTxtOpts = null;
			
			// ASCII attribute condition
			public string mCond = null;
		
			// Constructors
		
			// Copy constructor
			public unsafe StyleProperties(StyleProperties inOther)
			{
				this.mMask = inOther.mMask;
				this.mVisibility = inOther.mVisibility;
				this.mMinScale = inOther.mMinScale;
				this.mMaxScale = inOther.mMaxScale;
				this.mName = inOther.mName;
				
				// Each resource gets a new GraphicRes built from the other's handle instead of
				// sharing the instance, so disposing this copy disposes only its own wrappers.
				if (inOther.mPen != null) this.mPen = new GraphicRes((void*)(IntPtr)inOther.mPen.Handle, true); else this.mPen = null;
				if (inOther.mBrush != null) this.mBrush = new GraphicRes((void*)(IntPtr)inOther.mBrush.Handle, true); else this.mBrush = null;
				if (inOther.mFont != null) this.mFont = new GraphicRes((void*)(IntPtr)inOther.mFont.Handle, true); else this.mFont = null;
				
				// Text options are cloned so the two instances can be changed independently.
				if (inOther.mTxtOpts != null) this.mTxtOpts = (TextStyleOptions)inOther.mTxtOpts.Clone(); else this.mTxtOpts = null;
				this.mCond = inOther.mCond;
			}



			// default constructor
			public StyleProperties()
			{
				// default state : all or nothing?
				mMask = Mask.All;				// specify what fields are valid
				mVisibility = false;				// layer visibility
				mMinScale = 0.0f;
				mMaxScale = 0.0f;
				mName = string.Empty;
				mPen = null;
				mBrush = null;
				mFont = null;
				mTxtOpts = null;
				mCond = null;
			}
		

		// Cleanup Code
		private void Clean_Up()
		{
			// Each resource is null-checked because any of them may be absent, as after the
			// default constructor.
			if (mPen != null)
			{
				mPen.Dispose();
			}
			if (mBrush != null)
			{
				mBrush.Dispose();
			}
			if (mFont != null)
			{
				mFont.Dispose();
			}
	    }

		// Disposable stuff

		// perform actual deletion work
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool inDisposing)
		{
			if (inDisposing)
			{
				Clean_Up();
			}
		}

		// public callable version
		public void Dispose()
		{
			// Dispose(true) is what disposes the pen, brush and font.
			Dispose(true);
			// Suppress garbage collection request on this object
			GC.SuppressFinalize(this);
		}
		
		}


	}
}
