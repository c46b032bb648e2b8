/*
 * On Awake, sets the required Text to the localized string for its key, if one is set; a context
 * menu opens the language file.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Text))]
public class LocalizeText : MonoBehaviour {
	[SerializeField] string _key;

	public string Key { get { return _key; } }

	void Awake () {
		if (!string.IsNullOrEmpty(_key)) { GetComponent<Text>().text = Language.Get(_key); }
	}

	[ContextMenu("Open Language File")]
	void OpenLanguageFile() {
		Application.OpenURL (Language.LanguageFilePath);
	}
}
