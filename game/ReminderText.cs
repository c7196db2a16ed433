/*
 * Groups a text with its ping-pong fader and mover components.
 */
using UnityEngine;
using TMPro;

public class ReminderText : MonoBehaviour
{
    public TextMeshPro text;
    public PingPongTextFader fader;
    public PingPongMover mover;
}
