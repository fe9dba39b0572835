using System;
using System.Collections.Generic;

namespace Alvario.Modules.Core
{
    /// <summary>
    /// Registry of the game's modules, one per module interface.
    /// </summary>
    public static class ModuleManager
    {
        private static readonly Dictionary<Type, IModule> modules = new Dictionary<Type, IModule>();

        /// <summary>
        /// Registers the module under T, replacing one registered under T before, and tells the
        /// module it has been registered.
        /// </summary>
        public static void RegisterModule<T>(T module) where T : IModule
        {
            modules[typeof(T)] = module;
            module.OnRegister();
        }
    }
}
