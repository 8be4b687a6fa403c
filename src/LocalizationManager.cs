/*
 * Maps the device language code to a Language value once. It then serves that value and a short
 * code, which is used to load the localized UI sprite collection from Resources. Init runs on
 * Awake and again at the start of every getter, guarded by isInited, so access before Awake still
 * initializes. Codes not listed fall back to English.
 */
using UnityEngine;

public enum Language {	English, Korean, Japanese, Chinese, Italian, Franch, German, Spanish}

public class LocalizationManager : MonoBehaviour {
	
	static LocalizationManager instance = null;
	
	private bool isInited = false;
	
	// Set to English for default
	Language language;
	string localizationInfo;
	
	private tk2dSpriteCollectionData spriteCollectionForUI = null;
	
	void Awake(){
		Init();
	}
	
	void Init(){
		if (isInited)
		{
			return;
		}
		isInited = true;
		
		// Codes are matched exactly, so a code like zh-Hant or ko-KR falls through to English.
		localizationInfo = RungameConfig.getCurrentLanguage();
		Debug.Log("Current Language: " + localizationInfo);
		
		if(localizationInfo == "ko"){
			language = Language.Korean;
		}
		else if(localizationInfo == "ja"){
			language = Language.Japanese;
		}
		else if(localizationInfo == "zh-Hans"){
			language = Language.Chinese;
		}
		else if(localizationInfo == "it"){
			language = Language.Italian;
		}
		else if(localizationInfo == "fr"){
			language = Language.Franch;
		}
		else if(localizationInfo == "de"){
			language = Language.German;
		}
		else if(localizationInfo == "es"){
			language = Language.Spanish;
		}
		else {
			language = Language.English;	
			localizationInfo = "en";		// while localization is lacked
		}
		
		
		Debug.Log(language.ToString());
		
		// Keeps this component's GameObject across scene loads.
		DontDestroyOnLoad(this);
	}
	
	public tk2dSpriteCollectionData SpriteCollectionDataForUI{
		get{
			Init();
			
			if (spriteCollectionForUI == null){
				// Loads the prefab named Menu_ plus the code (for example Menu_zh for Chinese)
				// once and caches it. If no such resource exists, the cast yields null and
				// GetComponent throws.
				spriteCollectionForUI = ((GameObject)Resources.Load("Menu_" + LocalizationInfo)).GetComponent<tk2dSpriteCollectionData>();
			}
			
			return spriteCollectionForUI;
		}
	}
	
	public static LocalizationManager Instance{
		get
		{
			if (instance == null){
				GameObject found = GameObject.Find("LocalizationManager");
				if (found != null)
				{
					LocalizationManager manager = found.GetComponent<LocalizationManager>();
					if (manager != null)
					{
						instance = manager;
					} else {
						instance = found.AddComponent<LocalizationManager>();	
					}
				}
				else
				{
					found = new GameObject("LocalizationManager");
					instance = found.AddComponent<LocalizationManager>();
				}
			}
			return instance;
		}
	}
	
	public Language LanguageToUse{
		get{
			Init();
			return language;	
		}
	}
	
	public string LocalizationInfo{
		get{
			Init();
			// The switch reads the singleton's language, not this instance's. Chinese returns zh
			// here, while Init matched zh-Hans.
			switch (Instance.language)
			{
			case Language.Korean:
				return "ko";
			case Language.English:
				return "en";
			case Language.Japanese:
				return "ja";
			case Language.Chinese:
				return "zh";
			case Language.Italian:
				return "it";
			case Language.Franch:
				return "fr";
			case Language.German:
				return "de";
			case Language.Spanish:
				return "es";
			default:
				return "en";
			}
		}
	}

}
