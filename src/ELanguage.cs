/// <summary>
/// The menu's languages, in the order of the codes "fr", "en" and "gob" of
/// MenuLocalisation.SetCurrentLanguage; french is the default.
/// </summary>
public enum ELanguage
{
    french,
    english,
    goblin
}
