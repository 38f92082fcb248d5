/*
 * Declares two generic callback signatures that pass the sending provider with an argument; the
 * second requires EventArgs-derived arguments.
 */
using System;

namespace QualaZo.Common.Utilities.Events
{
    [Serializable]
    public delegate void ProviderDelegate<TProvider, TArgs>(TProvider pProvider, TArgs pArgs) where TProvider: class;

    [Serializable]
    public delegate void ProviderEventArgsDelegate<TProvider, TEventArgs>(TProvider pProvider, TEventArgs pEventArgs) where TProvider: class where TEventArgs: EventArgs;
}
