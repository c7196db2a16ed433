/*
 * Runs the game board: a 9 by 5 rectangular grid of cells, cut to the points within distance 4 of
 * the centre, plus the per-frame mouse handling that drives play. Awake builds the grid and its
 * world-space map once; Init then clears the board and, when no quick save exists, lays out either
 * the random setup or the fixed tutorial setup. Each frame Update turns the mouse into a hovered
 * cell, handles hover, tooltip, zoom and right-click, and passes left clicks to SelectCell, which
 * acts according to Game.Instance.inputState. The Show… and Highlight… methods fill
 * cellVisualCells, and SelectCell accepts most clicks only on cells in that list, so a highlight
 * step must come before the matching state's click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gamelogic.Grids;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class Board : Singleton<Board>
{
    /// <summary>
    /// Kept in step with cellVisualCells: each highlight object added here has its cell added
    /// there, and RemoveCellVisuals clears both together.
    /// </summary>
    public List<GameObject> cellVisuals = new List<GameObject> ();
    /// <summary>
    /// The cells highlighted right now. SelectCell treats membership in this list as the test for a
    /// legal target in most input states.
    /// </summary>
    public List<RectCell> cellVisualCells = new List<RectCell> ();

    /// <summary>
    /// Points recoloured by ShowSelection. This is separate from cellVisuals, so RemoveSelection
    /// restores only these cells' colours.
    /// </summary>
    public List<RectPoint> selectionPoints = new List<RectPoint>();
    public List<Actor> actorsOnBoard = new List<Actor> ();

    /// <summary>
    /// Holds only the points within distance 4 of the centre point (see BuildGrid). Indexing it
    /// with a point outside that shape is not guarded here, so most lookups check grid.Contains
    /// first.
    /// </summary>
    public RectGrid<RectCell> grid;
    /// <summary>
    /// Converts between grid points and world positions. Update reads it to find the cell under the
    /// mouse, and CreateCell reads it to place each cell.
    /// </summary>
    public IMap3D<RectPoint> map;
    public Camera boardCamera;

    public Actor selectedActor = null;
    public Action endOfMoveAction = null;
    /// <summary>
    /// When true, ShowMovingActors highlights the cells of player units. When false, it only clears
    /// the highlights.
    /// </summary>
    public bool attackMove;

    public TooltipObject boardTooltipObject;

    /// <summary>
    /// The cell hovered on the previous frame. Update compares it with the current cell to detect a
    /// new hover and to call HoverOut on the one that was left.
    /// </summary>
    RectCell oldCell;
    /// <summary>
    /// Seconds spent hovering the same cell. It resets to 0 on each new cell and drives both the
    /// HoverOver step and the 0.3 second tooltip step.
    /// </summary>
    float mTimeOnCell = 0;

    /// <summary>
    /// Refreshed at the start of every Update (after the on-screen check), so later code in the
    /// frame and the tooltip placement read the hovered state from this frame.
    /// </summary>
    Vector3 worldPosition = new Vector3 ();
    RectPoint point = new RectPoint ();
    /// <summary>
    /// The cell under the mouse, or null when the mouse is over no grid point. The tutorial checks
    /// read this field rather than SelectCell's argument.
    /// </summary>
    RectCell cell = null;
    float scrollWheelDelay = 0;

    /// <summary>
    /// hoveredOnNewCell makes HoverOver run once per hovered cell, and hoveredOnNewCellTwo does the
    /// same for the tooltip. Both are cleared when the hovered cell changes.
    /// </summary>
    bool hoveredOnNewCell;
    bool hoveredOnNewCellTwo;

    public bool zoomedInCard;

    /// <summary>
    /// Set when a move leaves the colonist next to an unexplored sector it can open, just before
    /// the state switches to Exploring.
    /// </summary>
    public RectCell exploreCell;

    /// <summary>
    /// Centre point is (numCols / 2, numRows / 2) = (4, 2) with integer division. Columns numCols /
    /// 2 - 1 = 3 and numCols / 2 + 1 = 5 are left open when the setups place military blocks.
    /// </summary>
    int numCols = 9;
    int numRows = 5;

    /// <summary>
    /// Filled on the first AllCells call and returned as is afterwards. Callers get this same list,
    /// so GetEmptyCells copies it before removing entries.
    /// </summary>
    List<RectCell> allCellsInternalCache = new List<RectCell>();

    public override void Awake()
    {
        // Singleton setup runs first, so Board.Instance is assigned before the grid and its cells
        // are built.
        base.Awake();
        BuildGrid();
    }

    /// <summary>
    /// Returns the board to its built but empty shape. It destroys actors and the tooltip,
    /// re-initialises every cell, and drops all highlights. The grid and the cell objects are kept.
    /// </summary>
    public void ClearBoard()
    {
        foreach(Actor a in actorsOnBoard)
            a.gameObject.DestroySelf();
        foreach(RectCell r in AllCells())
            r.Init();
        if(boardTooltipObject != null)
            boardTooltipObject.gameObject.DestroySelf();
        boardTooltipObject = null;
        actorsOnBoard.Clear();
        RemoveCellVisuals();
    }

    public void Init()
    {
        ClearBoard();
        // With a quick save present, no setup is laid out, so the cells stay as ClearBoard left
        // them.
        if(QuickSaveManager.SaveExists())
            return;
        // Game modes not listed here get a cleared board and no setup.
        switch(Game.gameMode)
        {
            case GameMode.Ranked:
            case GameMode.PlacementMatch:
            case GameMode.IzuMode:
                SetupBoard();
                break;
            case GameMode.Tutorial:
                SetupTutorialBoard();
                TutorialManager.Instance.StartTutorial(Game.gameMode);
                break;
        }
    }

    /// <summary>
    /// Lays out a fixed, unshuffled board so the tutorial steps can point at set coordinates. The
    /// colony ship goes in the centre. Its four neighbours, in RectPoint.MainDirections order, get
    /// OpenSpace, OpenSpace, Novalis and JungleWorld, taken from the front of the foundation list.
    /// The remaining seven foundations replace the explore deck in their listed order. Cells at
    /// distance 4, except in columns 3 and 5, get a military block of 3.
    /// </summary>
    void SetupTutorialBoard()
    {
        var foundations = new List<CardType> {
            CardType.Novalis, CardType.JungleWorld, CardType.RockWorld, CardType.OpenSpace, 
            CardType.WaterWorld, CardType.GasWorld, CardType.JungleWorld, CardType.RockWorld, CardType.GasWorld
        };
        GetCenterCell().SetCardType(CardType.ColonyShip);
        var neighborCardTypes = new List<CardType> { CardType.OpenSpace, CardType.OpenSpace };

        // Moves the first two foundations (Novalis, then JungleWorld) onto the end of the
        // neighbour list, so the list holds four types for the four cells next to the centre.
        for(var i = 0; i < 2; i++)
        {
            neighborCardTypes.Add(foundations[0]);
            foundations.RemoveAt(0);
        }
        // The deck is cleared so the tutorial's explore order is exactly the remaining
        // foundations.
        CardManager.Instance.exploreDeck.Clear();
        CardManager.Instance.exploreDeck.AddRange(foundations);

        // The centre (4, 2) is at distance 1 from itself in every direction, so all four
        // main-direction neighbours are on the grid and each takes one neighbour type.
        var adjacent = GetAdjacent(GetCenterCell());
        foreach(var cell in adjacent)
        {
            cell.SetCardType(neighborCardTypes[0]);
            neighborCardTypes.RemoveAt(0);
        }
        foreach(var cell in AllCells())
        {
            // PointsAtDistance is recomputed for each cell. The column test keeps columns 3 and 5
            // unblocked.
            if(PointsAtDistance(GetCenterPoint(), 4).Contains(cell.point) && cell.point.X != numCols / 2 + 1 && cell.point.X != numCols / 2 - 1)
                cell.SetMilitaryBlock(3);
        }
        Board.Instance.GetCenterCell().SpawnColonists(1, true, false);
        Player.Instance.GainResource(ResourceType.Metal, 1, true);
    }

    /// <summary>
    /// Random setup. A homeworld goes in the centre. Two random foundations and two OpenSpace go
    /// onto the four neighbours in shuffled positions. The other two foundations join the explore
    /// deck, which is then shuffled. Military blocks rise with distance from the centre: 3 at
    /// distance 3 and 5 at distance 4, both skipping columns 3 and 5, then 8 on the two end cells
    /// of the middle row.
    /// </summary>
    void SetupBoard()
    {
        var foundations = new List<CardType> {
            CardType.WaterWorld, CardType.RockWorld, CardType.JungleWorld, CardType.GasWorld
        };
        // Shuffling first means that the two foundations moved to the neighbours and the two sent
        // to the deck are both random picks.
        foundations.Shuffle();
        GetCenterCell().SetCardType(Card.GetNextHomeworld(true, true, true));
        var neighborCardTypes = new List<CardType> { CardType.OpenSpace, CardType.OpenSpace };
        neighborCardTypes.Shuffle();

        for(var i = 0; i < 2; i++)
        {
            neighborCardTypes.Add(foundations[0]);
            foundations.RemoveAt(0);
        }
        // Unlike the tutorial setup, the deck is appended to, not cleared, so it keeps any cards
        // already in it.
        CardManager.Instance.exploreDeck.AddRange(foundations);
        CardManager.Instance.exploreDeck.Shuffle();

        var adjacent = GetAdjacent(GetCenterCell());
        // The neighbour list is fixed apart from which foundations it holds, so shuffling the
        // adjacent cells randomises which side each type lands on.
        adjacent.Shuffle();
        foreach(var cell in adjacent)
        {
            cell.SetCardType(neighborCardTypes[0]);
            neighborCardTypes.RemoveAt(0);
        }
        GetCenterCell().SpawnActors(ActorType.Colonist, 3);

        foreach(var cell in AllCells())
        {
            // DistanceFrom gives one exact distance per cell, so a cell matches at most one of the
            // two rings and never gets both blocks.
            if(PointsAtDistance(GetCenterPoint(), 3).Contains(cell.point))
            {
                if(cell.point.X != numCols / 2 + 1 && cell.point.X != numCols / 2 - 1)
                    cell.SetMilitaryBlock(3);
            }
            if(PointsAtDistance(GetCenterPoint(), 4).Contains(cell.point))
            {
                if(cell.point.X != numCols / 2 + 1 && cell.point.X != numCols / 2 - 1)
                    cell.SetMilitaryBlock(5);
            }
        }
        // GetCell turns its first argument into X, so these are (8, 2) and (0, 2), the far ends of
        // the middle row. Their block of 8 is the highest set here, and Explore maps it to a deep
        // space card plus a card draw.
        GetCell(numCols - 1, numRows / 2).SetMilitaryBlock(8);
        GetCell(0, numRows / 2).SetMilitaryBlock(8);
    }

    void Update()
    {
        // The mouse handling is skipped for the whole frame while the pointer is outside the
        // window.
        var screenRect = new Rect (0, 0, Screen.width, Screen.height);
        if (!screenRect.Contains (Input.mousePosition))
            return;
        worldPosition = GridBuilderUtils.ScreenToWorld(gameObject, Input.mousePosition);
        point = map[worldPosition];
        cell = grid.Contains(point) ? grid[point] : null;

        // The pointer has left the grid, so the last hovered cell gets its HoverOut and is
        // forgotten. Without this it would stay highlighted.
        if (cell == null && oldCell != null)
        {
            oldCell.HoverOut();
            oldCell = null;
        }

        // A right click first dismisses a dismissable popup. This runs before the game-over and
        // popup-block check below, so popups can still be dismissed while board actions are
        // blocked.
        if(Input.GetMouseButtonUp(1) && PopupManager.Instance.DismissablePopup())
            PopupManager.Instance.DismissPopup();

        // The hovered card is shown only when the tk2d UI reports no hit, so hovering UI over the
        // board does not replace the preview.
        if(cell != null && tk2dUIManager.Instance.hitUIItem == null)
        {
            Game.Instance.ShowHoveredCard(cell.GetCardType(), cell);
        }
        
        if(Game.Instance.IsGameOver() || PopupManager.Instance.BlockBoardActions())
            return;
        
        // Every left click unzooms all cards. The click is passed to SelectCell only when it lands
        // on a cell and no tk2d UI item was pressed.
        if (Input.GetMouseButtonUp (0))
        {
            UnzoomAll();
            if (cell != null && !PopupManager.Instance.BlockBoardActions() && tk2dUIManager.Instance.pressedUIItem == null )
            {
                SelectCell (cell);
            }
        }

        if (scrollWheelDelay < 0.1f)
        {
            scrollWheelDelay += Time.deltaTime;
        }
        else if (Input.GetAxis ("Mouse ScrollWheel") != 0 || Input.GetMouseButtonUp(2) || Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.R))
        {
            var cameraZoomedIn = Input.GetAxis("Mouse ScrollWheel") > 0;
        }

        // RightClick does its own game-over and popup checks. It runs after the left-click
        // handling, so a frame with both buttons released handles the left click first.
        if(Input.GetMouseButtonUp(1))
            RightClick();

        // Hover timing. On the frame a new cell is entered the timer resets to 0. HoverOver fires
        // on the next frame with positive elapsed time, and the tooltip appears once the timer
        // passes 0.3 seconds. Each fires only once per cell because of the two flags.
        if(cell != null && ! PopupManager.Instance.IsShowingPopup())
        {
            var cellDifferent = oldCell != cell;
            if (cellDifferent)
            {
                // Leaving the old cell undoes its hover and removes its tooltip before the new
                // cell's state starts.
                if (oldCell != null)
                    oldCell.HoverOut();
                if (boardTooltipObject != null)
                    boardTooltipObject.gameObject.DestroySelf();
                boardTooltipObject = null;
                mTimeOnCell = 0;
                oldCell = cell;
                hoveredOnNewCell = false;
                hoveredOnNewCellTwo = false; 
            }
            else
            {
                mTimeOnCell += Time.deltaTime;
            }
            if(cell != null)
            {
                if (mTimeOnCell > 0f && ! hoveredOnNewCell)
                {
                    hoveredOnNewCell = true;
                    cell.HoverOver();
                }
                if (mTimeOnCell > 0.3f && !hoveredOnNewCellTwo)
                {
                    hoveredOnNewCellTwo = true;
                    ShowTooltip(cell.GetCardType());
                }
            }
            
            
        }

    }

    /// <summary>
    /// Undoes the last played card and then runs the right-click handling, which can also cancel a
    /// unit selection.
    /// </summary>
    void BackButtonClicked()
    {
        CardManager.Instance.UndoPlayedCard();
        RightClick();
    }

    /// <summary>
    /// A right click while a unit is selected cancels the selection with a warning sound. Otherwise
    /// it unzooms everything and, during normal play, zooms the hovered card if that cell is
    /// explored.
    /// </summary>
    void RightClick()
    {
        if(Game.Instance.IsGameOver() || PopupManager.Instance.BlockBoardActions())
            return;
        if(Game.Instance.inputState == InputState.UnitSelected)
        {
            SoundManager.Instance.PlaySound("warning");
            Game.Instance.GoToBaseState();
            return;
        }
        UnzoomAll();
        if(cell != null && cell.GetCardType() != CardType.None && Game.Instance.inputState == InputState.Playing)
            cell.Zoom(true);
    }

    /// <summary>
    /// Clears the zoom flag and unzooms every cell, whether or not it was zoomed.
    /// </summary>
    public void UnzoomAll()
    {
        zoomedInCard = false;
        foreach(var cell in AllCells())
            cell.Zoom(false);
    }

    /// <summary>
    /// Integer division gives (4, 2) on the 9 by 5 board.
    /// </summary>
    internal RectPoint GetCenterPoint()
    {
        return new RectPoint(numCols / 2, numRows / 2);
    }

    internal RectCell GetCenterCell()
    {
        return grid[GetCenterPoint()];
    }

    /// <summary>
    /// Creates a tooltip only when none is already shown, the card type is set, and the card has
    /// hover text. So while the pointer stays on one cell, the check in Update runs only once.
    /// </summary>
    void ShowTooltip(CardType cType)
    {
        if(boardTooltipObject == null && cType != CardType.None && ! Card.GetHoverText(cType).Equals(string.Empty))
            ShowTooltip(Card.GetHoverText(cType));
    }

    /// <summary>
    /// Places the tooltip at the hovered cell field's world position, offset sideways by 100, so it
    /// depends on Update having set cell this frame.
    /// </summary>
    void ShowTooltip(string text)
    {
        boardTooltipObject = Helpers.CreateInstance<TooltipObject> ("TooltipObject", this.transform, false);
        boardTooltipObject.xOffset = 100f;
        boardTooltipObject.SetPositionFromWorldPosition (cell.transform.position);
        boardTooltipObject.tooltipText.text = text;
    }

    /// <summary>
    /// Replaces all highlights. Player units' cells are marked only while attackMove is set, and
    /// the default colour leaves the highlight's own tint.
    /// </summary>
    internal void ShowMovingActors()
    {
        RemoveCellVisuals ();
        foreach (Actor actor in actorsOnBoard) {
            if (actor.IsPlayerUnit () && attackMove) {
                CreateCellVisual (actor.cell, default(Color));
            }
        }
    }

    RectCell HoveredCell()
    {
        return cell;
    }

    /// <summary>
    /// Works on a copy because AllCells returns its shared cache, and RemoveAll on it would drop
    /// cells from the board's own list.
    /// </summary>
    public List<RectCell> GetEmptyCells()
    {
        var retval = new List<RectCell>(AllCells());
        retval.RemoveAll(x => x.isOccupied);
        return retval;
    }

    /// <summary>
    /// Returns up to four orthogonal neighbours and leaves out points outside the board's shape.
    /// Cells on the edge of the shape get fewer.
    /// </summary>
    public List<RectCell> GetAdjacent(RectCell cell)
    {
        var retval = new List<RectCell>();
        foreach(var p in RectPoint.MainDirections)
        {
            var query = cell.point + p;
            if(grid.Contains(query))
                retval.Add(grid[query]);
        }
        return retval;
    }

    /// <summary>
    /// Same as GetAdjacent but with diagonals as well, up to eight cells. With includeCell the cell
    /// itself is added last.
    /// </summary>
    public List<RectCell> GetAdjacentMainAndDiagonals(RectCell cell, bool includeCell = false)
    {
        var retval = new List<RectCell>();
        foreach(var p in RectPoint.MainAndDiagonalDirections)
        {
            var query = cell.point + p;
            if(grid.Contains(query))
                retval.Add(grid[query]);
        }
        if(includeCell)
            retval.Add(cell);
        return retval;
    }

    public List<RectPoint> ShortestPath(RectPoint one, RectPoint two)
    {
        // A* with DistanceFrom as the heuristic, every cell passable and each step costing 1, so
        // the path ignores occupancy and unexplored cells.
        var retval = Algorithms.AStar<RectCell, RectPoint>(grid, one, two, (p, q) => p.DistanceFrom(q), x => true, (p, q) => 1f).ToList();
        return retval;
    }

    /// <summary>
    /// Returns the origin itself when no point lies at exactly that distance, so callers get a
    /// point back and not an exception.
    /// </summary>
    public RectPoint RandomPointAtDistance(RectPoint origin, int distance, List<RectCell> cells = null)
    {
        var possibilities = PointsAtDistance(origin, distance, cells);
        if(possibilities.Count == 0)
            return origin;
        possibilities.Shuffle();
        return possibilities.First();
    }

    /// <summary>
    /// Starts from every grid point or, when cells is given, from only those cells' points. It
    /// keeps the points whose distance from origin equals distance exactly. Example: origin (4, 2)
    /// and distance 4 keep the outer ring of the shaped board.
    /// </summary>
    public List<RectPoint> PointsAtDistance(RectPoint origin, int distance, List<RectCell> cells = null)
    {
        var retval = grid.ToList();
        if(cells != null)
        {
            retval.Clear();
            foreach(var cell in cells)
            {
                retval.Add(cell.point);
            }
        }
        retval.RemoveAll(x => x.DistanceFrom(origin) != distance);
        return retval;
    }

    /// <summary>
    /// Enumerates a fresh full 9 by 5 rectangle rather than grid, so it also works inside BuildGrid
    /// while grid is still being built. It keeps points whose distance is at most the limit.
    /// </summary>
    public List<RectPoint> PointsWithinDistance(RectPoint origin, int distance, List<RectCell> cells = null)
    {
        var retval = new RectGrid<RectCell>(numCols, numRows).ToList();
        retval.RemoveAll(x => x.DistanceFrom(origin) > distance);
        return retval;
    }

    bool SpaceAvailable(RectPoint p)
    {
        return grid.Contains(p) && ! grid[p].isOccupied;
    }

    /// <summary>
    /// Points off the grid are dropped before highlighting instead of raising an index error.
    /// </summary>
    public void HighlightPoints(List<RectPoint> points)
    {
        var cells = new List<RectCell>();
        foreach(var p in points)
        {
            if(grid.Contains(p))
                cells.Add(grid[p]);
        }
        HighlightCells(cells);
    }

    /// <summary>
    /// Replaces the current highlights, which also replaces the set of legal targets that
    /// SelectCell checks.
    /// </summary>
    public void HighlightCells(List<RectCell> cells)
    {
        RemoveCellVisuals();
        foreach(var cell in cells)
            CreateCellVisual(cell);
    }

    /// <summary>
    /// Click handling per input state. Most branches act only on cells in cellVisualCells, so the
    /// state's highlight method must have run first. Branches end by changing state through
    /// Game.Instance, or return early with a reminder.
    /// </summary>
    public void SelectCell(RectCell cell)
    {
        if(PopupManager.Instance.BlockBoardActions())
            return;
        cell.Zoom(false);
        switch(Game.Instance.inputState)
        {
            case InputState.CastingCard:
                // Refuses a target whose current settled count is more than the habitats the cast
                // card would give there. For example, 2 settled colonists against a card giving 1
                // habitat is rejected.
                if(cellVisualCells.Contains(cell))
                {
                    if(cell.GetCardType() != CardType.None && cell.numSettled > Card.GetNumHouses(CardManager.Instance.castingCardType, cell))
                    {
                        SoundManager.Instance.PlaySound("warning");
                        Game.Instance.ShowReminderText("Need enough habitats for already settled colonists.");
                        return;
                    }
                    CardManager.Instance.MoveCardToCell(cell);
                }
                break;
            case InputState.Playing:
                // Selects the cell's first ready unit and enters UnitSelected. A cell with no
                // ready unit does nothing.
                if(cell.HasReadyUnit())
                {
                    SoundManager.Instance.PlaySound("bip");
                    cell.FirstReady().Zoom(true);
                    selectedActor = cell.FirstReady();
                    Game.Instance.GoToState(InputState.UnitSelected);
                }

                break;
            case InputState.UnitSelected:
                // During the tutorial a true result means the click was refused with a reminder,
                // so nothing else runs.
                if(TutorialCheckUnitSelected())
                    return;
                // A cell whose card spawns colonists is refused when full, even when the click is
                // on the selected actor's own cell.
                if(Card.ColonistSpawnAbility(cell.GetCardType(), cell.NumColonists()) && cell.IsFull())
                {
                    SoundManager.Instance.PlaySound("warning");
                    Game.Instance.ShowReminderText("Maximum 3 Colonists per Sector!");
                    return;
                }

                // A move onto a full cell is refused only if it is a real move (different cell)
                // and moving is currently allowed.
                if(cell != selectedActor.cell && Game.Instance.CanMove() && cell.IsFull())
                {
                    SoundManager.Instance.PlaySound("warning");
                    Game.Instance.ShowReminderText("Maximum 3 Colonists per Sector!");
                    return;
                }
                if(cellVisualCells.Contains(cell) && cell != selectedActor.cell && Game.Instance.CanMove())
                {
                    // Each move costs 1 hydrogen unless the sector being left grants free moves.
                    // The check reads the actor's cell before Move.
                    if(!Card.GivesFreeMoves(selectedActor.cell.GetCardType()))
                        Player.Instance.SpendResource(ResourceType.Hydrogen, 1, true);
                    selectedActor.Zoom(false);
                    selectedActor.Move(cell.point);
                    // Enters Exploring only if some unexplored neighbour has a military block no
                    // higher than the board's total military, so the player is never asked to
                    // explore a sector they cannot open.
                    if(GetAdjacent(cell).Any(x => x.GetCardType() == CardType.None && ! (x.militaryBlock > TotalMilitary())))
                    {
                        cell.ShowExplorable();
                        exploreCell = cell;
                        Game.Instance.GoToState(InputState.Exploring);
                    }
                    else
                        Game.Instance.GoToBaseState();
                }
                
                // Clicking the selected actor's own cell activates it. The cell and actor are
                // stored on Card first because UseAbility and Settle can run later as popup
                // callbacks. When both actions are possible the player chooses; otherwise the one
                // available runs directly.
                if(cellVisualCells.Contains(cell) && cell == selectedActor.cell)
                {
                    Card.lastActivatedCell = cell;
                    Card.lastActivatedActor = selectedActor;
                    if(cell.CanActivateAbility() && cell.CanSettle())
                        PopupManager.Instance.ShowPopupTwoButtons("Use ability or settle", "Use Ability", UseAbility, "Settle", Settle, "PopupTwoButtonsSmall");
                    else if(cell.CanActivateAbility())
                        UseAbility();
                    else if(cell.CanSettle())
                        Settle();
                }
                break;
            case InputState.Exploring:
                if(TutorialCheckExplore())
                {
                    SoundManager.Instance.PlaySound("warning");
                    Game.Instance.ShowReminderText("Please explore the indicated sector!");
                    return;
                }

                if(cellVisualCells.Contains(cell))
                {
                    // Exploring needs total military at least equal to the cell's block. Example:
                    // a block of 5 with 4 military is refused and increments the saved
                    // militaryWarningCount.
                    if(TotalMilitary() >= cell.militaryBlock)
                    {
                        Explore(cell);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySound("warning");
                        Game.Instance.ShowReminderText("Need more <sprite=\"icons\" name=\"attack\"> to explore this sector!");

                        var warningCount = SaveManager.GetInt("militaryWarningCount", 0);
                        SaveManager.SetInt("militaryWarningCount", warningCount + 1);
                    }
                }
                else
                    Game.Instance.ShowReminderText("Choose a sector to explore!");
                break;
            case InputState.Suffocating:
                if(cellVisualCells.Contains(cell))
                {
                    // Removes the first colonist on the chosen cell and adds back its oxygen. The
                    // state repeats until oxygen is no longer negative, and only then does the
                    // turn advance.
                    cell.DestroyActor(cell.actors[0], true);
                    Player.Instance.GainResource(ResourceType.Oxygen, Game.GetColonistOxygenAmount(), true);
                    if(Player.Instance.NumResource(ResourceType.Oxygen) >= 0)
                        Game.Instance.GoToNextTurn();
                    else
                        Game.Instance.GoToState(InputState.Suffocating);
                }
                else if(Player.Instance.NumResource(ResourceType.Oxygen) < 0)
                    Game.Instance.ShowReminderText("Choose a colonist to suffocate.");
                break;
            case InputState.ChooseCellForCard:
                switch(Game.Instance.chooseCellCardType)
                {
                    case CardType.ArazoaArchives: 
                        if(cellVisualCells.Contains(cell))
                            Explore(cell);
                        else
                            Game.Instance.ShowReminderText("Arazoa Archives - Choose a sector to explore.");
                        break;
                    case CardType.YangTi:
                        if(cellVisualCells.Contains(cell))
                        {
                            SoundManager.Instance.PlaySound("SpellCastShort");
                            // Steps the clicked world along a fixed chain, each step lowering the
                            // stack size by 1: Rock to Water, Water to Jungle, Gas to Rock,
                            // OpenSpace to Gas. Any other type keeps its card and stack, but the
                            // state still returns to base.
                            switch(cell.GetCardType())
                            {
                                case CardType.RockWorld: cell.SetCardType(CardType.WaterWorld); cell.AdjustStackSize(-1); break;
                                case CardType.WaterWorld: cell.SetCardType(CardType.JungleWorld); cell.AdjustStackSize(-1); break;
                                case CardType.GasWorld: cell.SetCardType(CardType.RockWorld); cell.AdjustStackSize(-1); break;
                                case CardType.OpenSpace: cell.SetCardType(CardType.GasWorld); cell.AdjustStackSize(-1); break;
                            }
                            Game.Instance.GoToBaseState();
                        }
                        else
                            Game.Instance.ShowReminderText("Yang'ti - Choose a world to change.");
                        break;
                    case CardType.StimTrialDepot:
                        if(cellVisualCells.Contains(cell))
                        {
                            // Readies every actor on the chosen cell, including ones that were
                            // already ready.
                            foreach(var actor in cell.actors)
                                actor.SetReady(true);
                            Game.Instance.GoToBaseState();
                        }
                        else
                            Game.Instance.ShowReminderText("Stimulant Trial Depot - Choose a sector to refresh.");
                        break;
                    case CardType.HabitatFactory:
                        if(cellVisualCells.Contains(cell))
                        {
                            cell.bonusHabitats++;
                            cell.UpdateCellDisplay();
                            Game.Instance.GoToBaseState();
                        }
                        else
                            Game.Instance.ShowReminderText("Habitat Factory - Choose a sector to add {D} to.");
                        break;
                    case CardType.Origin:
                        if(cellVisualCells.Contains(cell))
                        {
                            // Grants a fixed resource bundle that depends on the world type, then
                            // turns the sector into open space. The four types here match those
                            // ShowDestoryWorldCells highlights.
                            switch(cell.GetCardType())
                            {
                                case CardType.GasWorld: Player.Instance.Gain(new Cost(8, 0, 0, 0, 0)); break;
                                case CardType.JungleWorld: Player.Instance.Gain(new Cost(0, 6, 0, 0, 0)); break;
                                case CardType.WaterWorld: Player.Instance.Gain(new Cost(0, 0, 0, 2, 0)); break;
                                case CardType.RockWorld: Player.Instance.Gain(new Cost(0, 0, 4, 0, 0)); break;

                            }
                            cell.SetCardType(CardType.OpenSpace);
                            Game.Instance.GoToBaseState();
                        }
                        else
                            Game.Instance.ShowReminderText("Origin - Choose a planet to destroy.");

                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Reveals a sector by its military block. A block of 8 or more gives a deep space card and
    /// also a card draw, 5 to 7 a deep space card, 3 to 4 a mid-space card, and anything lower the
    /// explore deck. A face-down card already stored on the cell is used instead of drawing. The
    /// revealed type is then stored as the face-down card and saved, so it survives a reload.
    /// Explore abilities run and the state returns to base.
    /// </summary>
    void Explore(RectCell cell)
    {
        switch(cell.militaryBlock)
        {
            case var n when n >= 8:
                cell.SetCardType(cell.faceDownCardType == CardType.None ? Card.GetNextDeepSpaceCard(true, Game.gameMode != GameMode.IzuMode) : cell.faceDownCardType);
                Card.DrawCard();
                if(UnlockManager.QuestActive(QuestType.ExploreDeepSpace))
                    UnlockManager.ConditionMet(QuestType.ExploreDeepSpace);
                break;
            case var n when n >= 5:
                cell.SetCardType(cell.faceDownCardType == CardType.None ? Card.GetNextDeepSpaceCard(true, Game.gameMode != GameMode.IzuMode) : cell.faceDownCardType);
                break;
            // Only in this band does open space trigger the FTL event, checked after the card type
            // is set.
            case var n when n >= 3:
                cell.SetCardType(cell.faceDownCardType == CardType.None ? CardManager.Instance.GetNextMidSpaceExploreCard() : cell.faceDownCardType);
                if(cell.GetCardType() == CardType.OpenSpace)
                    Player.Instance.ShowFTLEvent(cell);
                break;
            default:
                cell.SetCardType(cell.faceDownCardType == CardType.None ? CardManager.Instance.GetNextExploreDeckCard() : cell.faceDownCardType);
                break;
        }
        cell.faceDownCardType = cell.GetCardType();
        QuickSaveManager.Instance.SaveFaceDownCards();
        if(Game.Instance.GetCurrentConditionType() == ConditionType.Explore5Sectors)
            Goal.IncreaseGoalProgress(1);
        SoundManager.Instance.PlaySound("hollow");
        DoExploreAbilities(cell);
        Game.Instance.GoToBaseState();
    }

    /// <summary>
    /// Triggers what exploring sets off elsewhere on the board. Each Temple of Life spawns a
    /// colonist or warns when full. Each Temple of Knowledge next to the explored cell draws two
    /// cards, so two adjacent temples draw four. The whole-board achievement is checked once no
    /// unexplored sector remains.
    /// </summary>
    void DoExploreAbilities(RectCell exploredCell)
    {
        if(HasCardPlayed(CardType.Reptilius))
            Player.Instance.GainResource(ResourceType.Oxygen, 1, false);
        if(HasCardPlayed(CardType.Tarova))
            Card.GetCurrentScavenge(true);
        foreach(var rc in AllCells())
        {
            if(rc.GetCardType() == CardType.TempleOfLife)
            {
                if(! rc.IsFull())
                    rc.SpawnColonists(1, false);
                else
                {
                    SoundManager.Instance.PlaySound("warning");
                    Game.Instance.ShowReminderText("Temple of Life - Maximum 3 Colonists!");
                }
            }
        }
        foreach(var rc in Board.Instance.GetAdjacent(exploredCell))
        {
            if(rc.GetCardType() == CardType.TempleOfKnowledge)
            {
                Card.DrawCard(); Card.DrawCard();
            }
        }
        if(TotalUnexplored() < 1)
            AchievementManager.CheckAchivement(Achievement.ExploreWholeBoard);
    }

    /// <summary>
    /// Returns true to refuse an explore click that isn't on the sector the current tutorial step
    /// expects. Before the first explore step every cell other than (2, 2) is refused. It compares
    /// the hovered cell field, which in a click from Update is the clicked cell.
    /// </summary>
    bool TutorialCheckExplore()
    {
        if(cell != GetCell(2, 2) && TutorialManager.Instance.TutorialBefore(SpecialTutorialStep.FirstExplore))
        {
            Game.Instance.ShowReminderText("Wait to explore!");
            return true;
        }
        if(cell != GetCell(2, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.FirstExplore))
        {
            Game.Instance.ShowReminderText("Please explore the indicated sector!");
            return true;
        }
        if(cell != GetCell(1, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.MoveToRock))
        {
            Game.Instance.ShowReminderText("Please explore the indicated sector!");
            return true;
        }
        if(cell != GetCell(1, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.OneBeforeRockMove))
        {
            Game.Instance.ShowReminderText("Please explore the indicated sector!");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true to refuse a unit-selected click during tutorial steps, unless it is on that
    /// step's expected cell. In the water world step, clicking the selected actor's own water world
    /// cell also redraws the tutorial arrows to point at the other colonist, the water world and
    /// the undo button.
    /// </summary>
    bool TutorialCheckUnitSelected()
    {
        if(cell != GetCell(3, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.FirstMove))
        {
            Game.Instance.ShowReminderText("Please move the colonist to Novalis!");
            return true;
        }
        if(cell != GetCell(2, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.MoveToRock))
        {
            Game.Instance.ShowReminderText("Please move the colonist to the Rock World!");
            return true;
        }
        if(cell != GetCell(2, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.MineRock))
        {
            Game.Instance.ShowReminderText("Please use your colonist to mine the Rock World!");
            return true;
        }
        if(cell != GetCell(3, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.BuildOnNovalis))
        {
            Game.Instance.ShowReminderText("Move a colonist to Novalis and then activate it to build!");
            return true;
        }
        if(cell != GetCell(3, 2) && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.SettleOnNovalis))
        {
            Game.Instance.ShowReminderText("Move a colonist to Novalis and then activate it to settle!");
            return true;
        }
        if(selectedActor != null && selectedActor.cell == cell && cell.GetCardType() == CardType.WaterWorld && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.MoveToWaterWorld))
        {
            Game.Instance.ShowReminderText("Don't activate this yet, move another colonist!");
            Helpers.ClearAndDestroyList(TutorialManager.Instance.tutorialArrows);
            TutorialManager.Instance.SpawnTutorialArrow(Board.Instance.GetCell(3, 2).transform, ArrowDirection.Down, false, 8f, 0f);
            TutorialManager.Instance.SpawnTutorialArrow(Board.Instance.AllCells().First(x => x.GetCardType() == CardType.WaterWorld).transform, ArrowDirection.Down, false, 8f, 0f);
            TutorialManager.Instance.SpawnTutorialArrow(Game.Instance.undoDisplayGo.transform, ArrowDirection.Right, true, 5f, 0f);
            return true;
        }
        if(cell.GetCardType() != CardType.WaterWorld && TutorialManager.Instance.IsSpecialStep(SpecialTutorialStep.MoveToWaterWorld))
        {
            Game.Instance.ShowReminderText("Move two colonists to the Water World!");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts cells whose card's foundation category equals the given type, so cards sharing a
    /// category all count toward it.
    /// </summary>
    public int NumCardPlayed(CardType cType)
    {
        return AllCells().Count(x => Card.GetFoundationCategory(x.GetCardType()) == cType);
    }

    /// <summary>
    /// Reads the cell and actor stored on Card, since this can run later as a popup callback. An
    /// ability that switched the state to ChooseCellForCard is left in that state for its follow-up
    /// click.
    /// </summary>
    void UseAbility()
    {
        Card.lastActivatedCell.ActivateAbility();
        Card.lastActivatedActor.SetReady(false);
        if(Game.Instance.inputState != InputState.ChooseCellForCard)
            Game.Instance.GoToBaseState();
    }

    /// <summary>
    /// The settling actor is removed from the cell before the cell's Settle runs.
    /// </summary>
    void Settle()
    {
        Card.lastActivatedCell.DestroyActor(selectedActor, false);
        Game.Instance.GoToBaseState();
        Card.lastActivatedCell.Settle();
    }

    /// <summary>
    /// Destroys every highlight object and empties both parallel lists. This also removes every
    /// legal target for SelectCell until new highlights are made.
    /// </summary>
    public void RemoveCellVisuals()
    {
        foreach(var go in cellVisuals)
            go.DestroySelf();
        cellVisualCells.Clear();
        cellVisuals.Clear();
    }

    public void ShowSelection(List<RectPoint> points, Color color)
    {
        foreach(var p in points)
            ShowSelection(p, color);
    }

    /// <summary>
    /// Records the point so RemoveSelection can later restore its default colour, and recolours it
    /// with no fade.
    /// </summary>
    public void ShowSelection(RectPoint point, Color color)
    {
        selectionPoints.Add(point);
        grid[point].SetColor(color, 0.0f);
    }

    /// <summary>
    /// Points that were never selected are ignored, so their colour is left unchanged.
    /// </summary>
    public void RemoveSelection(RectPoint point)
    {
        if(selectionPoints.Contains(point))
        {
            grid[point].SetColor(grid[point].defaultColor, 0.0f);
            selectionPoints.Remove(point);
        }
    }

    public void RemoveSelection()
    {
        foreach(var p in selectionPoints)
            grid[p].SetColor(grid[p].defaultColor, 0.0f);
        selectionPoints.Clear();
    }

    /// <summary>
    /// A cell already highlighted is skipped, so each cell gets at most one highlight and the two
    /// lists stay the same length. The default colour leaves the prefab's own tint.
    /// </summary>
    public void CreateCellVisual(RectCell cell, Color color = default(Color))
    {
        if(cellVisualCells.Contains(cell))
            return;
        cellVisuals.Add(Helpers.Create("SelectedCell"));
        cellVisuals.Last().transform.parent = cell.transform;
        cellVisuals.Last().transform.localPosition = Vector3.zero;
        if(color != default(Color))
            cellVisuals.Last().GetComponentInChildren<tk2dBaseSprite>().color = color;
        cellVisualCells.Add(cell);
    }

    /// <summary>
    /// The grid's shape keeps only the points within distance 4 of (4, 2). The map sizes cells from
    /// a scaled cell size, fits them to the board camera's viewport, centres them on the grid,
    /// shifts them upward, and maps to the 3D XY plane. A cell object is then made for each shaped
    /// point.
    /// </summary>
    void BuildGrid()
    {
        grid = new RectGrid<RectCell>(numCols, numRows, x => PointsWithinDistance(GetCenterPoint(), 4).Contains(x));
        map = new RectMap(new Vector2 (160f, 240f) * 1.05f).WithWindow(boardCamera.rect).AlignMiddleCenter(grid).Translate(new Vector2(0f, 290f)).To3DXY();
        foreach (var p in grid)
            CreateCell(p);
    }

    /// <summary>
    /// Creates the cell object, places it at the map position for its point, and initialises it
    /// before storing it in the grid, so the grid never holds an uninitialised cell.
    /// </summary>
    public RectCell CreateCell(RectPoint point)
    {
        RectCell newCell = Helpers.CreateInstance<RectCell> ("RectCell");
        var pos = map[point];
        newCell.transform.parent = transform;
        newCell.transform.localScale = Vector3.one;
        newCell.finalPos = pos;
        newCell.transform.position = pos;
        newCell.SetColor(newCell.defaultColor, 0.0f);
        newCell.name = point.ToString ();
        newCell.Init(grid, point);
        grid[point] = newCell;
        return newCell;
    }

    /// <summary>
    /// Builds the list of cells on the first call with any content and returns the same cached list
    /// after that. The grid's shape is fixed after BuildGrid, so the cache stays valid.
    /// </summary>
    internal List<RectCell> AllCells()
    {
        if(allCellsInternalCache.Count > 0)
            return allCellsInternalCache;
        allCellsInternalCache = new List<RectCell> ();
        foreach(var p in grid)
            allCellsInternalCache.Add(grid [p]);
        return allCellsInternalCache;
    }

    /// <summary>
    /// Cells sharing the given cell's row or column, without the cell itself. Points outside the
    /// board's shape are not included because only grid points are visited.
    /// </summary>
    public List<RectCell> GetRowColCross(RectCell cell)
    {
        var retval = new List<RectCell>();
        foreach(var p in grid)
        {
            if(p.Y == cell.point.Y || p.X == cell.point.X)
                retval.Add(grid[p]);
        }
        retval.Remove(cell);
        return retval;
    }

    internal List<RectCell> GetRow(int rowIndex)
    {
        var retval = new List<RectCell>();
        foreach(var p in grid)
        {
            if(p.Y == rowIndex)
                retval.Add(grid[p]);
        }
        return retval;
    }

    internal void RemoveActorZoom()
    {
        foreach(var a in actorsOnBoard)
            a.Zoom(false);
    }

    internal List<RectCell> GetCol(int colIndex)
    {
        var retval = new List<RectCell>();
        foreach(var p in grid)
        {
            if(p.X == colIndex)
                retval.Add(grid[p]);
        }
        return retval;
    }

    /// <summary>
    /// Outer rows and columns of the shaped grid. Distinct removes corner cells, which appear in
    /// both a row and a column.
    /// </summary>
    internal List<RectCell> GetBorder()
    {
        var border = new List<RectCell>();
        border.AddRange(GetRow(0));
        border.AddRange(GetRow(grid.Height - 1));
        border.AddRange(GetCol(0));
        border.AddRange(GetCol(grid.Width - 1));
        return border.Distinct().ToList();
    }

    /// <summary>
    /// Highlights where the casting card can be built. The centre and Novalis2 cells are always
    /// skipped. A DevelopedWorld-only card highlights cells with a stack of 3 or more. Other cards
    /// highlight cells whose foundation category is buildable, except that TerraformWorld skips
    /// cells that already have habitats. ShiftingVista cells are highlighted for any card, and
    /// duplicates are ignored by CreateCellVisual.
    /// </summary>
    internal void ShowPlacementsForCard(CardType castingCardType)
    {
        var buildableCardTypes = Card.GetBuildableCardTypes(castingCardType);
        foreach(var c in AllCells())
        {
            if(c == GetCenterCell())
                continue;
            if(c.GetCardType() == CardType.Novalis2)
                continue;
            if(buildableCardTypes.Contains(Card.GetFoundationCategory(c.GetCardType())))
            {
                if(!(buildableCardTypes.Count == 1 && buildableCardTypes.First() == CardType.DevelopedWorld))
                {
                    if(castingCardType == CardType.TerraformWorld && c.GetNumHouses() > 0)
                        continue;
                    CreateCellVisual(c);
                }
            }
            if(buildableCardTypes.Count == 1 && buildableCardTypes.First() == CardType.DevelopedWorld && c.stackSize >= 3)
                CreateCellVisual(c);
            if(c.GetCardType() == CardType.ShiftingVista)
                CreateCellVisual(c);
        }
    }

    /// <summary>
    /// Two outermost rows and columns on each side, with duplicates removed.
    /// </summary>
    internal List<RectCell> GetDoubleBorder()
    {
        var border = new List<RectCell>();
        border.AddRange(GetRow(0));
        border.AddRange(GetRow(1));
        border.AddRange(GetRow(grid.Height - 1));
        border.AddRange(GetRow(grid.Height - 2));
        border.AddRange(GetCol(0));
        border.AddRange(GetCol(1));
        border.AddRange(GetCol(grid.Width - 1));
        border.AddRange(GetCol(grid.Width - 2));
        return border.Distinct().ToList();
    }

    public RectCell GetRandomCellFromList(List<RectCell> cells)
    {
        return cells[Helpers.RandomIntFromRange(0, cells.Count)];
    }

    /// <summary>
    /// The first argument becomes the point's X and the second its Y. When the point is not on the
    /// grid it logs and falls back to indexing (0, 0).
    /// </summary>
    public RectCell GetCell(int row, int col)
    {
        if(grid.Contains(new RectPoint(row, col)))
            return grid[new RectPoint(row, col)];
        Debug.Log("Row {0}, Col {1} does not exist", row, col);
        return grid[new RectPoint(0, 0)];
    }

    /// <summary>
    /// Points reachable within moveSpeed steps at a cost of 1 each, through and onto cells that are
    /// explored and not full. The result comes from the keys of the cost map, so the start point is
    /// included if the algorithm lists it.
    /// </summary>
    public List<RectPoint> GetMovesFromMovespeed(RectCell origin, int moveSpeed = 0)
    {
        var costMap = Algorithms.GetPointsInRangeCost<RectCell, RectPoint>(grid, origin.point, c => !c.IsFull() && c.GetCardType() != CardType.None, (p, q) => 1, moveSpeed);
        return costMap.Keys.ToList();
    }

    /// <summary>
    /// Every cell is passable. The cost lambda charges 2 when its first point is an occupied cell
    /// other than the origin and 1 otherwise, so occupied cells use up more of the range.
    /// </summary>
    public List<RectPoint> SpecialGetMovesFromMovespeed(RectCell origin, int moveSpeed = 0)
    {
        var costMap = Algorithms.GetPointsInRangeCost<RectCell, RectPoint>(grid, origin.point, x => true, (p, q) => !grid[p].isOccupied || p == origin.point ? 1 : 2, moveSpeed);
        return costMap.Keys.ToList();
    }

    /// <summary>
    /// The centre (4, 2) and its neighbours at (3, 2), (4, 1) and (3, 1), forming a 2 by 2 block.
    /// </summary>
    internal List<RectCell> Middle()
    {
        var retval = new List<RectCell>();
        retval.Add(grid[GetCenterPoint() + new RectPoint(-1, 0)]);
        retval.Add(grid[GetCenterPoint() + new RectPoint(0, -1)]);
        retval.Add(grid[GetCenterPoint() + new RectPoint(-1, -1)]);
        retval.Add(grid[GetCenterPoint()]);
        return retval;
    }

    /// <summary>
    /// Returns early when no colonist is ready. Otherwise it looks for a cell that has both a ready
    /// unit and an ability that can be activated now.
    /// </summary>
    public bool CanActivateColonist()
    {
        if(NumReadyColonists() < 1)
            return false;
        foreach(var cell in AllCells())
        {
            if(cell.HasReadyUnit() && cell.CanActivateAbility())
                return true;
        }
        return false;
    }

    public int NumReadyColonists()
    {
        var num = 0;
        foreach(var actor in actorsOnBoard)
        {
            if(actor.ready)
                num++;
        }
        return num;
    }

    public int NumExposedColonists()
    {
        var num = 0;
        foreach(var actor in actorsOnBoard)
            num++;
        return num;
    }

    internal int NumSettled()
    {
        var num = 0;
        foreach(var cell in AllCells())
        {
            num += cell.numSettled;
        }
        return num;
    }

    internal int NumHabitats()
    {
        var num = 0;
        foreach(var cell in AllCells())
        {
            num += cell.GetNumHouses();
        }
        return num;
    }

    /// <summary>
    /// Sums each cell's military from its card. The free-explore flag adds 100, which is above the
    /// highest block the setups place (8), so every sector can be explored.
    /// </summary>
    internal int TotalMilitary()
    {
        var num = 0;
        foreach(var cell in AllCells())
        {
            num += Card.GetNumMilitary(cell.GetCardType(), cell);
        }
        if(Singleton <Game>.Instance.freeExplore)
            num += 100;
        return num;
    }

    internal int TotalUnexplored()
    {
        var num = 0;
        foreach(var cell in AllCells())
        {
            if(cell.GetCardType() == CardType.None)
                num++;
        }
        return num;
    }

    public bool HasCardPlayed(CardType type)
    {
        return HasCardPlayedInternal(type);
    }

    /// <summary>
    /// Static so it can be called without a board reference. Outside the game scene it returns
    /// false without touching Board.Instance.
    /// </summary>
    internal static bool HasCardPlayedInternal(CardType type)
    {
        if(! Helpers.IsGameScene())
            return false;
        return Board.Instance.AllCells().Any(x => x.GetCardType() == type);
    }

    internal void ShowActorCells()
    {
        RemoveCellVisuals();
        foreach(var cell in AllCells())
        {
            if(cell.isOccupied)
            {
                CreateCellVisual(cell, Color.red);
            }
        }
    }

    /// <summary>
    /// Highlights the worlds Yang'ti can change. With no preset type these are rock, gas, water and
    /// open space, the types its switch in SelectCell handles. With a preset type only cells of
    /// that type are highlighted. If nothing qualifies, the reminder is shown and the state returns
    /// to base.
    /// </summary>
    internal void ShowChangeWorldCells()
    {
        RemoveCellVisuals();
        foreach(var cell in AllCells())
        {
            if(Game.Instance.changeWorldType == CardType.None)
            {
                var cType = cell.GetCardType();
                if(cType == CardType.RockWorld || cType == CardType.GasWorld || cType == CardType.WaterWorld || cell.GetCardType() == CardType.OpenSpace)
                    CreateCellVisual(cell, Color.cyan);
            }
            if(cell.GetCardType() == Game.Instance.changeWorldType && Game.Instance.changeWorldType != CardType.None)
                CreateCellVisual(cell, Color.cyan);
        }
        if(cellVisualCells.Count > 0)
            Game.Instance.ShowReminderText("Yang'ti - Change a world!");
        else
        {
            Game.Instance.ShowReminderText("Yang'ti - No valid worlds to change!");
            Game.Instance.GoToBaseState();
        }
    }

    /// <summary>
    /// Highlights the four planet types that Origin's switch in SelectCell handles, and returns to
    /// base when there are none.
    /// </summary>
    internal void ShowDestoryWorldCells()
    {
        RemoveCellVisuals();
        foreach(var cell in AllCells())
        {
            var cType = cell.GetCardType();
            if(cType == CardType.RockWorld || cType == CardType.GasWorld || cType == CardType.WaterWorld || cType == CardType.JungleWorld)
                CreateCellVisual(cell, Color.cyan);
        }
        if(cellVisualCells.Count > 0)
            Game.Instance.ShowReminderText("Origin - Destroy a planet!");
        else
        {
            Game.Instance.ShowReminderText("Origin - No valid worlds to Destroy!");
            Game.Instance.GoToBaseState();
        }
    }

    internal void ShowAllExplorable()
    {
        RemoveCellVisuals();
        foreach(var cell in AllCells())
        {
            if(cell.GetCardType() == CardType.None)
                Board.Instance.CreateCellVisual(cell, Color.cyan);
        }
        if(cellVisualCells.Count < 1)
        {
            Game.Instance.ShowReminderText("No explorable spaces remaining!");
            Game.Instance.GoToBaseState();
        }
    }

    /// <summary>
    /// Highlights cells that hold at least one colonist who is not ready. It checks cellVisuals,
    /// which grows in step with cellVisualCells.
    /// </summary>
    public void ShowAllRefreshable()
    {
        RemoveCellVisuals();
        foreach(var cell in AllCells())
        {
            if(cell.NumColonists() > cell.NumReadyUnits())
                Board.Instance.CreateCellVisual(cell, Color.cyan);
        }
        if(cellVisuals.Count < 1)
        {
            Game.Instance.ShowReminderText("No exhausted colonists");
            Game.Instance.GoToBaseState();
        }
    }

    /// <summary>
    /// Highlights cells with between 1 and maxSize habitats. Example: with maxSize 2, a cell with 3
    /// habitats is skipped.
    /// </summary>
    internal void ShowAllHabitats(int maxSize = 100)
    {
        RemoveCellVisuals();
        foreach(var cell in AllCells())
        {
            if(cell.GetNumHouses() > 0 && cell.GetNumHouses() <= maxSize)
                Board.Instance.CreateCellVisual(cell, Color.cyan);
        }
        if(cellVisualCells.Count < 1)
        {
            Game.Instance.ShowReminderText(Card.AddIcons("No sectors with {D} s!"));
            Game.Instance.GoToBaseState();
        }
    }

    public List<RectCell> GetProductionAbilityCells()
    {
        var retval = new List<RectCell>();
        foreach(var cell in AllCells())
        {
            if(Card.HasProductionAbility(cell.GetCardType()))
                retval.Add(cell);
        }
        return retval;
    }

    /// <summary>
    /// Adds up production from every cell with a production ability. In hardcore mode it also adds
    /// the smaller of settled and on-board colonist counts to one resource slot. It returns "None"
    /// when the total is empty.
    /// </summary>
    internal string GetProductionTotalsString()
    {
        var totals = new Cost(0, 0, 0, 0, 0);
        if(Game.hardcoreMode)
            totals.Add(new Cost(0, Math.Min(NumSettled(), NumExposedColonists()), 0, 0, 0));
        foreach(var cell in GetProductionAbilityCells())
            totals.Add(Card.GetProductionAbilityAmount(cell.GetCardType(), cell));
        if(totals.HasCost())
            return "Production:\n" + Card.AddIcons(totals.ResourceString());

        return "Production:\nNone";
    }
}
