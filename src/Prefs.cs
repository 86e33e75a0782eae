/*
 * Reads and writes app settings through SecurePlayerPrefs using static typed getters and setters,
 * each tied to one fixed key constant. Every typed read and write passes the same DATA_KEY as its
 * third argument. Each getter supplies a default of an empty string or zero for a value that was
 * never set. No instance state is held here; all values live in SecurePlayerPrefs.
 */
using UnityEngine;

public class Prefs
{
	public const string KEY_ACCESS_TOKEN = "accessToken";
	public const string KEY_ACCESS_TOKEN_EXPIRATION_DATE = "accessTokenExp";

	public const string KEY_GAME_ID = "gameId"; 
	public const string KEY_USER_ID = "userId"; 

	public const string KEY_APP_ADDRESS = "appaddress";
	public const string KEY_APP_RATEUS_ENABLED = "rateusenabled";
	public const string KEY_TIME_SINCE_LAST_PLAYED = "timesincelastplayed";
	public const string KEY_HIGH_SCORE = "HighScore";

	public const string KEY_PLATFORM = "Platform";

	/// <summary>
	/// Passed as the third argument to every typed SecurePlayerPrefs read and write below, so they
	/// all share one value.
	/// </summary>
	private const string DATA_KEY = PasswordManager.tableName;

	#region Database
	/// <summary>
	/// The table name itself is used as the key, so each table has its own last-updated string,
	/// which is empty until it is first set.
	/// </summary>
	public static string getLastUpdatedByTableName(string strTableName)
	{
		return SecurePlayerPrefs.GetString(strTableName, string.Empty, DATA_KEY);
	}
	
	
	public static void setLastUpdatedByTableName(string strTableName, string strDateLastUpdated)
	{
		SecurePlayerPrefs.SetString(strTableName, strDateLastUpdated, DATA_KEY);
	}
	#endregion
	
	#region HighScore
	public static int getHighScore()
	{
		return SecurePlayerPrefs.GetInt(KEY_HIGH_SCORE, 0,  DATA_KEY);
	}

	public static void SetHighScore(int score)
	{
		SecurePlayerPrefs.SetInt(KEY_HIGH_SCORE, score,  DATA_KEY);
	}
	
	#endregion

	#region App Time Tracker
	public static string getTimeSincePlayed()
	{
		return SecurePlayerPrefs.GetString(KEY_TIME_SINCE_LAST_PLAYED, string.Empty, DATA_KEY);
	}
	
	
	public static void setTimeSincePlayed(string fTimeSincePlayed)
	{
		SecurePlayerPrefs.SetString(KEY_TIME_SINCE_LAST_PLAYED, fTimeSincePlayed, DATA_KEY);
	}

	#endregion
	
	#region Auth 

	public static string getAccessToken()
	{
		return SecurePlayerPrefs.GetString(KEY_ACCESS_TOKEN, string.Empty, DATA_KEY);
	}

	#endregion
	
	#region Rate us
	/// <summary>
	/// Returns 0 when nothing is stored. setRateUsDisable writes -1 and setRateUs writes a game
	/// count, so these values share this one key: for example, after setRateUs(5) this returns 5,
	/// and after setRateUsDisable it returns -1.
	/// </summary>
	public static int getRateUs()
	{
		return SecurePlayerPrefs.GetInt(KEY_APP_RATEUS_ENABLED, 0, DATA_KEY);
	}
	
	public static void setRateUsDisable()
	{
		SecurePlayerPrefs.SetInt(KEY_APP_RATEUS_ENABLED, -1, DATA_KEY);
	}

	public static void setRateUs(int nGameCount)
	{
		SecurePlayerPrefs.SetInt(KEY_APP_RATEUS_ENABLED, nGameCount, DATA_KEY);
	}
	
	#endregion
	
	public static void setAccessToken(string accessToken)
	{
		SecurePlayerPrefs.SetString(KEY_ACCESS_TOKEN, accessToken, DATA_KEY);
	}

	/// <summary>
	/// The setter takes DateTime ticks as a long. This returns 0 when no expiration has been saved.
	/// </summary>
	public static long getAccessTokenExpirationDate()
	{
		return SecurePlayerPrefs.GetLong(KEY_ACCESS_TOKEN_EXPIRATION_DATE,0, DATA_KEY);
	}

	public static void setAccessTokenExpirationDate(long dateTimeTicks)
	{
		SecurePlayerPrefs.SetLong(KEY_ACCESS_TOKEN_EXPIRATION_DATE, dateTimeTicks, DATA_KEY);
	}

	public static int getGameId()
	{
		return SecurePlayerPrefs.GetInt(KEY_GAME_ID, 0, DATA_KEY);
	}

	public static void setGameId(int gameId)
	{
		SecurePlayerPrefs.SetInt(KEY_GAME_ID, gameId, DATA_KEY);
	}

	public static int getUserId()
	{
		return SecurePlayerPrefs.GetInt(KEY_USER_ID, 0, DATA_KEY);
	}

	public static void setUserId(int userId)
	{
		SecurePlayerPrefs.SetInt(KEY_USER_ID, userId, DATA_KEY);
	}

	public static string getPlatform()
	{
		return SecurePlayerPrefs.GetString(KEY_PLATFORM, string.Empty, DATA_KEY);
	}

	public static void setPlatform(string platform)
	{
		SecurePlayerPrefs.SetString(KEY_PLATFORM, platform, DATA_KEY);
	}

	/// <summary>
	/// Unlike the other members, this passes only the key to SecurePlayerPrefs.HasKey, without
	/// DATA_KEY. Pass one of the KEY_ constants or a table name.
	/// </summary>
	public static bool hasKey(string key)
	{
		return SecurePlayerPrefs.HasKey(key);
	}

	public static void setGameAddress(string strGameAddress)
	{
		SecurePlayerPrefs.SetString(KEY_APP_ADDRESS, strGameAddress, DATA_KEY);
	}
	public static string getGameAddress()
	{
		return SecurePlayerPrefs.GetString(KEY_APP_ADDRESS, string.Empty, DATA_KEY);
	}
}
