/*
 * Shows a tooltip while the mouse is over the tk2dUIItem on the same object: textToShow in a
 * TooltipObject, or, for TooltipType.Card, the card of cardType. Hovering out (or disabling)
 * removes it.
 */
using UnityEngine;

public class TooltipShower : MonoBehaviour
{
	public TooltipType tooltipType;
	public CardType cardType;
	public string textToShow = string.Empty;

	tk2dUIItem uiItem;
	GameObject shownTooltip;

	void OnEnable()
	{
		uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null)
		{
			uiItem.OnHoverOver += ShowTooltip;
			uiItem.OnHoverOut += HideTooltip;
		}
	}

	void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnHoverOver -= ShowTooltip;
			uiItem.OnHoverOut -= HideTooltip;
		}
		HideTooltip();
	}

	void ShowTooltip()
	{
		HideTooltip();
		if (tooltipType == TooltipType.Card)
		{
			CardObject cardObject = Helpers.CreateInstance<CardObject>("Card", transform);
			cardObject.cardCollider.enabled = false;
			cardObject.SetCard(new Card(cardType), true);
			shownTooltip = cardObject.gameObject;
		}
		else if (!string.IsNullOrEmpty(textToShow))
		{
			TooltipObject tooltip = Helpers.CreateInstance<TooltipObject>("TooltipObject", transform);
			tooltip.tooltipText.text = textToShow;
			tooltip.SetPositionFromWorldPosition(transform.position);
			shownTooltip = tooltip.gameObject;
		}
	}

	void HideTooltip()
	{
		if (shownTooltip != null)
			shownTooltip.DestroySelf();
		shownTooltip = null;
	}
}
