// Stand-in for Grids (Gamelogic.Grids): the grid interface, RectGrid<TCell> (a rectangle cut to a shape predicate, 4-neighbour) and Algorithms (A*, points in range by cost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Gamelogic.Grids
{
    public interface IGrid<TCell, TPoint> : IEnumerable<TPoint>
    {
        TCell this[TPoint point] { get; set; }
        bool Contains(TPoint point);
        IEnumerable<TPoint> GetNeighbors(TPoint point);
    }

    public class RectGrid<TCell> : IGrid<TCell, RectPoint>
    {
        readonly TCell[,] cells;
        readonly bool[,] inside;
        public int Width { get; }
        public int Height { get; }

        public RectGrid(int width, int height) : this(width, height, p => true) { }
        public RectGrid(int width, int height, Func<RectPoint, bool> isInside)
        {
            Width = width; Height = height;
            cells = new TCell[width, height];
            inside = new bool[width, height];
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    inside[x, y] = isInside(new RectPoint(x, y));
        }

        public TCell this[RectPoint point] { get => cells[point.X, point.Y]; set => cells[point.X, point.Y] = value; }
        public bool Contains(RectPoint p) => p.X >= 0 && p.Y >= 0 && p.X < Width && p.Y < Height && inside[p.X, p.Y];
        public IEnumerable<RectPoint> GetNeighbors(RectPoint point) => RectPoint.MainDirections.Select(d => point + d).Where(Contains);

        public IEnumerator<RectPoint> GetEnumerator()
        {
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++)
                    if (inside[x, y]) yield return new RectPoint(x, y);
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class Algorithms
    {
        // Shortest path start..goal (both included) over accessible cells; empty when the goal can't be reached.
        public static IEnumerable<TPoint> AStar<TCell, TPoint>(IGrid<TCell, TPoint> grid, TPoint start, TPoint goal,
            Func<TPoint, TPoint, float> heuristicCostEstimate, Func<TCell, bool> isAccessible, Func<TPoint, TPoint, float> neighborToNeighborCost)
        {
            var from = new Dictionary<TPoint, TPoint>();
            if (!Search(grid, start, goal, true, heuristicCostEstimate, isAccessible, neighborToNeighborCost, float.PositiveInfinity, from).ContainsKey(goal))
                return new List<TPoint>();
            var path = new List<TPoint> { goal };
            for (var p = goal; from.TryGetValue(p, out p);) path.Add(p);
            path.Reverse();
            return path;
        }

        // Every point reachable from start (cost 0) through accessible cells at a total cost within moveRange, with that least cost.
        public static Dictionary<TPoint, float> GetPointsInRangeCost<TCell, TPoint>(IGrid<TCell, TPoint> grid, TPoint start,
            Func<TCell, bool> isAccessible, Func<TPoint, TPoint, float> getCellMoveCost, float moveRange)
            => Search(grid, start, start, false, null, isAccessible, getCellMoveCost, moveRange, new Dictionary<TPoint, TPoint>());

        static Dictionary<TPoint, float> Search<TCell, TPoint>(IGrid<TCell, TPoint> grid, TPoint start, TPoint goal, bool toGoal,
            Func<TPoint, TPoint, float> heuristic, Func<TCell, bool> isAccessible, Func<TPoint, TPoint, float> stepCost, float range, Dictionary<TPoint, TPoint> from)
        {
            var cost = new Dictionary<TPoint, float> { [start] = 0 };
            var done = new HashSet<TPoint>();
            var open = new PriorityQueue<TPoint, float>();
            open.Enqueue(start, 0);
            while (open.TryDequeue(out var p, out _))
            {
                if (!done.Add(p)) continue;
                if (toGoal && EqualityComparer<TPoint>.Default.Equals(p, goal)) break;
                foreach (var q in grid.GetNeighbors(p))
                {
                    var c = cost[p] + stepCost(p, q);
                    if (c > range || done.Contains(q) || (cost.TryGetValue(q, out var old) && old <= c) || !isAccessible(grid[q])) continue;
                    cost[q] = c; from[q] = p;
                    open.Enqueue(q, c + (toGoal ? heuristic(q, goal) : 0));
                }
            }
            return cost;
        }
    }
}
