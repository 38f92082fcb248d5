namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Base of the queries on the patroller's reads, hits and images.
    /// </summary>
    public interface IQuery
    {
    }
}
