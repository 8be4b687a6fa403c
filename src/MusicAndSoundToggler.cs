/*
 * Keeps the music, sound effect and vibration toggles in step with OptionManager. Start copies the
 * stored settings onto the toggles and disables the vibration toggle where the device can't
 * vibrate, and each handler writes one setting back. The handlers play this object's audio as a
 * click only when sound effects are on.
 */
using UnityEngine;

public class MusicAndSoundToggler : MonoBehaviour {

    public tk2dToggle musicButton;
    public tk2dToggle sfxButton;
    public tk2dToggle vibrationButton;

	// Use this for initialization
	public void Start () {
        musicButton.ToggleValue = OptionManager.Instance.BGM;
        sfxButton.ToggleValue = OptionManager.Instance.EffectSound;
        vibrationButton.ToggleValue = OptionManager.Instance.Vibration;
        vibrationButton.enabled = OptionManager.Instance.IsVibratable();
	}
	
    public void MusicOn()
    {
        OptionManager.Instance.BGM = true;
        if (OptionManager.Instance.EffectSound)
        {
            audio.Play();
        }
    }

    public void MusicOff()
    {
        OptionManager.Instance.BGM = false;
        if (OptionManager.Instance.EffectSound)
        {
            audio.Play();
        }
    }

    public void SoundOn()
    {
        OptionManager.Instance.EffectSound = true;
        audio.Play();
    }

    public void SoundOff()
    {
        // Checked before switching off, so the click for turning effects off is still heard.
        if (OptionManager.Instance.EffectSound)
        {
            audio.Play();
        }
        OptionManager.Instance.EffectSound = false;
    }
    
    public void VibrationOn()
    {
        OptionManager.Instance.Vibration = true;
        if (OptionManager.Instance.EffectSound)
        {
            audio.Play();
        }
        // Vibrates once as feedback that vibration is on.
        Handheld.Vibrate();
    }
    public void VibrationOff()
    {
        OptionManager.Instance.Vibration = false;
        if (OptionManager.Instance.EffectSound)
        {
            audio.Play();
        }
    }
}
