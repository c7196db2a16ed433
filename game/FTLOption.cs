/*
 * One choice in an FTL event. The constructor sets the sacrifice, reward, card draws and flags for
 * its FTLOptionType, and the card options also write to the shared FTLEvent.currentCardTypes list.
 * OptionString builds the button label from icon tokens. Process draws any chosen card, checks and
 * pays the sacrifice, and removes a colonist if needed. It then grants rewards, cards or colonists
 * and returns to the Playing state.
 */
using UnityEngine;

public class FTLOption
{
	private FTLOptionType oType;

	public bool sacrificeColonist;
	/// <summary>
	/// Only controls whether the sacrifice appears in the label; Process pays sacrificeResources
	/// regardless.
	/// </summary>
	public bool hasSacrifice;
	public bool gainColonist;
	public int numCards;

	public Cost sacrificeResources = new Cost();
	public Cost rewardResources = new Cost();

	public string optionString = string.Empty;
	public string actionString = string.Empty;

	/// <summary>
	/// The ChooseCard options append to the shared list and read index 0, 1 or 2 straight after.
	/// They must be built in the order One, Two, Three on an empty list, which this constructor
	/// does not clear. CreatePlanet clears the list and fills index 0 itself.
	/// </summary>
	public FTLOption(FTLOptionType oType)
	{
		this.oType = oType;
		switch (oType)
		{
			case FTLOptionType.GainCard:
				numCards = 1;
				optionString = "Your scans reveal some schematics in the database.";
				actionString = "Scan";
				break;
			case FTLOptionType.GainTwoOxygen:
				rewardResources = new Cost(0, 2);
				optionString = "You send a probe and manage to locate some spare oxygen canisters.";
				actionString = "Send Probe";
				break;
			case FTLOptionType.SacrificeForMetal:
				optionString = "Your crewman laser cuts his way through the damaged airlock. The last thing you hear over the comms is a bloodcurdling beeping before the detonation. You salavage some of the debris.";
				actionString = "Send Crewman";
				rewardResources = new Cost(0, 0, 3, 0);
				sacrificeResources = new Cost(0,0,0,0,1);
				sacrificeColonist = true;
				hasSacrifice = true;
				break;
			case FTLOptionType.TakeSample:
				numCards = 1;
				actionString = "Research Sample";
				break;
			case FTLOptionType.SendMiningRobot:
				rewardResources = new Cost(0, 0, 2);
				sacrificeResources = new Cost(1);
				actionString = "Mine Metals";
				hasSacrifice = true;
				break;
			case FTLOptionType.Detonate:
				rewardResources = new Cost(0, 4);
				sacrificeResources = new Cost(0, 0, 1);
				actionString = "Detonate";
				hasSacrifice = true;
				break;
			case FTLOptionType.CreatePlanet:
				FTLEvent.currentCardTypes.Clear();
				FTLEvent.currentCardTypes.Add(Card.GetAllExploreCards().RandomElement());

				actionString = "Create " + Card.GetTitleText(FTLEvent.currentCardTypes[0]);
				break;
			case FTLOptionType.CreateMetal:
				rewardResources = new Cost(0, 0, 1);
				actionString = "Create Metal";
				break;
			case FTLOptionType.CreateLife:
				gainColonist = true;
				actionString = "Create Life";
				break;
			case FTLOptionType.ChooseCardOne:
				FTLEvent.currentCardTypes.Add(Card.GetNextPlayerCard(true, true));
				actionString = Card.GetTitleText(FTLEvent.currentCardTypes[0]);
				break;
			case FTLOptionType.ChooseCardTwo:
				FTLEvent.currentCardTypes.Add(Card.GetNextPlayerCard(true, true));
				actionString = Card.GetTitleText(FTLEvent.currentCardTypes[1]);
				break;
			case FTLOptionType.ChooseCardThree:
				FTLEvent.currentCardTypes.Add(Card.GetNextPlayerCard(true, true));
				actionString = Card.GetTitleText(FTLEvent.currentCardTypes[2]);
				break;
			case FTLOptionType.ConvertToMatter:
				actionString = "Convert to Matter";
				rewardResources = new Cost(1, 1, 1);
				break;
			case FTLOptionType.SendScientist:
				actionString = "Send Scientist";
				numCards = 2;
				sacrificeResources = new Cost(0, 0, 0, 0, 1);
				sacrificeColonist = true;
				hasSacrifice = true;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// The picked card is drawn first, before the sacrifice check. The ChooseCard and CreatePlanet
	/// options keep the default empty sacrifice.
	/// </summary>
	public void Process()
	{
		switch (oType)
		{
			case FTLOptionType.ChooseCardOne:
			case FTLOptionType.CreatePlanet:
				CardManager.Instance.DrawCard(FTLEvent.currentCardTypes[0], 7);
				break;
			case FTLOptionType.ChooseCardTwo:
				CardManager.Instance.DrawCard(FTLEvent.currentCardTypes[1], 7);
				break;
			case FTLOptionType.ChooseCardThree:
				CardManager.Instance.DrawCard(FTLEvent.currentCardTypes[2], 7);
				break;
			default:
				break;
		}

		// If the sacrifice can't be paid, the event popup is shown again so another option can be
		// picked, and nothing is paid or gained.
		if (!Player.Instance.CanAfford(sacrificeResources, Board.Instance.exploreCell))
		{
			FTLEvent.ShowPopup();
			Game.Instance.ShowReminderText("Can't afford that option");
			return;
		}

		Player.Instance.Pay(sacrificeResources);

		if (sacrificeColonist)
		{
			// Removes the first actor on the explore cell. This assumes the cell holds at least
			// one actor whenever sacrificeColonist is set, as for SacrificeForMetal and
			// SendScientist.
			Board.Instance.exploreCell.DestroyActor(Board.Instance.exploreCell.actors[0]);
		}

		Player.Instance.Gain(rewardResources);

		// Draws numCards cards from the deck; for example, SendScientist draws 2.
		for (int i = 0; i < numCards; i++)
		{
			Card.DrawCard();
		}
		if (gainColonist)
		{
			FTLEvent.eventCell.SpawnColonists();
		}

		Game.Instance.GoToState(InputState.Playing);
		Game.Instance.SetupHoverCard();
	}

	/// <summary>
	/// Tokens are turned into icons by Card.AddIcons. For example, SendScientist gives "Send
	/// Scientist\n{P} 1  {&gt;}  {C}{C}": the colonist sacrifice, an arrow, then one card token per
	/// draw.
	/// </summary>
	public string OptionString()
	{
		string str = string.Empty;
		str += actionString + "\n";
		if (hasSacrifice)
		{
			str += sacrificeResources.ResourceString();
			str += "  {>}  ";
		}
		str += rewardResources.ResourceString();
		for (int i = 0; i < numCards; i++)
		{
			str += "{C}";
		}

		if (gainColonist)
		{
			str += "{P}";
		}

		return Card.AddIcons(str);
	}
}
