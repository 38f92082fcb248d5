/*
 * Base of the unit settings that hold one integer. Get fills CurrentValue from the first field of
 * the answer; Set sends NewValue with a POST to the same URI.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public abstract class WritableFieldInt : IWritableNavigationField
    {
        protected WritableFieldInt(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        public bool Enabled { get; } = true;

        public string Method => "POST";

        public string DataToWrite => NewValue.ToString();

        /// <summary>
        /// Last value read from the unit; meaningful only while CurrentValueKnown is true.
        /// </summary>
        public int CurrentValue { get; set; }

        public bool CurrentValueKnown { get; private set; }

        /// <summary>
        /// Value that the next Set writes.
        /// </summary>
        public int NewValue { get; set; }

        public void BeforeParse()
        {
            CurrentValueKnown = false;
        }

        public void Parse(string[] data)
        {
            int value;
            if (data.Length > 0 && int.TryParse(data[0], out value))
            {
                CurrentValue = value;
                CurrentValueKnown = true;
            }
        }

        public string GetAggregateData()
        {
            return CurrentValueKnown ? CurrentValue.ToString() : null;
        }
    }
}
