// Stand-in for the NGUI kit's helpers (NGUITools, Localization, BetterList), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject("GameObject");
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        if (parent != null)
        {
            // Passing false keeps the prefab's own local position, rotation and scale under the
            // new parent; NGUI's AddChild resets them to zero, identity and one.
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go != null ? FindInParents<T>(go.transform) : null;
    }

    public static T FindInParents<T>(Transform trans) where T : Component
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.SetParent(null, true);
        UnityEngine.Object.Destroy(obj);
    }

    // Widgets here read their parents when asked, so there is nothing to refresh.
    public static void MarkParentAsChanged(GameObject go) { }
}

// Key/value text from a table shipped as data: "KEY,English[,Other...]" with that header line.
// Read from Resources "Localization" (Resources.DataPath / UNITY_RESOURCES) or else from DataFile.
// A missing key comes back as the key itself.
public static class Localization
{
    public static string DataFile = FindDataFile();

    static Dictionary<string, string[]> s_table;
    static string[] s_languages = new string[0];
    static int s_column;
    static string s_language;

    static string FindDataFile()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string folder = Path.Combine(dir.FullName, "src", "Resources");
            if (Directory.Exists(folder)) return Path.Combine(folder, "Localization.txt");
        }
        return null;
    }

    static void EnsureLoaded()
    {
        if (s_table != null) return;
        TextAsset asset = Resources.Load<TextAsset>("Localization");
        if (asset != null) LoadCSV(asset.text);
        else if (!string.IsNullOrEmpty(DataFile) && File.Exists(DataFile)) LoadCSV(File.ReadAllText(DataFile));
        else LoadCSV("KEY,English");
    }

    // Replaces the table (for a test or another data file).
    public static void LoadCSV(string text)
    {
        s_table = new Dictionary<string, string[]>();
        string[] lines = (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        bool header = true;
        foreach (string line in lines)
        {
            if (line.Trim().Length == 0) continue;
            List<string> cells = SplitCSV(line);
            if (header)
            {
                header = false;
                s_languages = cells.GetRange(1, cells.Count - 1).ToArray();
                continue;
            }
            var values = new string[s_languages.Length];
            for (int i = 0; i < values.Length; i++) values[i] = i + 1 < cells.Count ? cells[i + 1].Replace("\\n", "\n") : null;
            s_table[cells[0]] = values;
        }
        int column = s_language != null ? Array.IndexOf(s_languages, s_language) : -1;
        s_column = column >= 0 ? column : 0;
        s_language = s_languages.Length > 0 ? s_languages[s_column] : null;
    }

    // Clears the table; the next call reads it again.
    public static void Reload() { s_table = null; }

    static List<string> SplitCSV(string line)
    {
        var cells = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; i++)
        {
            char c = line[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else sb.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { cells.Add(sb.ToString()); sb.Length = 0; }
            else sb.Append(c);
        }
        cells.Add(sb.ToString());
        return cells;
    }

    public static string[] knownLanguages { get { EnsureLoaded(); return s_languages; } }

    // Setting a language the table has no column for keeps the current one.
    public static string language
    {
        get { EnsureLoaded(); return s_language; }
        set
        {
            EnsureLoaded();
            int column = Array.IndexOf(s_languages, value);
            if (column < 0) return;
            s_column = column;
            s_language = value;
        }
    }

    public static bool Exists(string key)
    {
        EnsureLoaded();
        return key != null && s_table.ContainsKey(key);
    }

    public static string Get(string key)
    {
        EnsureLoaded();
        string[] values;
        if (key == null || !s_table.TryGetValue(key, out values)) return key;
        string v = s_column < values.Length ? values[s_column] : null;
        if (string.IsNullOrEmpty(v) && values.Length > 0) v = values[0];
        return string.IsNullOrEmpty(v) ? key : v;
    }
}

// The kit's list: a buffer and a size.
public class BetterList<T> : IEnumerable<T>
{
    public delegate int CompareFunc(T left, T right);

    public T[] buffer;
    public int size;

    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }

    void Grow()
    {
        var next = new T[buffer == null ? 32 : Math.Max(buffer.Length << 1, 32)];
        if (buffer != null && size > 0) Array.Copy(buffer, next, size);
        buffer = next;
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        buffer[size++] = item;
    }

    public void Insert(int index, T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        if (index < 0 || index >= size) { Add(item); return; }
        Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        size++;
    }

    public int IndexOf(T item) { return buffer == null ? -1 : Array.IndexOf(buffer, item, 0, size); }
    public bool Contains(T item) { return IndexOf(item) >= 0; }

    public void RemoveAt(int index)
    {
        if (buffer == null || index < 0 || index >= size) return;
        size--;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public bool Remove(T item)
    {
        int index = IndexOf(item);
        if (index < 0) return false;
        RemoveAt(index);
        return true;
    }

    public void Clear() { size = 0; }
    public void Release() { size = 0; buffer = null; }

    public T[] ToArray()
    {
        var array = new T[size];
        if (size > 0) Array.Copy(buffer, array, size);
        return array;
    }

    public void Sort(CompareFunc comparer)
    {
        if (size > 1) Array.Sort(buffer, 0, size, Comparer<T>.Create((a, b) => comparer(a, b)));
    }

    public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}
