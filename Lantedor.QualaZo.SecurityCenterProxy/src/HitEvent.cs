/*
 * Wraps a hit's Guid as an asynchronous object whose identifier is that Guid rendered as text.
 */
using Lantedor.QualaZo.Common.Threading;
using System;

namespace Lantedor.QualaZo.SecurityCenterProxy
{
    public class HitEvent : IAsyncObj
    {
        #region Properties

        public AsyncType AsyncID => AsyncType.AsyncHitEvent;

        public Guid HitId;
        public string Identifier => HitId.ToString();

        #endregion
    }
}
