//The game's one SecurePlayerPrefs password, every prefs call uses it.
//A value saved under one password can't be read under another.
public class PasswordManager
{
	//Placeholder, set the real password before a release
	public const string tableName = "PREFS_PASSWORD_PLACEHOLDER";
}
