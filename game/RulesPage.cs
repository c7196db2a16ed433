/*
 * Forwards rules page close and next-page actions to Game.
 */
using UnityEngine;
using TMPro;



public class RulesPage : MonoBehaviour
{
    void CloseRules()
    {
        Game.Instance.CloseRules();
    }

    void NextRulePage()
    {
        Game.Instance.NextRulesPage();
    }
}
