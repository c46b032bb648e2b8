/*
 * Loads localized strings from a CSV file whose header row names a key column followed by one
 * column per language, and looks them up by key. The file path defaults lazily to Language.csv
 * under streaming assets. Setting a path reads only the header to record the supported languages.
 * Load rereads the file and swaps in a fresh table for one language column. Get loads EN on first
 * use if nothing is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public static class Language {
	const string _defaultLangugeKey = "EN";
	const string _noLanguageKey = "NONE";
	/// <summary>
	/// Stays NONE until a Load succeeds; ReloadLanguage uses it to choose between the default and
	/// the last loaded language.
	/// </summary>
	static string _currentLanguageKey = _noLanguageKey;
	static string _languageFilePath;
	static Dictionary<string, string> _strings = null;
	static HashSet<string> _supportedLanguages;

	public static string LoadedLanguage { get { return _currentLanguageKey; } }
	public static string LanguageFilePath { get {
			if (_languageFilePath == null) { UseDefaultLanguageFile(); }
			return _languageFilePath;
		} set { SetLangaugeFile (value); } }
	public static string[] SupportedLanguages { get {
			if (_languageFilePath == null) { UseDefaultLanguageFile(); }
			return _supportedLanguages.ToArray(); } }

	public static bool IsLanguageSupported(string languageKey) {
		if (_languageFilePath == null) { UseDefaultLanguageFile();	}
		return _supportedLanguages.Contains(languageKey.ToUpper());
	}

	public static string Get(string key) {
		key = key.Trim ().ToUpper();
		if (string.IsNullOrEmpty(key)) { Debug.LogError("Localization key is blank"); return string.Empty; }
		if (_strings == null) { LoadDefaultLanguage(); }

		string val;
		if (_strings.TryGetValue(key, out val)) {
			return val ?? string.Empty;
		}
		// A missing key returns the message text itself so the gap is visible on screen; the error
		// is logged only in play mode.
		if (Application.isPlaying) {
			Debug.LogError("Localization not found: " + key);
		}
		return "Localization not found: " + key;
	}

	public static void LoadDefaultLanguage() {
		if (_languageFilePath == null) { UseDefaultLanguageFile(); }
		Load(_defaultLangugeKey);
	}

	public static void LoadLanguage(string languageKey) {
		if (_languageFilePath == null) { UseDefaultLanguageFile(); }
		Load (languageKey);
	}

	public static void LoadLanguage(string languageKey, string csvLanguageFilepath) {
		SetLangaugeFile(csvLanguageFilepath);
		Load(languageKey);
	}

	public static void ReloadLanguage () {
		if (_currentLanguageKey == _noLanguageKey) {
			LoadDefaultLanguage ();
		} else {
			Load (_currentLanguageKey);
		}
	}

	public static void UnloadLanguage () {
		_strings = null;
		_currentLanguageKey = _noLanguageKey;
	}

	static void UseDefaultLanguageFile() {
		SetLangaugeFile(Application.streamingAssetsPath + "/Language.csv");
	}

	static void SetLangaugeFile(string path){
		if (!File.Exists(path)) { throw new UnityException("Couldn't load language file (file does not exist): " + path); }
		_supportedLanguages = new HashSet<string>();
		using (StreamReader reader = new StreamReader(path)) {
			string[] header = CSV.ParseLine(reader.ReadLine ()).ToArray();
			// Column 0 holds the keys, so languages start at index 1; a header Key,EN,FR yields EN
			// and FR.
			for (int i = 1; i < header.Length; i++) {
				_supportedLanguages.Add(header[i].ToUpper ());
			}
		}
		// The path is stored only after the header was read, so a failed read keeps the previous
		// path.
		_languageFilePath = path;
	}

	static void Load(string languageKey) {
		languageKey = languageKey.Trim ().ToUpper();
		using (StreamReader reader = new StreamReader(_languageFilePath)) {
			string[] header = CSV.ParseLine(reader.ReadLine ()).ToArray();
			int languageIndex = 0;
			for (int i = 0; i < header.Length; i++) {
				if (header[i].ToUpper () == languageKey) {
					languageIndex = i;
					break;
				}
			}
			// Index 0 doubles as not found because column 0 is the key column.
			if (languageIndex == 0) { throw new UnityException("Language not found: " + languageKey); }

			// Duplicate keys in the file make Add throw, before anything loaded is replaced.
			Dictionary<string, string> strings = new Dictionary<string, string> ();
			while (!reader.EndOfStream) {
				string[] parsedLine = CSV.ParseLine(reader.ReadLine (), header.Length);
				// Rows with a blank key, or with too few cells to reach the chosen column, are
				// skipped.
				if (!string.IsNullOrEmpty(parsedLine[0]) && languageIndex < parsedLine.Length) {
					strings.Add(parsedLine[0].Trim ().ToUpper(), parsedLine[languageIndex]);
				}
			}
			_strings = strings;
			_currentLanguageKey = languageKey;
		}
	}
}
