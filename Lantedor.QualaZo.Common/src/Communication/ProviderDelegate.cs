/*
 * Serializable generic callback pairing a reference-type provider with any argument value,
 * contravariant in both.
 */
using System;

namespace Lantedor.QualaZo.Common.Communication
{
  [Serializable]
  public delegate void ProviderDelegate<in TProvider, in TArgs>(TProvider pProvider, TArgs pArgs)
    where TProvider : class;
}
