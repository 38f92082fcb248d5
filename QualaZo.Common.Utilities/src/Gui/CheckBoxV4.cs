/*
 * Provides a checkbox that picks its set of check pictures to suit the background behind it.
 * Before each paint it finds the nearest ancestor with a non-transparent BackColor and picks one
 * of three picture sets from that colour's red value. The picture properties are re-declared with
 * private setters, so the choice is made only here. The setters still go through the ImageCheckBox
 * properties.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using QualaZo.Common.Utilities.Properties;

namespace QualaZo.Common.Utilities.Gui
{
    public class CheckBoxV4 : ImageCheckBox
    {
        #region Properties

        #region Unchecked Images

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image NormalUncheckedImage
        {
            get
            {
                return _normalUncheckedImage;
            }
            private set
            {
                base.NormalUncheckedImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image OverUncheckedImage
        {
            get
            {
                return _overUncheckedImage;
            }
            private set
            {
                base.OverUncheckedImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image DisabledUncheckedImage
        {
            get
            {
                return _disabledUncheckedImage;
            }
            private set
            {
                base.DisabledUncheckedImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image PressedUncheckedImage
        {
            get
            {
                return _pressedUncheckedImage;
            }
            private set
            {
                base.PressedUncheckedImage = value;
            }
        }

        #endregion

        #region Checked Images

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image NormalCheckedImage
        {
            get
            {
                return _normalCheckedImage;
            }
            private set
            {
                base.NormalCheckedImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image OverCheckedImage
        {
            get
            {
                return _overCheckedImage;
            }
            private set
            {
                base.OverCheckedImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image DisabledCheckedImage
        {
            get
            {
                return _disabledCheckedImage;
            }
            private set
            {
                base.DisabledCheckedImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image PressedCheckedImage
        {
            get
            {
                return _pressedCheckedImage;
            }
            private set
            {
                base.PressedCheckedImage = value;
            }
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Red value of the last background used to pick pictures. Starting at -1, which no byte
        /// value can equal, means the first paint always assigns a set.
        /// </summary>
        private Int32 _lastRed = -1;

        #endregion

        #region Public Methods

        #region Constructor

        public CheckBoxV4()
        {
            // Starts with the Gray3 set, the same one the default case in SelectBackColor picks.
            // The hover pictures are never assigned in this class.
            NormalCheckedImage = Resources.Check_Gray3_On_Default;
            NormalUncheckedImage = Resources.Check_Gray3_Off_Default;

            DisabledCheckedImage = Resources.Check_Gray3_On_Disabled;
            DisabledUncheckedImage = Resources.Check_Gray3_Off_Disabled;

            PressedCheckedImage = Resources.Check_Gray3_On_Pushed;
            PressedUncheckedImage = Resources.Check_Gray3_Off_Pushed;
        }

        #endregion

        #endregion

        #region Protected Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            // Pictures are chosen before base painting, so the colour is judged against the parent
            // chain as it is at paint time.
            SelectBackColor();

            base.OnPaint(e);
        }

        #endregion

        #region Private Methods

        private void SelectBackColor()
        {
            Control parent = Parent;
            // Moves up past transparent ancestors. If every ancestor is transparent, it returns
            // without changing the pictures.
            while (parent.BackColor == Color.Transparent)
            {
                parent = parent.Parent;
                if (parent == null)
                {
                    return;
                }
            }
            
            // Change the background color to something from the parent control
            // to keep the checkbox proper and pretty
            if (_lastRed == parent.BackColor.R)
            {
                // Only the red channel is compared. Backgrounds that differ only in green or blue
                // do not trigger a new selection.
                return;
            }
            _lastRed = parent.BackColor.R;
            // A red of 84 picks Gray1 and 102 picks Gray2. Any other value picks Gray3; for
            // example, a background with red 200 falls to the default case.
            switch (parent.BackColor.R)
            {
                // Colors are pre-determined here.
                #region QualaZo Toolbar

                case 84:
                    NormalCheckedImage = Resources.Check_Gray1_On_Default;
                    NormalUncheckedImage = Resources.Check_Gray1_Off_Default;

                    DisabledCheckedImage = Resources.Check_Gray1_On_Disabled;
                    DisabledUncheckedImage = Resources.Check_Gray1_Off_Disabled;

                    PressedCheckedImage = Resources.Check_Gray1_On_Pushed;
                    PressedUncheckedImage = Resources.Check_Gray1_Off_Pushed;
                    break;

                #endregion

                #region QualaZo Option / Items

                case 102:
                    NormalCheckedImage = Resources.Check_Gray2_On_Default;
                    NormalUncheckedImage = Resources.Check_Gray2_Off_Default;

                    DisabledCheckedImage = Resources.Check_Gray2_On_Disabled;
                    DisabledUncheckedImage = Resources.Check_Gray2_Off_Disabled;

                    PressedCheckedImage = Resources.Check_Gray2_On_Pushed;
                    PressedUncheckedImage = Resources.Check_Gray2_Off_Pushed;
                    break;

                #endregion

                #region QualaZo Status / Items

                default:
                    NormalCheckedImage = Resources.Check_Gray3_On_Default;
                    NormalUncheckedImage = Resources.Check_Gray3_Off_Default;

                    DisabledCheckedImage = Resources.Check_Gray3_On_Disabled;
                    DisabledUncheckedImage = Resources.Check_Gray3_Off_Disabled;

                    PressedCheckedImage = Resources.Check_Gray3_On_Pushed;
                    PressedUncheckedImage = Resources.Check_Gray3_Off_Pushed;
                    break;
                #endregion

            }
        }
        #endregion


    }
}
