namespace Lantedor.QualaZo.Common.Communication
{
    /// <summary>
    /// Marker of the listener interfaces a provider hands its events to (see IProvider).
    /// </summary>
    public interface IListener
    {
    }
}
