// Stand-in for SimpleJSON: a small JSON tree (objects, arrays, values) with a real parser and writer.
// Reading a missing key gives a placeholder node (false, 0, null string, Count 0); writing through it
// (node["k"].AsBool = x) creates the key in its parent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNode
    {
        public virtual JSONNode this[string key] { get { return new JSONLazyCreator(this, key); } set { } }
        public virtual JSONNode this[int index] { get { return new JSONLazyCreator(this, null); } set { } }
        public virtual string Value { get { return null; } set { } }
        public virtual int Count { get { return 0; } }

        public virtual JSONArray AsArray { get { return this as JSONArray; } }

        public virtual bool AsBool
        {
            get { bool v; return bool.TryParse(Value, out v) && v; }
            set { Set(new JSONData(value ? "true" : "false", false)); }
        }

        public virtual int AsInt
        {
            get { return (int)AsDouble; }
            set { Set(new JSONData(value.ToString(CultureInfo.InvariantCulture), false)); }
        }

        public virtual double AsDouble
        {
            get { double v; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0; }
            set { Set(new JSONData(value.ToString("R", CultureInfo.InvariantCulture), false)); }
        }

        // A value node takes the new value over; a placeholder puts it into its parent.
        internal virtual void Set(JSONData data) { }

        public static implicit operator JSONNode(string s) { return s == null ? null : new JSONData(s, true); }
        public static implicit operator string(JSONNode d) { return d == null ? null : d.Value; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal virtual void Write(StringBuilder sb) { sb.Append("null"); }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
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
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }

    // A JSON object; keys keep their insertion order. Assigning null removes the key.
    public class JSONClass : JSONNode
    {
        readonly List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        int IndexOf(string key) { return items.FindIndex(p => p.Key == key); }

        public override JSONNode this[string key]
        {
            get { int i = IndexOf(key); return i >= 0 ? items[i].Value : new JSONLazyCreator(this, key); }
            set
            {
                int i = IndexOf(key);
                if (value == null) { if (i >= 0) items.RemoveAt(i); }
                else if (i >= 0) items[i] = new KeyValuePair<string, JSONNode>(key, value);
                else items.Add(new KeyValuePair<string, JSONNode>(key, value));
            }
        }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index].Value : new JSONLazyCreator(this, null); }
        }

        public override int Count { get { return items.Count; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, items[i].Key);
                sb.Append(':');
                items[i].Value.Write(sb);
            }
            sb.Append('}');
        }
    }

    public class JSONArray : JSONNode
    {
        readonly List<JSONNode> items = new List<JSONNode>();

        public void Add(JSONNode item) { items.Add(item ?? new JSONData(null, false)); }

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONLazyCreator(this, null); }
            set { if (index >= 0 && index < items.Count) items[index] = value ?? new JSONData(null, false); else Add(value); }
        }

        public override int Count { get { return items.Count; } }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0) sb.Append(',');
                items[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    // A string, number, boolean or null; quoted says whether it is written as a JSON string.
    public class JSONData : JSONNode
    {
        string data;
        bool quoted;

        internal JSONData(string data, bool quoted) { this.data = data; this.quoted = quoted; }

        public override string Value { get { return data; } set { data = value; quoted = true; } }

        internal override void Set(JSONData d) { data = d.data; quoted = d.quoted; }

        internal override void Write(StringBuilder sb)
        {
            if (data == null) sb.Append("null");
            else if (quoted) WriteString(sb, data);
            else sb.Append(data);
        }
    }

    // The placeholder for a missing key or index; writing a value through it adds it to the parent.
    internal sealed class JSONLazyCreator : JSONNode
    {
        readonly JSONNode parent;
        readonly string key;

        internal JSONLazyCreator(JSONNode parent, string key) { this.parent = parent; this.key = key; }

        public override JSONNode this[string k]
        {
            get { return new JSONLazyCreator(this, k); }
            set { JSONClass c = new JSONClass(); c[k] = value; Attach(c); }
        }

        public override JSONArray AsArray { get { JSONArray a = new JSONArray(); Attach(a); return a; } }

        internal override void Set(JSONData data) { Attach(data); }

        void Attach(JSONNode node)
        {
            if (parent is JSONArray) ((JSONArray)parent).Add(node);
            else if (key != null) parent[key] = node;
        }
    }

    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            int pos = 0;
            JSONNode node = ParseValue(json, ref pos);
            SkipSpace(json, ref pos);
            if (pos < json.Length) throw new FormatException("JSON: unexpected '" + json[pos] + "' at " + pos);
            return node;
        }

        static void SkipSpace(string s, ref int pos)
        {
            while (pos < s.Length && char.IsWhiteSpace(s[pos])) pos++;
        }

        static void Expect(string s, ref int pos, char c)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length || s[pos] != c) throw new FormatException("JSON: expected '" + c + "' at " + pos);
            pos++;
        }

        static JSONNode ParseValue(string s, ref int pos)
        {
            SkipSpace(s, ref pos);
            if (pos >= s.Length) throw new FormatException("JSON: unexpected end");
            char c = s[pos];
            if (c == '{')
            {
                JSONClass obj = new JSONClass();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == '}') { pos++; return obj; }
                while (true)
                {
                    SkipSpace(s, ref pos);
                    if (pos >= s.Length || s[pos] != '"') throw new FormatException("JSON: expected a key at " + pos);
                    string key = ParseString(s, ref pos);
                    Expect(s, ref pos, ':');
                    obj[key] = ParseValue(s, ref pos);
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                JSONArray arr = new JSONArray();
                pos++;
                SkipSpace(s, ref pos);
                if (pos < s.Length && s[pos] == ']') { pos++; return arr; }
                while (true)
                {
                    arr.Add(ParseValue(s, ref pos));
                    SkipSpace(s, ref pos);
                    if (pos < s.Length && s[pos] == ',') { pos++; continue; }
                    Expect(s, ref pos, ']');
                    return arr;
                }
            }
            if (c == '"') return new JSONData(ParseString(s, ref pos), true);
            int start = pos;
            while (pos < s.Length && "-+.eE0123456789abcdefghijklmnopqrstuvwxyz".IndexOf(s[pos]) >= 0) pos++;
            string token = s.Substring(start, pos - start);
            double number;
            if (token == "null") return new JSONData(null, false);
            if (token == "true" || token == "false"
                || double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return new JSONData(token, false);
            // Bare words other than null, true and false throw here. SimpleJSON's own parser is
            // lenient and keeps such tokens as values.
            throw new FormatException("JSON: unexpected '" + token + "' at " + start);
        }

        static string ParseString(string s, ref int pos)
        {
            StringBuilder sb = new StringBuilder();
            pos++;
            while (pos < s.Length)
            {
                char c = s[pos++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                if (pos >= s.Length) break;
                char e = s[pos++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u':
                        if (pos + 4 > s.Length) throw new FormatException("JSON: bad \\u escape at " + pos);
                        sb.Append((char)int.Parse(s.Substring(pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        pos += 4;
                        break;
                    default: sb.Append(e); break;
                }
            }
            throw new FormatException("JSON: unterminated string");
        }
    }
}
