using System;

namespace Lantedor.QualaZo.Common.Threading;

/// <summary>
/// KeepAlive Object for a patroller.
/// </summary>
public class KeepAlivePatroller : IAsyncObj
{
	#region IAsyncObj Members

	/// <inheritdoc/>
	public AsyncType AsyncID => AsyncType.AsyncKeepAlivePatroller;

	/// <inheritdoc/>
	public string Identifier => UnitId.ToString();

    #endregion

    /// <summary>
    /// Gets or sets the unit ID of the patroller.
    /// </summary>
    public Guid UnitId { get; set; }
}
