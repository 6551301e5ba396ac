// Plain stand-in for the BepInEx mod loader: the plug-in base class, its attributes and its log.
using System;
using UnityEngine;

namespace BepInEx {
    public class BepInPlugin : Attribute {
        public readonly string Name;
        public BepInPlugin(string guid, string name, string version) => Name = name;
    }
    public class BepInDependency : Attribute {
        public enum DependencyFlags { HardDependency = 1 }
        public BepInDependency(string guid, DependencyFlags flags) { }
    }
    public class BaseUnityPlugin : MonoBehaviour {
        protected BaseUnityPlugin() { Logger = new Logging.ManualLogSource(((BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))).Name); }
        protected Logging.ManualLogSource Logger { get; }
    }
}
namespace BepInEx.Logging {
    public class ManualLogSource {
        readonly string SourceName;
        public ManualLogSource(string sourceName) => SourceName = sourceName;
        /// <summary>
        /// Writes straight to standard output, where BepInEx passes the message to its log
        /// listeners.
        /// </summary>
        public void LogInfo(object data) => Console.WriteLine("[Info   :" + SourceName + "] " + data);
        public void LogError(object data) => Console.WriteLine("[Error  :" + SourceName + "] " + data);
    }
}
