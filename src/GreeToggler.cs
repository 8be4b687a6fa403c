/*
 * Keeps a toggle in step with the player's GREE choice and opens the GREE prompt, finding the
 * platform through the "GreePlatformManager" object.
 */
using UnityEngine;

public class GreeToggler : MonoBehaviour
{
	public tk2dToggle greeOnOff;
	
	void Start ()
	{
		GameObject gpManager = GameObject.Find("GreePlatformManager");
		if(gpManager != null)
		{
			greeOnOff.ToggleValue = gpManager.GetComponent<GreePlatform>().UserWantGree;
		}
	}
	
	
	public void ShowPopup()
	{
		GameObject gpManager = GameObject.Find("GreePlatformManager");
		if(gpManager != null)
		{
			gpManager.GetComponent<GreePlatform>().ShowUseGreePopup();
			// Subscribed per popup and removed in OnPopupDisclosed; after a cancel the event is
			// not raised, so it stays attached.
			gpManager.GetComponent<GreePlatform>().PopUpDisclosed += OnPopupDisclosed;
		}
	}
	
	private void OnPopupDisclosed()
	{
		GameObject gpManager = GameObject.Find("GreePlatformManager");
		if(gpManager != null)
		{
			greeOnOff.ToggleValue = gpManager.GetComponent<GreePlatform>().UserWantGree;
			gpManager.GetComponent<GreePlatform>().PopUpDisclosed -= OnPopupDisclosed;
		}
	}
}
