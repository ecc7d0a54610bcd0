// Stand-in for the JSONObject JSON library, written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    List<string> keys;
    public string str;
    public float n;
    long i;
    bool useInt;
    public bool b;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.OBJECT || t == Type.ARRAY) { list = new List<JSONObject>(); keys = new List<string>(); }
    }

    // maxDepth -2 means no limit; the other options do not change how this parser reads valid JSON.
    public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrEmpty(json)) return;
        try
        {
            int pos = 0;
            var parsed = Parse(json, ref pos);
            SkipSpace(json, ref pos);
            if (pos != json.Length) throw new FormatException("trailing text");
            CopyFrom(parsed);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentOutOfRangeException || e is IndexOutOfRangeException || e is OverflowException)
        {
            type = Type.NULL;
        }
    }

    public static implicit operator bool(JSONObject o) { return o != null; }

    public bool IsNull { get { return type == Type.NULL; } }
    public bool IsNumber { get { return type == Type.NUMBER; } }
    public bool IsString { get { return type == Type.STRING; } }
    public bool IsBool { get { return type == Type.BOOL; } }
    public bool IsArray { get { return type == Type.ARRAY; } }
    public float f { get { return n; } }
    /// <summary>
    /// When there is no list, Count is 0 in this stub, unlike the JSONObject library, which gives
    /// -1.
    /// </summary>
    public int Count { get { return list == null ? 0 : list.Count; } }

    public JSONObject this[int index] { get { return list != null && index >= 0 && index < list.Count ? list[index] : null; } }

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT || keys == null) return null;
        int at = keys.IndexOf(name);
        return at < 0 ? null : list[at];
    }

    public bool HasField(string name) { return GetField(name) != null; }

    /// <summary>
    /// In this stub, this overload and the int and string ones below treat a field of another type
    /// as missing: the bool and int overloads then use the fallback, and the string one leaves the
    /// field unchanged. The library instead reads the stored value of any field it finds by name,
    /// whatever its type.
    /// </summary>
    public bool GetField(ref bool field, string name, bool fallback)
    {
        var o = GetField(name);
        if (o != null && o.type == Type.BOOL) { field = o.b; return true; }
        field = fallback;
        return false;
    }

    public bool GetField(ref int field, string name, int fallback)
    {
        var o = GetField(name);
        if (o != null && o.type == Type.NUMBER) { field = o.useInt ? (int)o.i : (int)o.n; return true; }
        field = fallback;
        return false;
    }

    public bool GetField(ref string field, string name)
    {
        var o = GetField(name);
        if (o == null || o.type != Type.STRING) return false;
        field = o.str;
        return true;
    }

    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT)
        {
            if (list == null) list = new List<JSONObject>();
            if (keys == null) keys = new List<string>();
            while (keys.Count < list.Count) keys.Add(keys.Count.ToString(CultureInfo.InvariantCulture));
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }

    public void AddField(string name, string value) { AddField(name, StringObject(value)); }
    public void AddField(string name, bool value) { AddField(name, BoolObject(value)); }
    public void AddField(string name, int value) { AddField(name, NumberObject(value)); }
    public void AddField(string name, float value) { AddField(name, NumberObject(value)); }

    public void Add(JSONObject value)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            if (list == null) list = new List<JSONObject>();
            keys = new List<string>();
        }
        list.Add(value ?? new JSONObject());
    }

    public void Add(string value) { Add(StringObject(value)); }
    public void Add(int value) { Add(NumberObject(value)); }
    public void Add(float value) { Add(NumberObject(value)); }

    static JSONObject StringObject(string s) { return s == null ? new JSONObject() : new JSONObject(Type.STRING) { str = s }; }
    static JSONObject BoolObject(bool v) { return new JSONObject(Type.BOOL) { b = v }; }
    static JSONObject NumberObject(long v) { return new JSONObject(Type.NUMBER) { n = v, i = v, useInt = true }; }
    static JSONObject NumberObject(float v) { return new JSONObject(Type.NUMBER) { n = v, i = (long)v }; }

    void CopyFrom(JSONObject o)
    {
        type = o.type; list = o.list; keys = o.keys; str = o.str; n = o.n; i = o.i; useInt = o.useInt; b = o.b;
    }

    // ---- printing ----

    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: WriteString(sb, str); break;
            case Type.NUMBER:
                if (useInt) sb.Append(i.ToString(CultureInfo.InvariantCulture));
                else if (float.IsNaN(n) || float.IsInfinity(n)) sb.Append("null");
                else sb.Append(n.ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.OBJECT:
            case Type.ARRAY:
                bool isObject = type == Type.OBJECT;
                sb.Append(isObject ? '{' : '[');
                for (int k = 0; k < Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    if (isObject) { WriteString(sb, keys[k]); sb.Append(':'); }
                    if (list[k] == null) sb.Append("null"); else list[k].Write(sb);
                }
                sb.Append(isObject ? '}' : ']');
                break;
            default: sb.Append("null"); break;
        }
    }

    static void WriteString(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char c in s ?? "")
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        sb.Append('"');
    }

    // ---- parsing ----

    static void SkipSpace(string s, ref int pos)
    {
        while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
    }

    static JSONObject Parse(string s, ref int pos)
    {
        SkipSpace(s, ref pos);
        if (pos >= s.Length) throw new FormatException("unexpected end");
        char c = s[pos];
        if (c == '{')
        {
            var o = new JSONObject(Type.OBJECT);
            pos++;
            SkipSpace(s, ref pos);
            if (s[pos] == '}') { pos++; return o; }
            while (true)
            {
                SkipSpace(s, ref pos);
                if (s[pos] != '"') throw new FormatException("key expected");
                string key = ParseString(s, ref pos);
                SkipSpace(s, ref pos);
                if (s[pos++] != ':') throw new FormatException("':' expected");
                o.keys.Add(key);
                o.list.Add(Parse(s, ref pos));
                SkipSpace(s, ref pos);
                char d = s[pos++];
                if (d == '}') return o;
                if (d != ',') throw new FormatException("',' expected");
            }
        }
        if (c == '[')
        {
            var o = new JSONObject(Type.ARRAY);
            pos++;
            SkipSpace(s, ref pos);
            if (s[pos] == ']') { pos++; return o; }
            while (true)
            {
                o.list.Add(Parse(s, ref pos));
                SkipSpace(s, ref pos);
                char d = s[pos++];
                if (d == ']') return o;
                if (d != ',') throw new FormatException("',' expected");
            }
        }
        if (c == '"') return new JSONObject(Type.STRING) { str = ParseString(s, ref pos) };
        if (Word(s, ref pos, "true")) return BoolObject(true);
        if (Word(s, ref pos, "false")) return BoolObject(false);
        if (Word(s, ref pos, "null")) return new JSONObject();
        int start = pos;
        while (pos < s.Length && "+-0123456789.eE".IndexOf(s[pos]) >= 0) pos++;
        string token = s.Substring(start, pos - start);
        if (token.Length == 0) throw new FormatException("unexpected '" + c + "'");
        if (token.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(token, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out long whole))
            return NumberObject(whole);
        return NumberObject(double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out double d2) ? (float)d2 : throw new FormatException("bad number " + token));
    }

    static bool Word(string s, ref int pos, string word)
    {
        if (string.CompareOrdinal(s, pos, word, 0, word.Length) != 0) return false;
        pos += word.Length;
        return true;
    }

    static string ParseString(string s, ref int pos)
    {
        var sb = new StringBuilder();
        pos++;
        while (true)
        {
            char c = s[pos++];
            if (c == '"') return sb.ToString();
            if (c != '\\') { sb.Append(c); continue; }
            char e = s[pos++];
            switch (e)
            {
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'u': sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture)); pos += 4; break;
                default: sb.Append(e); break;
            }
        }
    }
}
