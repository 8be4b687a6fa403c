/*
 * Gives lazy access to one TapjoyUser component and holds the iOS and Android ids and keys set in
 * the inspector.
 */
using UnityEngine;

public class TapjoyUser : MonoBehaviour
{
	private bool isInited = false;
	private bool isTapjoyInited= false;
	
	private static TapjoyUser instance;
	private TapjoyBindingAndroid tapjoyBindingAndroid;

	int recentTapPoint = 0;
	
	public string appIDiOS;
	public string secretKeyiOS;
	public string appIDAndroid;
	public string secretKeyAndroid;
	
	public static TapjoyUser Instance {
		get {
			// Reuses the component on an object named TapjoyUser, adding one if missing, or
			// creates that object; the result is cached.
			if (instance == null) {
				GameObject tapjoyUserObject = GameObject.Find("TapjoyUser");
				if(tapjoyUserObject != null)
				{
					TapjoyUser tapjoyUser = tapjoyUserObject.GetComponent<TapjoyUser>();
					if(tapjoyUser != null)
					{
						instance = tapjoyUser;
					}else{
						instance = tapjoyUserObject.AddComponent<TapjoyUser>();
					}
					
				}else{
					instance = (new GameObject("TapjoyUser")).AddComponent<TapjoyUser>();
				}
			}
			return instance;
		}
	}
}
