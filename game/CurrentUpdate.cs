/*
 * Shows an update message on several text meshes and opens its link when clicked. Start first
 * shows the copy cached in SaveManager, if a positive id was saved. It then fetches a JSON array
 * in a coroutine, where entry 0 is the id, entry 1 the text and entry 2 the link.
 */
using UnityEngine;
using System.Collections;
using System.Net;
using System.IO;
using System.Collections.Generic;
using TMPro;

public class CurrentUpdate : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public TextMeshPro[] textMeshes;
	public string link = "http://blog.studio.example";
	public string text = "Follow the DevBlog for Patch Notes and New Releases!";

	// Use this for initialization
	void Start()
	{
		PullFromDisk();
		StartCoroutine("GetText");
	}

	void PullFromDisk()
	{
		// Without a saved id, the default text and link set on the component remain.
		if (SaveManager.GetInt("currUpdateId", -1) > 0)
		{
			link = SaveManager.GetString("currUpdateLink", string.Empty);
			text = SaveManager.GetString("currUpdateText", string.Empty);
		}
		UpdateText();
	}

	IEnumerator GetText()
	{
		var www = new WWW("http://studio.example/CurrentUpdate.html");

		yield return www;

		try
		{
			JSONObject j = new JSONObject(www.text);
			// Fetched values are stored and used only when both strings are non-empty and the id
			// differs from the cached one. A shorter array is ignored, and any exception is
			// logged, leaving the current text in place.
			if (j.list.Count >= 3)
			{
				if (j.list[2].str.Length > 0 && j.list[1].str.Length > 0 && SaveManager.GetInt("currUpdateId", -1) != (int)j.list[0].i)
				{
					SaveManager.SetInt("currUpdateId", (int)j.list[0].i);
					SaveManager.SetString("currUpdateText", j.list[1].str);
					SaveManager.SetString("currUpdateLink", j.list[2].str);
					link = j.list[2].str;
					text = j.list[1].str;
				}
				UpdateText();
			}

		}
		catch (System.Exception e)
		{
			Debug.Log(e);
			Debug.Log("Problem Fetching Current Update");
		}
	}

	private string ReadTextFromUrl(string url)
	{
		using (WebClient client = new WebClient())
		{
			using (Stream stream = client.OpenRead(url))
			{
				using (StreamReader reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}
	}

	private void OnEnable()
	{
		uiItem.OnClick += HandleButtonClicked;
	}

	private void OnDisable()
	{
		uiItem.OnClick -= HandleButtonClicked;
	}

	private void UpdateText()
	{
		foreach(TextMeshPro mesh in textMeshes)
		{
			mesh.text = text;
		}
	}

	void HandleButtonClicked()
	{
		Application.OpenURL(link);
	}
}

public class CurrentUpdateJSON
{
	public int id;
	public string text;
	public string link;
}
