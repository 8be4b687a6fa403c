/*
 * Maps the device's system language to a short language code; Chinese gives zh-Hans, and any
 * language not listed gives en.
 */
using System;
using UnityEngine;

public class RungameConfig
{
	public static String getCurrentLanguage() {
		switch(Application.systemLanguage) {
		case SystemLanguage.Korean:
			return "ko";
		case SystemLanguage.Japanese:
			return "ja";
		case SystemLanguage.Chinese:
			return "zh-Hans";
		case SystemLanguage.Italian:
			return "it";
		case SystemLanguage.French:
			return "fr";
		case SystemLanguage.German:
			return "de";
		case SystemLanguage.Spanish:
			return  "es";
		}
		return "en";
	}
}
