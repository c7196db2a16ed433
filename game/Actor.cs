/*
 * Represents one unit on the rectangular grid board, with static lookups that turn an ActorType
 * into a sprite name, hover text, tint and base scale, and numeric type ranges that sort types
 * into enemy and player units. Instance methods move the actor between cells, highlight legal
 * destinations for player units, steer enemies one step along a facing direction, track hit points
 * and animate a hover zoom with DOTween. Most of the game state is read from the Board and Game
 * singletons. Init has to run before Move(RectPoint), because that overload reads the grid field
 * that Init fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gamelogic.Grids;
using TMPro;
using DG.Tweening;
using System.Linq;

public class Actor : MonoBehaviour
{
    public int actorId;
    public SpriteRenderer spriteRenderer;
    public RectGrid<RectCell> grid;
    public RectCell cell;
    public ActorType type;
    /// <summary>
    /// The default zero offset makes GetDestSpace return the actor's own cell until
    /// SetEnemyDirection or SetDirection assigns a direction.
    /// </summary>
    public RectPoint enemyDirection = new RectPoint(0, 0);
    public int hp = 1;
    /// <summary>
    /// SetHp only ever raises maxHp, so it records the highest hp reached.
    /// </summary>
    public int maxHp = 1;
    public bool ready = true;
    List<RectPoint> moves = new List<RectPoint>();
    public bool dying;
    /// <summary>
    /// SetReady replaces this value before using it, so the initial grey never shows.
    /// </summary>
    Color exhaustedColor = Color.white * 0.75f;
    /// <summary>
    /// Static, so one counter is shared by every Actor.
    /// </summary>
    public static int nextActorId = 1;
    public TextMeshPro hpDisplay;
    /// <summary>
    /// Kept with auto-kill off so Zoom can kill it and replace it when the next call comes in.
    /// </summary>
    public Tweener zoomTweener;

    /// <summary>
    /// Copies the grid from the Board singleton and marks the actor ready again.
    /// </summary>
    public virtual void Init()
    {
        grid = Board.Instance.grid;
        ready = true;
    }

    /// <summary>
    /// SpaceShip and PlagueMinotaur share one sprite. Any type without a case logs an error and
    /// returns an empty name.
    /// </summary>
    internal static string GetSpriteName(ActorType type)
    {
        switch (type)
        {
            case ActorType.SpaceShip:
            case ActorType.PlagueMinotaur:
                return "ship";
            case ActorType.Golem:
                return "rock-golem";
            case ActorType.Hydra:
                return "double-dragon";
            case ActorType.Serpent:
                return "dragon-head";
            case ActorType.SerpentBody:
                return "ribcage";
            case ActorType.SerpentTail:
                return "leaf-skeleton";
            case ActorType.Apollo:
                return "winged-arrow";
            case ActorType.Ares:
                return "crested-helmet";
            case ActorType.Zeus:
                return "power-lightning";
            case ActorType.Ceres:
                return "grain";
            case ActorType.Hermes:
                return "wingfoot";

            case ActorType.Colonist:
                return "person";
            case ActorType.Stone2:
                return "moon2";
            default:
                Debug.LogError("Sprite name not found for {0}", type.ToString());
                return string.Empty;
        }
    }

    /// <summary>
    /// Only the listed types have hover text. Every other type falls through to an empty string.
    /// </summary>
    internal static string GetHoverText(ActorType type)
    {
        switch (type)
        {
            case ActorType.PlagueMinotaur:
                return "Explodes when attacked. Plague spreads when stacked.";
            case ActorType.Serpent:
                return "Grows when it eats. Head scores based on serpent size.";
            case ActorType.Golem:
                return "Moves 1 space to burn enemies and defend allies. Scores 2 points.";
            case ActorType.Hydra:
                return "Move two spaces and grows if on temple. Splits on death.";
            case ActorType.Apollo:
                return "Apollo:\nDraw + Play A Card";
            case ActorType.Ares:
                return "Ares:\nAttack Move 2";
            case ActorType.Hermes:
                return "Hermes:\nMove 3";
            case ActorType.Ceres:
                return "Ceres:\nSpawn 2";
            case ActorType.Zeus:
                return "Zeus:\nScore Your Temples";
        }
        return string.Empty;
    }

    /// <summary>
    /// All three serpent parts share one tint. Unknown types log an error and fall back to white.
    /// </summary>
    public static Color GetSpriteColor(ActorType type)
    {
        switch (type)
        {
            case ActorType.SpaceShip:
                return Helpers.Color255(176, 72, 72, 255);
            case ActorType.PlagueMinotaur:
                return Color.black;
            case ActorType.Golem:
                return Helpers.Color255(154, 24, 0, 255);
            case ActorType.Hydra:
                return Helpers.Color255(100, 100, 100, 255);
            case ActorType.Serpent:
            case ActorType.SerpentBody:
            case ActorType.SerpentTail:
                return Helpers.Color255(120, 10, 218, 255);
            case ActorType.Ares:
                return Helpers.Color255(225, 63, 80, 255);
            case ActorType.Ceres:
                return Helpers.Color255(137, 186, 82, 255);
            case ActorType.Apollo:
                return Helpers.Color255(212, 175, 55, 255);
            case ActorType.Zeus:
                return Helpers.Color255(65, 105, 225, 255);
            case ActorType.Hermes:
                return Helpers.Color255(229, 120, 22, 255);

            case ActorType.Colonist:
                return Color.green;
            case ActorType.Stone2:
                return Color.green;
            default:
                Debug.LogError("Sprite color not found for {0}", type.ToString());
                return Color.white;
        }
    }

    /// <summary>
    /// This is the base scale that Zoom animates from and back to. Types without a case get 10.
    /// </summary>
    public static float GetScaleFactor(ActorType type)
    {
        switch (type)
        {
            case ActorType.Hydra:
            case ActorType.Golem:
                return 30f;
            case ActorType.Serpent:
            case ActorType.SerpentBody:
            case ActorType.SerpentTail:
                return 30f;
            case ActorType.Colonist:
                return 7f;
        }
        return 10f;
    }

    /// <summary>
    /// Enemy ids run from 20 to 99 inclusive. For example, 20 is an enemy and 100 is not, so ids of
    /// 100 and above count neither as enemies nor as player units.
    /// </summary>
    public static bool IsEnemy(ActorType type)
    {
        return (int)type >= 20 && (int)type < 100;
    }

    public bool IsEnemy()
    {
        return IsEnemy(type);
    }

    /// <summary>
    /// Any id below 20 counts as a player unit, negative ids included.
    /// </summary>
    public bool IsPlayerUnit()
    {
        return (int)this.type < 20;
    }

    /// <summary>
    /// Leaving early for the same cell skips the remove/add pair, the sound and the deferred
    /// callback. The steps run in a fixed order: leave the old cell, update the cell field, then
    /// join the new cell.
    /// </summary>
    public void Move(RectCell oldCell, RectCell newCell)
    {
        if (newCell == oldCell)
            return;
        oldCell.RemoveActor(this);
        this.cell = newCell;
        newCell.AddActor(this);

        SoundManager.Instance.PlaySound("jet");

        // Destination highlights are cleared at once, while the end-turn button only appears after
        // the delay.
        Board.Instance.RemoveCellVisuals();
        this.CallActionDelayed(HandleActorMoved);
    }

    /// <summary>
    /// Points off the grid are ignored without any message.
    /// </summary>
    public void Move(RectPoint newPoint)
    {
        if (grid.Contains(newPoint))
            Move(cell, grid[newPoint]);
    }

    public void HandleActorMoved()
    {
        Game.Instance.ShowEndTurnButton();
    }

    public void UpdateColor()
    {
        Color color = GetSpriteColor(type);
        spriteRenderer.color = color;
    }

    public void SetSprite(string spriteName)
    {
        Sprite sprite = Helpers.GetSprite(spriteName);
        spriteRenderer.sprite = sprite;
    }

    /// <summary>
    /// Highlights are cleared before the CanMove check, so stale highlights disappear even when no
    /// move is allowed.
    /// </summary>
    internal void ShowMoves()
    {
        Board.Instance.RemoveCellVisuals();
        if (!Game.Instance.CanMove())
            return;

        List<RectCell> cells = new List<RectCell>();
        switch (type)
        {
            // Each later matching rule overrides the one before it, so the last match wins. A
            // colonist on a NovaGate gets range 20 even when StarBase has been played, and on a
            // HiveTower the range equals the cell's stack size.
            case ActorType.Colonist:
                cells = Board.Instance.GetAdjacent(cell);
                if (Board.Instance.HasCardPlayed(CardType.StarBase) || Board.Instance.HasCardPlayed(CardType.PropulsionGelPlant))
                    cells = Board.Instance.GetMovesFromMovespeed(cell, 2).ToCells();
                if (Board.Instance.HasCardPlayed(CardType.DecrepitBoostDepot) && Card.GetCurrentScavenge(false).Get(ResourceType.Hydrogen) > 0)
                    cells = Board.Instance.GetMovesFromMovespeed(cell, 3).ToCells();
                if (cell.GetCardType() == CardType.HiveTower)
                    cells = Board.Instance.GetMovesFromMovespeed(cell, cell.stackSize).ToCells();
                if (cell.GetCardType() == CardType.NovaGate)
                    cells = Board.Instance.GetMovesFromMovespeed(cell, 20).ToCells();
                cells.Remove(cell);
                // Cells without a card are never valid destinations, and full cells are dropped on
                // the next line.
                cells.RemoveAll(x => x.GetCardType() == CardType.None);
                cells.RemoveAll(x => x.IsFull());
                break;
            // Other actor types keep an empty list, but the wormhole rules below still apply to
            // them.
            case ActorType.Stone2:
                cells = Board.Instance.SpecialGetMovesFromMovespeed(cell, 2).ToCells();
                cells.Remove(cell);
                break;
        }

        // Wormholes and the center cell link both ways. These links are added after the filters,
        // so they skip the card and full-cell checks. The Contains checks prevent duplicates.
        if (cell.GetCardType() == CardType.Wormhole && !cells.Contains(Board.Instance.GetCenterCell()))
            cells.Add(Board.Instance.GetCenterCell());
        if (cell == Board.Instance.GetCenterCell())
        {
            foreach (RectCell wormholeCell in Board.Instance.AllCells())
                if (wormholeCell.GetCardType() == CardType.Wormhole && !cells.Contains(wormholeCell))
                    cells.Add(wormholeCell);
        }

        foreach (RectCell c in cells)
            Board.Instance.CreateCellVisual(c, Helpers.HexToColor("C97833FF"));
    }

    public void SetEnemyDirection(RectPoint d)
    {
        enemyDirection = d;
        UpdateDirectionVisual();
    }

    /// <summary>
    /// South is the unrotated pose. Any direction that is not cardinal, the zero offset included,
    /// leaves the rotation as it is.
    /// </summary>
    void UpdateDirectionVisual()
    {
        if (enemyDirection == RectPoint.North)
            spriteRenderer.transform.localRotation = Quaternion.Euler(0, 0, 180);
        if (enemyDirection == RectPoint.South)
            spriteRenderer.transform.localRotation = Quaternion.Euler(0, 0, 0);
        if (enemyDirection == RectPoint.West)
            spriteRenderer.transform.localRotation = Quaternion.Euler(180, 180, 90);
        if (enemyDirection == RectPoint.East)
            spriteRenderer.transform.localRotation = Quaternion.Euler(180, 0, 90);
    }

    internal bool HasEnemyMove()
    {
        return true;
    }

    /// <summary>
    /// Reads the Board grid rather than the grid field. A step off the board falls back to cell (0,
    /// 0).
    /// </summary>
    public RectCell GetDestSpace()
    {
        if (Board.Instance.grid.Contains(cell.point + enemyDirection))
            return Board.Instance.grid[cell.point + enemyDirection];
        else
            return Board.Instance.GetCell(0, 0);
    }

    /// <summary>
    /// Only SpaceShip and PlagueMinotaur act here. The enemy first destroys the first actor in a
    /// destination cell that holds a player unit, then moves in only if that cell is now
    /// unoccupied.
    /// </summary>
    internal void EnemyMove()
    {
        switch (type)
        {
            case ActorType.SpaceShip:
            case ActorType.PlagueMinotaur:
                RectCell destCell = GetDestSpace();
                if (destCell.hasPlayerUnit)
                    destCell.DestroyActor(destCell.actors[0], true, this.type);
                if (!destCell.isOccupied)
                    Move(GetDestSpace().point);
                break;
        }
    }

    /// <summary>
    /// A negative amount deals damage. No clamping happens, so hp can drop to zero or below.
    /// </summary>
    public void AdjustHp(int amount)
    {
        SetHp(hp + amount);
    }

    /// <summary>
    /// The number is shown only from 2 upward, and never for a Golem. For example, hp 1 shows
    /// blank, while hp 3 shows "3" and lifts maxHp to at least 3.
    /// </summary>
    void SetHp(int newHp)
    {
        hp = newHp;
        hpDisplay.text = hp.ToString();
        maxHp = Mathf.Max(hp, maxHp);
        if (hp < 2)
            hpDisplay.text = string.Empty;
        if (this.type == ActorType.Golem)
            hpDisplay.text = string.Empty;
    }

    /// <summary>
    /// Only one axis decides the result. If the columns differ, X alone picks West or East, so
    /// current (3,5) with control (1,0) gives West. The same cell gives North.
    /// </summary>
    public static RectPoint GetDirection(RectCell currentCell, RectCell controlPoint)
    {
        if (currentCell.point.X == controlPoint.point.X)
        {
            if (currentCell.point.Y > controlPoint.point.Y)
                return RectPoint.South;
            else
                return RectPoint.North;
        }
        else
        {
            if (currentCell.point.X > controlPoint.point.X)
                return RectPoint.West;
            else
                return RectPoint.East;
        }
    }

    internal void SetDirection(RectCell controlPoint)
    {
        SetEnemyDirection(GetDirection(cell, controlPoint));
    }

    /// <summary>
    /// Killing the previous tween stops two scale tweens from fighting each other. Zooming in snaps
    /// to the base scale and grows to 1.5 times over 0.3 s (a Golem goes from 30 to 45). Zooming
    /// out shrinks from whatever the current scale is.
    /// </summary>
    internal void Zoom(bool zoomIn = true)
    {
        if (zoomIn)
        {
            if (zoomTweener != null)
                zoomTweener.Kill();
            this.transform.localScale = Vector3.one * GetScaleFactor(type);
            zoomTweener = this.transform.DOScale(Vector3.one * GetScaleFactor(type) * 1.5f, 0.3f).SetAutoKill(false);
            zoomTweener.Play();
        }
        else
        {
            if (zoomTweener != null)
                zoomTweener.Kill();
            zoomTweener = this.transform.DOScale(Vector3.one * GetScaleFactor(type), 0.3f).SetAutoKill(false);
            zoomTweener.Play();
        }
    }

    /// <summary>
    /// This overwrites the type tint from UpdateColor: green when ready, red when exhausted.
    /// </summary>
    internal void SetReady(bool isReady)
    {
        exhaustedColor = Helpers.HexToColor("E76969FF");
        ready = isReady;
        spriteRenderer.color = ready ? Color.green : exhaustedColor;
    }
}
