/*
 * Finds the GameObject named GreePlatformManager and returns its GreePlatform component, or null
 * when that object is absent.
 */
using UnityEngine;


public class SocialPlatformFactory
{
public static SocialPlatformInterface getAvailableSocialPlatform()
	{
		GameObject gpManager = GameObject.Find("GreePlatformManager");
		return gpManager != null ? gpManager.GetComponent<GreePlatform>() : null;
	}
}
