/*
 * A button painted entirely from per-state pictures, the plain-button sibling of ImageCheckBox:
 * mouse handlers move ImageState between Normal, Over and Pressed, a state is accepted only if its
 * picture exists, and each accepted change repaints the button and raises ImageStateChanged.
 * ButtonV4 fills the picture fields with preset images.
 */
namespace QualaZo.Common.Utilities.Gui
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Button that displays an image for each of its states.
	/// </summary>
	public class ImageButton : Button, IImageStateProvider
	{
		protected ImageState _imageState;
		protected Image _normalImage;
		protected Image _overImage;
		protected Image _disabledImage;
		protected Image _pressedImage;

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
				if (value == _imageState)
				{
					return;
				}

				if (value == ImageState.Normal && NormalImage != null
				    || value == ImageState.Over && OverImage != null
				    || value == ImageState.Pressed && PressedImage != null)
				{
					_imageState = value;
				}
				else
				{
					return;
				}

				Invalidate();

				if (ImageStateChanged != null)
				{
					ImageStateChanged(this, new ImageStateEventArgs(_imageState));
				}
			}
		}

		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the button is enabled and the mouse is not over or pressing the button.")]
		public Image NormalImage
		{
			get
			{
				return _normalImage;
			}
			set
			{
				_normalImage = value;
				Invalidate();
			}
		}

		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the user places the mouse over the button")]
		public Image OverImage
		{
			get
			{
				return _overImage;
			}
			set
			{
				_overImage = value;
				Invalidate();
			}
		}

		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the button is disabled")]
		public Image DisabledImage
		{
			get
			{
				return _disabledImage;
			}
			set
			{
				_disabledImage = value;
				Invalidate();
			}
		}

		[Category("Appearance"), DefaultValue(null), Description("Image displayed when the user presses the button")]
		public Image PressedImage
		{
			get
			{
				return _pressedImage;
			}
			set
			{
				_pressedImage = value;
				Invalidate();
			}
		}

		public ImageButton()
		{
			FlatStyle = FlatStyle.Flat;
			MouseEnter += OnMouseEnter;
			MouseLeave += OnMouseLeave;
			MouseDown += OnMouseDown;
			MouseUp += OnMouseUp;

			SetStyle(ControlStyles.UserPaint, true);
		}

		protected virtual void OnMouseEnter(object sender, EventArgs e)
		{
			if (Enabled)
			{
				ImageState = ImageState.Over;
				Cursor = Cursors.Hand;
			}
		}

		protected virtual void OnMouseLeave(object sender, EventArgs e)
		{
			if (Enabled)
			{
				ImageState = ImageState.Normal;
			}
			Cursor = Cursors.Default;
		}

		protected virtual void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (Enabled)
			{
				ImageState = ImageState.Pressed;
			}
		}

		protected virtual void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (Enabled)
			{
				ImageState = ImageState.Normal;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Image image = !Enabled ? DisabledImage
			              : ImageState == ImageState.Over ? OverImage
			              : ImageState == ImageState.Pressed ? PressedImage
			              : NormalImage;

			if (image != null)
			{
				e.Graphics.DrawImage(image, 0, 0, Size.Width, Size.Height);
			}
			else
			{
				e.Graphics.Clear(Color.Gray);
			}
		}
	}
}
