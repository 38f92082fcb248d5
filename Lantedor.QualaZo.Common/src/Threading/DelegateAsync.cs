namespace Lantedor.QualaZo.Common.Threading
{
    /// <summary>
    /// The process delegate
    /// </summary>
    /// <param name="o">Object to be processed</param>
    public delegate void DelegateAsync(IAsyncObj o);
}
