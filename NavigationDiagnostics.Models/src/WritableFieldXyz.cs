/*
 * Base of the unit settings that hold three integers. Get fills CurrentXyz from the "x;y;z"
 * answer; Set sends XyzToSet in the same form with a POST to the same URI.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public abstract class WritableFieldXyz : IWritableNavigationField
    {
        protected WritableFieldXyz(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        public bool Enabled { get; } = true;

        public string Method => "POST";

        public string DataToWrite => XyzToSet.ToString();

        public XyzInteger CurrentXyz { get; } = new XyzInteger();

        public XyzInteger XyzToSet { get; } = new XyzInteger();

        public void BeforeParse()
        {
        }

        public void Parse(string[] data)
        {
            if (data.Length >= 3)
            {
                CurrentXyz.Update(string.Join(";", data));
            }
        }

        public string GetAggregateData()
        {
            return CurrentXyz.ToString();
        }
    }
}
