// Stand-in for the BepInEx loader.
using System;
using System.Collections.Generic;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public BepInDependency(string DependencyGUID, DependencyFlags Flags) { }
    }

    public class PluginInfo { public string Location; }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Builds a fresh info holding only Location, unlike BepInEx, which returns the loader's
        /// stored PluginInfo.
        /// </summary>
        public PluginInfo Info => new() { Location = GetType().Assembly.Location };
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader { public static readonly Dictionary<string, PluginInfo> PluginInfos = new(); }
}
