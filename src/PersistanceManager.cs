/*
 * Gives one shared instance, built once by the static constructor and reachable only through
 * Instance, that stores and reads int, float and string values by key in PlayerPrefs; each getter
 * returns its default when the key is absent.
 */
using UnityEngine;

public class PersistanceManager 
{
    // Thread safe singleton pattern implementation
    private static readonly PersistanceManager instance; 

    private PersistanceManager() {}

    static PersistanceManager() {
        instance = new PersistanceManager();
    }

    public static PersistanceManager Instance {
        get {
            return instance;
        }
    }

	/// <summary>
	/// Values written through PlayerPrefs stay in memory until Unity saves them, such as on quit.
	/// </summary>
	public void Persist(string key , int value)
	{
		PlayerPrefs.SetInt(key , value);
	}

	public void Persist(string key , float value)
	{
		PlayerPrefs.SetFloat(key , value);
	}

	public void Persist(string key , string value)
	{
		PlayerPrefs.SetString(key , value);
	}

	public int GetPersistedIntValue(string key , int defaultValue)
	{
		return PlayerPrefs.GetInt ( key , defaultValue);
	}

	public float GetPersistedFloatValue(string key , float defaultValue)
	{
		return PlayerPrefs.GetFloat ( key , defaultValue);
	}	

	public string GetPersistedStringValue(string key , string defaultValue)
	{
		return PlayerPrefs.GetString ( key , defaultValue);
	}

	public bool HasKey(string key)
	{
		return PlayerPrefs.HasKey ( key );
	}

	public void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey (key);
	}
}
