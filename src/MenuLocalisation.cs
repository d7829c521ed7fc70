/*
 * Shows only the UI elements tagged with the current language. At start it gathers every Language
 * component under the listed menus, inactive ones included, then enables or disables their Image
 * and Text components. The chosen language is static, so all instances share it and it outlives
 * any single menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuLocalisation : MonoBehaviour
{
    private List<Language> languageDrivenItems;
    [SerializeField] private List<GameObject> menus;
    public static ELanguage currentLanguage = ELanguage.french;

    // Start is called before the first frame update
    void Start()
    {
        foreach (GameObject m in menus)
        {
            GetLanguageDrivenItems(m);
        }
        ChangeLanguage();
    }

    void Awake()
    {
        // Created in Awake so the list exists before Start fills it.
        languageDrivenItems = new List<Language>();

    }

    public void GetLanguageDrivenItems(GameObject go)
    {
        Language[] tmpLD = go.GetComponentsInChildren<Language>(true);
        for (int i = 0; i < tmpLD.Length; i++)
        {
            languageDrivenItems.Add(tmpLD[i]);
        }
    }

    public void SetCurrentLanguage(string language)
    {
        switch (language)
        {
            case "fr":
                currentLanguage = ELanguage.french;
                break;
            case "en":
                currentLanguage = ELanguage.english;
                break;
            case "gob":
                currentLanguage = ELanguage.goblin;
                break;
            default:
                Debug.LogError("unknown string in LanguageManager.SetCurrentLanguage()");
                break;
        }
        // An unknown code logs an error and keeps the previous language, but the refresh still
        // runs.
        ChangeLanguage();
    }

    private void ChangeLanguage()
    {
        foreach (Language lDrivenItem in languageDrivenItems)
        {
            //Handle sprites
            Image[] tmpSprite = lDrivenItem.GetComponents<Image>();
            foreach (Image img in tmpSprite)
            {
                // An element is shown only when its tag equals the current language. For example,
                // with english selected, a Text tagged french is disabled.
                img.enabled = (lDrivenItem.language == currentLanguage);
            }

            //Handle texts
            Text[] tmpText = lDrivenItem.GetComponents<Text>();
            foreach (Text txt in tmpText)
            {
                txt.enabled = (lDrivenItem.language == currentLanguage);
            }
        }
    }
}
