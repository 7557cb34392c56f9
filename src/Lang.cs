/* Lang.cs */

using UnityEngine;
using System.Collections;
using System.Linq;

// Класс работу с xml языках, представляя методы, для добавления и выбора языков, а также их перевода
public class Lang  {
	
	/// <summary>
	/// Maps each name attribute of the loaded strings file to its text; every setLanguage call
	/// rebuilds it from scratch, so only the last loaded language is kept.
	/// </summary>
	private Hashtable Strings ;
	
	/// <summary>
	/// Supported codes; index 0 is the fallback for any unsupported code, and MainMenuScript
	/// toggles between the first two.
	/// </summary>
	public static string[] codes = new string[]{"EN","RU"};

	// Конструктор инициализации языков
	public Lang(ref string language)
	{
		// An empty code is resolved first from UserPrefs.Lang and then from the device language;
		// the caller's variable receives the final code through ref.
		if (language == string.Empty) {
			language = UserPrefs.Lang;
			if(language == string.Empty) 
			{
				language = Get2LetterISOCodeFromSystemLanguage();
			}
		}
			
		// Codes outside the list fall back to codes[0]; for example, a German device gives "DE",
		// which is not listed, so "EN" is used.
		if (!codes.Contains (language)) {
			language = codes [0];
		}
		// The resolved code is written to UserPrefs.Lang before loading, so an empty or
		// unsupported stored value is replaced with a listed one.
		UserPrefs.Lang = language;
		setLanguage (language);
	}


	// Установить язык
	public void setLanguage(string language)
	{
        // English reads from the base folder and other codes from a lower-cased suffix folder:
        // "RU" gives "values-ru", so the resource path becomes "values-ru/strings".
        string folder = language == "EN" ? "values" : "values-" + language.ToLower();
        // Resources.Load returns null when no asset exists at that path, and reading
        // textAsset.text then throws a NullReferenceException.
        TextAsset textAsset = (TextAsset)Resources.Load( folder + "/strings");
        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
				xmlDoc.LoadXml (textAsset.text);
		Debug.Log (xmlDoc.ToString ());
		// Replacing the table rather than adding to it drops every key of the previous language,
		// including ones the new file lacks.
		Strings = new Hashtable();
				
		// ".//string" matches string elements at any depth below the document node, not only
		// direct children of the root.
		System.Xml.XmlNodeList nodes = xmlDoc.SelectNodes(".//string");
		foreach (System.Xml.XmlElement node in nodes) 
		{
			// Hashtable.Add throws an ArgumentException when two elements share a name, so each
			// name must be unique within one file.
			Strings.Add (node.GetAttribute ("name"), node.InnerText);
		}
	}
	/// <summary>
	/// Maps the device language to a two-letter upper-case code. Languages not listed, and Unknown,
	/// give "EN". Only the codes listed in Lang.codes are used by the constructor.
	/// </summary>
	public static string Get2LetterISOCodeFromSystemLanguage()
    {
        SystemLanguage system = Application.systemLanguage;
        string name = "EN";
		switch (system) {
		case SystemLanguage.Afrikaans:
			name = "AF";
			break;
		case SystemLanguage.Arabic:
			name = "AR";
			break;
		case SystemLanguage.Basque:
			name = "EU";
			break;
		case SystemLanguage.Belarusian:
			name = "BY";
			break;
		case SystemLanguage.Bulgarian:
			name = "BG";
			break;
		case SystemLanguage.Catalan:
			name = "CA";
			break;
		case SystemLanguage.Chinese:
			name = "ZH";
			break;
		case SystemLanguage.Czech:
			name = "CS";
			break;
		case SystemLanguage.Danish:
			name = "DA";
			break;
		case SystemLanguage.Dutch:
			name = "NL";
			break;
		case SystemLanguage.English:
			name = "EN";
			break;
		case SystemLanguage.Estonian:
			name = "ET";
			break;
		case SystemLanguage.Faroese:
			name = "FO";
			break;
		case SystemLanguage.Finnish:
			name = "FI";
			break;
		case SystemLanguage.French:
			name = "FR";
			break;
		case SystemLanguage.German:
			name = "DE";
			break;
		case SystemLanguage.Greek:
			name = "EL";
			break;
		case SystemLanguage.Hebrew:
			name = "IW";
			break;
		case SystemLanguage.Hungarian:
			name = "HU";
			break;
		case SystemLanguage.Icelandic:
			name = "IS";
			break;
		case SystemLanguage.Indonesian:
			name = "IN";
			break;
		case SystemLanguage.Italian:
			name = "IT";
			break;
		case SystemLanguage.Japanese:
			name = "JA";
			break;
		case SystemLanguage.Korean:
			name = "KO";
			break;
		case SystemLanguage.Latvian:
			name = "LV";
			break;
		case SystemLanguage.Lithuanian:
			name = "LT";
			break;
		case SystemLanguage.Norwegian:
			name = "NO";
			break;
		case SystemLanguage.Polish:
			name = "PL";
			break;
		case SystemLanguage.Portuguese:
			name = "PT";
			break;
		case SystemLanguage.Romanian:
			name = "RO";
			break;
		case SystemLanguage.Russian:
			name = "RU";
			break;
		case SystemLanguage.SerboCroatian:
			name = "SH";
			break;
		case SystemLanguage.Slovak:
			name = "SK";
			break;
		case SystemLanguage.Slovenian:
			name = "SL";
			break;
		case SystemLanguage.Spanish:
			name = "ES";
			break;
		case SystemLanguage.Swedish:
			name = "SV";
			break;
		case SystemLanguage.Thai:
			name = "TH";
			break;
		case SystemLanguage.Turkish:
			name = "TR";
			break;
		case SystemLanguage.Ukrainian:
			name = "UK";
			break;
		case SystemLanguage.Unknown:
			name = "EN";
			break;
		case SystemLanguage.Vietnamese:
			name = "VI";
			break;
		}
		return name;
	
	}

	// Метод для запросов на слова целиком
	public string getString(string name)
	{
		// A missing key is logged and the key itself is returned, so the UI shows the raw name
		// instead of blank text or an exception.
		if (!Strings.ContainsKey(name)) {
			Debug.LogError("The specified string does not exist: " + name);
			return name;
		}
		
		return (string)Strings[name];
	}
	
}
