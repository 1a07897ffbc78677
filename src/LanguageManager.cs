using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts, from the key=value lines of Resources/english.
/// </summary>
public class LanguageManager : MonoBehaviour
{
	public static LanguageManager Instance;

	private Dictionary<string, string> texts = new Dictionary<string, string>();

	void Awake()
	{
		Instance = this;
		foreach (string line in Resources.Load<TextAsset>("english").text.Split('\n'))
		{
			int split = line.IndexOf('=');
			if (split > 0)
			{
				texts[line.Substring(0, split)] = line.Substring(split + 1).Trim();
			}
		}
	}

	/// <summary>
	/// A key with no text comes back as it is.
	/// </summary>
	public string Get(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}
}
