using UnityEngine;


public class SocialPlatformFactory
{
public static SocialPlatformInterface getAvailableSocialPlatform()
	{
		return null;
	}
}
