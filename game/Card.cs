/*
 * Holds the card catalogue and the deck logic. Each CardType is looked up through parallel switch
 * tables that give its title, art, colours, font sizes, placement rules, cost, military, habitat
 * count and ability text. AddIcons turns the {X} tokens in those texts into sprite tags for
 * display. Static lists serve as shuffled decks: the GetNext methods deal from the front and
 * rebuild a deck from an unlock-filtered integer range when it is empty. When a card acts,
 * DoComesIntoPlayAbility, DoAbility, DoSettleAbility and DoProductionAbility apply its effect
 * through the Player, Board and CardManager singletons, and CanActivateAbility decides beforehand
 * whether an activation is allowed.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Card
{
    /// <summary>
    /// Filled once in the constructor from GetHoverText and returned by GetDescriptionText.
    /// GetHoverText currently gives an empty string for every type, so this stays empty.
    /// </summary>
    public string descText = string.Empty;

    /// <summary>
    /// Shared decks, one per card family, dealt from index 0 by the GetNext methods. An empty list
    /// means the next deal rebuilds and reshuffles that deck. ResetLists clears the first three but
    /// not homeworldCards.
    /// </summary>
    public static List<CardType> exploreCards = new List<CardType>();
    public static List<CardType> playerCards = new List<CardType>();
    public static List<CardType> deepSpaceCards = new List<CardType>();
    public static List<CardType> homeworldCards = new List<CardType>();

    /// <summary>
    /// Inclusive upper bounds of the integer ranges the GetAll methods cast to CardType: explore
    /// scans 10 to 13, homeworlds 20 to 28, player cards 100 to 139 and deep space 300 to 307.
    /// Raising a bound adds the next integers to that deck.
    /// </summary>
    public const int MAX_EXPLORE = 13;
    public const int MAX_PLAYER = 139;
    public const int MAX_DEEP_SPACE = 307;
    public const int MAX_HOMEWORLD = 28;

    public static int MAX_INDEX = 2;

    public CardType type;

    /// <summary>
    /// Cell used by SpawnColonist. Popup button callbacks take no arguments, so the colonist
    /// options in DoAbility reach the cell only through this field. It must point at the activated
    /// cell before such a popup button is pressed.
    /// </summary>
    public static RectCell lastActivatedCell;
    public static Actor lastActivatedActor;
    /// <summary>
    /// Set to MirrorAnomaly while that card's activation popup waits for a choice. Every button of
    /// that popup sets it back to None.
    /// </summary>
    public static CardType choosingCardOption = CardType.None;
    private static RectCell lastComesIntoPlayCell;

    /// <summary>
    /// Caches the hover text for the type, then stores the type; the order does not matter because
    /// GetHoverText is static.
    /// </summary>
    public Card(CardType type)
    {
        descText = GetHoverText(type);
        this.type = type;
    }

    /// <summary>
    /// Empties the explore, player and deep-space decks, so the next GetNext call for each rebuilds
    /// and reshuffles it. homeworldCards and scavengesList keep their contents.
    /// </summary>
    public static void ResetLists()
    {
        exploreCards.Clear();
        playerCards.Clear();
        deepSpaceCards.Clear();
    }

    /// <summary>
    /// Builds a fresh shuffled explore deck from the integers 10 through MAX_EXPLORE, cast to
    /// CardType. With mustBeUnlocked false every value in the range is added. With true only values
    /// UnlockManager reports as unlocked are added, so the result can be empty.
    /// </summary>
    public static List<CardType> GetAllExploreCards(bool mustBeUnlocked = false)
    {
        List<CardType> newList = new List<CardType>();
        for (int i = 10; i <= MAX_EXPLORE; i++) {
            if (UnlockManager.IsUnlocked((CardType) i) || !mustBeUnlocked)
                newList.Add((CardType) i);
        }
        Helpers.Shuffle(newList);
        return newList;
    }

    /// <summary>
    /// Same pattern for homeworlds over 20 through MAX_HOMEWORLD. Callers can turn shuffle off to
    /// get the cards in range order.
    /// </summary>
    public static List<CardType> GetAllHomeworlds(bool mustBeUnlocked, bool shuffle = true)
    {
        List<CardType> newList = new List<CardType>();
        for (int i = 20; i <= MAX_HOMEWORLD; i++) {
            if (UnlockManager.IsUnlocked((CardType) i) || !mustBeUnlocked)
                newList.Add((CardType) i);
        }
        if (shuffle)
            Helpers.Shuffle(newList);
        return newList;
    }

    /// <summary>
    /// Player deck: scans 100 through MAX_PLAYER under the unlock rule, takes MirrorAnomaly out,
    /// and adds InfestedColony under the same unlock rule.
    /// </summary>
    public static List<CardType> GetAllPlayerCards(bool mustBeUnlocked = true, bool shuffle = true, bool overrideIzu = false)
    {
        List<CardType> newList = new List<CardType>();
        for (int i = 100; i <= MAX_PLAYER; i++) {
            if (UnlockManager.IsUnlocked((CardType) i) || !mustBeUnlocked)
                newList.Add((CardType) i);
        }

        // MirrorAnomaly is kept out of the player deck. List.Remove takes out one occurrence, and
        // the range scan adds each value at most once.
        if (newList.Contains(CardType.MirrorAnomaly))
            newList.Remove(CardType.MirrorAnomaly);
        if (UnlockManager.IsUnlocked(CardType.InfestedColony) || !mustBeUnlocked)
            newList.Add(CardType.InfestedColony);

        // In IzuMode the filtered list is thrown away and replaced by
        // RaceManager.GetWeeklyPlayerCards, so mustBeUnlocked has no effect. overrideIzu keeps the
        // normal list. Shuffling applies to either result.
        if (Game.gameMode == GameMode.IzuMode && !overrideIzu)
        {
            newList.Clear();
            newList.AddRange(RaceManager.GetWeeklyPlayerCards());
        }

        if (shuffle)
            Helpers.Shuffle(newList);

        return newList;
    }

    public static List<CardType> GetAllDeepSpaceCards(bool mustBeUnlocked)
    {
        List<CardType> newList = new List<CardType>();
        for (int i = 300; i <= MAX_DEEP_SPACE; i++) {
            if (UnlockManager.IsUnlocked((CardType) i) || !mustBeUnlocked)
                newList.Add((CardType) i);
        }
        Helpers.Shuffle(newList);
        return newList;
    }

    /// <summary>
    /// Deals the top explore card. An empty deck is rebuilt first. If the deck holds the card that
    /// UnlockManager.GetShowcaseCard(false) returns, that card is removed and the result of
    /// GetShowcaseCard(true) is put at index 0, so it is dealt now.
    /// </summary>
    public static CardType GetNextExploreCard(bool mustBeUnlocked = true)
    {
        // The deck is rebuilt only when empty, so dealt cards stay out until the deck runs dry.
        if (exploreCards.Count < 1)
            exploreCards = GetAllExploreCards(mustBeUnlocked);

        if (exploreCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            exploreCards.Remove(UnlockManager.GetShowcaseCard(false));
            exploreCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }

        // A rebuild with mustBeUnlocked set and nothing unlocked leaves the deck empty; in that
        // case CardType.None is returned instead of reading from the list.
        if (exploreCards.Count < 1)
            return CardType.None;

        CardType toReturn = exploreCards.First();
        exploreCards.RemoveAt(0);
        return toReturn;
    }

    /// <summary>
    /// Deals the top player card, or only peeks at it when remove is false. Uses the same rebuild
    /// and showcase swap as the explore deck, and also strips ArtificialWorld from the deck on
    /// every call.
    /// </summary>
    public static CardType GetNextPlayerCard(bool remove = true, bool mustBeUnlocked = true)
    {
        if (playerCards.Count < 1)
            playerCards = GetAllPlayerCards(mustBeUnlocked, true);

        if (playerCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            playerCards.Remove(UnlockManager.GetShowcaseCard(false));
            playerCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }

        // ArtificialWorld is never dealt from this deck. Removing it can empty a one-card deck, so
        // the count is checked again afterwards and the deck rebuilt if needed.
        if (playerCards.Contains(CardType.ArtificialWorld))
            playerCards.Remove(CardType.ArtificialWorld);

        if (playerCards.Count < 1)
            playerCards = GetAllPlayerCards(mustBeUnlocked, true);

        // With remove false the card stays on top, so the next call returns the same card.
        CardType toReturn = playerCards[0];
        if (remove)
            playerCards.RemoveAt(0);

        return toReturn;

    }

    /// <summary>
    /// Deep-space version of the dealing logic, with the same rebuild, showcase swap and peek
    /// option.
    /// </summary>
    public static CardType GetNextDeepSpaceCard(bool remove = true, bool mustBeUnlocked = true)
    {
        if (deepSpaceCards.Count < 1)
            deepSpaceCards = GetAllDeepSpaceCards(mustBeUnlocked);

        if (deepSpaceCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            deepSpaceCards.Remove(UnlockManager.GetShowcaseCard(false));
            deepSpaceCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }

        CardType toReturn = deepSpaceCards.First();
        if (remove)
            deepSpaceCards.RemoveAt(0);
        return toReturn;
    }

    /// <summary>
    /// Deals from the current race's homeworlds instead of a range scan. Cards that do not belong
    /// to Game.currentRace are filtered out first. The deck is then reloaded from RaceManager when
    /// it is empty or when the showcase card is among all unlocked homeworlds.
    /// </summary>
    internal static CardType GetNextHomeworld(bool remove = true, bool mustBeUnlocked = true, bool shuffle = false)
    {
        // Drops any card not in RaceManager's homeworld list for Game.currentRace, so after a race
        // change no other race's homeworld is dealt.
        homeworldCards.RemoveAll(x => !RaceManager.GetAllHomeworldsForRace(Game.currentRace).Contains(x));
        // GetAllHomeworlds(true) builds and shuffles a throwaway list here; only its membership is
        // used. When the showcase card is an unlocked homeworld, the deck is reloaded on every
        // call, so the swap below can put that card on top again.
        if (homeworldCards.Count < 1 || GetAllHomeworlds(true).Contains(UnlockManager.GetShowcaseCard(false)))
            homeworldCards = RaceManager.GetAllHomeworldsForRace(Game.currentRace);

        if (homeworldCards.Contains(UnlockManager.GetShowcaseCard(false)))
        {
            homeworldCards.Remove(UnlockManager.GetShowcaseCard(false));
            homeworldCards.Insert(0, UnlockManager.GetShowcaseCard(true));
        }

        // The shuffle runs after the showcase insertion, so with shuffle true the showcase card is
        // not guaranteed to come first.
        if (shuffle)
            Helpers.Shuffle(homeworldCards);

        CardType toReturn = homeworldCards.First();
        if (remove)
            homeworldCards.RemoveAt(0);
        return toReturn;
    }

    /// <summary>
    /// Sets canRewindCard before switching input state, so the flag is already set when the
    /// CastingCard state begins.
    /// </summary>
    public void Play()
    {
        CardManager.Instance.canRewindCard = true;
        StartCastCard();
    }

    public void StartCastCard()
    {
        Game.Instance.GoToState(InputState.CastingCard);
    }

    internal string GetDescriptionText()
    {
        return descText;
    }

    /// <summary>
    /// Shows a two-button popup with a fixed question. Each label is paired with the action its
    /// button runs.
    /// </summary>
    void Or(System.Action one, System.Action two, string nameOne, string nameTwo)
    {
        PopupManager.Instance.ShowPopupTwoButtons("Which action would you like to take?", nameOne, one, nameTwo, two);
    }

    /// <summary>
    /// The switch has only a default branch, so every type gets an empty string. Hover texts are
    /// added as new cases.
    /// </summary>
    public static string GetHoverText(CardType type)
    {
        string toReturn = string.Empty;
        switch (type) {

            default:
                toReturn = string.Empty; 
                break;
        }
        return toReturn; 
    }

    /// <summary>
    /// Returns the cost text with icon sprites, or an empty string when the Cost reports no cost.
    /// GetCost builds a new Cost on each call, so it is built twice here.
    /// </summary>
    public static string CostText(CardType type)
    {
        if (GetCost(type).HasCost())
            return AddIcons(GetCost(type).CostString());
        return string.Empty;
    }

    /// <summary>
    /// Builds the placement label from the list GetBuildableCardTypes returns. The order of checks
    /// matters, because TerraformWorld's list would otherwise match the six-type branch.
    /// </summary>
    internal static string PlacementText(CardType type)
    {
        var types = GetBuildableCardTypes(type);
        // Single-entry lists cover cards placed on one world type, open-space cards and the
        // default [None], which BuildableTypeString turns into an empty string. For example,
        // MiningColony gives [RockWorld] and so "- Rock World -".
        if (types.Count == 1) return Card.BuildableTypeString(types[0]);
        // TerraformWorld can go on all six world types, so it is caught here before the six-type
        // check would label it "- Any World -".
        if (type == CardType.TerraformWorld) {
            return Card.AddIcons("-Any Non-{D}  World-");
        }
        // Matches the five-type list that GetBuildableCardTypes gives Metropolis, ScienceFacility,
        // MilitarySettlement, ProcessingFacility, HabitatFactory and InfestedColony, which has no
        // GasWorld.
        if (types.Count == 5 && types.Contains(CardType.RockWorld) && types.Contains(CardType.RockWorld) && types.Contains(CardType.WaterWorld) && types.Contains(CardType.ArtificialWorld) && types.Contains(CardType.DevelopedWorld)) {
            return "- Non-Gas World -";
        }
        // Matches the six-type list used for BubblePods, AsteroidRefinery, MirrorAnomaly and
        // HiveTower. Any other list shape falls through to an empty string, so a new multi-type
        // placement needs its own branch.
        if (types.Count == 6 && types.Contains(CardType.RockWorld) && types.Contains(CardType.RockWorld) && types.Contains(CardType.WaterWorld) && types.Contains(CardType.GasWorld) && types.Contains(CardType.ArtificialWorld) && types.Contains(CardType.DevelopedWorld))
        {
            return "- Any World -";
        }
        return string.Empty;
    }

    /// <summary>
    /// OpenSpace and DevelopedWorld get fixed labels and None gets nothing. Every other type uses
    /// its title, so GasWorld becomes "- Gas World -".
    /// </summary>
    public static string BuildableTypeString(CardType type)
    {
        switch (type)
        {
            case CardType.OpenSpace:
                return "- Open Space -";
            case CardType.DevelopedWorld:
                return "- Stack 3+ -";
            case CardType.None:
                return string.Empty;
        }
        return string.Format("- {0} -", GetTitleText(type));
    }

    /// <summary>
    /// Ability text with icons. When a cell is given, cell-dependent cards show actual numbers
    /// instead of a '*' placeholder.
    /// </summary>
    public static string GetMiddleText(CardType type, RectCell cell = null)
    {
        return AddIcons(GetMiddleTextInternal(type, cell));
    }

    /// <summary>
    /// Joins the military count and the passive text, with a line break only when both are present.
    /// Example: Barracks on a cell with 2 settlers and no bonus has military 2, giving "2 {A}",
    /// then "\n1{A} per settler.", and AddIcons converts both tokens. With a null cell Barracks
    /// shows only the passive line, because its military count needs a cell.
    /// </summary>
    internal static string GetPassiveText(CardType type, RectCell cell = null)
    {
        string cellText = string.Empty;

        if (GetNumMilitary(type, cell) > 0)
        {
            cellText = cellText + GetNumMilitary(type, cell).ToString() + " {A}";
        }
        if (cellText != string.Empty && GetPassiveTextInternal(type, cell) != string.Empty)
            cellText += "\n";
        cellText += GetPassiveTextInternal(type, cell);

        return AddIcons(cellText);
    }

    /// <summary>
    /// Replaces each {X} token with a sprite tag from the "icons" sprite asset. The tags contain
    /// none of these tokens, so text that passes through AddIcons twice, as several passive texts
    /// do, is unchanged. Unknown tokens such as {0} are left alone, so callers can still run
    /// string.Format after AddIcons.
    /// </summary>
    public static string AddIcons(string input)
    {
        input = input.Replace("{P}", "<sprite=\"icons\" name=person>");
        input = input.Replace("{M}", "<sprite=\"icons\" name=metal>");
        input = input.Replace("{>}", "<sprite=\"icons\" name=arrow>");
        input = input.Replace("{H}", "<sprite=\"icons\" name=hydrogen>");
        input = input.Replace("{O}", "<sprite=\"icons\" name=oxygen>");
        input = input.Replace("{D}", "<sprite=\"icons\" name=habitat>");
        input = input.Replace("{C}", "<sprite=\"icons\" name=card>");
        input = input.Replace("{A}", "<sprite=\"icons\" name=attack>");
        input = input.Replace("{N}", "<sprite=\"icons\" name=none>");
        input = input.Replace("{T}", "<sprite=\"icons\" name=trophy>");
        return input;
    }

    /// <summary>
    /// Looks for "World" in the enum names, so the result depends on naming. ArtificialWorld and
    /// DevelopedWorld count; OpenSpace and None do not. Returns true if any entry in the card's
    /// placement list is a world type.
    /// </summary>
    public static bool BuiltOnWorld(CardType type)
    {
        var types = GetBuildableCardTypes(type);
        foreach (CardType buildableType in types) {
            if (buildableType.ToString().Contains("World")) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Card body tint chosen by foundation category. Categories without an entry, such as
    /// ArtificialWorld or ShiftingVista, get the same Color255(100, 100, 100, 100) as OpenSpace;
    /// GetFoundationCategory returns both unchanged.
    /// </summary>
    public static Color GetBackgroundColor(CardType type)
    {
        switch (Card.GetFoundationCategory(type)) {
            case CardType.JungleWorld:return Helpers.HexToColor("0F965564");
            case CardType.WaterWorld: return Helpers.HexToColor("5C60B664");
            case CardType.DevelopedWorld:return Helpers.HexToColor("64288764");
            case CardType.RockWorld: return Helpers.HexToColor("735E4764");
            case CardType.GasWorld: return Helpers.HexToColor("A54B3D64");
            case CardType.None:
            case CardType.OpenSpace:
            case CardType.ResourceCard: return Helpers.Color255(100, 100, 100, 100);
            default:
                return Helpers.Color255(100, 100, 100, 100);


        }
    }

    /// <summary>
    /// Developed and rock foundations get their own planet tint. Every other type reuses its title
    /// background colour.
    /// </summary>
    public static Color GetPlanetSpriteColor(CardType type)
    {
        if (Card.GetFoundationCategory(type) == CardType.DevelopedWorld) {
            return Helpers.HexToColor("5D247F64");
        }
        if (Card.GetFoundationCategory(type) == CardType.RockWorld) {
            return Helpers.HexToColor("65413464");
        }
        return GetTitleBackgroundColor(type);
    }

    /// <summary>
    /// Title bar tint by foundation category. OpenSpace and ResourceCard share one value, and any
    /// other unmatched category gets a different default.
    /// </summary>
    public static Color GetTitleBackgroundColor(CardType type)
    {
        switch (Card.GetFoundationCategory(type)) {
            case CardType.JungleWorld: return Helpers.HexToColor("005D3064");
            case CardType.WaterWorld: return Helpers.HexToColor("0B0F5D64");
            case CardType.DevelopedWorld:return Helpers.HexToColor("3A055964");
            case CardType.RockWorld: return Helpers.HexToColor("41221764");
            case CardType.GasWorld: return Helpers.HexToColor("85362A64");
            case CardType.OpenSpace:
            case CardType.ResourceCard: return Helpers.Color255(100, 100, 100, 100);
            default:
                return Helpers.Color255(72, 72, 72, 100);
        }
    }

    /// <summary>
    /// Base military for the type plus the cell's bonusMilitary, which WarriorCommune's
    /// two-colonist ability raises by 2. For example, a DefenseStation cell with bonusMilitary 2
    /// reports 4; without a cell only the base 2 is returned.
    /// </summary>
    public static int GetNumMilitary(CardType type, RectCell cell = null)
    {
        return GetNumMilitaryInternal(type, cell) + ((cell == null) ? 0 : cell.bonusMilitary);
    }

    /// <summary>
    /// These parameterless helpers can be passed directly as System.Action callbacks for popup
    /// buttons, which is how DoAbility uses them.
    /// </summary>
    public static void GainThreeHydrogen()
    {
        Player.Instance.GainResource(ResourceType.Hydrogen, 3);
    }

    public static void GainThreeOxygen()
    {
        Player.Instance.GainResource(ResourceType.Oxygen, 3);
    }

    public static void GainTwoHydrogen()
    {
        Player.Instance.GainResource(ResourceType.Hydrogen, 2);
    }

    public static void GainTwoOxygen()
    {
        Player.Instance.GainResource(ResourceType.Oxygen, 2);
    }

    /// <summary>
    /// Draws one card with CardType.None as the requested type. Every plain draw in this class uses
    /// these same arguments.
    /// </summary>
    public static void DrawCard()
    {
        CardManager.Instance.DrawCard(CardType.None, 7, false);
    }

    public static void GainOneMetal()
    {
        Player.Instance.GainResource(ResourceType.Metal, 1);
    }

    /// <summary>
    /// Uses lastActivatedCell instead of a parameter; see that field for the ordering this
    /// requires.
    /// </summary>
    public static void SpawnColonist()
    {
        lastActivatedCell.SpawnColonists(1);
    }

    /// <summary>
    /// Display names. Upgraded forms share their base name: Novalis2 shows as "Novalis" and
    /// Carthagos2 as "Carthagos". CardType.None reads "New Card", OpenSpace has no title, and any
    /// type without a case falls back to its enum name.
    /// </summary>
    public static string GetTitleText(CardType type)
    {
        switch (type) {
            case CardType.WarriorCommune: return "Warrior Commune";
            case CardType.WatchfulHermit: return "Watchful Hermit";
            case CardType.FuelDepot: return "Fuel Depot";
            case CardType.ScienceFacility: return "Science Facility";
            case CardType.DefenseStation: return "Defense Station";
            case CardType.OrbitalLab: return "Orbital Lab";
            case CardType.BubblePods: return "Bubble Pods";
            case CardType.MilitarySettlement: return "Military Settlement";
            case CardType.PropulsionGelPlant: return "Propulsion Gel Plant";
            case CardType.ArtificialWorld:return "Artificial World";
            case CardType.HuntingColony:return "Hunting Colony";
            case CardType.MiningColony:return "Mining Colony";
            case CardType.UnderwaterColony:return "Underwater Colony";
            case CardType.IncubationChamber:return "Incubation Chamber";
            case CardType.DesertedHabitats: return "Deserted Habitats";
            case CardType.AlienRuins: return "Alien Ruins"; 
            case CardType.AlienCloningCenter: return "Alien Cloning Center"; 
            case CardType.DerelictStarship: return "Derelict Starship";
            case CardType.InfestedColony:return "Infested Colony"; 
            case CardType.AsteroidRefinery: return "Asteroid Refinery";
            case CardType.ProcessingFacility:return "Processing Facility";
            case CardType.MutationRange: return "Mutation Range";
            case CardType.IndustrialMine:return "Industrial Mine";
            case CardType.DeploymentCenter: return "Deployment Center";
            case CardType.GenesisVats: return "Genesis Vats";
            case CardType.NovaGate:return "Nova Gate";
            case CardType.UnderseaStation:return "Undersea Station";
            case CardType.FissionReactor: return "Fission Reactor";
            case CardType.IsolationPod:return "Isolation Pod";
            case CardType.MindWorms:return "Brain Worms";
            case CardType.SentientFungus:return "Sentient Fungus";
            case CardType.ProtoFormids:return "Proto-Formids";
            case CardType.ArazoaOutpost:return "Arazoa Outpost";
            case CardType.ParticleSampler:return "Particle Sampler";
            case CardType.FusionDriveCenter: return "Fusion Drive Center";
            case CardType.ArazoaArchives:return "Arazoa Archives";
            case CardType.MirrorAnomaly:return "Mirror Anomaly";
            case CardType.StimTrialDepot: return "Stimulant Trial Depot";
            case CardType.ShiftingVista:return "Shifting Vista";
            case CardType.StarCantina: return "Star Cantina";
            case CardType.StripMine:return "Strip Mine";
            case CardType.HabitatFactory: return "Habitat Factory";
            case CardType.JungleWorld: return "Jungle World";
            case CardType.WaterWorld: return "Water World";
            case CardType.RockWorld: return "Rock World";
            case CardType.GasWorld: return "Gas World";
            case CardType.DesertedHabitats2: return "Restored Habitats";
            case CardType.Novalis2: return "Novalis";
            case CardType.Carthagos2: return "Carthagos";
            case CardType.HiveTower: return "Hive Tower";
            case CardType.CloudCity: return "Cloud City";
            case CardType.BioPlatform: return "Bio-Platform";
            case CardType.TempleOfDiscovery: return "Temple of Discovery";
            case CardType.TempleOfLife: return "Temple of Life";
            case CardType.TempleOfKnowledge: return "Temple of Knowledge";
            case CardType.JiShrine: return "Ji Shrine";
            case CardType.HuShrine: return "Hu Shrine";
            case CardType.TaoShrine: return "Tao Shrine";
            case CardType.IonCannon: return "Ion Cannon";
            case CardType.GalacticLibrary: return "Galactic Library";
            case CardType.UtopiaColony: return "Utopia Colony";
            case CardType.CarefulScrapbots: return "Careful Scrapbots";
            case CardType.DecrepitBoostDepot: return "Decrepit Boost Depot";
            case CardType.NomadicTribe: return "Nomadic Tribe";
            case CardType.SchematicDatabase: return "Schematic Database";
            case CardType.MatterCollector: return "Matter Collector";
            case CardType.SensitiveServerFarm: return "Sensitive Server Farm";
            case CardType.ResourceCard: return "Resources";
            case CardType.OpenSpace: return string.Empty;
            case CardType.Carthagos:return "Carthagos"; 
            case CardType.ColonyShip:return "Colony Ship"; 
            case CardType.None:return "New Card";
            case CardType.TerraformWorld: return "Terraform World";
            case CardType.YangTi: return "Yang'ti";
            default: return type.ToString();
        }
    }

    /// <summary>
    /// Maps a card to the family that decides its colours and fallback art. World types map to
    /// themselves, cards drawn as a world map to that world, open-space cards map to OpenSpace, and
    /// ShiftingVista maps to itself. Types with no case, such as ArtificialWorld or ResourceCard,
    /// come back unchanged, and the colour and sprite lookups then use their defaults.
    /// </summary>
    public static CardType GetFoundationCategory(CardType type)
    {
        switch (type) {
            //open space
            case CardType.DefenseStation:
            case CardType.OrbitalLab:
            case CardType.StarBase:
            case CardType.Waystation:
            case CardType.Wormhole:
            case CardType.StarCantina:
            case CardType.Origin:
            case CardType.DerelictStarship:
            case CardType.SchematicDatabase:
            case CardType.MatterCollector:
            case CardType.SensitiveServerFarm:
            case CardType.OpenSpace:
                return CardType.OpenSpace;
            //Jungle
            case CardType.HuntingColony:
            case CardType.WarriorCommune:
            case CardType.MutationRange:
            case CardType.Barracks:
            case CardType.SentientFungus:
            case CardType.Arboretum:
            case CardType.Reptilius:
            case CardType.AlienCloningCenter:
            case CardType.BioPlatform:
            case CardType.TempleOfDiscovery:
            case CardType.TempleOfLife:
            case CardType.TempleOfKnowledge:
            case CardType.HuShrine:
            case CardType.GalacticLibrary:
            case CardType.JungleWorld:
                return CardType.JungleWorld;
            //Water
            case CardType.UnderwaterColony:
            case CardType.PropulsionGelPlant:
            case CardType.GenesisVats:
            case CardType.UnderseaStation:
            case CardType.ArazoaOutpost:
            case CardType.ArazoaArchives:
            case CardType.StimTrialDepot:
            case CardType.YangTi:
            case CardType.MindWorms:
            case CardType.UtopiaColony:
            case CardType.WaterWorld:
                return CardType.WaterWorld;
            //rock
            case CardType.WatchfulHermit:
            case CardType.MiningColony:
            case CardType.FissionReactor:
            case CardType.ProtoFormids:
            case CardType.IndustrialMine:
            case CardType.StripMine:
            case CardType.Formicary:
            case CardType.Tarova:
            case CardType.DesertedHabitats:
            case CardType.JiShrine:
            case CardType.IonCannon:
            case CardType.CarefulScrapbots:
            case CardType.NomadicTribe:
            case CardType.DesertedHabitats2:
            case CardType.RockWorld:
                return CardType.RockWorld;
            //Gas
            case CardType.FuelDepot:
            case CardType.IncubationChamber:
            case CardType.DeploymentCenter:
            case CardType.IsolationPod:
            case CardType.ParticleSampler:
            case CardType.FusionDriveCenter:
            case CardType.Kuldar:
            case CardType.NovaGate:
            case CardType.TaoShrine:
            case CardType.DecrepitBoostDepot:
            case CardType.GasWorld:
                return CardType.GasWorld;
            //developed
            case CardType.ScienceFacility:
            case CardType.BubblePods:
            case CardType.MilitarySettlement:
            case CardType.AsteroidRefinery:
            case CardType.ProcessingFacility:
            case CardType.MirrorAnomaly:
            case CardType.Metropolis:
            case CardType.Novalis:
            case CardType.Carthagos:
            case CardType.Sirius:
            case CardType.Minos:
            case CardType.AlienRuins:
            case CardType.InfestedColony:
            case CardType.CloudCity:
            case CardType.HiveTower:
            case CardType.HabitatFactory:
            case CardType.Novalis2:
            case CardType.Carthagos2:
            case CardType.TerraformWorld:
            case CardType.DevelopedWorld:
                return CardType.DevelopedWorld;
            case CardType.ShiftingVista:
                return CardType.ShiftingVista;
        }
        return type;
    }

    /// <summary>
    /// Gives where each card may be placed. This is separate from the foundation category:
    /// BubblePods is drawn as a DevelopedWorld card but may go on any of six world types. Each call
    /// returns a new list, and the list is never empty, because unmatched types get [None].
    /// </summary>
    public static List<CardType> GetBuildableCardTypes(CardType type)
    {
        switch (type) {
            // World cards are listed here too, so they are placed on OpenSpace sectors.
            case CardType.StarBase:
            case CardType.DefenseStation:
            case CardType.OrbitalLab:
            case CardType.ArtificialWorld:
            case CardType.Waystation:
            case CardType.Wormhole:
            case CardType.StarCantina:
            case CardType.JungleWorld:
            case CardType.WaterWorld:
            case CardType.RockWorld:
            case CardType.GasWorld:
            case CardType.ShiftingVista:
            case CardType.SchematicDatabase:
            case CardType.MatterCollector:
            case CardType.SensitiveServerFarm:
            case CardType.DerelictStarship:
                return new List<CardType>() { CardType.OpenSpace };
            case CardType.HuntingColony:
            case CardType.WarriorCommune:
            case CardType.MutationRange:
            case CardType.Barracks:
            case CardType.SentientFungus:
            case CardType.Arboretum:
            case CardType.TempleOfDiscovery:
            case CardType.TempleOfLife:
            case CardType.TempleOfKnowledge:
            case CardType.HuShrine:
            case CardType.GalacticLibrary:
                return new List<CardType>() { CardType.JungleWorld };
            case CardType.UnderwaterColony:
            case CardType.PropulsionGelPlant:
            case CardType.GenesisVats:
            case CardType.UnderseaStation:
            case CardType.ArazoaOutpost:
            case CardType.ArazoaArchives:
            case CardType.StimTrialDepot:
            case CardType.MindWorms:
            case CardType.UtopiaColony:
                return new List<CardType>() { CardType.WaterWorld };
            case CardType.WatchfulHermit:
            case CardType.MiningColony:
            case CardType.IndustrialMine:
            case CardType.FissionReactor:
            case CardType.ProtoFormids:
            case CardType.StripMine:
            case CardType.JiShrine:
            case CardType.IonCannon:
            case CardType.CarefulScrapbots:
            case CardType.NomadicTribe:
                return new List<CardType>() { CardType.RockWorld };
            case CardType.FuelDepot:
            case CardType.IncubationChamber:
            case CardType.DeploymentCenter:
            case CardType.IsolationPod:
            case CardType.ParticleSampler:
            case CardType.FusionDriveCenter:
            case CardType.TaoShrine:
            case CardType.DecrepitBoostDepot:
                return new List<CardType>() { CardType.GasWorld };
            case CardType.Metropolis:
            case CardType.ScienceFacility:
            case CardType.MilitarySettlement:
            case CardType.ProcessingFacility:
            case CardType.HabitatFactory:
            case CardType.InfestedColony:
                return new List<CardType>() {
                    CardType.RockWorld,CardType.JungleWorld,CardType.WaterWorld,                                      
                    CardType.ArtificialWorld,CardType.DevelopedWorld
                };
            case CardType.BubblePods:
            case CardType.AsteroidRefinery:
            case CardType.MirrorAnomaly:
            case CardType.HiveTower:
            case CardType.TerraformWorld:
                return new List<CardType>() { CardType.RockWorld, CardType.JungleWorld, CardType.WaterWorld, CardType.GasWorld, CardType.ArtificialWorld, CardType.DevelopedWorld };
            case CardType.CloudCity:
            case CardType.BioPlatform:
                return new List<CardType>() { CardType.DevelopedWorld };
            default:
                return new List<CardType> { CardType.None };
        }
    }

    /// <summary>
    /// Cards with their own art get an explicit sprite name; the rest fall back to the planet
    /// sprite of their foundation. Developed and open-space families have no fallback and return
    /// empty. For example, Novalis resolves to DevelopedWorld and gets an empty name, while
    /// MiningColony resolves to RockWorld and gets "eclipse".
    /// </summary>
    public static string GetPlanetSpriteName(CardType type)
    {
        switch (type) {
            case CardType.IncubationChamber: return "cryo-chamber";
            case CardType.AsteroidRefinery:
            case CardType.ProcessingFacility: return "power-generator";
            case CardType.ScienceFacility:return "observatory";
            case CardType.OrbitalLab:return "sattelite";
            case CardType.DefenseStation:
            case CardType.StarBase:
            case CardType.Waystation:return "defense-satellite";
            case CardType.MilitarySettlement: return "barracks";
            case CardType.Metropolis:return "modern-city";
            case CardType.BubblePods:return "habitat-dome";
            case CardType.TempleOfDiscovery:
            case CardType.TempleOfLife:
            case CardType.TempleOfKnowledge:return "greek-temple";
            case CardType.JiShrine:
            case CardType.TaoShrine:
            case CardType.HuShrine:return "pagoda";
            case CardType.Wormhole:return "vortex";
            case CardType.FusionDriveCenter:return "ship2";
            case CardType.ArtificialWorld:return "digital-trace";
            case CardType.MirrorAnomaly:return "acid-blob";
            case CardType.StimTrialDepot: return "syringe";
            case CardType.StarCantina:return "poison-bottle";
            case CardType.HabitatFactory:return "factory";
            case CardType.SensitiveServerFarm: return "processor";
            case CardType.SchematicDatabase: return "computing";
            case CardType.MatterCollector: return "mechanical-arm";
            case CardType.Locked: return "question";
            case CardType.None: return "question";
            case CardType.HiveTower: return "tv-tower";
            case CardType.CloudCity: return "fluffy-trefoil";
            case CardType.InfestedColony: return "alien-skull";
            case CardType.TerraformWorld: return "big-gear";
            case CardType.ColonyShip: return "lunar-module";
            case CardType.Origin: return "cyber-eye";
            default:
                switch (GetFoundationCategory(type)) {
                    case CardType.GasWorld: return "jupiter";
                    case CardType.WaterWorld: return "earth-asia-oceania";
                    case CardType.JungleWorld: return "world";
                    case CardType.RockWorld: return "eclipse";
                    default: return string.Empty;
                }
        }
    }

    /// <summary>
    /// Title font size from four fixed groups (21, 20, 17, 16). Any unlisted type gets 24.
    /// </summary>
    public static int GetTitleFontSize(CardType type)
    {
        switch (type) {
            case CardType.WatchfulHermit:
            case CardType.DefenseStation:
            case CardType.MutationRange:
            case CardType.IndustrialMine:
            case CardType.GenesisVats:
            case CardType.NomadicTribe:
            case CardType.UtopiaColony:
            case CardType.TerraformWorld:
            case CardType.HiveTower:
                return 21;
            case CardType.OrbitalLab:
            case CardType.ArtificialWorld:
            case CardType.MiningColony:
            case CardType.HuntingColony:
            case CardType.UnderseaStation:
            case CardType.FissionReactor:
            case CardType.IsolationPod:
            case CardType.ProtoFormids:
            case CardType.ArazoaOutpost:
            case CardType.ParticleSampler:
            case CardType.ArazoaArchives:
            case CardType.MirrorAnomaly:
            case CardType.HabitatFactory:
            case CardType.DerelictStarship:
            case CardType.InfestedColony:
            case CardType.GalacticLibrary:
                return 20;
            case CardType.ScienceFacility:
            case CardType.MilitarySettlement:
            case CardType.UnderwaterColony:
            case CardType.IncubationChamber:
            case CardType.WarriorCommune:
            case CardType.PropulsionGelPlant:
            case CardType.AsteroidRefinery:
            case CardType.ProcessingFacility:
            case CardType.DeploymentCenter:
            case CardType.SentientFungus:
            case CardType.FusionDriveCenter:
            case CardType.StimTrialDepot:
            case CardType.DesertedHabitats:
            case CardType.AlienCloningCenter:
            case CardType.TempleOfDiscovery:
            case CardType.TempleOfLife:
            case CardType.TempleOfKnowledge:
            case CardType.CarefulScrapbots:
            case CardType.DecrepitBoostDepot:
            case CardType.SchematicDatabase:
            case CardType.MatterCollector:
            case CardType.DesertedHabitats2:
                return 17;
            case CardType.SensitiveServerFarm:
                return 16;
            default: return 24;
        }
    }

    /// <summary>
    /// Passive rules text per card, still containing {X} tokens for GetPassiveText to convert.
    /// Trailing line breaks are part of the text and change how many lines it takes. A few entries
    /// already call AddIcons, which does no harm because the caller applies it again.
    /// </summary>
    internal static string GetPassiveTextInternal(CardType type, RectCell cell)
    {
        switch (type) {
            case CardType.Waystation:
            case CardType.DeploymentCenter:
            case CardType.GenesisVats:
                return "Free moves off this sector";
            case CardType.WarriorCommune: return "";
            case CardType.PropulsionGelPlant:
            case CardType.StarBase:
                return "Move 2 spaces for 1{H}";
            case CardType.AsteroidRefinery:
                // When a cell is given, the per-sector amount is shown in the middle text instead,
                // so this footnote appears only on previews without a cell.
                return (cell != null)?string.Empty:"*1 Per Adjacent Non-Planet Sector";
            case CardType.Wormhole:
                return "You can move from Wormhole to your Homeworld or vice versa.\nFree moves off this sector.\n\n";
            case CardType.ProcessingFacility: return "";
            case CardType.MutationRange: return "";
            case CardType.IndustrialMine: return "";
            case CardType.UnderseaStation:
                return "When you settle here, draw a {C}";
            case CardType.Barracks:
                return "1{A} per settler.";
            case CardType.FissionReactor:
                return "Complete current goal when fully settled";
            case CardType.IsolationPod:
                return "When you settle here, gain 8{H}";
            case CardType.SentientFungus:
                return "       Draw Gas Card + {O}\n\n\n\n\n\n";
            case CardType.ProtoFormids:
                return "       Draw Jungle Card + 2{H}\n\n\n\n\n\n";
            case CardType.ArazoaOutpost:
                return "       Draw Rock Card + {O}\n\n\n\n\n\n";
            case CardType.ParticleSampler:
                return "       Draw Water Card + 2{H}\n\n\n\n\n\n";
            case CardType.FusionDriveCenter:
                return "Free moves off Open Space sectors";
            case CardType.ArazoaArchives:
                return "When you settle here, explore any sector";
            case CardType.MirrorAnomaly:
                return "When this comes into play, activate the card you play it on with {P} , {P}{P}  or {P}{P}{P}\n\n\n";
            case CardType.StimTrialDepot:
                return "When you settle here, refresh all {P}  on target sector";
            case CardType.StarCantina:
                return "When you settle here, trigger an Event";
            case CardType.Arboretum:
                return AddIcons("Prod: 2{O} per settler\n");
            case CardType.StripMine:
                return "When you settle here, gain 4{M}";
            case CardType.HabitatFactory:
                return "Must be <5{D}";
            case CardType.AlienRuins:
                return "Destroy after using second ability";
            case CardType.InfestedColony:
                return "1{D}  per 2{A}";
            case CardType.Formicary:
                return AddIcons("When you upgrade a world, gain {P}\n\n\n\n\n\n\n\n");
            case CardType.NovaGate:
                return "Move any number of spaces off this sector";
            case CardType.Reptilius:
                return "Gain {O} when you explore.\n\nLose all {O} at end of turn.\n\n\n\n\n\n\n\n";
            case CardType.TempleOfDiscovery:
                return "When this comes into play, unexplore all Open Space sectors\n\n";
            case CardType.TempleOfLife:
                return "Spawn an exhausted {P} when you explore.\n\n\n\n\n\n\n\n";
            case CardType.TempleOfKnowledge:
                return "Draw {C}{C}  when you explore an adjacent sector.\n\n\n\n\n\n\n\n";
            case CardType.YangTi:
                return "{P} : Change world\n\nO. Space{>} Gas\nGas{>} Rock\nRock{>} Water\nWater{>} Jungle\n\n\n\n\n\n\n\n\n";
            case CardType.HuShrine: return "1{A} per Gas World\n 1{D} per Gas World";
            case CardType.JiShrine: return "1{O} per Jungle World"; 
            case CardType.Kuldar:
                return "Gain 2{H} every time you settle.\n\n\n\n\n\n\n\n";
            case CardType.OpenSpace:
                return "Open\nSpace\n\n\n\n\n\n\n";
            case CardType.UtopiaColony:
                return "When fully settled, gain 2{H}2{O}2{M}";
            case CardType.IonCannon:
                return "5{A} when fully settled.";
            case CardType.GalacticLibrary:
                return "Gain {C} {O}  when you settle an adjacent sector";
            case CardType.TaoShrine: return AddIcons("1{D} per Rock World\nProd: {H} per Rock\n\n");
            case CardType.TerraformWorld: return "When this comes into play, transform it into a Non-Gas world\n\n";
            case CardType.MindWorms: return "When you settle here, replace your hand with random cards";
            case CardType.Tarova:return "\n\n\nExplore: Reroll Scavenge";
            case CardType.NomadicTribe: return "When you Settle, Scavenge\n\n(Does not stack)";
            case CardType.DecrepitBoostDepot: return "If the current Scavenge has {H}, Move 3 spaces for 1{H}\n\n";
            case CardType.CarefulScrapbots: return "\n\nDon't reroll after Scavenge";
            case CardType.ShiftingVista: return "Any card can be played on this sector";
            case CardType.Origin: return "When you settle here, Destroy a planet."; 
            case CardType.SchematicDatabase: return AddIcons("        Draw Open Space Card + 1{O}\n\n\n\n\n");
            case CardType.MatterCollector: return (cell != null) ? string.Empty : "*1 Per Adjacent Non-Planet Sector\n\n\n";
            // The number this text describes is computed in GetNumHousesInternal from the board's
            // cells.
            case CardType.SensitiveServerFarm: return "10{D} - Number of Non-Gas Worlds";
            case CardType.HiveTower:
                return "Move 1 space per stack height off this sector\n\n1{A} per stack height\n\n\n\n";
            case CardType.CloudCity: return AddIcons("1{D} per stack height");
                default: return string.Empty;

        }
    }

    /// <summary>
    /// Extra rules text for the Scavenge cards and Origin; every other type gets none.
    /// </summary>
    public static string GetAdditionalText(CardType type)
    {
        switch (type) {
            case CardType.CarefulScrapbots:
            case CardType.NomadicTribe:
            case CardType.DecrepitBoostDepot:
                return "Scavenge: Gain the resources indicated, then reroll new Scavenge resources.";
            case CardType.Origin: return AddIcons("Destroy Resources:\n\nGas: 8{H}\nJungle: 6{O}\nRock: 4{M}\nWater: 2{C}");
            case CardType.Tarova:return "Scavenge: Gain the resources indicated, then reroll new Scavenge resources.";
                default: return string.Empty;
        }
    }

    /// <summary>
    /// Bottom text size. Several types share 18 even though they are listed in separate groups;
    /// anything unlisted uses 20.
    /// </summary>
    public static int GetBottomFontSize(CardType type)
    {
        switch (type) {
            case CardType.MindWorms:
            case CardType.TaoShrine:
                return 18;
            case CardType.FissionReactor:
            case CardType.Origin:
                return 15;
            case CardType.Wormhole:
            case CardType.Tarova:
                return 18;
            case CardType.ResourceCard: return 30;
            case CardType.OpenSpace:
                return 28;
            case CardType.StimTrialDepot:
                return 18;
            default: return 20;
        }
    }

    /// <summary>
    /// Ability text for the middle of the card. Each line pairs a colonist count ({P}, {P}{P},
    /// {P}{P}{P}) with its effect, matching the thresholds DoAbility checks. An empty string here
    /// also makes CanActivateAbility's default case report no ability, so adding text for a card
    /// makes it activatable.
    /// </summary>
    public static string GetMiddleTextInternal(CardType type, RectCell cell = null)
    {
        switch (type) {
            case CardType.DefenseStation:
            case CardType.BubblePods:
            case CardType.StarBase:
            case CardType.MilitarySettlement:
            case CardType.HuntingColony:
            case CardType.IncubationChamber:
            case CardType.PropulsionGelPlant:
            case CardType.Wormhole:
            case CardType.UnderseaStation:
            case CardType.Barracks:
            case CardType.FissionReactor:
            case CardType.IsolationPod:
            case CardType.FusionDriveCenter:
            case CardType.ArazoaArchives:
            case CardType.MirrorAnomaly:
            case CardType.StimTrialDepot:
            case CardType.StarCantina:
            case CardType.Arboretum:
            // These cards are passive or act on settle, so they have no middle text and cannot
            // pass CanActivateAbility's default case.
            case CardType.StripMine: return "";
            case CardType.OrbitalLab: return "\n{P} : 2{H}  or {P}\n\n{P}{P} : 1{O} {C}";
            case CardType.ArtificialWorld: return "\n{P} : {P}  or {C}\n\n{P}{P} : {H} {O}";
            case CardType.MiningColony: return "{P} : 2{M}\n\n";
            case CardType.UnderwaterColony: return "{P} : 2{O} {H}\n\n";
            case CardType.Waystation: return "{P} : {H} {>} {P}";
            case CardType.WarriorCommune: return "{P} : 3{O}\n\n{P}{P} :  2{M} {>} 2{A}";
            // AddIcons runs before string.Format; the {0} placeholder survives because it is not
            // an icon token. With 3 adjacent non-planet sectors this reads "{P} : 3 {M}" with
            // icons.
            case CardType.AsteroidRefinery: return (cell != null) ? string.Format(AddIcons("{P} : {0} {M}"), cell.NumAdjacentNonPlanet()) : "{P} : *{M}";
            case CardType.ProcessingFacility: return "{P} : {M} {>} 6{H}\n\n{P}{P} : {M} {>} 4{O}";
            case CardType.MutationRange: return "{P} : 2{O}\n\n{P}{P} : {P} {O}";
            case CardType.IndustrialMine: return "{P} : {H} {C}\n\n{P}{P}{P} : 3{M}";
            case CardType.DeploymentCenter: return "{P} : 3{H}";
            case CardType.GenesisVats: return "{P} : {P}\n\n{P}{P} : 2{O}{H}";
            case CardType.SentientFungus: return "{P} : {P}\n\n{P}{P} :";
            case CardType.ProtoFormids: return "{P} : {M} {H}\n\n{P}{P} :";
            case CardType.ArazoaOutpost: return "{P} : {C}\n\n{P}{P} :";
            case CardType.ParticleSampler: return "{P} : 4{H}\n\n{P}{P} :";
            case CardType.HabitatFactory: return "{P} : 2{M} {>} +1{D}\n       to a {D}";
            case CardType.Sirius: return "{P} : {C}\n\n{P}{P}{P} : {C}{C}";
            case CardType.Novalis: return "{P} : 2{M} {>} 3{D}\n        1x";
            case CardType.Carthagos: return "{P} : 2{M} {>} 3{A}\n        1x";
            // WaterWorld, JungleWorld and RockWorld show different options while the cell's
            // militaryBlock is positive, in line with the militaryBlock branches in DoAbility.
            case CardType.WaterWorld:
                if (cell != null && cell.militaryBlock > 0)
                    return "{P} : {P}  or {C} \n\n{P}{P} :  2{H} {O}";
                return "{P} : {C} \n\n{P}{P} :  2{H} {O}";
            case CardType.JungleWorld:
                if (cell != null && cell.militaryBlock > 0)
                    return "{P} : {P}\n\n{P}{P} : 2{O}";
                return "{P} : 3{O}\n\n{P}{P} : 2{O}";
            case CardType.RockWorld:
                if (cell != null && cell.militaryBlock > 0)
                    return "{P} : {M} {H}";
                return "{P} : {M} {H}\n\n{P}{P} :  2{M} {H}";
            case CardType.GasWorld: return "{P} : 4{H}\n\n{P}{P} :  2{H}";
            case CardType.Minos: return "{P} : {P}";

            case CardType.DesertedHabitats: return "{P} :  2{M} {>} +2{D}\n        ";
            case CardType.WatchfulHermit: return "{P} : {C} {M}\n\n{P}{P} : 2{M}";
            case CardType.FuelDepot: return "{P} : 4{H}\n\n{P}{P} : {O}";
            case CardType.ScienceFacility: return "{P} : 3{H} or 3{O}\n\n{P}{P} : {M} {C}";
            case CardType.BioPlatform: return "{P} : {H} {>} 3{O}";
            case CardType.OpenSpace: return string.Empty;
            case CardType.AlienRuins: return "\n{P} : 2{H} {C}\n{P}{P} : 4{O}4{M}";
            case CardType.AlienCloningCenter: return "{P} : {P}";
            // JiShrine's number counts JungleWorld cards played on the whole board. With 4 played,
            // the text reads "{P} : 4 {O}".
            case CardType.JiShrine: return (cell != null) ? string.Format(AddIcons("{P} : {0} {O}\n{P}{P} : {M} 2{H}"), Board.Instance.NumCardPlayed(CardType.JungleWorld)) : "{P} : *{O}\n{P}{P} : {M} 2{H}";
            // The Scavenge cards show the current shared scavenge through ScavengeString, which is
            // blank while Tarova is in play.
            case CardType.CarefulScrapbots: return string.Format(AddIcons("         {P} :\n Scavenge\n  {0}"), ScavengeString());
            case CardType.NomadicTribe: return string.Format(AddIcons("         \n Scavenge\n  {0}"), ScavengeString());
            case CardType.DecrepitBoostDepot: return string.Format(AddIcons("  Scavenge\n  {0}"), ScavengeString());
            case CardType.SchematicDatabase: return "{P} : {C}\n\n{P}{P} :";
            case CardType.MatterCollector: return (cell != null) ? string.Format(AddIcons("{P} : {0} {H}"), cell.NumAdjacentNonPlanet()) : "{P} : *{H}";
            // C# matches cases regardless of their order, so the Tarova and Origin cases below
            // default are still reached.
            default: return string.Empty;
            // Tarova reads GetCurrentScavenge directly, so it keeps showing the scavenge that
            // ScavengeString hides on the other cards.
            case CardType.Tarova:return string.Format(AddIcons("         {P} :\n Scavenge\n  {0}"), GetCurrentScavenge().ResourceString());
            case CardType.Origin: return "{P} :  2{M} {>} +1{D}\n        ";
                
        }
    }

    public static int GetMiddleFontSize(CardType type)
    {
        if (type == CardType.NomadicTribe || type == CardType.DecrepitBoostDepot)
            return 20;
        return 30;
    }

    /// <summary>
    /// Empty while Tarova is on the board; otherwise the text of the scavenge at the front of
    /// scavengesList.
    /// </summary>
    public static string ScavengeString()
    {
        if (Board.HasCardPlayedInternal(CardType.Tarova))
            return string.Empty;
        return GetCurrentScavenge().ResourceString();
    }

    /// <summary>
    /// Marks abilities that add a colonist to the cell. MirrorAnomaly uses this to skip such an
    /// ability on a full cell. numColonists does not change the result.
    /// </summary>
    internal static bool ColonistSpawnAbility(CardType cardType, int numColonists)
    {
        switch (cardType) {
            case CardType.Minos:
            case CardType.Waystation:
            case CardType.MutationRange:
            case CardType.AlienCloningCenter: return true;
            default: return false;
        }
    }

    /// <summary>
    /// OpenSpace gives free moves only after a FusionDriveCenter has been played; the
    /// Waystation-type cards always do.
    /// </summary>
    public static bool GivesFreeMoves(CardType cardType)
    {
        if (cardType == CardType.OpenSpace && Board.Instance.HasCardPlayed(CardType.FusionDriveCenter))
            return true;
        return WaystationAbility(cardType);
    }

    internal static bool WaystationAbility(CardType cardType)
    {
        switch (cardType) {
            case CardType.Waystation:
            case CardType.Wormhole:
            case CardType.GenesisVats:
            case CardType.DeploymentCenter: return true;
            default: return false;
        }
    }

    /// <summary>
    /// Play cost per card; every unlisted type gets Cost(0, 0, 0).
    /// </summary>
    public static Cost GetCost(CardType type)
    {
        switch (type) {
            case CardType.DefenseStation:return new Cost(0, 1, 1);
            case CardType.AsteroidRefinery:return new Cost(0, 0, 1);
            case CardType.OrbitalLab:return new Cost(0, 0, 1);
            case CardType.FuelDepot:return new Cost(0, 0, 0);
            case CardType.Metropolis:return new Cost(0, 0, 3);
            case CardType.ScienceFacility:return new Cost(0, 0, 1);
            case CardType.PropulsionGelPlant:return new Cost(0, 0, 1);
            case CardType.StarBase:return new Cost(0, 0, 3);
            case CardType.BubblePods:return new Cost(0, 0, 1);
            case CardType.MilitarySettlement:return new Cost(0, 1, 1);
            case CardType.Waystation: return new Cost(0, 0, 1);
            case CardType.IndustrialMine: return new Cost(0, 0, 1);
            case CardType.CloudCity: return new Cost(1, 0, 2);
            case CardType.UnderseaStation:return new Cost(0, 1, 1);
            case CardType.Barracks:return new Cost(1, 0, 1);
            case CardType.FissionReactor:return new Cost(1, 0, 1);
            case CardType.StimTrialDepot: return new Cost(0, 0, 1);
            case CardType.HiveTower:return new Cost(0, 0, 2);
            case CardType.StarCantina: return new Cost(0, 0, 1);
            case CardType.Arboretum: return new Cost(1, 0, 0);
            case CardType.InfestedColony:return new Cost(0, 0, 3);
            case CardType.UtopiaColony: return new Cost(0, 0, 1);
            default:return new Cost(0, 0, 0);
        }
    }

    /// <summary>
    /// Checked before DoAbility, which spends resources without testing them. The resource tests
    /// match what each ability spends: 2 metal for Novalis, Carthagos, DesertedHabitats,
    /// HabitatFactory and Origin, 1 metal for ProcessingFacility, and 1 hydrogen for Waystation and
    /// BioPlatform.
    /// </summary>
    internal static bool CanActivateAbility(CardType type, RectCell cell, int numColonists)
    {
        switch (type) {
            case CardType.DefenseStation:
            case CardType.BubblePods:
            case CardType.StarBase:
            case CardType.HuntingColony:
            case CardType.IncubationChamber:
            case CardType.OpenSpace:
            // These are never activatable, whatever their middle text says.
            case CardType.None:return false;
            case CardType.GasWorld:
            case CardType.JungleWorld:
            case CardType.RockWorld:
            case CardType.WaterWorld:
            // The base worlds and YangTi spend nothing when activated, so they always pass.
            case CardType.YangTi:return true;
            // Needs a non-null cell. Returns true only while the cell has room for the colonist
            // the ability adds.
            case CardType.AlienCloningCenter:return !cell.IsFull();
            case CardType.Novalis:
            case CardType.Carthagos:
            case CardType.DesertedHabitats:
            case CardType.HabitatFactory:
            case CardType.Origin:return Player.Instance.NumResource(ResourceType.Metal) >= 2;
            case CardType.ProcessingFacility:return Player.Instance.NumResource(ResourceType.Metal) >= 1;
            case CardType.Waystation:
            case CardType.BioPlatform:return Player.Instance.NumResource(ResourceType.Hydrogen) >= 1;
            // One colonist takes the free 3 oxygen option. Two or more take the metal-to-military
            // option and so need 2 metal; for example, numColonists 2 with 1 metal gives false.
            case CardType.WarriorCommune:return numColonists < 2 || Player.Instance.NumResource(ResourceType.Metal) >= 2;
            case CardType.Minos:return numColonists >= 1;
            case CardType.Sirius: return numColonists >= 1;
                // Fallback: any card with middle text counts as activatable, such as MiningColony.
                // Cards with empty middle text, such as Novalis2 after the Novalis upgrade, do
                // not.
                default: return GetMiddleText(type).Length>0;
        }
    }

    

    /// <summary>
    /// Runs the effect a card has when it comes into play; types without a case do nothing. Two of
    /// the three cases open popups, so their effects happen when a button is pressed, after this
    /// method has returned.
    /// </summary>
    public static void DoComesIntoPlayAbility(CardType cardType, RectCell cell)
    {
        switch (cardType) {
            case CardType.TerraformWorld:
                // Offers only Rock, Water and Jungle, matching the Non-Gas rule in the passive
                // text. Each choice sets the cell type and redraws its card object.
                PopupManager.Instance.ShowPopupThreeButtons("Choose a world type.", "Rock World", delegate {
                    cell.SetCardType(CardType.RockWorld);
                    cell.cardObject.UpdateDisplay(cell);
                }, "Water World", delegate {
                    cell.SetCardType(CardType.WaterWorld);
                    cell.cardObject.UpdateDisplay(cell);
                }, "Jungle World", delegate {
                    cell.SetCardType(CardType.JungleWorld);
                    cell.cardObject.UpdateDisplay(cell);
                }, "PopupThreeButtonsSmall");
                break;
            case CardType.TempleOfDiscovery:
                // Every OpenSpace cell on the board becomes CardType.None. SetMilitaryBlock is
                // then called with the cell's current militaryBlock, so that value is applied
                // again after the type change.
                foreach (RectCell cel in Board.Instance.AllCells()){
                    if (cel.GetCardType() == CardType.OpenSpace) {
                        cel.SetCardType(CardType.None);
                        cel.SetMilitaryBlock(cel.militaryBlock);
                    }
                }
                break;
            case CardType.MirrorAnomaly:
                // The card the anomaly was played on is read from cell.previousCardType. It is
                // shown, and its ability is run with 1, 2 or 3 colonists as chosen.
                Game.Instance.ShowHoveredCard(cell.previousCardType,cell);
                choosingCardOption = CardType.MirrorAnomaly;
                PopupManager.Instance.ShowPopupThreeButtons(Card.AddIcons("Activate with {P} , {P}{P} or {P}{P}{P}"), AddIcons("{P}"), delegate {
                    // Each button first asks CanActivateAbility with its colonist count, then
                    // skips colonist-spawning abilities if the cell is full. For example, on a
                    // WarriorCommune with 1 metal, {P}{P} fails the 2-metal test and nothing
                    // happens. choosingCardOption is reset either way.
                    if (CanActivateAbility(cell.previousCardType, cell, 1)) {
                        if (!cell.IsFull() || !ColonistSpawnAbility(cell.previousCardType, cell.NumColonists()))
                            DoAbility(cell.previousCardType, 1, cell);
                    }
                    choosingCardOption = CardType.None;
                }, AddIcons("{P}{P}"), delegate {
                    if (CanActivateAbility(cell.previousCardType, cell, 2)) {
                        if (!cell.IsFull() || !ColonistSpawnAbility(cell.previousCardType, cell.NumColonists()))
                            DoAbility(cell.previousCardType, 2, cell);
                    }
                    choosingCardOption = CardType.None;
                }, AddIcons("{P}{P}{P}"), delegate {
                    if (CanActivateAbility(cell.previousCardType, cell, 3)) {
                        if (!cell.IsFull() || !ColonistSpawnAbility(cell.previousCardType, cell.NumColonists()))
                            DoAbility(cell.previousCardType, 3, cell);
                    }
                    choosingCardOption = CardType.None;
                }, "PopupThreeButtonsSmall");
                break;
        }
    }

    /// <summary>
    /// Applies a card's activated ability for unitCount colonists. Each case tests the highest
    /// threshold first, so larger counts get the top tier: GasWorld with 3 colonists gives 2
    /// hydrogen, not 4. Costs are spent without checks, so callers use CanActivateAbility first.
    /// The sound plays on every call, including for types with no case.
    /// </summary>
    internal static void DoAbility(CardType cardType, int unitCount, RectCell cell)
    {
        SoundManager.Instance.PlaySound("doo dee");
        switch (cardType) {
            case CardType.WatchfulHermit:
                if (unitCount >= 2)
                    Player.Instance.GainResource(ResourceType.Metal, 2);
                else if (unitCount >= 1) {
                    CardManager.Instance.DrawCard(CardType.None, 7, false);
                    Player.Instance.GainResource(ResourceType.Metal, 1);
                }
                break;
            case CardType.FuelDepot:
                if (unitCount >= 2)
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                else if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Hydrogen, 4);
                break;
            case CardType.ScienceFacility:
                if (unitCount >= 2) {
                    CardManager.Instance.DrawCard(CardType.None, 7, false);
                    Player.Instance.GainResource(ResourceType.Metal, 1);
                }
                else if (unitCount >= 1)
                    PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("3{H}"), GainThreeHydrogen, AddIcons("3{O}"), GainThreeOxygen, "PopupTwoButtonsSmall");
                break;
            case CardType.OrbitalLab:
                if (unitCount >= 2) {
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                    DrawCard();
                }
                else if (unitCount >= 1)
                    PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("{P}"), SpawnColonist, AddIcons("2{H}"), GainTwoHydrogen, "PopupTwoButtonsSmall");
                break;
            case CardType.BubblePods:
                if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                break;
            case CardType.ArtificialWorld:
                if (unitCount >= 2) {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                }
                else if (unitCount >= 1)
                    PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("{P}"), SpawnColonist, AddIcons("{C}"), DrawCard, "PopupTwoButtonsSmall");
                break;
            case CardType.MiningColony:
                if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Metal, 2);
                break;
            case CardType.UnderwaterColony:
                if (unitCount >= 1) {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                    Player.Instance.GainResource(ResourceType.Oxygen, 2);
                }
                break;
            case CardType.Waystation:
                if (unitCount >= 1) {
                    // Waystation trades 1 hydrogen for one colonist on this cell.
                    Player.Instance.SpendResource(ResourceType.Hydrogen, 1);
                    cell.SpawnColonists(1);
                }
                break;
            case CardType.WarriorCommune:
                // The bonus military is stored on the cell and added by GetNumMilitary. The
                // resource display is updated after the metal is spent.
                if (unitCount >= 2) {
                    Player.Instance.SpendResource(ResourceType.Metal, 2);
                    cell.bonusMilitary += 2;
                    Player.Instance.UpdateResourceDisplay();
                }
                else if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Oxygen, 3);
                break;
            case CardType.AsteroidRefinery:
                // The yield equals cell.NumAdjacentNonPlanet, the same number the middle text
                // shows for this cell.
                if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Metal, cell.NumAdjacentNonPlanet());
                break;
            case CardType.ProcessingFacility:
                if (unitCount >= 2) {
                    Player.Instance.SpendResource(ResourceType.Metal, 1);
                    Player.Instance.GainResource(ResourceType.Oxygen, 4);
                }
                else if (unitCount >= 1) {
                    Player.Instance.SpendResource(ResourceType.Metal, 1);
                    Player.Instance.GainResource(ResourceType.Hydrogen, 6);
                }
                break;
            case CardType.Sirius:
                if (unitCount >= 3) {
                    DrawCard();
                    DrawCard();
                }
                else if (unitCount >= 1)
                    DrawCard();
                break;
            case CardType.MutationRange:
                if (unitCount >= 2) {
                    cell.SpawnColonists(1);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                }
                else if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Oxygen, 2);
                break;
            case CardType.IndustrialMine:
                if (unitCount >= 3)
                    Player.Instance.GainResource(ResourceType.Metal, 3);
                else if (unitCount >= 1) {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                    DrawCard();
                }
                break;
            case CardType.DeploymentCenter:
                if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Hydrogen, 3);
                break;
            case CardType.GenesisVats:
                if (unitCount >= 2) {
                    Player.Instance.GainResource(ResourceType.Oxygen, 2);
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                }
                else if (unitCount >= 1)
                    cell.SpawnColonists(1);
                break;
            case CardType.Minos:
                if (unitCount >= 1)
                    cell.SpawnColonists(1);
                break;
            // Novalis and Carthagos ignore unitCount and upgrade the cell's type. The upgraded
            // types have no middle text, so CanActivateAbility blocks any further use, matching
            // the "1x" on the card. Novalis2 then counts 3 habitats, and Carthagos2 has 3 base
            // military.
            case CardType.Novalis:
                cell.SetCardType(CardType.Novalis2);
                cell.cardObject.UpdateDisplay(cell);
                Player.Instance.SpendResource(ResourceType.Metal, 2);
                break;
            case CardType.Carthagos:
                cell.SetCardType(CardType.Carthagos2);
                cell.cardObject.UpdateDisplay(cell);
                Player.Instance.SpendResource(ResourceType.Metal, 2);
                break;
            case CardType.YangTi:
                if (unitCount >= 1) {
                    // YangTi hands control to the ChooseCellForCard input state.
                    // chooseCellCardType tells that state which card asked, and changeWorldType is
                    // cleared first.
                    Game.Instance.changeWorldType = CardType.None;
                    Game.Instance.chooseCellCardType = CardType.YangTi;
                    Game.Instance.GoToState(InputState.ChooseCellForCard);
                }
                break;
            case CardType.SentientFungus:
                if (unitCount >= 2) {
                    // These cards draw a random card of one world family from RaceManager and then
                    // grant a resource; what one colonist gives differs from card to card.
                    CardType spawnedCard = RaceManager.GetRandomCard(CardType.GasWorld);
                    CardManager.Instance.DrawCard(spawnedCard, 7, false);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                }
                else if (unitCount >= 1)
                    cell.SpawnColonists(1);
                break;
            case CardType.ProtoFormids:
                if (unitCount >= 2) {
                    CardType spawnedCard = RaceManager.GetRandomCard(CardType.JungleWorld);
                    CardManager.Instance.DrawCard(spawnedCard, 7, false);
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2);
                }
                else if (unitCount >= 1) {
                    Player.Instance.GainResource(ResourceType.Metal, 1);
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                }
                break;
            case CardType.ArazoaOutpost:
                if (unitCount >= 2) {
                    CardType spawnedCard = RaceManager.GetRandomCard(CardType.RockWorld);
                    CardManager.Instance.DrawCard(spawnedCard, 7, false);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                }
                else if (unitCount >= 1)
                    DrawCard();
                break;
            case CardType.ParticleSampler:
                if (unitCount >= 2) {
                    CardType spawnedCard = RaceManager.GetRandomCard(CardType.WaterWorld);
                    CardManager.Instance.DrawCard(spawnedCard, 7, false);
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2);
                }
                else if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Hydrogen, 4);
                break;
            case CardType.Tarova:
                if (unitCount >= 1)
                    Player.Instance.Gain(GetCurrentScavenge(true), cell);
                break;
            case CardType.Arboretum:
                if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Oxygen, 2);
                break;
            case CardType.HabitatFactory:
                // Spends 2 metal first, then lets the player pick a cell in the ChooseCellForCard
                // state.
                if (unitCount >= 1) {
                    Player.Instance.SpendResource(ResourceType.Metal, 2);
                    Game.Instance.chooseCellCardType = CardType.HabitatFactory;
                    Game.Instance.GoToState(InputState.ChooseCellForCard);
                }
                break;
            case CardType.WaterWorld:
                if (unitCount >= 2) {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                }
                else if (unitCount >= 1 && cell != null && cell.militaryBlock > 0)
                    PopupManager.Instance.ShowPopupTwoButtons(string.Empty, AddIcons("{P}"), SpawnColonist, AddIcons("{C}"), DrawCard, "PopupTwoButtonsSmall");
                else if (unitCount >= 1)
                    DrawCard();
                break;
            case CardType.JungleWorld:
                // JungleWorld reads cell.militaryBlock directly, so it needs a cell.
                if (cell.militaryBlock > 0) {
                    if (unitCount >= 2)
                        Player.Instance.GainResource(ResourceType.Oxygen, 2);
                    else if (unitCount >= 1)
                        SpawnColonist();
                }
                else if (unitCount >= 2)
                    Player.Instance.GainResource(ResourceType.Oxygen, 2);
                else if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Oxygen, 3);
                break;
            case CardType.GasWorld:
                if (unitCount >= 2)
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2);
                else if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Hydrogen, 4);
                break;
            case CardType.RockWorld:
                // Two colonists give 1 hydrogen and 2 metal only while militaryBlock is below 3.
                // Every other call, including a single colonist, gives 1 hydrogen and 1 metal.
                if (unitCount >= 2 && cell.militaryBlock < 3) {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                    Player.Instance.GainResource(ResourceType.Metal, 2);
                }
                else {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 1);
                    Player.Instance.GainResource(ResourceType.Metal, 1);
                }
                break;
            case CardType.BioPlatform:
                if (unitCount >= 1) {
                    Player.Instance.SpendResource(ResourceType.Hydrogen, 1);
                    Player.Instance.GainResource(ResourceType.Oxygen, 3);
                }
                break;
            case CardType.AlienRuins:
                if (unitCount >= 2) {
                    Player.Instance.GainResource(ResourceType.Metal, 4);
                    Player.Instance.GainResource(ResourceType.Oxygen, 4);
                    // The second tier removes the ruins by turning the cell into OpenSpace.
                    cell.SetCardType(CardType.OpenSpace);
                    cell.cardObject.UpdateDisplay(cell);
                }
                else if (unitCount >= 1) {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2);
                    DrawCard();
                }
                break;
            case CardType.Origin:
                // Origin (+1) and DesertedHabitats (+2) add to bonusHabitats, which GetNumHouses
                // adds to the type's own count. Their type does not change, so they can be used
                // again as long as metal lasts.
                cell.bonusHabitats += 1;
                cell.UpdateCellDisplay();
                Player.Instance.SpendResource(ResourceType.Metal, 2);
                break;
            case CardType.AlienCloningCenter:
                if (unitCount >= 1)
                    SpawnColonist();
                break;
            case CardType.DesertedHabitats:
                cell.bonusHabitats += 2;
                cell.UpdateCellDisplay();
                Player.Instance.SpendResource(ResourceType.Metal, 2);
                break;
            case CardType.SchematicDatabase:
                if (unitCount >= 2) {
                    CardType spawnedCard = RaceManager.GetRandomCard(CardType.OpenSpace);
                    CardManager.Instance.DrawCard(spawnedCard, 7, false);
                    Player.Instance.GainResource(ResourceType.Oxygen, 1);
                }
                else if (unitCount >= 1)
                    DrawCard();
                break;
            case CardType.MatterCollector:
                if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Hydrogen, cell.NumAdjacentNonPlanet());
                break;
            case CardType.JiShrine:
                if (unitCount >= 2) {
                    Player.Instance.GainResource(ResourceType.Hydrogen, 2);
                    Player.Instance.GainResource(ResourceType.Metal, 1);
                }
                else if (unitCount >= 1)
                    Player.Instance.GainResource(ResourceType.Oxygen, Board.Instance.NumCardPlayed(CardType.JungleWorld));
                break;
            case CardType.CarefulScrapbots:
                if (unitCount >= 1) {
                    Player.Instance.Gain(GetCurrentScavenge(), cell);
                }
                break;
        }
    }

    /// <summary>
    /// Production line shown on the card. It has to match GetProductionAbilityAmount and
    /// HasProductionAbility, which repeat the same type lists.
    /// </summary>
    public static string ProductionText(CardType type, RectCell cell = null)
    {
        switch (type) {
            case CardType.Reptilius:
            case CardType.DefenseStation:
            case CardType.DerelictStarship: return AddIcons("Prod: {C}");
            case CardType.FuelDepot: return AddIcons("Prod: {H}");
            case CardType.Minos: return AddIcons("Prod: {O}{C}");
            case CardType.Novalis:
            case CardType.Kuldar:
            case CardType.Novalis2:
                return AddIcons("Prod: {P}{C}");
            case CardType.Carthagos:
            case CardType.Carthagos2:
                return AddIcons("Prod: {P} 2{H}");
            case CardType.YangTi:
                return AddIcons("Prod {P}{C}");
            case CardType.BubblePods:
            case CardType.AlienCloningCenter:
                return AddIcons("Prod: {O}");
            case CardType.Barracks:
                return AddIcons("Prod: {O}");
            case CardType.FissionReactor:
                return AddIcons("Prod: {M}");
            case CardType.Origin:return AddIcons("Prod: {O}{P}");
            case CardType.IncubationChamber:
                return AddIcons("Prod: {P}");
            case CardType.TaoShrine:
                // TaoShrine and Arboretum show a production line only when a cell is given;
                // MatterCollector shows a '*' amount without one.
                return (cell != null) ? AddIcons("Prod " + Board.Instance.NumCardPlayed(CardType.RockWorld) + "{H}") : string.Empty;
            case CardType.Arboretum:
                return (cell != null) ? AddIcons("Prod " + (cell.numSettled * 2) + "{O}") : string.Empty;
            case CardType.MatterCollector:
                return (cell != null) ? string.Format(AddIcons("Prod: {0}{M}"), cell.NumAdjacentNonPlanet()) : AddIcons("Prod: *{M}");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Grants one round of production for a cell. If the amount includes a colonist and the cell is
    /// full, the colonist part is set to 0 and a reminder is shown, but the other resources are
    /// still gained. For example, Novalis2 on a full cell still yields its card.
    /// </summary>
    internal static void DoProductionAbility(CardType type, RectCell cell)
    {
        Cost production = GetProductionAbilityAmount(type, cell);
        if (production.Get(ResourceType.Colonist) > 0 && cell.IsFull()){
            SoundManager.Instance.PlaySound("warning");
            Game.Instance.ShowReminderText(string.Format("{0} - Maximum 3 Colonists!", GetTitleText(type)), 20f);
            production.Set(ResourceType.Colonist, 0);
        }
        Player.Instance.Gain(production, cell);
    }

    /// <summary>
    /// The five Cost arguments can be read from the matching ProductionText entries as hydrogen,
    /// oxygen, metal, card and colonist. FuelDepot's Cost(1, 0, 0, 0, 0) is "Prod: {H}", and
    /// IncubationChamber's Cost(0, 0, 0, 0, 1) is "Prod: {P}".
    /// </summary>
    public static Cost GetProductionAbilityAmount(CardType type, RectCell cell)
    {
        switch (type) {
            case CardType.Reptilius:
            case CardType.DefenseStation:
            case CardType.DerelictStarship: return new Cost(0, 0, 0, 1, 0);
            case CardType.FuelDepot: return new Cost(1, 0, 0, 0, 0);
            case CardType.Novalis:
            case CardType.Kuldar:
            case CardType.Novalis2: return new Cost(0, 0, 0, 1, 1);
            case CardType.Carthagos:
            case CardType.Carthagos2: return new Cost(2, 0, 0, 0, 1);
            case CardType.YangTi: return new Cost(0, 0, 0, 1, 1);
            case CardType.Minos: return new Cost(0, 1, 0, 1, 0);
            case CardType.BubblePods:
            case CardType.AlienCloningCenter: return new Cost(0, 1, 0, 0, 0);
            case CardType.Barracks: return new Cost(0, 1, 0, 0, 0);
            case CardType.IncubationChamber: return new Cost(0, 0, 0, 0, 1);
            case CardType.FissionReactor: return new Cost(0, 0, 1, 0, 0);
            case CardType.Origin: return new Cost(0, 1, 0, 0, 1);
            // TaoShrine yields one hydrogen per RockWorld card played on the board, so 4 played
            // rock worlds give 4 hydrogen.
            case CardType.TaoShrine: return new Cost(Board.Instance.NumCardPlayed(CardType.RockWorld), 0, 0, 0, 0);
            // Arboretum and MatterCollector read the cell, so they need one. An Arboretum with 3
            // settlers gives Cost(0, 6, 0, 0, 0), which is 6 oxygen.
            case CardType.Arboretum: return new Cost(0, cell.numSettled * 2, 0, 0, 0);
            case CardType.MatterCollector: return new Cost(0, 0, cell.NumAdjacentNonPlanet(), 0, 0);
            default: return new Cost(0, 0, 0, 0, 0);
        }
    }

    /// <summary>
    /// Types whose production runs; each listed type has a non-default amount in
    /// GetProductionAbilityAmount.
    /// </summary>
    public static bool HasProductionAbility(CardType type)
    {
        switch (type) {
            case CardType.Reptilius:
            case CardType.DefenseStation:
            case CardType.Novalis:
            case CardType.Carthagos:
            case CardType.Minos:
            case CardType.DerelictStarship:
            case CardType.Kuldar:
            case CardType.YangTi:
            case CardType.FissionReactor:
            case CardType.BubblePods:
            case CardType.Barracks:
            case CardType.Origin:
            case CardType.FuelDepot:
            case CardType.AlienCloningCenter:
            case CardType.Novalis2:
            case CardType.Carthagos2:
            case CardType.IncubationChamber:
            case CardType.Arboretum:
            case CardType.TaoShrine:
            case CardType.MatterCollector:
                return true;
            default: return false;
        }
    }
    /// <summary>
    /// Runs when a colonist settles on the cell. FissionReactor and UtopiaColony act only once
    /// numSettled reaches GetNumHouses, which includes bonusHabitats; for example, a FissionReactor
    /// with 1 bonus habitat needs 4 settlers.
    /// </summary>
    internal static void DoSettleAbility(CardType cardType, int unitCount, RectCell cell)
    {
        switch (cardType) {
            
            case CardType.UnderseaStation:DrawCard();break;
            case CardType.FissionReactor:
                if (cell.numSettled >= GetNumHouses(cardType, cell) && Goal.GoalInProgress())
                    Goal.CompleteGoal();
                break;
            case CardType.IsolationPod:Player.Instance.GainResource(ResourceType.Hydrogen, 8);break;
            case CardType.ArazoaArchives:
                // These settle effects continue in the ChooseCellForCard input state, with
                // chooseCellCardType naming the card.
                Game.Instance.chooseCellCardType = CardType.ArazoaArchives;
                Game.Instance.GoToState(InputState.ChooseCellForCard);
                break;
            case CardType.StimTrialDepot:
                Game.Instance.chooseCellCardType = CardType.StimTrialDepot;
                Game.Instance.GoToState(InputState.ChooseCellForCard);
                break;
            case CardType.StarCantina:
                // exploreCell is set first, so it already holds this cell when ShowFTLEvent runs.
                Board.Instance.exploreCell = cell;
                Player.Instance.ShowFTLEvent(cell);
                break;
            case CardType.StripMine:Player.Instance.GainResource(ResourceType.Metal, 4);break;
            case CardType.UtopiaColony:
                if (cell.numSettled >= GetNumHouses(cardType, cell))
                    Player.Instance.Gain(new Cost(2, 2, 2), null);
                break;
            case CardType.Origin:
                Game.Instance.chooseCellCardType = CardType.Origin;
                Game.Instance.GoToState(InputState.ChooseCellForCard);
                break;
            case CardType.MindWorms: //Refresh Hand
                // Replaces each hand slot in place. The hand list and handCardObjects share
                // indices, so both are updated at the same i and the hand size stays the same.
                for (int i = 0; i < CardManager.Instance.hand.Count; i++)
                {
                    CardType spawnedCard = RaceManager.GetRandomCard(CardType.None, false);
                    CardManager.Instance.hand[i] = spawnedCard;
                    CardManager.Instance.handCardObjects[i].SetCard(new Card(spawnedCard));
                    CardManager.Instance.handCardObjects[i].SetDiscardResource();

                }
                break;
        }
    }

    /// <summary>
    /// Habitat count: the type's own value, plus the cell's bonusHabitats when a cell is given.
    /// </summary>
    public static int GetNumHouses(CardType type, RectCell cell = null)
    {
        if (cell != null) return GetNumHousesInternal(type, cell) + cell.bonusHabitats;
        return GetNumHousesInternal(type, cell);
    }

    /// <summary>
    /// Cases placed after default are still matched in C#. The default branch returns 0 outside the
    /// game scene; otherwise the shrines and the server farm count board cells by foundation
    /// category.
    /// </summary>
    public static int GetNumHousesInternal(CardType type, RectCell cell = null)
    {
        switch (type) {
            case CardType.UnderseaStation:
            case CardType.Barracks:
            case CardType.FissionReactor:
            case CardType.Arboretum:
                return 3;
            case CardType.ArazoaArchives:
            case CardType.StarCantina:
                return 2;
            case CardType.IsolationPod:
            case CardType.StimTrialDepot:
            case CardType.StarBase:
                return 1;
            case CardType.Novalis2: return 3;
            case CardType.BubblePods: return 2;
            case CardType.MilitarySettlement: return 2;
            case CardType.StripMine:
            case CardType.MiningColony:
            case CardType.HuntingColony:
            case CardType.UnderwaterColony: return 1;
            case CardType.DesertedHabitats2:return 4;
            // Half the board's total military, rounded down by integer division, so 7 gives 3.
            // Returns 0 when Board has no private instance.
            case CardType.InfestedColony: return (Board.HasPrivateInstance()) ? (Board.Instance.TotalMilitary() / 2) : 0;
            case CardType.UtopiaColony: return 2;
            case CardType.IonCannon: return 2;
            case CardType.MindWorms:return 1;
            default: 
                if (!Helpers.IsGameScene()) return 0;
                switch (type) {
                    case CardType.HuShrine: return Board.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.GasWorld);
                    case CardType.TaoShrine: return Board.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.RockWorld);
                    // 10 minus the number of Rock, Water and Jungle category cells, with 0 as the
                    // floor. With 4 rock, 3 water and 2 jungle cells it is 1; with 12 such cells
                    // it is 0.
                    case CardType.SensitiveServerFarm: return Mathf.Max(0,10 - Board.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.RockWorld || Card.GetFoundationCategory(x.GetCardType()) == CardType.WaterWorld || Card.GetFoundationCategory(x.GetCardType()) == CardType.JungleWorld));
                }
                return 0;

            case CardType.Metropolis: return 5;
            // RockWorld has a habitat only while its cell has a positive militaryBlock.
            case CardType.RockWorld: return (cell!=null && cell.militaryBlock>0)?1:0;
            case CardType.DerelictStarship: return 2;
            case CardType.CloudCity: return (cell != null) ? cell.stackSize : 0;
            case CardType.Origin: return 1;
        }
    }

    /// <summary>
    /// Base military per type, before GetNumMilitary adds the cell bonus. Outside the game scene,
    /// or when no cell is given, the cell-dependent values are 0. HuShrine is the exception: it
    /// counts GasWorld-category cells across the board and needs no cell.
    /// </summary>
    public static int GetNumMilitaryInternal(CardType type, RectCell cell = null)
    {
        switch (type) {
            case CardType.DefenseStation: return 2;
            case CardType.StarBase: return 1;
            case CardType.MilitarySettlement: return 2;
            case CardType.HuntingColony:return 2;
            case CardType.Carthagos2:return 3;
            case CardType.MutationRange: return 1;
            case CardType.DeploymentCenter:return 1;
            case CardType.AsteroidRefinery:return 2;
            case CardType.ArtificialWorld:return 1;
            case CardType.FusionDriveCenter:return 1;
            case CardType.DecrepitBoostDepot:return 2;
                default:
                
                if (!Helpers.IsGameScene()) return 0;
                if (type == CardType.HuShrine) return Board.Instance.AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == CardType.GasWorld);
                if (cell == null) return 0;
                switch (type) {
                    case CardType.GasWorld: return (cell != null && cell.militaryBlock > 0) ? 1 : 0;
                    // IonCannon gives 5 only once numSettled reaches the cell's habitat count.
                    case CardType.IonCannon: return cell.numSettled < cell.GetNumHouses() ? 0 : 5;
                    case CardType.Barracks: return cell.numSettled;
                    case CardType.HiveTower: return cell.stackSize; 
                }
                return 0; 

        }
    }

    /// <summary>
    /// Returns the current scavenge reward, shared by every Scavenge card. An empty list is
    /// refilled with ten fixed costs and shuffled. The front entry is returned and, with remove
    /// true, discarded so the next call shows the next one; after all ten are used, a new shuffled
    /// set starts. Outside the game scene it returns Cost(0, 0, 0, 0, 0) and leaves the list
    /// untouched.
    /// </summary>
    public static Cost GetCurrentScavenge(bool remove = false)
    {
        if (!Helpers.IsGameScene()) return (new Cost(0, 0, 0, 0, 0));
        if (scavengesList.Count < 1){
            scavengesList.Add(new Cost(3, 1, 0));
            scavengesList.Add(new Cost(0, 0, 2));
            scavengesList.Add(new Cost(1, 1, 1));
            scavengesList.Add(new Cost(3, 0, 0));
            scavengesList.Add(new Cost(2, 0, 0, 1));
            scavengesList.Add(new Cost(1, 2, 0));
            scavengesList.Add(new Cost(0, 0, 0, 2));
            scavengesList.Add(new Cost(2, 0, 1));
            scavengesList.Add(new Cost(0, 2, 1));
            scavengesList.Add(new Cost(0, 1, 0, 1));
            Helpers.Shuffle(scavengesList);
        }
        Cost toReturn = scavengesList[0];
        if (remove)
            scavengesList.RemoveAt(0);
        return toReturn;
    }

    /// <summary>
    /// Static and shared by every card. ResetLists does not clear it, so the scavenge order carries
    /// over.
    /// </summary>
    public static List<Cost> scavengesList = new List<Cost>();
}
