namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Strongly typed version of <see cref="System.ICloneable"/>.
    /// </summary>
    /// <typeparam name="T">Type of the clone</typeparam>
    internal interface ICloneable<out T> : System.ICloneable
    {
        /// <summary>
        /// Creates a copy of the current instance.
        /// </summary>
        new T Clone();
    }
}
