/*
 * Shows a fixed logo from embedded resources, sized to the logo. The image and background
 * properties are re-declared with private setters, which hides them from the designer and stops
 * other code from replacing the logo.
 */
using System.ComponentModel;

using QualaZo.Common.Utilities.Properties;
using System.Drawing;
using System.Windows.Forms;

namespace QualaZo.Common.Utilities.Gui
{
    public class PictureBoxLogo : PictureBox
    {
        #region Properties

        #region Images

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Image Image
        {
            get
            {
                return base.Image;
            }
            private set
            {
                base.Image = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image ErrorImage
        {
            get
            {
                return base.ErrorImage;
            }
            private set
            {
                base.ErrorImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image InitialImage
        {
            get
            {
                return base.InitialImage;
            }
            private set
            {
                base.InitialImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image BackgroundImage
        {
            get
            {
                return base.BackgroundImage;
            }
            private set
            {
                base.BackgroundImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ImageLayout BackgroundImageLayout
        {
            get
            {
                return base.BackgroundImageLayout;
            }
            private set
            {
                base.BackgroundImageLayout = value;
            }
        }

        #endregion

        #endregion

        #region Public Methods

        #region Constructor

        public PictureBoxLogo()
		{
			// The logo is assigned first because the next two lines read its width and height to
			// size the control.
			Image = Resources.QualaZo_Logo;
			Width = Image.Width;
			Height = Image.Height;
            // Set through the private setter; no background image is assigned in this class.
            BackgroundImageLayout = ImageLayout.None;
        }

        #endregion

        #endregion
    }
}
