using UnityEngine;
using TMPro;



public class RulesPage : MonoBehaviour
{
    void CloseRules()
    {
        Singleton<Game>.Instance.CloseRules();
    }

    void NextRulePage()
    {
        Singleton<Game>.Instance.NextRulesPage();
    }
}
