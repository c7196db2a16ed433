// Stand-in for Grids (Gamelogic.Grids): RectPoint, a point of a rectangular grid with Manhattan distance and compass directions.
using System;
using System.Collections.Generic;

namespace Gamelogic.Grids
{
    public struct RectPoint : IEquatable<RectPoint>
    {
        public static readonly RectPoint North = new RectPoint(0, 1), East = new RectPoint(1, 0), South = new RectPoint(0, -1), West = new RectPoint(-1, 0),
            NorthEast = new RectPoint(1, 1), SouthEast = new RectPoint(1, -1), SouthWest = new RectPoint(-1, -1), NorthWest = new RectPoint(-1, 1);
        public static readonly IReadOnlyList<RectPoint> MainDirections = new[] { East, North, West, South };
        public static readonly IReadOnlyList<RectPoint> MainAndDiagonalDirections = new[] { East, NorthEast, North, NorthWest, West, SouthWest, South, SouthEast };

        public int X { get; }
        public int Y { get; }
        public RectPoint(int x, int y) { X = x; Y = y; }

        public int DistanceFrom(RectPoint other) => Math.Abs(X - other.X) + Math.Abs(Y - other.Y);
        public static RectPoint operator +(RectPoint a, RectPoint b) => new RectPoint(a.X + b.X, a.Y + b.Y);
        public static RectPoint operator -(RectPoint a, RectPoint b) => new RectPoint(a.X - b.X, a.Y - b.Y);
        public static bool operator ==(RectPoint a, RectPoint b) => a.Equals(b);
        public static bool operator !=(RectPoint a, RectPoint b) => !a.Equals(b);
        public bool Equals(RectPoint other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is RectPoint p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => $"({X}, {Y})";
    }
}
