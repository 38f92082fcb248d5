namespace Lantedor.QualaZo.Common.Infrastructure.Attributes
{
    /// <summary>
    /// Reference values for <see cref="InitializingAttribute"/>; services may place themselves around them.
    /// </summary>
    public static class InitializeOrder
    {
        public const int First = 0;

        public const int Normal = 100;
    }
}
