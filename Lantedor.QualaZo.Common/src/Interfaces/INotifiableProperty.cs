/*
 * Exposes a current value and an event that passes a value of the same type.
 */
using System;

namespace Lantedor.QualaZo.Common.Interfaces
{
	public interface INotifiableProperty<T>
	{
		T Value { get; }
		event Action<T> Changed;
	}
}
