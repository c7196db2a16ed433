/*
 * Empty MonoBehaviour base that the popup classes derive from.
 */
using UnityEngine;

public class Popup : MonoBehaviour {}
