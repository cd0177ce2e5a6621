// Stand-in for the BepInEx mod loader: the plug-in attribute, its base class and its log source.
using System;
using System.Reflection;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
        public string GUID { get; } = GUID;
        public string Name { get; } = Name;
        public Version Version { get; } = new Version(Version);
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
    }

    /// <summary>
    /// Reads its info from the class's own BepInPlugin attribute.
    /// </summary>
    public class BaseUnityPlugin : MonoBehaviour
    {
        public PluginInfo Info { get; }
        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            Info = new PluginInfo { Metadata = GetType().GetCustomAttribute<BepInPlugin>() };
            Logger = new ManualLogSource(Info.Metadata.Name);
        }
    }
}

namespace BepInEx.Logging
{
    /// <summary>
    /// Writes level, source and text to standard output, Debug lines included.
    /// </summary>
    public class ManualLogSource(string sourceName)
    {
        public void LogInfo(object data) => Log("Info", data);

        public void LogDebug(object data) => Log("Debug", data);

        private void Log(string level, object data) => Console.WriteLine($"[{level,-5}: {sourceName}] {data}");
    }
}
