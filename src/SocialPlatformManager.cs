/*
 * Gives the game one persistent entry point to the social platform. Instance finds or creates a
 * GameObject named SocialPlatformManager that carries this component. Awake keeps that object
 * across scene loads and initializes the platform that SocialPlatformFactory returns. The
 * leaderboard, achievement and score methods forward to that platform, and each returns without
 * doing anything when no platform was found.
 */
using UnityEngine;

public class SocialPlatformManager : MonoBehaviour {
	
	// Singltone
	static SocialPlatformManager instance;
    /// <summary>
    /// Lookup order: the cached instance, then the named object's existing component, then a
    /// component added to that object; a new object is created only when no object has that name.
    /// </summary>
    public static SocialPlatformManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject obj = GameObject.Find("SocialPlatformManager");
                if (obj != null)
                {
                    SocialPlatformManager tmpInstance = obj.GetComponent<SocialPlatformManager>();
                    if (tmpInstance != null)
                    {
                        instance = tmpInstance;
                    }
					else
					{
	                   instance = obj.AddComponent<SocialPlatformManager>();
					}

                }
                else
                {
		            GameObject objToSpawn = new GameObject ("SocialPlatformManager");
	                instance = objToSpawn.AddComponent<SocialPlatformManager>();
				}
			}
			return instance;
		}
	}

	private SocialPlatformInterface	socialPlatform = null;

	public void Awake()
	{
		// Keeps this object and its platform alive across scene loads.
		DontDestroyOnLoad(gameObject);

		// create social platform
		socialPlatform = SocialPlatformFactory.getAvailableSocialPlatform();

		//initialize
		if(socialPlatform != null)
		{
			socialPlatform.Initialize();
		}
	}
	
	public void OnApplicationQuit()
	{
		// Clears the cache on quit, so a later Instance call looks up or creates the object again.
		instance = null;
	}

	// Social platform Handler
	public void DisplayLeaderboard()
	{
		if(socialPlatform == null)
			return;
		socialPlatform.OpenLeaderboard();
	}
	
	public void DisplayAchievement()
	{
		if(socialPlatform == null)
			return;
		socialPlatform.OpenAchievement();
	}
	
	public void ReportScore(RungameLeaderboard type, long score)
	{
		if(socialPlatform == null)
			return;
		socialPlatform.ReportScore(type, score);
    }
	
	public void ReportAchieve(string id)
	{
		if(socialPlatform == null)
			return;
		socialPlatform.ReportAchievement(id);
	}

}
