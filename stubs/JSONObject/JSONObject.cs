// Stand-in for JSONObject (the global JSON value class): a lenient JSON parser into a tree of values; bad input gives a null-type object.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL, BAKED }
    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public long i;
    public bool b;

    JSONObject() { }

    // maxDepth < 0: no limit; containers deeper than maxDepth are kept as raw text (BAKED) if storeExcessLevels, else null.
    // strict: nothing but white space may follow the value.
    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        try
        {
            int p = 0;
            var v = Read(str, ref p, maxDepth, storeExcessLevels);
            if (strict && Skip(str, ref p) < str.Length) return;
            (type, list, keys, this.str, n, i, b) = (v.type, v.list, v.keys, v.str, v.n, v.i, v.b);
        }
        catch (Exception) { }
    }

    static int Skip(string s, ref int p)
    {
        while (p < s.Length && (char.IsWhiteSpace(s[p]) || s[p] == '\uFEFF')) p++;
        return p;
    }

    static JSONObject Read(string s, ref int p, int depth, bool keep)
    {
        var o = new JSONObject();
        char c = s[Skip(s, ref p)];
        if (c == '{' || c == '[')
        {
            int start = p++;
            char end = c == '{' ? '}' : ']';
            o.type = c == '{' ? Type.OBJECT : Type.ARRAY;
            while (s[Skip(s, ref p)] != end)
            {
                if (o.type == Type.OBJECT)
                {
                    if (s[p] != '"') throw new FormatException();
                    o.keys.Add(ReadString(s, ref p));
                    if (s[Skip(s, ref p)] != ':') throw new FormatException();
                    p++;
                }
                o.list.Add(Read(s, ref p, depth - 1, keep));
                if (s[Skip(s, ref p)] == ',') p++;
                else if (s[p] != end) throw new FormatException();
            }
            p++;
            return depth != 0 ? o : keep ? new JSONObject { type = Type.BAKED, str = s.Substring(start, p - start) } : new JSONObject();
        }
        if (c == '"') return new JSONObject { type = Type.STRING, str = ReadString(s, ref p) };
        int from = p;
        while (p < s.Length && !char.IsWhiteSpace(s[p]) && ",:]}".IndexOf(s[p]) < 0) p++;
        var word = s.Substring(from, p - from);
        if (word == "true" || word == "false") return new JSONObject { type = Type.BOOL, b = word == "true" };
        if (word == "null") return o;
        o.type = Type.NUMBER;
        o.n = float.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
        o.i = long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : (long)o.n;
        return o;
    }

    static string ReadString(string s, ref int p)
    {
        var sb = new StringBuilder();
        for (p++; s[p] != '"'; p++)
        {
            char c = s[p];
            if (c == '\\')
            {
                c = s[++p];
                int k = "bfnrt".IndexOf(c);
                if (k >= 0) c = "\b\f\n\r\t"[k];
                else if (c == 'u') { c = (char)Convert.ToInt32(s.Substring(p + 1, 4), 16); p += 4; }
            }
            sb.Append(c);
        }
        p++;
        return sb.ToString();
    }
}
