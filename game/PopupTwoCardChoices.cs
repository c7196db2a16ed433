/*
 * A popup offering a choice of two cards; the hand is not refilled while one shows.
 */
using UnityEngine;

public class PopupTwoCardChoices : Popup {}
