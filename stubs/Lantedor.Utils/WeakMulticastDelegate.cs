// Stand-in for the maker's Lantedor.Utils weak multicast delegate: event handlers held without
// keeping their subscribers alive. Does the work for real: each handler is kept as a weak
// reference to its target plus its method, added once, removed on request, and invoked while the
// target lives; an exception from one handler does not stop the others.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lantedor.Utils
{
    public sealed class WeakMulticastDelegate
    {
        private readonly List<Entry> m_entries = new List<Entry>();

        /// <summary>Adds the handler unless it is already there; returns the (possibly new) list.</summary>
        public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate list, Delegate handler)
        {
            if (handler == null)
                return list;

            list = list ?? new WeakMulticastDelegate();
            foreach (var single in handler.GetInvocationList())
            {
                list.m_entries.RemoveAll(e => !e.IsAlive);
                if (!list.m_entries.Exists(e => e.Matches(single)))
                    list.m_entries.Add(new Entry(single));
            }

            return list;
        }

        /// <summary>Removes the handler; returns null once no handler is left.</summary>
        public static WeakMulticastDelegate Remove(WeakMulticastDelegate list, Delegate handler)
        {
            if (list == null || handler == null)
                return list;

            foreach (var single in handler.GetInvocationList())
                list.m_entries.RemoveAll(e => e.Matches(single) || !e.IsAlive);

            return list.m_entries.Count == 0 ? null : list;
        }

        /// <summary>Invokes every live handler with a null sender and the given event data.</summary>
        public void InvokeSafe(EventArgs e)
        {
            InvokeSafe(null, e);
        }

        /// <summary>Invokes every live handler; exceptions from handlers are swallowed.</summary>
        public void InvokeSafe(object sender, EventArgs e)
        {
            foreach (var entry in m_entries.ToArray())
            {
                try
                {
                    entry.Invoke(sender, e);
                }
                catch (Exception)
                {
                }
            }
        }

        private sealed class Entry
        {
            private readonly WeakReference m_target;
            private readonly MethodInfo m_method;
            private readonly bool m_isStatic;

            public Entry(Delegate handler)
            {
                m_isStatic = handler.Target == null;
                m_target = m_isStatic ? null : new WeakReference(handler.Target);
                m_method = handler.Method;
            }

            public bool IsAlive => m_isStatic || m_target.IsAlive;

            public bool Matches(Delegate handler)
            {
                return m_method == handler.Method && (m_isStatic ? handler.Target == null : ReferenceEquals(m_target.Target, handler.Target));
            }

            public void Invoke(object sender, EventArgs e)
            {
                var target = m_isStatic ? null : m_target.Target;
                if (!m_isStatic && target == null)
                    return;
                m_method.Invoke(target, new[] { sender, e });
            }
        }
    }
}
