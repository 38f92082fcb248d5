/*
 * Base of the polled fields that are only recorded: the fields of the last answer are kept as
 * received and given back joined by ';'.
 */
using NavigationDiagnostics.Infrastructure;

namespace NavigationDiagnostics.Models
{
    public abstract class RawFieldsModel : INavigationField
    {
        protected RawFieldsModel(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        public bool Enabled { get; } = true;

        public string[] Fields { get; private set; } = new string[0];

        public void BeforeParse()
        {
            Fields = new string[0];
        }

        public void Parse(string[] data)
        {
            Fields = data;
        }

        public string GetAggregateData()
        {
            return string.Join(";", Fields);
        }
    }
}
