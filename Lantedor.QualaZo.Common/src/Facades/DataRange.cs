namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A range of values for a query; a bound left null is open.
    /// </summary>
    public sealed class DataRange<T> where T : struct
    {
        public DataRange(T? from, T? to)
        {
            From = from;
            To = to;
        }

        public T? From { get; private set; }

        public T? To { get; private set; }
    }
}
