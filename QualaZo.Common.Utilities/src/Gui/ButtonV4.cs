/*
 * Provides preset OK and Cancel image buttons on top of ImageButton. Setting ButtonType chooses
 * the normal and disabled pictures from embedded resources. The inherited image properties are
 * re-declared with private setters, so changing ButtonType is the only public way to change the
 * pictures.
 */
using System;
using System.ComponentModel;

using QualaZo.Common.Utilities.Properties;
using System.Drawing;

namespace QualaZo.Common.Utilities.Gui
{
    public class ButtonV4 : ImageButton
    {
        #region Nested Enums

        /// <summary>
        /// None clears the normal and disabled pictures. OK and Cancel load their own pair from
        /// Resources.
        /// </summary>
        public enum StyleType
        {
            None,
            OK,
            Cancel
        };

        #endregion

        #region Fields

        private StyleType _buttonType = StyleType.None;

        #endregion

        #region Properties

        #region ButtonType

        [Category("Appearance")]
        [Description("Type of button")]
        public StyleType ButtonType
        {
            get
            {
                return _buttonType;
            }
            set
            {
                // No need to perform any actions if the button type hasn't changed
                if (_buttonType == value)
                {
                    return;
                }

                _buttonType = value;
                OnButtonTypeChanged();
            }
        }

        #endregion

        #region ImageStates

        /// <summary>
        /// The getters and private setters read and write the base class fields directly rather
        /// than going through the base properties.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image NormalImage
        {
            get
            {
                return base._normalImage;
            }
            private set
            {
                base._normalImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image OverImage
        {
            get
            {
                return base._overImage;
            }
            private set
            {
                base._overImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image DisabledImage
        {
            get
            {
                return base._disabledImage;
            }
            private set
            {
                base._disabledImage = value;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image PressedImage
        {
            get
            {
                return base._pressedImage;
            }
            private set
            {
                base._pressedImage = value;
            }
        }

        #endregion

        #endregion

        #region Public Methods

        #region Constructor

        public ButtonV4()
        {
        }

        #endregion

        #endregion

        #region Private Methods

        #region RuleChangedHandler

        /// <summary>
        /// Only the normal and disabled pictures are assigned. The hover and pressed pictures keep
        /// whatever ImageButton holds, and no repaint is requested here.
        /// </summary>
        private void OnButtonTypeChanged()
        {
            switch (_buttonType)
            {
                case StyleType.OK:
                    {
                        NormalImage = Resources.ButtonOKDefault;

                        DisabledImage = Resources.ButtonOKDisabled;
                        break;
                    }
                case StyleType.Cancel:
                    {
                        NormalImage = Resources.ButtonCancelDefault;

                        DisabledImage = Resources.ButtonCancelDisabled;
                        break;
                    }
                default:
                    {
                        NormalImage = null;

                        DisabledImage = null;
                        break;
                    }
            }
        }

        #endregion

        #endregion
    }
}
