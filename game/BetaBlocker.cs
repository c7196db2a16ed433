/*
 * Shows or hides a blocking overlay from a saved flag, then refreshes that flag from a remote JSON
 * response. Start applies the saved value first, so the game is gated before the request returns.
 * The coroutine then stores the first number in the response and applies it again. Escape quits
 * while the overlay is visible.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;
using System.Collections;

public class BetaBlocker : MonoBehaviour {

    public GameObject blocker;
	// Use this for initialization
	void Start ()
	{
	    PullFromDisk();
        StartCoroutine ("GetText");
	}

    void PullFromDisk()
    {
        UpdateBlocker();
    }

    IEnumerator GetText () {
        WWW www = new WWW("http://beta-status.example/Beta.html");
        yield return www;
        
        try{

            JSONObject json = new JSONObject(www.text, -2, false, false);
            if (json.list.Count >= 1)
            {
                var isTrial = (int) json.list[0].i;
                SaveManager.SetInt("betaBlocked", isTrial);
                UpdateBlocker();
            }


        }catch(Exception e){
            Debug.Log(e);
        Debug.Log ("Problem Fetching Current Update");
            // If reading the response throws, the overlay is shown whatever the saved flag holds.
            blocker.gameObject.SetActive(true);
        }


    }
    
    string ReadTextFromUrl(string url)
    {
        using (var client = new WebClient())
        {
            using (var stream = client.OpenRead(url))
            {
                using (var textReader = new StreamReader(stream, Encoding.UTF8, true))
                {
                    return textReader.ReadToEnd();
                }
            }
        }
        
    }

    void UpdateBlocker()
    {
        // A stored 1, or no stored value, hides the overlay; any other number shows it.
        if(SaveManager.GetInt("betaBlocked",1) == 1)
        {
            blocker.gameObject.SetActive(false);
        }else
        {
            blocker.gameObject.SetActive(true);
        }
        
    }
	
	// Update is called once per frame
	void Update ()
	{
	    if (blocker.activeSelf && Input.GetKeyUp(KeyCode.Escape))
	    {
	        Application.Quit();
	    }
	}
}
