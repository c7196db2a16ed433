/*
 * Keeps the player's stock of three resources and refreshes most of the HUD after they change. A
 * gain either lands at once or is deferred: a deferred gain queues its count for that type and
 * flies an icon to the type's readout, and the count joins the stock only when a tween finishes.
 * NumResource, and so CanAfford and the oxygen checks, treat queued counts as already owned, while
 * the readouts show only landed amounts. Init must run before any gain or spend, because it
 * creates the per-type queues; it then zeroes the stock and grants the starting hydrogen and
 * oxygen.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using System.Linq;

public class Player : Singleton<Player> {	
	/// <summary>
	/// Holds three entries after ResetResources; every access uses the enum value minus one, so
	/// only types whose values are 1 to 3 may index it.
	/// </summary>
	public List<int> resourceTypeValues;		// Index 0 corresponds to ResourceType.Hydrogen, etc.	
	public List<TextMeshPro> resourceTypeDisplays;

    /// <summary>
    /// Military total seen at the previous display refresh, so that only increases count toward a
    /// GainMilitary goal.
    /// </summary>
    int oldMilitaryValue = 0;

	public List<List<GameObject>> gainedResourceObjects = new List<List<GameObject>>();		// These are delayed display numbers
	/// <summary>
	/// One first-in, first-out queue of pending counts per type; only ProcessNextResource moves
	/// them into the stock.
	/// </summary>
	public List<List<int>> gainedResouceCounts = new List<List<int>>();			// that show up when we gain resources

	public static Sprite GetResourceSprite(ResourceType type) {
		switch (type) {
		case ResourceType.Hydrogen:
			return Helpers.GetSprite("atom");
		case ResourceType.Oxygen:
			return Helpers.GetSprite("scuba-tanks");
		case ResourceType.Metal:
			return Helpers.GetSprite("metal");
        case ResourceType.Colonist:
			return Helpers.GetSprite("person");
		case ResourceType.Card:
			return Helpers.GetSprite("cardiconbig");
		}
		// Any type without a case gets the laurel crown sprite.
		return Helpers.GetSprite("laurel-crown");
	}

	public static Color GetResourceColor(ResourceType type) {
		switch (type) {
		case ResourceType.Hydrogen:
			return Helpers.HexToColor("D88215FF");
		case ResourceType.Oxygen:
			return Helpers.HexToColor("5985C0FF");
		case ResourceType.Metal:
            return Helpers.HexToColor("88481BFF");
		case ResourceType.Card:
			return Helpers.HexToColor("FFD800");
		case ResourceType.Colonist:
			return (Color.white);
		}

		return (Color.white);
	}

	public void ResetResources() {
		resourceTypeValues.Clear();
		for (int i = 0; i < 3; i++) {
			resourceTypeValues.Add(0);
		}
		UpdateResourceDisplay();
	}

	/// <summary>
	/// Rebuilds every HUD readout from stock and board state, then re-renders all card displays;
	/// each spend, pay, board gain and instant gain here ends with a call to it.
	/// </summary>
	public void UpdateResourceDisplay() {
		for (int i = 0; i < 3; i++) {
			// Shows landed amounts only; queued counts are added to the text when they land.
			resourceTypeDisplays[i].text = resourceTypeValues[i].ToString();
		}

		// IzuMode shows the settled count alone; other modes show it against the goal, such as
		// 3/10.
		if (Game.gameMode == GameMode.IzuMode) {
            Game.Instance.playerScoreText.text = string.Format("{0}", Board.Instance.NumSettled());
        } else {
            Game.Instance.playerScoreText.text = string.Format("{0}/{1}", Board.Instance.NumSettled(), Game.Instance.playerScoreGoal);	
        }

        Game.Instance.oxygenDepletionText.text = string.Format("<sprite=\"icons\" name=\"person\" color=#67A52CFF> {0}", 
            Board.Instance.NumExposedColonists());
        UpdateOxygenIndicator();
        Game.Instance.habitatsText.text = string.Format("<sprite=\"icons\" name=\"habitat\"> {0}", 
            Board.Instance.NumHabitats());
        Game.Instance.readyColonistsText.text = string.Format("Ready: <sprite=\"icons\" name=\"person\" color=#67A52CFF> {0}", 
            Board.Instance.NumReadyColonists());

        if (Board.Instance.NumHabitats() < 1) {
            Game.Instance.habitatsText.text = string.Empty;
        }

        Game.Instance.militaryTotalText.text = Board.Instance.TotalMilitary().ToString();
        // With oldMilitaryValue 3 and a total of 5, progress rises by 2; a drop adds nothing but
        // lowers the baseline, so regaining that military counts again.
        if (Game.Instance.GetCurrentConditionType() == ConditionType.GainMilitary && Board.Instance.TotalMilitary() > oldMilitaryValue) {
            Goal.IncreaseGoalProgress(Board.Instance.TotalMilitary() - oldMilitaryValue);
        }
        oldMilitaryValue = Board.Instance.TotalMilitary();

        Game.Instance.CheckGoalCompletion();

        // Update card displays
        foreach (var cardObject in CardManager.Instance.handCardObjects) {
            cardObject.UpdateDisplay(null);
        }
        foreach (var cell in Board.Instance.AllCells()) {
            if (cell.GetCardType() != CardType.None) {
                cell.cardObject.UpdateDisplay(cell);
            }
        }
        if (Game.Instance.currentGoal != null && Game.Instance.rewardCard != null) {
            Game.Instance.rewardCard.UpdateDisplay(null);
        }

		// QUESTS
        if (Board.Instance.TotalMilitary() >= 10 && UnlockManager.QuestActive(QuestType.HaveMilitary)) {
            UnlockManager.ConditionMet(QuestType.HaveMilitary);
        }
		if (Board.Instance.NumExposedColonists() >= 10 && UnlockManager.QuestActive(QuestType.HaveColonists)) {
            UnlockManager.ConditionMet(QuestType.HaveColonists);
        }

        Game.Instance.productionTotalsTextMesh.text = Board.Instance.GetProductionTotalsString();
	}

    public void UpdateOxygenIndicator() {
        // Green when oxygen, counting queued gains, covers the exposed colonists' need; for
        // example, 3 colonists needing 2 each need 6, so 5 oxygen turns the text red.
        Game.Instance.oxygenDepletionText.color = (Board.Instance.NumExposedColonists() * 
            Game.GetColonistOxygenAmount() <= Player.Instance.NumResource(ResourceType.Oxygen)) ?
            Helpers.HexToColor("67A52CFF") : Color.red;
    }

	/// <summary>
	/// Credits goal progress when the current condition matches the type; it runs when an amount
	/// lands, so a deferred gain counts once, on arrival.
	/// </summary>
	void ProcessResourceGained(ResourceType type, int count) {
		// GOALS
		if (type == ResourceType.Oxygen && Game.Instance.GetCurrentConditionType() == ConditionType.Gain6Oxygen) {
			Goal.IncreaseGoalProgress(count);
		}
		if (type == ResourceType.Hydrogen && Game.Instance.GetCurrentConditionType() == ConditionType.Gain8Hydrogen) {
			Goal.IncreaseGoalProgress(count);
		}
		if (type == ResourceType.Metal && Game.Instance.GetCurrentConditionType() == ConditionType.Gain4Metal) {
			Goal.IncreaseGoalProgress(count);
		}
	}

	/// <summary>
	/// Adds count at once when instant, with negatives subtracting; otherwise a count above zero is
	/// queued and animated, and zero or less does nothing.
	/// </summary>
	internal void GainResource(ResourceType type, int count = 1, bool instant = false, 
        Vector3 origin = new Vector3(), bool mainCameraPos = false) {
		if (mainCameraPos) {
			origin = Helpers.TranslateFromMainWorldToTk2dWorld(origin);
		}

		if (instant) {
			resourceTypeValues[(int)type - 1] += count;
			ProcessResourceGained(type, count);
			UpdateResourceDisplay();
			CheckForSuffocationEnd();
		} else {
			if (count > 0) {
				GameObject iconObject = Helpers.Create("GainedResourceObject");
				iconObject.transform.position = Game.Instance.tk2dCamera.ScreenToWorldPoint(Input.mousePosition);
				// A zero vector means no origin was passed, so an origin at exactly world zero
				// also falls back to the mouse position.
				if (origin != new Vector3()) {
					iconObject.transform.position = origin;
				}

				// Queued before the tween starts, so NumResource already includes it while the
				// icon is flying.
				gainedResouceCounts[(int)type - 1].Add(count);
				iconObject.transform.DOMove(resourceTypeDisplays[(int)type - 1].transform.position, 2f).SetEase(Ease.OutQuint).OnComplete(
					() => {
						// Lands the oldest queued count for this type; every tween lasts 2
						// seconds, so they finish in the order they were queued.
						ProcessNextResource(type);
					}
				).Play();
				Temporary temporary = iconObject.GetComponent<Temporary>();
				temporary.mLifespan = 2f;
				SpriteRenderer spriteRenderer = iconObject.GetComponent<SpriteRenderer>();
				spriteRenderer.color = GetResourceColor(type);
                spriteRenderer.sprite = GetResourceSprite(type);
				gainedResourceObjects[(int)type - 1].Add(iconObject);
				// A queued oxygen gain can end suffocation before its icon arrives.
				CheckForSuffocationEnd();
			}
		}
	}

	void CheckForSuffocationEnd() {
		// Oxygen counts queued gains here, so stock at or above zero ends the suffocating state.
		if (NumResource(ResourceType.Oxygen) >= 0 && Game.Instance.inputState == InputState.Suffocating) {
			Game.Instance.GoToNextTurn();
			resourceTypeDisplays[(int)ResourceType.Oxygen - 1].text = "0";
			Game.Instance.ShowReminderText(Card.AddIcons("Sufficient{O} provided for exposed {P}"));
		}
	}

	public int NumResource(ResourceType type) {
		int pendingCount = 0;
		// For example, 2 landed hydrogen with queued gains of 3 and 1 returns 6.
		foreach (var count in gainedResouceCounts[(int)type - 1]) {
			pendingCount += count;
		}
		return resourceTypeValues[(int)type - 1] + pendingCount;
	}

	int resouceIndex = 0;
	/// <summary>
	/// The sound plays even when CleanUpDelayedResourceCounters has emptied the queue, after which
	/// nothing else happens.
	/// </summary>
	void ProcessNextResource(ResourceType type) {
		SoundManager.Instance.PlaySound("Pickup10");
		resouceIndex = (int)type - 1;
		if (gainedResouceCounts[resouceIndex].Count < 1) {
			return;
		}

		// A floating +n label appears only for gains above 1.
		if (gainedResouceCounts[resouceIndex][0] > 1) {
            Game.Instance.ShowReminderText("+" + gainedResouceCounts[resouceIndex][0], 20f, resourceTypeDisplays[resouceIndex].transform.position, GetResourceColor(type), true, false);
        }

		resourceTypeValues[resouceIndex] += gainedResouceCounts[resouceIndex][0];
		ProcessResourceGained(type, gainedResouceCounts[resouceIndex][0]);
		// Adding to the stock before removing from the queue keeps NumResource's total unchanged.
		gainedResouceCounts[resouceIndex].RemoveAt(0);

		resourceTypeDisplays[resouceIndex].text = resourceTypeValues[resouceIndex].ToString();
	}

	/// <summary>
	/// Queued counts are dropped without landing, so any later ProcessNextResource call finds an
	/// empty queue and returns.
	/// </summary>
	public void CleanUpDelayedResourceCounters() {
		foreach (var iconGameObjects in gainedResourceObjects) {
			foreach (var gameObject in iconGameObjects) {
				gameObject.DestroySelf();
			}
			iconGameObjects.Clear();
		}
		foreach (var counters in gainedResouceCounts) {
			counters.Clear();
		}
	}

	public void Init() {
		// The queues are created only on the first call, so repeated calls reuse them.
		if (gainedResouceCounts.Count < 1) {
			for (int i = 0; i < 3; i++) {
				gainedResouceCounts.Add(new List<int>());
			}
		}
		if (gainedResourceObjects.Count < 1) {
			for (int i = 0; i < 3; i++) {
				gainedResourceObjects.Add(new List<GameObject>());
			}
		}

		// Dropping pending gains first stops them from landing on the new starting stock.
		CleanUpDelayedResourceCounters();
		ResetResources();
		GainResource(ResourceType.Hydrogen, 5, true);
		// Starts with 5 hydrogen, and 5 oxygen in hardcore mode or 2 otherwise.
		GainResource(ResourceType.Oxygen, (Game.hardcoreMode) ? 5 : 2, true);

		// Reset after the refreshes above, so the next refresh measures military progress from
		// zero.
		oldMilitaryValue = 0;
    }

	internal void SpendResource(ResourceType type, int count, bool showAlert=true) {
		// No floor is applied, so the stock can go negative.
		resourceTypeValues[(int)type - 1] -= count;
		if (count > 0) {
            Game.Instance.ShowReminderText("-" + count.ToString(), 10f, resourceTypeDisplays[(int)type - 1].transform.position, GetResourceColor(type), true, true);
			// Warns only at totals of 1 or 2, counting queued gains.
			if (type == ResourceType.Hydrogen && NumResource(ResourceType.Hydrogen) <= 2 && NumResource(ResourceType.Hydrogen) > 0) {
				if (showAlert) {
					Game.Instance.ShowReminderText("<sprite=\"icons\" name=\"hydrogen\">  is low!");
				}
			}
		}
		UpdateResourceDisplay();
	}

	public bool CanAfford(Card card) {
		for (int i = 0; i < 3; i++) {
			if (!CanAfford(Card.GetCost(card.type))) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A colonist cost is checked against the cell's colonists only when a cell is given.
	/// </summary>
	public bool CanAfford(Cost cost, RectCell cell = null) {
		for (int i = 0; i < 3; i++) {
			if (NumResource((ResourceType)(i + 1)) < cost.values[i]) {
				return false;
			}
		}
        if (cell != null && cost.Get(ResourceType.Colonist) > 0 && cell.NumColonists() < cost.Get(ResourceType.Colonist)) {
            return false;
        }
		return true;
    }

	/// <summary>
	/// Each SpendResource call also refreshes the display before the final refresh here.
	/// </summary>
	public void Pay(Cost cost, System.Action donePayingCallback=null) {
		for (int i = 0; i < 3; i++) {
				SpendResource((ResourceType)(i + 1), cost.values[i]);
		}
		UpdateResourceDisplay();
    }

	/// <summary>
	/// A colonist amount above zero needs a non-null cell.
	/// </summary>
	public void Gain(Cost cost, RectCell cell = null) {
		for (int i = 0; i < 3; i++) {
			GainResource((ResourceType)(i + 1), cost.values[i]);
		}

		if (cost.Get(ResourceType.Colonist) > 0) {
            // Check if valid placement
            for (int i = 0; i < cost.Get(ResourceType.Colonist); i++) {
                // The cell is checked again before each single spawn, so the third argument
                // changes once it holds 4 or more colonists.
                if (cell.NumColonists() < 4) {
                    cell.SpawnColonists(1, true);
                } else {
                    cell.SpawnColonists(1, true, false);
                }
            }
        }
		if (cost.Get(ResourceType.Card) > 0) {
            for (int i = 0; i < cost.Get(ResourceType.Card); i++) {
                CardManager.Instance.DrawCard(CardType.None, 7, false);
            }
        }
        UpdateResourceDisplay();
    }

	internal void ShowFTLEvent(RectCell cell) {
		FTLEvent.ShowFTLEventPopup(cell);
	}
}
