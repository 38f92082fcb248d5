namespace Lantedor.QualaZo.Common.Threading;

/// <summary>
/// Implementation of IAsyncObj for Keep-Alive operations.
/// </summary>
public class KeepAliveObject : IAsyncObj
{
	#region IAsyncObj Members

	/// <inheritdoc />
	public AsyncType AsyncID => AsyncType.AsyncKeepAlive;

	/// <inheritdoc />
	public string Identifier => nameof(KeepAliveObject);

	#endregion
}
