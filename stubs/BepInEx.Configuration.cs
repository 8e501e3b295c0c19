// Stand-in for the BepInEx 5 mod loader: the plug-in's settings.
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace BepInEx.Configuration;

/// <summary>Settings from "Key = value" lines, all in one section.</summary>
public class ConfigFile
{
    private readonly string[][] pairs;

    public ConfigFile(string path) =>
        pairs = (File.Exists(path) ? File.ReadAllLines(path) : new string[0]).Select(l => l.Split('=', 2)).ToArray();

    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
    {
        var pair = pairs.LastOrDefault(p => p.Length == 2 && p[0].Trim() == key);
        if (pair == null) return new() { Value = defaultValue };
        return new() { Value = (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(pair[1].Trim()) };
    }
}

public class ConfigEntry<T>
{
    public T Value;
}
