using TMPro;
using UnityEngine;

public class VersionNum : MonoBehaviour
{
    public TextMeshPro versionNumText;
    // Use this for initialization
	void Start () {
	    versionNumText.text = "v1.05d";
	}
}
