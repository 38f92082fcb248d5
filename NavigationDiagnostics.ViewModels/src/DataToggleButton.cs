/*
 * Bindable tile for one named value with units and a numeric id. Setting DoubleValue also rewrites
 * StringValue in invariant culture, so a caller wanting other text sets StringValue afterwards.
 * Reset restores the WhiteSmoke background and clears AddedToSeries, and the constructor calls it
 * so every tile starts that way.
 */
using System.Windows.Media;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class DataToggleButton : BindableBase
    {
        private string m_stringValue;
        private string m_name;
        private Brush m_background;
        private Brush m_borderColor;
        private double m_doubleValue;

        public string Name 
        { 
            get { return m_name; } 

            set
            {
                m_name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Set once by the constructor.
        /// </summary>
        public string Units { get; private set; }

        public string StringValue
        {
            get { return m_stringValue; }

            set
            {
                m_stringValue = value;
                RaisePropertyChanged("StringValue");
            }
        }

        public double DoubleValue
        {
            get { return m_doubleValue; }
            set
            {
                m_doubleValue = value;
                // Writes the text before raising DoubleValue, so StringValue listeners see it
                // first; for example, 2.5 becomes "2.5" whatever the current culture.
                StringValue = m_doubleValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                RaisePropertyChanged("DoubleValue");
            }
        }

        /// <summary>
        /// IsChecked, Id and AddedToSeries raise no change notifications.
        /// </summary>
        public bool IsChecked { get; set; }
        public int Id { get; set; }
        public bool AddedToSeries { get; set; }

        public Brush Background
        {
            get { return m_background; }

            set
            {
                m_background = value;
                RaisePropertyChanged("Background");
            }
        }

        public Brush BorderColor
        {
            get { return m_borderColor; }

            set
            {
                m_borderColor = value;
                RaisePropertyChanged("BorderColor");
            }
        }

        public DataToggleButton(string name, string units, int id)
        {
            Name = name;
            Units = units;
            Id = id;
            // The white border is set only here; Reset does not touch it.
            BorderColor = new SolidColorBrush(Colors.White);
            Reset();
        }

        public void Reset()
        {
            AddedToSeries = false;
            Background = new SolidColorBrush(Colors.WhiteSmoke);
        }
    }
}
