using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

// A host's save game: the PlayerPrefs file of its folder ({ "key": ["i"|"f"|"s", "value"] }, as the engine stand-in keeps it),
// read and edited by the test itself (Save writes the edits). The engine stand-in's PlayerPrefs is one per process, and the host
// tests run side by side.
public sealed class SavedPrefs
{
    readonly string path;
    Dictionary<string, string[]> values = new Dictionary<string, string[]>();

    public SavedPrefs(string path) { this.path = path; }

    public void Reload()
    {
        values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) : new Dictionary<string, string[]>();
    }

    public int GetInt(string key, int defaultValue = 0)
    {
        return values.TryGetValue(key, out string[] entry) && entry[0] == "i" ? int.Parse(entry[1], CultureInfo.InvariantCulture) : defaultValue;
    }

    public string GetString(string key, string defaultValue = "")
    {
        return values.TryGetValue(key, out string[] entry) && entry[0] == "s" ? entry[1] : defaultValue;
    }

    public void SetInt(string key, int value) { values[key] = new[] { "i", value.ToString(CultureInfo.InvariantCulture) }; }

    public void SetString(string key, string value) { values[key] = new[] { "s", value }; }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonSerializer.Serialize(values));
    }
}
