/*
 * Draws a radio button from eight user-supplied pictures, one for each pairing of checked or
 * unchecked with normal, hover, pressed or disabled, and can limit its clickable area to a shape.
 * Mouse handlers move the current ImageState between Normal, Over and Pressed. Each change
 * repaints the control and raises ImageStateChanged. OnPaint then draws the picture that matches
 * Enabled, ImageState and Checked. When a click region has been set, a GraphicsPath tested through
 * a window Graphics decides which mouse positions count. EnablePair links two buttons so that each
 * copies the other's image state and enabled flag.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QualaZo.Common.Utilities.Gui
{
	/// <summary>
	/// All painting is custom, so the inherited image, alignment and text layout features are
	/// hidden from the designer and not used for drawing.
	/// </summary>
	public class ImageRadioButton : RadioButton, IImageStateProvider
	{
		#region Fields

		/// <summary>
		/// Starts as Normal. The setter keeps it at one of Normal, Over or Pressed. Disabled is
		/// never stored here; OnPaint handles it separately from Enabled.
		/// </summary>
		[field: CLSCompliant(false)]
		protected ImageState _imageState = ImageState.Normal;
		/// <summary>
		/// The four unchecked pictures. The private NormalImage, OverImage, DisabledImage and
		/// PressedImage properties pick between these and the checked set according to Checked.
		/// </summary>
		[field: CLSCompliant(false)]
		protected Image _normalUncheckedImage = null;
		[field: CLSCompliant(false)]
		protected Image _overUncheckedImage = null;
		[field: CLSCompliant(false)]
		protected Image _disabledUncheckedImage = null;
		[field: CLSCompliant(false)]
		protected Image _pressedUncheckedImage = null;
        [field: CLSCompliant(false)]
        protected Image _normalCheckedImage = null;
        [field: CLSCompliant(false)]
        protected Image _overCheckedImage = null;
        [field: CLSCompliant(false)]
        protected Image _disabledCheckedImage = null;
        [field: CLSCompliant(false)]
        protected Image _pressedCheckedImage = null;
		/// <summary>
		/// True only after a SetClickRegion overload has run. While false, IsPointInClickRegion
		/// treats every point as inside.
		/// </summary>
		[field: CLSCompliant(false)]
		protected bool _clickRegionEnabled = false;
		/// <summary>
		/// The shape tested by IsPointInClickRegion. Each SetClickRegion call replaces it with a
		/// new path holding one figure.
		/// </summary>
		[field: CLSCompliant(false)]
		protected System.Drawing.Drawing2D.GraphicsPath _pathData = null;
		/// <summary>
		/// Window graphics passed to GraphicsPath.IsVisible during hit tests. It is created
		/// together with _pathData and disposed with it.
		/// </summary>
		[field: CLSCompliant(false)]
		protected Graphics _graphics = null;

        #endregion

        #region Events

        /// <summary>
        /// Raised after every accepted ImageState change. EnablePair uses it to copy the state to a
        /// partner button.
        /// </summary>
        [Description("Notifies subscribers that a state change in the button has occurred, typically another ImageControls button")]
        [Category("Echo")]
        public event ImageStateChangedHandler ImageStateChanged;

        #endregion

        #region Properties

        #region ImageState

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageState ImageState
        {
            get
            {
                return _imageState;
            }
            // A requested state is accepted only if a picture exists for it under the current
            // Checked value. Otherwise the state stays as it was and no event fires.
            protected set
            {
                // The early return also ends the echo between paired buttons. When B copies A's
                // new state and raises its own event, A receives a value equal to its current one
                // and stops here.
                if (value == _imageState)
                {
                    return;
                }

                // Change ImageState, fire events
                if(value == ImageState.Normal && NormalImage != null)
                {
                    _imageState = ImageState.Normal;
                }
                else if(value == ImageState.Over && OverImage != null)
                {
                    _imageState = ImageState.Over;
                }
                else if(value == ImageState.Pressed && PressedImage != null)
                {
                    _imageState = ImageState.Pressed;
                }
                else
                {
                    // No picture for the requested state, so nothing is changed, repainted or
                    // raised.
                    return;
                }

                OnImageStateChanged();
            }
        }

        #endregion

        #region Images

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Image NormalImage
        {
            // Reads Checked on every call, so toggling Checked switches which picture set is drawn
            // without touching ImageState.
            get
            {
                return (!Checked) ? NormalUncheckedImage : NormalCheckedImage;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Image OverImage
        {
            get
            {
                return (!Checked) ? OverUncheckedImage : OverCheckedImage;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Image DisabledImage
        {
            get
            {
                return (!Checked) ? DisabledUncheckedImage : DisabledCheckedImage;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Image PressedImage
        {
            get
            {
                return (!Checked) ? PressedUncheckedImage : PressedCheckedImage;
            }
        }

        #endregion

        #region Unchecked Images

        [Category("Appearance")]
        [Description("Image displayed when the button is enabled and the mouse is not over or pressing the button.")]
        [DefaultValue(null)]
        public virtual Image NormalUncheckedImage
        {
            get
            { 
                return _normalUncheckedImage;
            }
            // Setting a normal picture also resizes the control to that picture's size. Whichever
            // of NormalUncheckedImage and NormalCheckedImage is set last decides the size.
            set
            {
                _normalUncheckedImage = value;
                if (_normalUncheckedImage != null)
                {
                    Width = _normalUncheckedImage.Width;
                    Height = _normalUncheckedImage.Height;
                }

                // A repaint is requested only when this picture could be the one on screen now.
                // That ignores Checked, so a picture from the hidden set can also trigger a
                // repaint.
                if (Enabled && ImageState == ImageState.Normal)
                {
                    Invalidate();
                }
            }
        }
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Image displayed when the user places the mouse over the button")]
        public virtual Image OverUncheckedImage
        {
            get
            {
                return _overUncheckedImage;
            }
            set
            {
                _overUncheckedImage = value;

                if (Enabled && ImageState == ImageState.Over)
                {
                    Invalidate();
                }
            }
        }
        [Category("Appearance")]
        [Description("Image displayed when the button is disabled")]
        [DefaultValue(null)]
        public virtual Image DisabledUncheckedImage
        {
            get
            {
                return _disabledUncheckedImage;
            }
            set
            {
                _disabledUncheckedImage = value;

                // Disabled pictures are drawn whenever Enabled is false, whatever ImageState
                // holds.
                if (!Enabled)
                {
                    Invalidate();
                }
            }
        }
        [Category("Appearance")]
        [Description("Image displayed when the user presses the button")]
        [DefaultValue(null)]
        public virtual Image PressedUncheckedImage
        {
            get
            {
                return _pressedUncheckedImage;
            }
            set
            {
                _pressedUncheckedImage = value;

                if (Enabled && ImageState == ImageState.Pressed)
                {
                    Invalidate();
                }
            }
        }

        #endregion

        #region Checked Images

        [Category("Appearance")]
        [Description("Image displayed when the button is enabled and the mouse is not over or pressing the button.")]
        [DefaultValue(null)]
        public virtual Image NormalCheckedImage
        {
            get
            {
                return _normalCheckedImage;
            }
            set
            {
                _normalCheckedImage = value;
                if (_normalCheckedImage != null)
                {
                    Width = _normalCheckedImage.Width;
                    Height = _normalCheckedImage.Height;
                }

                if (Enabled && ImageState == ImageState.Normal)
                {
                    Invalidate();
                }
            }
        }
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Image displayed when the user places the mouse over the button")]
        public virtual Image OverCheckedImage
        {
            get
            {
                return _overCheckedImage;
            }
            set
            {
                _overCheckedImage = value;

                if (Enabled && ImageState == ImageState.Over)
                {
                    Invalidate();
                }
            }
        }
        [Category("Appearance")]
        [Description("Image displayed when the button is disabled")]
        [DefaultValue(null)]
        public virtual Image DisabledCheckedImage
        {
            get
            {
                return _disabledCheckedImage;
            }
            set
            {
                _disabledCheckedImage = value;

                if (!Enabled)
                {
                    Invalidate();
                }
            }
        }
        [Category("Appearance")]
        [Description("Image displayed when the user presses the button")]
        [DefaultValue(null)]
        public virtual Image PressedCheckedImage
        {
            get
            {
                return _pressedCheckedImage;
            }
            set
            {
                _pressedCheckedImage = value;

                if (Enabled && ImageState == ImageState.Pressed)
                {
                    Invalidate();
                }
            }
        }

        #endregion

        #region System.Windows.Forms.Button

        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public override bool AutoSize
		{
			// Always false, and assignments are ignored, so the size stays the one taken from the
			// normal pictures.
			get
			{
				return false;
			}
			set{} // Cannot set AutoSize to true, Image and Text Properties are not used
        }
        /// <summary>
        /// These members only pass through to the base class; they are re-declared so the designer
        /// neither shows nor serialises them.
        /// </summary>
        [Browsable(false)] 
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public new Image Image
		{
			get 
			{
				return base.Image;
			}
			set 
			{
				base.Image = value;
			}
        }
        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public new ContentAlignment ImageAlign
		{
			get 
			{
				return base.ImageAlign;
			}
			set 
			{
				base.ImageAlign = value;
			}
        }
        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public new ImageList ImageList
		{
			get 
			{
				return base.ImageList;
			}
			set 
			{
				base.ImageList = value;
			}
        }
        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public new int ImageIndex
		{
			get 
			{
				return base.ImageIndex;
			}
			set 
			{
				base.ImageIndex = value;
			}
        }
        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public new string ImageKey
		{
			get 
			{
				return base.ImageKey;
			}
			set 
			{
				base.ImageKey = value;
			}
        }
        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public new Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}

        }
        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public new FlatStyle FlatStyle
		{
			get 
			{
				return base.FlatStyle;
			}
			set 
			{
				base.FlatStyle = value;
			}
        }

        #endregion
        
        #region ClickRegion

        [Browsable(false)]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool ClickRegionEnabled
		{
			// Only false may be assigned; true is reachable only through SetClickRegion. Assigning
			// false while a region exists disposes the path and the window graphics.
			set
			{
				if ( value == true )
				{
					throw new InvalidOperationException( "ClickRegionEnabled can only be set to true by calling setClickRegion" );
				}
				if ( _clickRegionEnabled == true )
				{
					DestroyClickRegion();
				}
				_clickRegionEnabled = false;
			}
			get
			{
				return _clickRegionEnabled;
			}
        }	

        #endregion

        #endregion

        #region Public Methods

        #region Constructor

        public ImageRadioButton()
		{
            // FlatStyle is set before UserPaint. Together they leave all drawing to OnPaint.
            FlatStyle = FlatStyle.Flat;

			_clickRegionEnabled = false;
			// The control subscribes to its own mouse events. The handlers are protected virtual,
			// so subclasses can change the behaviour by overriding them.
			MouseLeave += new EventHandler(OnMouseLeave);
			MouseDown += new MouseEventHandler(OnMouseDown);
			MouseUp += new MouseEventHandler(OnMouseUp);
			MouseEnter += new EventHandler(OnMouseEnter);
			MouseMove += new MouseEventHandler(OnMouseMove);
			SetStyle(ControlStyles.UserPaint, true);
		}

        #endregion

        protected override void Dispose(bool pDisposing)
        {
            // The path and graphics exist only while a click region is enabled, so they are
            // released only in that case.
            if (pDisposing && _clickRegionEnabled)
            {
                DestroyClickRegion();
            }
            base.Dispose(pDisposing);
        }

        #region Click Region Functions

        /// <summary>
        /// All the circle and rectangle overloads end in the int-radius or Rectangle versions. Each
        /// one discards any earlier region instead of adding to it.
        /// </summary>
        public void SetClickRegion(Point pCenter, int pRadius)
		{
			SetClickRegion(pCenter.X, pCenter.Y, pRadius);
		}
		public void SetClickRegion(int x, int y, int pWidth, int pHeight)
		{
			SetClickRegion(new Rectangle(x, y, pWidth, pHeight));
		}
		public void SetClickRegion(int x, int y, int pRadius)
		{
			// Makes a fresh path and window graphics. This needs Handle, so the control's window
			// is created here if it does not exist yet.
			CreateClickRegion();
			if (_pathData != null)
			{
                // The circle is stored as an ellipse in its bounding box. For example, centre (50,
                // 40) with radius 10 gives a 20 by 20 box at (40, 30).
                _pathData.AddEllipse(x - pRadius, y - pRadius, pRadius * 2, pRadius * 2);
				_pathData.CloseFigure();
			}
			_clickRegionEnabled = true;
		}
		public void SetClickRegion(Rectangle pRectangle)
		{
			CreateClickRegion();
			if (_pathData != null)
			{
				_pathData.AddRectangle(pRectangle);
				_pathData.CloseFigure();
			}
			_clickRegionEnabled = true;
		}
		public void SetClickRegion( Point[] pPoints )
		{
			CreateClickRegion();
			if (_pathData != null)
			{
				_pathData.AddPolygon(pPoints);
				_pathData.CloseFigure();
			}
			_clickRegionEnabled = true;
		}

        #endregion

        #endregion

        #region Protected Methods

        /// <summary>
        /// Repaints first, then notifies subscribers, passing the state just stored.
        /// </summary>
        protected void OnImageStateChanged()
        {
            Invalidate();
            if (ImageStateChanged != null)
            {
                ImageStateChanged(this, new ImageStateEventArgs(ImageState));
            }
        }

        #region Button

        protected override void OnClick(EventArgs e)
        {
            // Reads the cursor in client coordinates when the click arrives. Clicks outside an
            // enabled region never reach the base handling, so Click subscribers do not see them.
            if (!ClickRegionEnabled || IsPointInClickRegion(PointToClient(System.Windows.Forms.Cursor.Position)))
            {
                base.OnClick(e);
            }
        }
        protected virtual void OnMouseEnter(object sender, EventArgs e)
        {
            // Hover state and the hand cursor apply only inside the region. Outside it the cursor
            // goes back to the default and the state is left unchanged.
            if (Enabled && IsPointInClickRegion(PointToClient(Cursor.Position)))
            {
                ImageState = ImageState.Over;

                Cursor = System.Windows.Forms.Cursors.Hand;
            }
            else
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }
        protected virtual void OnMouseLeave(object sender, EventArgs e)
        {
            if (Enabled)
            {
                // This always asks for Normal; the ImageState setter ignores the request if there
                // is no normal picture.
                ImageState = ImageState.Normal;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }
        protected virtual void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Presses outside the region leave the state unchanged, so the pressed picture shows
            // only for presses inside the shape.
            if (Enabled && IsPointInClickRegion(new Point(e.X, e.Y)))
            {
                ImageState = ImageState.Pressed;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
        }
        protected virtual void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Releasing always returns to Normal, even when the pointer is still over the button.
            // The next move without a button held sets Over again.
            if (Enabled)
            {
                ImageState = ImageState.Normal;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Disabled takes priority over every ImageState. Each branch stretches its picture to
            // the control's current size.
            if(!Enabled && DisabledImage != null)
            {
                e.Graphics.DrawImage(DisabledImage, 0, 0, Size.Width, Size.Height);
            }
            else if(ImageState == ImageState.Normal && NormalImage != null)
            {
                e.Graphics.DrawImage(NormalImage, 0, 0, Size.Width, Size.Height);
            }
            else if(ImageState == ImageState.Over && OverImage != null)
            {
                e.Graphics.DrawImage(OverImage, 0, 0, Size.Width, Size.Height);
            }
            else if(ImageState == ImageState.Pressed && PressedImage != null)
            {
                e.Graphics.DrawImage(PressedImage, 0, 0, Size.Width, Size.Height);
            }
            else
            {
                // Used when the matching picture is missing. For example, a disabled button with
                // no disabled picture for its Checked value is filled with gray.
                e.Graphics.Clear(Color.Gray);
            }
        }

        #endregion

        #region ImageStateChangedHandler

        /// <summary>
        /// Subscribed to the partner's ImageStateChanged by EnablePair. The state is copied through
        /// the setter, so the same picture checks apply here.
        /// </summary>
        protected void ImageStateChangedHandler(object sender, ImageStateEventArgs e)
        {
            if (e != null)
            {
                ImageState = e.ImageState;
            }
        }

        #endregion

        #region EnabledChanged
        
        /// <summary>
        /// Subscribed to the partner's EnabledChanged by EnablePair. The sender is that partner,
        /// and its Enabled value is copied onto this button.
        /// </summary>
        protected void EnabledChangedHandler(object sender, EventArgs e)
        {
            Control partner = sender as Control;
            if(partner != null)
            {
                Enabled = partner.Enabled;
            }
        }

        #endregion
        
        #region OnMouseMove

        protected virtual void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!Enabled)
            {
                return;
            }
            // While any mouse button is held, moving is treated as a press at the new point.
            // Without a button held, the region test decides between hover and leave, because
            // MouseEnter and MouseLeave alone do not track a non-rectangular region.
            if(e.Button != MouseButtons.None)
            {
                OnMouseDown(sender, e);
            }
            else if (IsPointInClickRegion(new Point(e.X, e.Y)))
            {
                OnMouseEnter(sender, e);
            }
            else
            {
                OnMouseLeave(sender, e);
            }
        }

        #endregion

        #endregion

        #region Private Methods

        #region Click Region Functions

        private void CreateClickRegion()
		{
			DestroyClickRegion();
			_pathData = new System.Drawing.Drawing2D.GraphicsPath();
			// Winding fill treats every area enclosed by a self-crossing polygon as inside. With
			// alternate fill, some overlapped areas would count as outside.
			_pathData.FillMode = FillMode.Winding;
			_graphics = Graphics.FromHwnd(Handle);
		}
		private void DestroyClickRegion()
		{
			if (_pathData != null)
			{
				_pathData.Dispose();
			}
			if (_graphics != null)
			{
				_graphics.Dispose();
			}
        }
        protected bool IsPointInClickRegion(Point pPoint)
		{
			// Returns true for any point when no region is enabled. Otherwise the point is tested
			// against the path in client coordinates.
			return !_clickRegionEnabled || _pathData.IsVisible(pPoint, _graphics) ? true : false;
		}

        #endregion
        
        #endregion

        #region Static Methods

        /// <summary>
        /// Links the two buttons both ways for image state and enabled flag. Calling it twice for
        /// the same pair adds the handlers twice.
        /// </summary>
        public static void EnablePair( ImageRadioButton pButtonA, ImageRadioButton pButtonB )
        {
            pButtonA.ImageStateChanged += new ImageStateChangedHandler( pButtonB.ImageStateChangedHandler );
            pButtonB.ImageStateChanged += new ImageStateChangedHandler( pButtonA.ImageStateChangedHandler );

            pButtonA.EnabledChanged += new EventHandler( pButtonB.EnabledChangedHandler );
            pButtonB.EnabledChanged += new EventHandler( pButtonA.EnabledChangedHandler );
        }

        public static void DisablePair( ImageRadioButton pButtonA, ImageRadioButton pButtonB )
        {
            // Method group conversion builds delegates equal to those added in EnablePair (same
            // target, same method), so these removals detach them.
            pButtonA.ImageStateChanged -= pButtonB.ImageStateChangedHandler;
            pButtonB.ImageStateChanged -= pButtonA.ImageStateChangedHandler;

            pButtonA.EnabledChanged -= pButtonB.EnabledChangedHandler;
            pButtonB.EnabledChanged -= pButtonA.EnabledChangedHandler;
        }

        #endregion
	}
}
