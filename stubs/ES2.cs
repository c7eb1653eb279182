// Easy Save 2 (saving library): a replacement that does the work, written from its callers.
// Every key is one "key<TAB>value" line of save.txt in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class ES2Settings {
	public enum OptimizeMode { Fast }
	public OptimizeMode optimizeMode;
	public bool encrypt;
	public string encryptionPassword;
}

public static class ES2 {
	static CultureInfo inv = CultureInfo.InvariantCulture;

	static string F(float _f) => _f.ToString("R", inv);

	static string FilePath() => Path.Combine(Application.persistentDataPath, "save.txt");

	static Dictionary<string, string> Read() {
		Dictionary<string, string> values = new Dictionary<string, string>();
		if (File.Exists(FilePath())) {
			foreach (string line in File.ReadAllLines(FilePath())) {
				int tab = line.IndexOf('\t');
				if (tab > 0) {
					values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
		}
		return values;
	}

	public static bool Exists(string _key) {
		return Read().ContainsKey(_key);
	}

	public static void Save<T>(T _value, string _key) {
		Dictionary<string, string> values = Read();
		if (_value is Vector3 v) {
			values[_key] = F(v.x) + " " + F(v.y) + " " + F(v.z);
		} else if (_value is float f) {
			values[_key] = F(f);
		} else {
			values[_key] = Convert.ToString(_value, inv);
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(FilePath(), values.Select(pair => pair.Key + "\t" + pair.Value));
	}

	// a missing key gives the type's default
	public static T Load<T>(string _key) {
		string text;
		if (!Read().TryGetValue(_key, out text)) {
			return default(T);
		}
		if (typeof(T) == typeof(Vector3)) {
			string[] parts = text.Split(' ');
			return (T)(object)new Vector3(float.Parse(parts[0], inv), float.Parse(parts[1], inv), float.Parse(parts[2], inv));
		}
		return (T)Convert.ChangeType(text, typeof(T), inv);
	}
}
