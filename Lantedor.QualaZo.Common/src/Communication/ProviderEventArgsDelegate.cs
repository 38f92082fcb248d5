/*
 * Serializable generic callback pairing a reference-type provider with an EventArgs-derived
 * argument, contravariant in both type parameters.
 */
using System;

namespace Lantedor.QualaZo.Common.Communication
{
  [Serializable]
  public delegate void ProviderEventArgsDelegate<in TProvider, in TEventArgs>(TProvider pProvider, TEventArgs pEventArgs)
    where TProvider : class
    where TEventArgs : EventArgs;
}
