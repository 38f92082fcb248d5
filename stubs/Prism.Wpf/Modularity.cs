// Stand-in for Prism.Wpf (Prism.Modularity): the module contract and a catalog listing module types.
using System;
using System.Collections.Generic;

namespace Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public interface IModuleCatalog
    {
        IEnumerable<Type> Modules { get; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<Type> m_modules = new List<Type>();

        public IEnumerable<Type> Modules => m_modules;

        public ModuleCatalog AddModule(Type moduleType)
        {
            m_modules.Add(moduleType);
            return this;
        }
    }
}
