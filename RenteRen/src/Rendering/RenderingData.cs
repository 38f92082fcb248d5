/*
 * Holds mutable style settings for drawing: pen, brush, font and text layout options. Each
 * property reads and writes its backing field directly with no checks, so any value, including
 * zero widths or mixed brush settings, is accepted. PenData, BrushData and FontData keep internal
 * fields, so other code in the assembly can read them without the properties. Every public
 * constructor sets every field, filling values it does not take as parameters with fixed defaults.
 * TextStyleOptions keeps private fields instead and can be copied through Clone.
 */
using System;
using System.Drawing;

namespace RenteRen.Rendering
{
    /// <summary>
    /// The arrow fields are not set by either constructor's parameters; both constructors give them
    /// width 0, black, direction To and not filled.
    /// </summary>
    public class PenData
    {
        #region Class Members
        internal Color mColor;
        internal Color mBorderColor;
        internal Color mCenterColor;
        internal PenStyle mStyle;
        /// <summary>
        /// Stored as ushort, so the width ranges from 0 to 65535 and a negative width cannot be
        /// represented.
        /// </summary>
        internal ushort mWidth;
        internal bool mRealUnits;
        /// <summary>
        /// A byte, so arrow width ranges from 0 to 255; both constructors start it at 0.
        /// </summary>
        internal byte mArrowWidth;
        internal Color mArrowColor;
        internal bool mArrowRealUnits;
        internal ArrowDir mArrowDir;
        internal bool mArrowFilled;
        #endregion
        #region Constructors

        public PenData(Color color, Color borderColor, Color centerColor, PenStyle style, ushort width, bool realUnits)
        {
            mColor = color;
            mBorderColor = borderColor;
            mCenterColor = centerColor;
            mStyle = style;
            mWidth = width;
            mRealUnits = realUnits;
            
            // This constructor takes no arrow parameters, so the arrow fields get the same
            // defaults as the parameterless constructor; change them afterwards through the Arrow
            // properties.
            mArrowWidth = 0;
            Color blackColor = System.Drawing.Color.Black;
            mArrowColor = blackColor;
            mArrowRealUnits = false;
            mArrowDir = ArrowDir.To;
            mArrowFilled = false;
            
        }

        /// <summary>
        /// Default pen: solid style, width 1, not in real units, black for all three colors, plus
        /// the arrow defaults.
        /// </summary>
        public PenData()
        {
            this.mColor = System.Drawing.Color.Black;
            this.mBorderColor = System.Drawing.Color.Black;
            this.mCenterColor = System.Drawing.Color.Black;
            this.mStyle = PenStyle.Solid;
            this.mWidth = 1;
            this.mRealUnits = false;
            this.mArrowWidth = 0;
            Color blackColor = System.Drawing.Color.Black;
            this.mArrowColor = blackColor;
            this.mArrowRealUnits = false;
            this.mArrowDir = ArrowDir.To;
            this.mArrowFilled = false;
            
        }
        #endregion
        #region Getters/Setters
        public Color PenColor
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public Color BorderColor
        {
            get { return mBorderColor; }
            set { mBorderColor = value; }
        }

        public Color CenterColor
        {
            get { return mCenterColor; }
            set { mCenterColor = value; }
        }

        public PenStyle Style
        {
            get { return mStyle; }
            set { mStyle = value; }
        }

        /// <summary>
        /// No validation is done, so a width of 0 is accepted as is.
        /// </summary>
        public ushort Width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }

        public bool RealUnits
        {
            get { return mRealUnits; }
            set { mRealUnits = value; }
        }

        public byte ArrowWidth
        {
            get { return mArrowWidth; }
            set { mArrowWidth = value; }
        }

        public Color ArrowColor
        {
            get { return mArrowColor; }
            set { mArrowColor = value; }
        }

        public bool ArrowRealUnits
        {
            get { return mArrowRealUnits; }
            set { mArrowRealUnits = value; }
        }

        public ArrowDir ArrowDirection
        {
            get { return mArrowDir; }
            set { mArrowDir = value; }
        }

        public bool ArrowFilled
        {
            get { return mArrowFilled; }
            set { mArrowFilled = value; }
        }

        #endregion

    }



    /// <summary>
    /// A brush is set up either from an image (Filename plus MaskColor, with Color left Empty) or
    /// from a fill color (Color plus IsTransparent, with Filename null and MaskColor Empty).
    /// </summary>
    public class BrushData
    {
        #region Fields
        internal string mFilename;
        internal Color mColor;
        internal Color mMaskColor;
        internal bool mTransparent;
        internal bool mIsResizable;
        #endregion

        #region Constructors
        /// <summary>
        /// Being private, it forces code outside this class to pick one of the public constructors;
        /// every field keeps its default value here.
        /// </summary>
        private BrushData()
        {
        }

        /// <summary>
        /// Constructor that specifies which image to use as the brush
        /// and what color to ignore in that image.
        /// </summary>
        public BrushData(String filename, Color maskColor, bool isResizable)
        {
            mFilename = filename;
            mColor = Color.Empty;
            mMaskColor = maskColor;
            mTransparent = false;
            mIsResizable = isResizable;
        }

        /// <summary>
        /// Constructor that specifies which image to use as the brush
        /// and what color to ignore in that image.
        /// </summary>
        public BrushData(String filename, Color maskColor)
        {
            // Same result as the three-argument image constructor called with isResizable false.
            mFilename = filename;
            mColor = Color.Empty;
            mMaskColor = maskColor;
            mTransparent = false;
            mIsResizable = false;
        }

        /// <summary>
        /// Constructor that specifies a color to fill
        /// graphics objects with as well as whether the
        /// color is transparent or not.
        /// </summary>
        public BrushData(Color color, bool isTransparent)
        {
            // For a color fill there is no image, so Filename is null and MaskColor is
            // Color.Empty.
            mFilename = null;
            mColor = color;
            mMaskColor = Color.Empty;
            mTransparent = isTransparent;
            mIsResizable = false;
        }
        #endregion
        #region Getters/Setters
        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public Color MaskColor
        {
            get { return mMaskColor; }
            set { mMaskColor = value; }
        }

        public bool IsTransparent
        {
            get { return mTransparent; }
            set { mTransparent = value; }
        }

        public bool IsResizable
        {
            get { return mIsResizable; }
            set { mIsResizable = value; }
        }

        /// <summary>
        /// The setters do not clear each other, so setting Filename on a color brush leaves Color
        /// unchanged and both end up set.
        /// </summary>
        public string Filename
        {
            get { return mFilename; }
            set { mFilename = value; }
        }
        #endregion


    }

    public class FontData
    {
        #region Fields
        internal string mName;
        internal ushort mHeight;
        internal Color mColor;
        internal FontWeight mWeight;
        internal bool mItalic;
        #endregion
        /// <summary>
        /// Private, so code outside this class must supply every font setting through the public
        /// constructor.
        /// </summary>
        private FontData()
        {

        }

        /// <summary>
        /// Constructor with parameters defining the font.
        /// </summary>
        /// <param name="name">name of font</param>
        /// <param name="height">height of font:
        /// <para>no height, negative value = font size in microns(1/1,000,000 of a meter)</para>
        /// <para>positive value = pixel value</para>
        /// </param>
        /// <param name="color">color of font</param>
        /// <param name="weight">weight of font as a percent of the bold weight</param>
        /// <param name="italic">italicized or not</param>
        public FontData(String name, ushort height, Color color, FontWeight weight, bool italic)
        {
            mName = name;
            mHeight = height;
            mColor = color;
            mWeight = weight;
            mItalic = italic;
        }
        #region Getters/Setters
        public String Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public ushort Height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }

        public Color Color
        {
            get { return mColor; }
            set { mColor = value; }
        }

        public FontWeight Weight
        {
            get { return mWeight; }
            set { mWeight = value; }
        }

        public bool IsItalic
        {
            get { return mItalic; }
            set { mItalic = value; }
        }
        #endregion


    }

/// <summary>
/// Text layout and decoration options; unlike the other classes here, its fields are private and
/// reachable only through the properties.
/// </summary>
public class TextStyleOptions : ICloneable
    {
        #region Fields
        private HorizontalAlign mHAlign;
        private VerticalAlign mVAlign;
        private Color mOutlineClr;
        private Color mBackgroundClr;
        private Color mBorderClr;
        private ushort mAttCode;
        private ushort mAltAttCode;
        private bool mTransparent;
        private bool mMaxPriority;
        private TextOrientation mOrientFlag;
        private ushort mAngleAttcode;

        #endregion
        #region Constructors
        /// <summary>
        /// The foreColor argument is stored as the border color and is read back through
        /// BorderColor.
        /// </summary>
        public TextStyleOptions(
            HorizontalAlign hAlign,
            VerticalAlign vAlign,
            Color outlineColor,
            Color backColor,
            Color foreColor,
            ushort attCode,
            ushort altAttCode,
            bool transparent,
            bool maxPriority,
            TextOrientation textOrientation,
            ushort angleAttCode)
        {
            mHAlign = hAlign;
            mVAlign = vAlign;
            mOutlineClr = outlineColor;
            mBackgroundClr = backColor;
            mBorderClr = foreColor;
            mAttCode = attCode;
            mAltAttCode = altAttCode;
            mTransparent = transparent;
            mMaxPriority = maxPriority;
            mOrientFlag = textOrientation;
            mAngleAttcode = angleAttCode;
        }

        /// <summary>
        /// Defaults: centered horizontally, top aligned, all three colors Color.Empty, both
        /// attribute codes 20306, not transparent, normal priority and default orientation.
        /// </summary>
        public TextStyleOptions()
        {
            mHAlign = HorizontalAlign.Center;
            mVAlign = VerticalAlign.Top;
            mOutlineClr = Color.Empty;
            mBackgroundClr = Color.Empty;
            mBorderClr = Color.Empty;
            mAttCode = 20306;
            mAltAttCode = 20306;
            mTransparent = false;
            mMaxPriority = false;
            mOrientFlag = TextOrientation.Default;
            // 65535 is ushort.MaxValue, the largest value this field can hold.
            mAngleAttcode = 65535;
        }
        #endregion
        #region Getters/Setters
        public HorizontalAlign HAlign
        {
            get { return mHAlign; }
            set { mHAlign = value; }
        }

        public VerticalAlign VAlign
        {
            get { return mVAlign; }
            set { mVAlign = value; }
        }

        public Color OutlineColor
        {
            get { return mOutlineClr; }
            set { mOutlineClr = value; }
        }

        public Color BackgroundColor
        {
            get { return mBackgroundClr; }
            set { mBackgroundClr = value; }
        }
        public Color BorderColor
        {
            get { return mBorderClr; }
            set { mBorderClr = value; }
        }

        public ushort AttCode
        {
            get { return mAttCode; }
            set { mAttCode = value; }
        }

        public ushort AltAttCode
        {
            get { return mAltAttCode; }
            set { mAltAttCode = value; }
        }

        public bool Transparent
        {
            get { return mTransparent; }
            set { mTransparent = value; }
        }

        public bool MaxPriority
        {
            get { return mMaxPriority; }
            set { mMaxPriority = value; }
        }

        public TextOrientation TextOrientation
        {
            get { return mOrientFlag; }
            set { mOrientFlag = value; }
        }

        public ushort AngleAttCode
        {
            get { return mAngleAttcode; }
            set { mAngleAttcode = value; }
        }

        #endregion
        /// <summary>
        /// Builds the copy through the full constructor from the current fields. mBorderClr is
        /// passed in the foreColor slot, which the constructor stores back into mBorderClr, so the
        /// border color survives the round trip. Every field is an enum, Color, number or bool, so
        /// the copy shares no mutable state with the original.
        /// </summary>
        public virtual object Clone()
        {
            object clone = new TextStyleOptions(mHAlign, mVAlign,
                mOutlineClr, mBackgroundClr, mBorderClr, mAttCode, mAltAttCode, mTransparent, mMaxPriority, mOrientFlag, mAngleAttcode);
            return clone;
        }
    }
}
