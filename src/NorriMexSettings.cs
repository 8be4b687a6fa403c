/*
 * Reads the purchase market from the Android activity once and exposes it through a scene-wide
 * instance. Instance reuses an object named NorriMexSettings, adding the component if needed, or
 * creates one.
 */
using UnityEngine;
using System.Collections.Generic;

public class NorriMexSettings : MonoBehaviour
{
	private static NorriMexSettings instance;
	public bool isDebug = false;//default
	AndroidJavaClass pluginClass;
	AndroidJavaObject currentActivity;
	public static NorriMexSettings Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject obj = GameObject.Find("NorriMexSettings");
				if (obj != null)
				{
					NorriMexSettings settings = obj.GetComponent<NorriMexSettings>();
					if (settings !=null)
					{
						instance = settings;	//instance overwritten(if in one Scene, a few managers exist.)
					}
					else
					{
						instance = obj.AddComponent<NorriMexSettings>();
					}
				}
				if (obj == null) instance = new GameObject("NorriMexSettings").AddComponent<NorriMexSettings>();
			}
			return instance;
		}
	}

	private PurchaseMarket targetMarket;
	
	public PurchaseMarket TargetMarket
	{
		get
		{
			Init ();
            // An unmatched market string leaves the enum's zero value, which is reported as
            // PlayStore.
            if(targetMarket == default(PurchaseMarket)) targetMarket = PurchaseMarket.PlayStore;

			return targetMarket;
		}
	}

	private bool isInited=false;

	void Awake ()
	{
		Init ();
	}

	void Init ()
    {
        // The flag lets both Awake and TargetMarket call this while querying Java only once.
        if(isInited) return;
        isInited = true;

		// Unity's player class supplies the running Android activity.
		pluginClass= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		currentActivity= pluginClass.GetStatic<AndroidJavaObject>("currentActivity");

		string s = currentActivity.CallStatic<string>("targetMarket");

		switch(s)
		{
		case "SK":
			targetMarket = PurchaseMarket.SK;
			break;
		case "Playstore":
			targetMarket = PurchaseMarket.PlayStore;
			break;
		}
        Debug.Log("Target Market: " + targetMarket);
	}

	private static Dictionary<string, int> cu;
	
}
