/*
 * Provides a check box that paints itself entirely from per-state images instead of the standard
 * glyph, and can limit which clicks and hovers count to a custom shape. Mouse handlers move the
 * control between Normal, Over and Pressed through the ImageState setter, which accepts a state
 * only if an image exists for it and the current Checked value. Every accepted change repaints the
 * control and raises ImageStateChanged, so other controls can mirror it through the two echo
 * handlers at the end. A click region must be set through one of the SetClickRegion overloads, and
 * it holds a path and a window Graphics until it is cleared or the control is disposed.
 */
namespace QualaZo.Common.Utilities.Gui
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.ComponentModel;
	
	/// <summary>
	/// Check box that displays an image for each of its states.
	/// </summary>
	public class ImageCheckBox : CheckBox, IImageStateProvider
	{
		/// <summary>
		/// Current visual state. The ImageState setter only accepts a state whose image exists for
		/// the current Checked value, and OnPaint reads this to choose the picture.
		/// </summary>
		[CLSCompliant(false)] protected ImageState _imageState;
		[CLSCompliant(false)] protected Image _normalUncheckedImage;
		[CLSCompliant(false)] protected Image _overUncheckedImage;
		[CLSCompliant(false)] protected Image _disabledUncheckedImage;
		[CLSCompliant(false)] protected Image _pressedUncheckedImage;

		[CLSCompliant(false)] protected Image _normalCheckedImage;
		[CLSCompliant(false)] protected Image _overCheckedImage;
		[CLSCompliant(false)] protected Image _disabledCheckedImage;
		[CLSCompliant(false)] protected Image _pressedCheckedImage;
		
		/// <summary>
		/// True only after a SetClickRegion call. While false, every point counts as inside the
		/// click region.
		/// </summary>
		[CLSCompliant(false)] protected bool _clickRegionEnabled;
		
		[Category("Echo"), Description("Notifies subscribers that a state change in the button has occurred, typically another ImageControls button")]
		public event ImageStateChangedHandler ImageStateChanged;
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageState ImageState
		{
			get
			{
				return _imageState;
			}
			protected set
			{
				// An unchanged value returns before raising the event, so two controls echoing
				// each other's ImageStateChanged stop once their states match.
				if(value == _imageState)
				{
					return;
				}
				
				//Check if we can assign the value.
				if (value == ImageState.Normal && NormalImage != null)
				{
					_imageState = ImageState.Normal;
				}
				else if (value == ImageState.Over && OverImage != null)
				{
					_imageState = ImageState.Over;
				}
				else if (value == ImageState.Pressed && PressedImage != null)
				{
					_imageState = ImageState.Pressed;
				}
				else
				{
					// Rejected states change nothing and raise no event. This includes states
					// whose image is null for the current Checked value, and any value other than
					// Normal, Over or Pressed.
					return;
				}
				
				OnImageStateChanged();
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Image NormalImage
		{
			get
			{
				// These four private getters pick the unchecked or checked image by the current
				// Checked value, so toggling Checked swaps every state's picture without touching
				// ImageState.
				if(Checked == false)
				{
					return NormalUncheckedImage;
				}
				
				return NormalCheckedImage;
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Image OverImage
		{
			get
			{
				if(Checked == false)
				{
					return OverUncheckedImage;
				}
				
				return OverCheckedImage;
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Image DisabledImage
		{
			get
			{
				if(Checked == false)
				{
					return DisabledUncheckedImage;
				}
				
				return DisabledCheckedImage;
			}
		}
		
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private Image PressedImage
		{
			get
			{
				if(Checked == false)
				{
					return PressedUncheckedImage;
				}
				
				return PressedCheckedImage;
			}
		}

		#region Image regions
		
		/// <summary>
		/// Sets or gets the image to display when in the unchecked state.
		/// If this image is set, it will be automatically displayed in the control
		/// unless a different specific image has been set for the control's current state.
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the button is enabled and the mouse is not over or pressing the button.")]
		public virtual Image NormalUncheckedImage
		{
			get
			{
				return _normalUncheckedImage;
			}
			set
			{
				_normalUncheckedImage = value;
				
				if(_normalUncheckedImage != null)
				{
					// Resizes the control to the image's pixel size. Both normal-image setters do
					// this, so whichever was assigned last sets the size.
					Width = _normalUncheckedImage.Width;
					Height = _normalUncheckedImage.Height;
				}

				// Repaints only when this image could be the one on screen. The check ignores
				// Checked, so it can also invalidate when the checked image is showing.
				if (Enabled && ImageState == ImageState.Normal)
				{
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Sets or gets the image which should be displayed when the mouse is over the button
		/// in the unchecked state
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the user places the mouse over the button")]
		public virtual Image OverUncheckedImage
		{
			get
			{
				return _overUncheckedImage;
			}
			set
			{
				_overUncheckedImage = value;

				if(Enabled && ImageState == ImageState.Over)
				{
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Sets or gets the image to which will be displayed when the button is
        /// in the disabled in unchecked state
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the button is disabled")]
		public virtual Image DisabledUncheckedImage
		{
			get
			{
				return _disabledUncheckedImage;
			}
			set
			{
				_disabledUncheckedImage = value;
				
				// Disabled images are only drawn while Enabled is false, so a repaint is needed
				// only then.
				if (Enabled == false)
				{
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Sets or gets the image to which will be displayed when the button has
        /// been pressed
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the user presses the button")]
		public virtual Image PressedUncheckedImage
		{
			get
			{
				return _pressedUncheckedImage;
			}
			set
			{
				_pressedUncheckedImage = value;
				if(Enabled == true && ImageState == ImageState.Pressed)
				{
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Sets or gets the image to display when in the checked state.
		/// If this image is set, it will be automatically displayed in the control
		/// unless a different specific image has been set for the control's current state.
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the button is enabled and the mouse is not over or pressing the button.")]
		public virtual Image NormalCheckedImage
		{
			get
			{
				return _normalCheckedImage;
			}
			set
			{
				_normalCheckedImage = value;
				
				if(_normalCheckedImage != null)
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

		/// <summary>
		/// Sets or gets the image which should be displayed when the mouse is over the button
        /// in the checked state
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the user places the mouse over the button")]
		public virtual Image OverCheckedImage
		{
			get
			{
				return _overCheckedImage;
			}
			set
			{
				_overCheckedImage = value;

				if(Enabled && ImageState == ImageState.Over)
				{
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Sets or gets the image to which will be displayed when the button is
        /// in the disabled in checked state
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the button is disabled")]
		public virtual Image DisabledCheckedImage
		{
			get
			{
				return _disabledCheckedImage;
			}
			set
			{
				_disabledCheckedImage = value;
				if (Enabled == false)
				{
					Invalidate();
				}
			}
		}
		
		/// <summary>
		/// Sets or gets the image to which will be displayed when the button has
        /// been pressed and is in a checked state
		/// </summary>
		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the user presses the button")]
		public virtual Image PressedCheckedImage
		{
			get
			{
				return _pressedCheckedImage;
			}
			set
			{
				_pressedCheckedImage = value;
				if(Enabled == true && ImageState == ImageState.Pressed)
				{
					Invalidate();
				}
			}
		}

		#endregion

		#region hidden designer properties
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AutoSize
		{
			get
			{
				// Always reports false and ignores assignments, so only the normal-image setters
				// change the control's size.
				return false;
			}
			set
			{
			}
		}
				
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new System.Drawing.Image Image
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new System.Drawing.ContentAlignment ImageAlign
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new System.Windows.Forms.ImageList ImageList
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new System.Drawing.Image BackgroundImage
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
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new System.Windows.Forms.FlatStyle FlatStyle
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

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ClickRegionEnabled
		{
			get
			{
				return _clickRegionEnabled;
			}
			set
			{
				if (value == true)
				{
					// Enabling has to go through SetClickRegion, because a region needs a shape.
					// Assigning false disposes any existing region.
					throw new System.InvalidOperationException("ClickRegionEnabled can only be set to true by calling setClickRegion");
				}
				
				if(_clickRegionEnabled)
				{
					DestroyClickRegion();
				}
				
				_clickRegionEnabled = false;
			}
		}
		
		#region declarations used to define the click region for the control
		[CLSCompliant(false)] protected GraphicsPath _pathData;
		[CLSCompliant(false)] protected Graphics _graphics;
		#endregion
		
		public ImageCheckBox()
		{
			// UserPaint makes OnPaint the only drawing code, so the stock check box glyph and text
			// are never drawn. The handlers attached here drive every ImageState transition.
			FlatStyle = FlatStyle.Flat;
			_clickRegionEnabled = false;
			MouseLeave += OnMouseLeave;
			MouseDown += OnMouseDown;
			MouseUp += OnMouseUp;
			MouseEnter += OnMouseEnter;
			MouseMove += OnMouseMove;

			SetStyle(ControlStyles.UserPaint,true);
		}

		protected override void Dispose(bool pDisposing)
		{
			// Releases the click region's path and window Graphics along with the control.
			if(pDisposing && _clickRegionEnabled)
			{
				DestroyClickRegion();
			}
			
			base.Dispose (pDisposing);
		}

		protected void OnImageStateChanged()
		{
			// Repaints first, then tells subscribers the new state, which the event arguments
			// carry.
			Invalidate();
			
			if(ImageStateChanged != null)
			{
				ImageStateChanged(this, new ImageStateEventArgs(ImageState));
			}
		}
		
		#region methods used to define the click region for the control
		private void CreateClickRegion()
		{
			DestroyClickRegion();
			_pathData = new GraphicsPath();
			// With winding fill mode, overlapping or self-crossing parts of a polygon still count
			// as inside for the hit test.
			_pathData.FillMode = FillMode.Winding;
            // Reading Handle creates the window if it does not exist yet. The Graphics supplies
            // the device context used by IsVisible.
            _graphics = Graphics.FromHwnd(Handle);
		}

		private void DestroyClickRegion()
		{
			if(_pathData != null)
			{
				_pathData.Dispose();
			}
			
			if(_graphics != null)
			{
				_graphics.Dispose();
			}
		}
		
		protected bool IsPointInClickRegion(Point pPoint)
		{
			if(_clickRegionEnabled == false)
			{
				return true;
			}
			
			// The point must be in client coordinates, because the shapes are added in the
			// control's own coordinate space.
			return _pathData.IsVisible(pPoint, _graphics);
		}
		
		public void SetClickRegion(Point pCenter, int pRadius)
		{
			SetClickRegion(pCenter.X, pCenter.Y, pRadius);
		}

		public void SetClickRegion(int x, int y, int pWidth, int pHeight)
		{
			SetClickRegion(new System.Drawing.Rectangle(x, y, pWidth, pHeight));
		}

		/// <summary>
		/// Each SetClickRegion call builds a new path, so a later call replaces the earlier shape
		/// rather than adding to it.
		/// </summary>
		public void SetClickRegion(int x, int y, int pRadius)
		{
			CreateClickRegion();
			if(_pathData != null)
			{
				// The circle is drawn as an ellipse in its bounding square. For example, center
				// (20,20) and radius 10 give a 20x20 square whose corner is at (10,10).
				_pathData.AddEllipse(x - pRadius, y - pRadius, pRadius * 2, pRadius * 2);
				_pathData.CloseFigure();
			}
			_clickRegionEnabled = true;
		}

		public void SetClickRegion(Rectangle pRectangle)
		{
			CreateClickRegion();
			if(_pathData != null)
			{
				_pathData.AddRectangle(pRectangle);
				_pathData.CloseFigure();
			}
			_clickRegionEnabled = true;
		}

		/// <summary>
		/// Sets the click region to use the specified polygon.  The polygon is specified by
		/// an array of points
		/// </summary>
		public void SetClickRegion(System.Drawing.Point[] pPoints)
		{
			CreateClickRegion();
			if(_pathData != null)
			{
				_pathData.AddPolygon(pPoints);
				_pathData.CloseFigure();
			}
			_clickRegionEnabled = true;
		}
		#endregion
		
		// only raise the click event if the point is within the current click region
		protected override void OnClick(EventArgs e)
		{
			// EventArgs carries no position, so the current cursor position is converted to client
			// coordinates instead. Skipping base.OnClick means a click outside the region raises
			// no Click event and skips the base check box's click handling.
			if(ClickRegionEnabled == false || 
			   IsPointInClickRegion(PointToClient(Cursor.Position)))
			{
				base.OnClick (e);
			}
		}
		
		protected virtual void OnMouseEnter(object sender, EventArgs e)
		{
			// A hover outside the click region keeps the default cursor and leaves ImageState
			// unchanged. OnMouseMove also calls this, so the hand cursor follows the region's
			// edge.
			if(Enabled == true && IsPointInClickRegion(PointToClient(Cursor.Position)))
			{
				ImageState = ImageState.Over;
				Cursor = Cursors.Hand;
			}
			else
			{
				Cursor = Cursors.Default;
			}
		}

		protected virtual void OnMouseLeave(object sender, EventArgs e)
		{
			if(Enabled == true)
			{
				// Outside the click region the state is only reset here, when the mouse leaves the
				// control or OnMouseMove finds it outside the region.
				ImageState = ImageState.Normal;
			}
			Cursor = Cursors.Default;
		}
		
		protected virtual void OnMouseDown(object sender, MouseEventArgs e)
		{
			if(Enabled == true && IsPointInClickRegion(new Point(e.X, e.Y)))
			{
				// A press outside the click region leaves the picture as it is.
				ImageState = ImageState.Pressed;
			}
			Cursor = Cursors.Default;
		}
		
		protected virtual void OnMouseUp(object sender, MouseEventArgs e)
		{
			if(Enabled == true)
			{
				// Releasing returns to Normal even if the cursor is still over the control. The
				// next mouse move sets Over again.
				ImageState = ImageState.Normal;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The disabled image takes priority over ImageState. Each picture is stretched to the
			// control's current size.
			if(Enabled == false && DisabledImage != null)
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
				// Gray shows when the chosen image is missing. For example, after Checked toggles,
				// the other set of images may lack the current state's image, because the setter
				// only checked the images that applied at the time.
				e.Graphics.Clear(Color.Gray);
			}
		}
		
		protected virtual void OnMouseMove(object sender, MouseEventArgs e)
		{
			if(Enabled == false)
			{
				return;
			}
			
			// Moving with any button held is treated as a press, so dragging back into the region
			// shows Pressed again.
			if (e.Button != MouseButtons.None)
			{
				OnMouseDown(sender, e);
			}
			else
			{
				// Without a button held, the click region decides between hover and leave. This
				// lets a shaped region's edge, not the control's rectangle, switch between Over
				// and Normal.
				if (IsPointInClickRegion(new Point(e.X, e.Y)))
				{
					OnMouseEnter(sender, e);
				}
				else
				{
					OnMouseLeave(sender, e);
				}
			}
		}

		#region handlers for echoing message from other controls
		protected void ImageStateChangedHandler(object sender, ImageStateEventArgs e)
		{
			if(e != null)
			{
				// The mirrored state still passes through the setter's image check, so a state
				// with no image here is ignored.
				ImageState = e.ImageState;
			}
		}
		
		protected void EnabledChangedHandler(System.Object sender, System.EventArgs e)
		{
			// Copies the sender's Enabled value. Senders that are not Controls are ignored.
			Control lControl = sender as Control;
			
			if (lControl != null)
			{
				Enabled = lControl.Enabled;
			}
		}
		#endregion
	}
}
