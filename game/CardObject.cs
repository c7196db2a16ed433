/*
 * Shows one card in the hand and handles clicks on it. SetCard fills the title, texts, cost,
 * colours and planet art from static Card lookups keyed by card type. UpdateDisplay then refreshes
 * the house count and the cell-dependent texts for a given RectCell, or for none. A click either
 * plays the card, discards it in discard mode, or plays a warning. Playing sets castingCard, which
 * stops TweenToPos from pulling the card back into its hand slot. Rotate and SetRotation turn the
 * rotater child, and MoveSortingLayersForward raises the draw order while the card is in focus and
 * restores it afterwards.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Collections.Generic;
using System;

public class CardObject : MonoBehaviour
{
	public Card card;

	public TextMeshPro mainText;
	public TextMeshPro afterText;
	public TextMeshPro titleText;
	public TextMeshPro placementText;
	public TextMeshPro costText;
	public TextMeshPro passiveText;

	public tk2dBaseSprite bgSprite;
	public tk2dBaseSprite bgTitleSprite;
	public tk2dUIItem uiItem;
	public Transform patternContainer;
	public Transform rotater;
	public bool castingCard = false;
	public float handYpos;
	public float handXpos;
	public Direction direction;
	public SpriteRenderer discardResourceSprite;
	public ResourceType discardResourceType;
	/// <summary>
	/// Filled in Awake from the child renderers present at that moment. MoveSortingLayersForward
	/// pairs this list with sortingLayers by index, so its order must not change between the
	/// forward and back calls.
	/// </summary>
	public List<Renderer> renderers = new List<Renderer>();
	public List<SetRendererSortingLayerAndSortingOrder> orderSorters;
	public Transform particleContainer;
	public SpriteRenderer planetSprite;
	/// <summary>
	/// Stays empty when the card type has no planet art; SetCard tests its length to decide whether
	/// to show planetSprite.
	/// </summary>
	private string planetSpriteName = string.Empty;
	private string soundName = string.Empty;
	/// <summary>
	/// Holds each renderer's sortingOrder, saved when the card moves forward, at the same index as
	/// in renderers.
	/// </summary>
	private List<int> sortingLayers = new List<int>();
	public GameObject housesDisplay;
	public TextMeshPro houseDisplayText;
	public BoxCollider cardCollider;

	void Awake()
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			renderers.Add(r);
		}
	}

	/// <summary>
	/// Must run before UpdateDisplay, the click handler or PlayCard, since they all read card.
	/// Passing a null cell to the Card text lookups gives the cell-independent versions of the
	/// texts.
	/// </summary>
	public void SetCard(Card card, bool onPopup = false)
	{
		this.card = card;
		// The true argument also finds a TooltipShower on an inactive child.
		var hover = GetComponentInChildren<TooltipShower>(true);
		hover.textToShow = Card.GetHoverText(card.type);

		titleText.text = Card.GetTitleText(card.type);
		titleText.fontSize = Card.GetTitleFontSize(card.type);

		mainText.text = Card.GetMiddleText(card.type, null);
		mainText.fontSize = Card.GetMiddleFontSize(card.type);

		afterText.text = Card.ProductionText(card.type, null);

		placementText.text = Card.PlacementText(card.type);

		costText.text = Card.CostText(card.type);

		passiveText.text = Card.GetPassiveText(card.type, null);
		passiveText.fontSize = Card.GetBottomFontSize(card.type);

		bgSprite.color = Card.GetBackgroundColor(card.type);
		bgTitleSprite.color = Card.GetTitleBackgroundColor(card.type);

		discardResourceSprite.gameObject.SetActive(false);

		planetSpriteName = Card.GetPlanetSpriteName(card.type);
		if (planetSpriteName.Length > 0)
		{
			planetSprite.gameObject.SetActive(true);
			planetSprite.sprite = Helpers.GetSprite(Card.GetPlanetSpriteName(card.type));
			planetSprite.color = Card.GetPlanetSpriteColor(card.type);
		}

		if (card.type == CardType.OpenSpace)
		{
			bgSprite.SetScaleY(0.99f);
		}

		UpdateDisplay(null);
	}

	private void OnEnable()
	{
		uiItem.OnClick += HandleCardClicked;
	}

	private void OnDisable()
	{
		uiItem.OnClick -= HandleCardClicked;
	}

	public void SetVerticalPos(float yPos)
	{
		handYpos = yPos;
		TweenToPos();
	}

	/// <summary>
	/// DOKill stops any running move so the new tween doesn't fight an older one. Both axes take
	/// 0.3 seconds.
	/// </summary>
	public void TweenToPos()
	{
		if (castingCard)
		{
			return;
		}
		transform.DOKill();
		transform.DOLocalMoveY(handYpos, 0.3f);
		transform.DOLocalMoveX(handXpos, 0.3f);
	}

	bool CanPlayCard()
	{
		return Game.Instance.inputState == InputState.Playing && Player.Instance.CanAfford(Card.GetCost(card.type));
	}

	/// <summary>
	/// Order matters. CanPlayCard needs the Playing state, so in Discarding it is false and the
	/// discard branch is reached. Affordability is checked before the wrong-state warning, so an
	/// unaffordable card reports its cost first.
	/// </summary>
	void HandleCardClicked()
	{
		if (Game.Instance.IsGameOver() || PopupManager.Instance.BlockBoardActions() ) return;

		if (CanPlayCard())
		{
			PlayCard();
		}
		else if (Game.Instance.inputState == InputState.Discarding)
		{
			CardManager.Instance.DiscardCard(this);
			Game.Instance.GoToBaseState();
		}
		else if (!Player.Instance.CanAfford(card))
		{
			SoundManager.Instance.PlaySound("low boop");
			Game.Instance.ShowReminderText("Can't afford card!");

		}
		else if (Game.Instance.inputState != InputState.Playing)
		{
			SoundManager.Instance.PlaySound("warning");
			Game.Instance.ShowReminderText("Finish your action!");

		}
	}

	/// <summary>
	/// Takes the next type from the shared CardManager.discardResourceTypes pool. When the pool is
	/// empty, it is refilled with ResourceType values 1 to 5, one each, and shuffled, so every five
	/// calls hand out each of those types once. The outer loop runs a single time.
	/// </summary>
	internal void SetDiscardResource()
	{
		if (CardManager.discardResourceTypes.Count < 1)
		{
			for (int j = 0; j < 1; j++)
			{
				for (int i = 1; i <= 5; i++)
				{
					CardManager.discardResourceTypes.Add((ResourceType)i);
				}
			}
			CardManager.discardResourceTypes.Shuffle();
		}
		discardResourceType = CardManager.discardResourceTypes[0];
		CardManager.discardResourceTypes.RemoveAt(0);
		UpdateDiscardResourceSprite();
	}

	public void UpdateDiscardResourceSprite()
	{
		discardResourceSprite.gameObject.SetActive(true);
		discardResourceSprite.sprite = Player.GetResourceSprite(discardResourceType);
		discardResourceSprite.color = Player.GetResourceColor(discardResourceType);
	}

	/// <summary>
	/// Direction values are treated as 1 to 4 and wrap. For example, 4 turned right becomes 5 and
	/// wraps to 1, and 1 turned left becomes 0 and wraps to 4. Each turn direction plays its own
	/// sound.
	/// </summary>
	public void Rotate(bool right = true)
	{
		int directionInt = (int) direction;
		directionInt = right ? directionInt + 1 : directionInt - 1;
		if(directionInt == 5)
		{
			directionInt = 1;
		}
		if(directionInt == 0)
		{
			directionInt = 4;
		}
		SetRotation((Direction)directionInt);
		soundName = right ? "WCShort6" : "WCShort5";
		SoundManager.Instance.PlaySound(soundName);
	}

	/// <summary>
	/// Uses the same angles that SetRotation tweens to: Down 0, Right 90, Up 180, Left 270. Any
	/// other value gives 0.
	/// </summary>
	public float GetZRotation()
	{
		switch (direction)
		{
			case Direction.Up:
				return 180f;
			case Direction.Left:
				return 270f;
			case Direction.Right:
				return 90f;
			case Direction.Down:
				return 0f;
		}

		return 0f;
	}

	/// <summary>
	/// RotateMode.Fast turns by the shortest path. The switch then tweens the rotater to the angle
	/// for the new direction over 0.3 seconds.
	/// </summary>
	public void SetRotation(Direction d)
	{
		direction = d;
		rotater.DOKill();
		var mode = RotateMode.Fast;
		rotater.DORotate(new Vector3(0f, 0, 90f), 0.3f, mode);

		switch (direction)
		{
			case Direction.Up:
				rotater.DORotate(new Vector3(0, 0, 180f), 0.3f, mode);
				break;
			case Direction.Left:
				rotater.DORotate(new Vector3(0, 0, 270f), 0.3f, mode);
				break;
			case Direction.Right:
				rotater.DORotate(new Vector3(0, 0, 90f), 0.3f, mode);
				break;
			case Direction.Down:
				rotater.DORotate(new Vector3(0, 0, 0f), 0.3f, mode);
				break;
		}
	}

	/// <summary>
	/// The card is registered in CardManager as the casting card before card.Play runs. castingCard
	/// keeps TweenToPos from moving it back while it flies to local (-400, 300) and the hand
	/// container drops. It is removed from both hand lists.
	/// </summary>
	private void PlayCard()
	{
		CardManager.Instance.castingCardType = card.type;
		CardManager.Instance.castingCardObject = this;
		SoundManager.Instance.PlaySound("doo dee");
		castingCard = true;
		transform.DOKill();
		transform.DOLocalMoveY(300f, 0.3f);
		transform.DOLocalMoveX(-400f, 0.3f);
		CardManager.Instance.handContainer.DOKill();
		CardManager.Instance.handContainer.DOLocalMoveY(-75f, 0.5f);
		CardManager.Instance.hand.Remove(card.type);
		CardManager.Instance.handCardObjects.Remove(this);
		card.Play();
	}

	/// <summary>
	/// Unity's overloaded null check also catches an object that has already been destroyed, so
	/// repeated calls do nothing.
	/// </summary>
	public void CleanUp()
	{
		if (this != null && gameObject != null)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// With a null cell the counter reads "0/N" and is shown only when N is above 0. With a cell it
	/// reads settled over N, for example "2/3", and is shown when either number is positive.
	/// </summary>
	public void UpdateDisplay(RectCell cell)
	{
		housesDisplay.SetActive(Card.GetNumHouses(card.type, cell) > 0 || (cell != null && cell.numSettled > 0));
		houseDisplayText.text = string.Format("{0}/{1}", 0, Card.GetNumHouses(card.type, cell));
		if (cell != null)
		{
			houseDisplayText.text = string.Format("{0}/{1}", cell.numSettled, Card.GetNumHouses(card.type, cell));
		}
		passiveText.text = Card.GetPassiveText(card.type, cell);
		mainText.text = Card.GetMiddleText(card.type, cell);
		afterText.text = Card.ProductionText(card.type, cell);
	}

	/// <summary>
	/// Forward saves every renderer's order and adds 100 (5 becomes 105), then sets the planet to
	/// 102 and the afterText meshes to 110. Back restores the saved orders by index. The planet and
	/// afterText are reset to the fixed values 9 and 10 instead.
	/// </summary>
	public void MoveSortingLayersForward(bool forward)
	{
		if (forward)
		{
			sortingLayers.Clear();
			foreach (Renderer rend in renderers)
			{
				sortingLayers.Add(rend.sortingOrder);
			}
			int i = 0;
			foreach (Renderer rend in renderers)
			{
				rend.sortingOrder = sortingLayers[i] + 100;
				i++;
			}

			planetSprite.sortingOrder = 102;

			foreach (MeshRenderer rend in afterText.GetComponentsInChildren<MeshRenderer>())
			{
				rend.sortingOrder = 110;
			}
		}
		else
		{
			int i = 0;
			foreach (Renderer rend in renderers)
			{
				// Renderers with no saved entry keep their order; for example, calling back before
				// any forward call changes no renderer.
				if (i < sortingLayers.Count)
					rend.sortingOrder = sortingLayers[i];
				i++;
			}

			planetSprite.sortingOrder = 9;

			foreach (MeshRenderer rend in afterText.GetComponentsInChildren<MeshRenderer>())
			{
				rend.sortingOrder = 10;
			}
		}
	}
}
