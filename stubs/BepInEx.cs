// Stand-in for the BepInEx 5 mod loader: the plug-in's attribute, base class and log.
using System;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx;

public class BepInPlugin : Attribute
{
    public readonly string GUID;

    public BepInPlugin(string guid, string name, string version) => GUID = guid;
}

public abstract class BaseUnityPlugin : MonoBehaviour
{
    public readonly ConfigFile Config;
    protected readonly ManualLogSource Logger = new();

    protected BaseUnityPlugin() =>
        Config = new ConfigFile($"BepInEx/config/{GetType().GetCustomAttribute<BepInPlugin>().GUID}.cfg");
}

public class ManualLogSource
{
    /// <summary>
    /// Prints the bare message; BepInEx also prefixes the level and source name.
    /// </summary>
    public void LogInfo(object data) => Console.WriteLine(data);
    public void LogError(object data) => Console.Error.WriteLine(data);
}
