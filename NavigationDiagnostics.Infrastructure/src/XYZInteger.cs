/*
 * Holds three integers as bindable properties whose setters always raise PropertyChanged, even
 * when the value is unchanged. Update and ToString convert them from and to semicolon-separated
 * text such as '4;1;5'.
 */
using Prism.Mvvm;

namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// Stores a 3-integer vector
    /// </summary>
    public class XyzInteger : BindableBase
    {
        private int m_xValue;
        private int m_yValue;
        private int m_zValue;

        /// <summary>
        /// X integer data
        /// </summary>
        public int XValue
        {
            get => m_xValue;
            set { m_xValue = value; this.RaisePropertyChanged("XValue"); }
        }

        /// <summary>
        /// Y integer data
        /// </summary>
        public int YValue
        {
            get => m_yValue;
            set { m_yValue = value; this.RaisePropertyChanged("YValue"); }
        }

        /// <summary>
        /// Z integer data
        /// </summary>
        public int ZValue
        {
            get => m_zValue;
            set { m_zValue = value; this.RaisePropertyChanged("ZValue"); }
        }

        /// <summary>
        /// Update 3 integers from string separated by ';'
        /// Example: "4;1;5"
        /// </summary>
        /// <param name="str"></param>
        public void Update(string str)
        {
            // str must split into at least three parts, or data[2] throws. Unparsable parts become
            // 0 and parts past the third are ignored, so '4;x;5;9' gives 4, 0, 5.
            string[] data = str.Split(';');
            int parsed = 0;
            // Each assignment goes through its setter, so one Update raises three PropertyChanged
            // notifications.
            XValue = int.TryParse(data[0], out parsed) ? parsed : 0;
            YValue = int.TryParse(data[1], out parsed) ? parsed : 0;
            ZValue = int.TryParse(data[2], out parsed) ? parsed : 0;
        }

        /// <summary>
        /// Print into string that is understandable by <see cref="XyzInteger.Update"/>
        /// </summary>
        /// <returns>String representation of this class</returns>
        public override string ToString()
        {
            return m_xValue.ToString() + ";" + m_yValue.ToString() + ";" + m_zValue.ToString();
        }
    }
}
