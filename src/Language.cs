/*
 * Replaces the Text on the same object with a localized string at Start. The string is chosen by
 * the saved language name, or by the device language when none is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class Language : MonoBehaviour 
{
    /// <summary>
    /// Entry i is the text for language[i], so this array needs at least as many entries as
    /// language, or the loop indexes past its end.
    /// </summary>
    public string[] languageText = new string[0];

    public SystemLanguage[] language = new SystemLanguage[]
    {
        SystemLanguage.English,
        SystemLanguage.Spanish,
        SystemLanguage.Portuguese,
        SystemLanguage.Arabic,
        SystemLanguage.French,
        SystemLanguage.Japanese,
        SystemLanguage.German,
        SystemLanguage.Korean,
        SystemLanguage.Chinese,
        SystemLanguage.Russian,
        SystemLanguage.Italian,
        SystemLanguage.Indonesian,
        SystemLanguage.Turkish,
        SystemLanguage.Dutch,
        SystemLanguage.Swedish,
    };

	private void Start () 
    {
        SetLanguage();
	}

    private void SetLanguage()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();

        // Keys are enum names such as "English", and a language listed twice makes Dictionary.Add
        // throw.
        for (int i = 0; i < language.Length; i++)
        {
            dic.Add(language[i].ToString(), languageText[i]);
        }

        // The key is the PlayerPrefs "Language" string, falling back to the system language's
        // name; an unknown key or an empty entry leaves the existing text untouched.
        if (dic.ContainsKey(PlayerPrefs.GetString("Language", Application.systemLanguage.ToString()))
            && dic[PlayerPrefs.GetString("Language", Application.systemLanguage.ToString())] != string.Empty)
        {
            GetComponent<Text>().text = dic[PlayerPrefs.GetString("Language", Application.systemLanguage.ToString())];
        }
    }
}
