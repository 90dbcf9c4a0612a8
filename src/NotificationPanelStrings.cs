/*
 * Holds constant notification texts; First_string_1 and First_string_2 are the text before and
 * after a gold amount.
 */
using UnityEngine;

public class NotificationPanelStrings  {
	public const string First_string_1 = "Here is a gift of ";
	public const string First_string_2 = " Golds. Collect now!";
	public const string You_have_enough_gold = "You have enough gold to unlock a new item. Unlock now!";
	public const string Watch_vide = "Watch a video to get more gold!";
}
