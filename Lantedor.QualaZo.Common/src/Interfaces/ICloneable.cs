namespace Lantedor.QualaZo.Common.Interfaces
{
	/// <summary>
	/// One directionnal Clonable object.
	/// </summary>
	/// <typeparam name="T">Type of the cloned object.</typeparam>
    public interface ICloneable<T>
	{
		/// <summary>
		/// Returns a clone of the object.
		/// </summary>
		/// <returns>A clone object.</returns>
		T Clone();
	}
}
