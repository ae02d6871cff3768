// Stand-in for the save-file plug-in ES2: a small working replacement. "file?tag=T" keeps each tag's
// value as a line "T=value" in that file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2 {
	static (string file, string tag) Parse(string identifier) {
		var parts = identifier.Split(new[] { "?tag=" }, 2, StringSplitOptions.None);
		return (Path.Combine(Application.persistentDataPath, parts[0]), parts.Length > 1 ? parts[1] : "");
	}

	static Dictionary<string, string> Read(string file) {
		return File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
			: new Dictionary<string, string>();
	}

	public static void Save<T>(T value, string identifier) {
		var (file, tag) = Parse(identifier);
		var values = Read(file);
		values[tag] = Convert.ToString(value, CultureInfo.InvariantCulture);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
	}

	public static bool Exists(string identifier) {
		var (file, tag) = Parse(identifier);
		return Read(file).ContainsKey(tag);
	}

	public static T Load<T>(string identifier) {
		var (file, tag) = Parse(identifier);
		// Convert.ChangeType only handles convertible types such as numbers, strings and bools;
		// other types throw here, although ES2 itself loads them.
		return (T)Convert.ChangeType(Read(file)[tag], typeof(T), CultureInfo.InvariantCulture);
	}
}
