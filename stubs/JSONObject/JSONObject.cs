// Stand-in for JSONObject (the global JSON value class): a lenient JSON parser into a tree of values. As the library
// does, only an object or an array has a list (its values in order); other text, a page that is not JSON among it,
// leaves the list null. The callers ask for no depth limit and no strict reading, so those arguments change nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
    public List<JSONObject> list;
    public string str;
    public long i;

    JSONObject() { }

    public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        try
        {
            int p = 0;
            var v = Read(str, ref p);
            (list, this.str, i) = (v.list, v.str, v.i);
        }
        catch (Exception) { }
    }

    static int Skip(string s, ref int p)
    {
        while (p < s.Length && (char.IsWhiteSpace(s[p]) || s[p] == '\uFEFF')) p++;
        return p;
    }

    static JSONObject Read(string s, ref int p)
    {
        var o = new JSONObject();
        char c = s[Skip(s, ref p)];
        if (c == '{' || c == '[')
        {
            p++;
            char end = c == '{' ? '}' : ']';
            var list = new List<JSONObject>();
            while (s[Skip(s, ref p)] != end)
            {
                if (c == '{')
                {
                    if (s[p] != '"') throw new FormatException();
                    ReadString(s, ref p);
                    if (s[Skip(s, ref p)] != ':') throw new FormatException();
                    p++;
                }
                list.Add(Read(s, ref p));
                if (s[Skip(s, ref p)] == ',') p++;
                else if (s[p] != end) throw new FormatException();
            }
            p++;
            o.list = list;
            return o;
        }
        if (c == '"') return new JSONObject { str = ReadString(s, ref p) };
        int from = p;
        while (p < s.Length && !char.IsWhiteSpace(s[p]) && ",:]}".IndexOf(s[p]) < 0) p++;
        var word = s.Substring(from, p - from);
        if (word != "true" && word != "false" && word != "null")
            o.i = long.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l : (long)double.Parse(word, NumberStyles.Float, CultureInfo.InvariantCulture);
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
