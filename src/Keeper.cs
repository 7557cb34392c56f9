using UnityEngine;

/// <summary>
/// The one object that lives across scene loads: it holds the current language, the scene that
/// menuNavigations enters next, a few one-shot flags and the ad manager.
/// </summary>
public class Keeper : MonoBehaviour {

	// 0 menu, 1 run; set by menuNavigations.LoadStatic and read back in its Start
	public int CurrentScene;
	// when set, menuNavigations shows prompt 1 once
	public bool delE;
	public bool showOnLoad;

	public AdColonyManager adcolonyManager;

	private Lang lang;
	private string currentLang;

	void Awake () {
		DontDestroyOnLoad (gameObject);
		// Empty code: Lang takes the saved language, else the system's, else EN.
		LoadLang (string.Empty);
		adcolonyManager = gameObject.AddComponent<AdColonyManager> ();
	}

	// Loads a language; Lang resolves (and saves) the code it really used.
	public void LoadLang (string code) {
		lang = new Lang (ref code);
		currentLang = code;
	}

	public string GetCurrentLang () {
		return currentLang;
	}

	// The word in the current language
	public string GWord (string name) {
		return lang.getString (name);
	}
}
