// Stand-in for the game engine's PlayerPrefs: int, float and string keys with the engine's defaults
// (0, 0, ""), kept in a plain file in the working directory so that progress survives a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.txt";
        static Dictionary<string, object> values;
        static bool dirty;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FileName))
                    foreach (var line in File.ReadAllLines(FileName))
                    {
                        var p = line.Split('\t');
                        if (p.Length < 3) continue;
                        var text = string.Join("\t", p.Skip(2)).Replace("\\n", "\n").Replace("\\\\", "\\");
                        values[p[1]] = p[0] == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
                            : p[0] == "float" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                    }
                return values;
            }
        }

        static void Put(string key, object value) { Values[key] = value; dirty = true; }
        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value);
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => Values.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static string GetString(string key) => Values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void DeleteAll() { Values.Clear(); dirty = true; Save(); }

        /// <summary>
        /// Writes the file only when called, and DeleteAll calls it itself; unlike Unity, which
        /// also saves on quit, values set without a later Save are lost when the process exits.
        /// </summary>
        public static void Save()
        {
            if (!dirty || values == null) return;
            File.WriteAllLines(FileName, values.Select(kv =>
                (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t" + kv.Key + "\t" +
                (kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture))
                    .Replace("\\", "\\\\").Replace("\n", "\\n")));
            dirty = false;
        }
    }
}
