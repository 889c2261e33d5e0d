/*
 * Loads audio clips from Resources by name, from either the general Audio folder or the battle
 * subfolder. A missing or non-audio asset yields null through the as cast.
 */
using UnityEngine;

public class ResourceRouter{
	private const string AUDIO_FORMAT = "Audio/{0}";
	private const string AUDIO_War_FORMAT = "Audio/new_audio/Battle/{0}";
	
	public ResourceRouter(){}

	public static AudioClip LoadAudio(string name){
		string path = string.Format(AUDIO_FORMAT, name);
		AudioClip clip = Resources.Load(path) as AudioClip;
		return clip;
	}
	public static AudioClip LoadWarAudio(string name){
		string path = string.Format(AUDIO_War_FORMAT, name);
		AudioClip clip = Resources.Load(path) as AudioClip;
		return clip;
	}
}
