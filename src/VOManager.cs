using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fighters' special voice lines; a clip is named VO id, underscore, line name ("butler_HAHA").
/// </summary>
public class VOManager : MonoBehaviour
{
	public static VOManager Instance;

	public List<AudioClip> SpecialClips = new List<AudioClip>();

	void Awake()
	{
		Instance = this;
	}

	public AudioClip GetSpecialClip(string voId, string clipName)
	{
		return SpecialClips.Find(clip => clip.name == voId + "_" + clipName);
	}
}
