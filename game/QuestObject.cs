using UnityEngine;

public class QuestObject : MonoBehaviour {
    public TMPro.TextMeshPro titleText;
    public TMPro.TextMeshPro mainText;

    public GameObject flameObject;
    
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
