namespace NavigationDiagnostics.Infrastructure
{
    /// <summary>
    /// Interface for the navigation diagnostics fields
    /// </summary>
    public interface INavigationField
    {
        /// <summary>
        /// HTTP URI for the navigation diagnostics
        /// </summary>
        string Uri { get; }

        /// <summary>
        /// Enabled or disabled
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Called before Parse() just after receiving the HTTP response
        /// </summary>
        void BeforeParse();

        /// <summary>
        /// Parse data
        /// </summary>
        /// <param name="data">data to be parsed</param>
        void Parse( string[] data );

        /// <summary>
        /// Get the content of child property as one string
        /// </summary>
        /// <returns></returns>
        string GetAggregateData();
    }

    /// <summary>
    /// Interface for the writable navigation diagnostics fields
    /// </summary>
    public interface IWritableNavigationField : INavigationField
    {
        /// <summary>
        /// HTTP method
        /// </summary>
        string Method { get; }

        /// <summary>
        /// Data to write to the server
        /// </summary>
        string DataToWrite { get; }
    }
}
