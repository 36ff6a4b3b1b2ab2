/*
 * Uses the same lookup as Language but swaps the Image sprite, and keeps the current sprite when
 * the language is missing or its sprite is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LanguageImage : MonoBehaviour 
{
    public Sprite[] languageSprite = new Sprite[0];

    /// <summary>
    /// Starts empty, so languages and sprites must be filled in pairs in the inspector;
    /// languageSprite[i] belongs to language[i].
    /// </summary>
    public SystemLanguage[] language = new SystemLanguage[0];

    private void Start() 
    {
        SetLanguage();
    }

    private void SetLanguage()
    {
        Dictionary<string, Sprite> dic = new Dictionary<string, Sprite>();

        for (int i = 0; i < language.Length; i++)
        {
            dic.Add(language[i].ToString(), languageSprite[i]);
        }

        if (dic.ContainsKey(PlayerPrefs.GetString("Language", Application.systemLanguage.ToString()))
            && dic[PlayerPrefs.GetString("Language", Application.systemLanguage.ToString())] != null)
        {
            GetComponent<Image>().sprite = dic[PlayerPrefs.GetString("Language", Application.systemLanguage.ToString())];
        }
    }
}
