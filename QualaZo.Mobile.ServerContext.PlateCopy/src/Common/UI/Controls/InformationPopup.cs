/*
 * The timed information popup that InformationPopupManager shows: a bordered message with an
 * optional busy text and an OK button. The user closes it by clicking it when UserCanClose is set,
 * or through the OK button when OkVisible is set; either way IsOpen turns false and Closed is
 * raised.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace QualaZo.Mobile.ServerContext.Common.UI.Controls
{
    public class InformationPopup : Popup
    {
        public static readonly DependencyProperty UserCanCloseProperty =
            DependencyProperty.Register("UserCanClose", typeof(bool), typeof(InformationPopup), new PropertyMetadata(false));

        public static readonly DependencyProperty OkTextProperty =
            DependencyProperty.Register("OkText", typeof(string), typeof(InformationPopup), new PropertyMetadata("OK"));

        public static readonly DependencyProperty OkVisibleProperty =
            DependencyProperty.Register("OkVisible", typeof(bool), typeof(InformationPopup), new PropertyMetadata(false));

        public static readonly DependencyProperty IsAnimationVisibleProperty =
            DependencyProperty.Register("IsAnimationVisible", typeof(bool), typeof(InformationPopup), new PropertyMetadata(true));

        private readonly Button m_okButton;
        private readonly ProgressBar m_animation;

        public InformationPopup()
        {
            Message = new FlowDocument();

            m_animation = new ProgressBar { IsIndeterminate = true, Height = 6, Margin = new Thickness(0, 8, 0, 0) };
            m_okButton = new Button { MinWidth = 80, Margin = new Thickness(0, 8, 0, 0), HorizontalAlignment = HorizontalAlignment.Center };
            m_okButton.Click += (s, e) => IsOpen = false;

            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new FlowDocumentScrollViewer { Document = Message, VerticalScrollBarVisibility = ScrollBarVisibility.Disabled });
            panel.Children.Add(m_animation);
            panel.Children.Add(m_okButton);

            Child = new Border
            {
                Background = Brushes.White,
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Child = panel
            };

            AllowsTransparency = true;
            StaysOpen = true;
            UpdateParts();
        }

        /// <summary>The text shown; its content is replaced rather than the document itself.</summary>
        public FlowDocument Message { get; }

        public bool UserCanClose
        {
            get { return (bool)GetValue(UserCanCloseProperty); }
            set { SetValue(UserCanCloseProperty, value); }
        }

        public string OkText
        {
            get { return (string)GetValue(OkTextProperty); }
            set { SetValue(OkTextProperty, value); }
        }

        public bool OkVisible
        {
            get { return (bool)GetValue(OkVisibleProperty); }
            set { SetValue(OkVisibleProperty, value); }
        }

        public bool IsAnimationVisible
        {
            get { return (bool)GetValue(IsAnimationVisibleProperty); }
            set { SetValue(IsAnimationVisibleProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == OkTextProperty || e.Property == OkVisibleProperty || e.Property == IsAnimationVisibleProperty)
                UpdateParts();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (UserCanClose)
                IsOpen = false;
        }

        private void UpdateParts()
        {
            m_okButton.Content = OkText;
            m_okButton.Visibility = OkVisible ? Visibility.Visible : Visibility.Collapsed;
            m_animation.Visibility = IsAnimationVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
