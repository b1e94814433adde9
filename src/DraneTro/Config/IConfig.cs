using OEPFramework;
using UnityEngine;

namespace DraneTro.Config
{
    /// <summary>
    /// The game's configuration: config files by name (e.g. "items.json") and the build it came with.
    /// </summary>
    public interface IConfig
    {
        RawNode GetRawNode(string configName);

        T GetScriptableObject<T>(string configName) where T : ScriptableObject;

        int build { get; }

        string version { get; }
    }
}
