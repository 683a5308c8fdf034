using UnityEngine;

/// <summary>
/// Static fields shared by the whole cloud save code; every value here applies to every caller at
/// once.
/// </summary>
public static class CloudSave_Config 
{
	/**
	 * ATTENTION:
	 * With "useEncryption" value set to true, this script is using
	 * "SimpleCrypto_EncryptDecrypt" to prepare the string
	 * before sending it to the server
	 * If using this "useEncryption" set to true, for security reasons you should
	 * have the "SimpleCrypto_EncryptDecrypt" script located in a folder of your
	 * project named "NotIncludedOnWebGL"
	 */
	public static bool useEncryption = false;
	
	/**
	 * ATTENTION:
	 * you _must_ place in the "gameHashCode" field a long random text that has
	 * at least 32 distinct characters: lower and upper case are considered equal in count
	 */
	public static string gameHashCode = "YOUR_GAME_HASH_CODE";
	/// <summary>
	/// Address of the server script that receives every cloud save request.
	/// </summary>
	public static string URLtoServer = "http://cloud.example/Game/Server.php";
	
	/**
	 * for security reasons, some salt should be used together with all the call data.
	 * For that, it is extremely important to change the salt value also and create
	 * your own.
	 */
	public static string md5salt = "YOUR_SALT";
	
	/**
	 * Password length should not be too much short, to be considered a secure password.
	 * here you may set the mininum allowed password length
	 */
	public static int minPasswordLength = 4;
	/// <summary>
	/// Seconds a background login may take before it is given up.
	/// </summary>
	public static int backgroundLoginTimeout = 10; //seconds
	/// <summary>
	/// Store requests get a longer limit than logins, fifteen seconds against ten.
	/// </summary>
	public static int backgroundStoreTimeout = 15; //seconds


	/**
	 * vars here should not be changed
	 */
	public static string cloudSaveSceneName = "CloudSave";
}
