// Stand-in for Grids (Gamelogic.Grids): RectMap (grid points <-> world positions: cell size, window, middle-centre alignment, translation, XY plane) and GridBuilderUtils.ScreenToWorld.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gamelogic.Grids
{
    public interface IMap3D<TPoint>
    {
        Vector3 this[TPoint point] { get; }
        TPoint this[Vector3 worldPoint] { get; }
    }

    public class RectMap
    {
        readonly Vector2 cellDimensions;
        Vector2 offset;
        Rect window;

        public RectMap(Vector2 cellDimensions) { this.cellDimensions = cellDimensions; }

        // A point maps to its cell's centre; a world position to the nearest cell.
        public Vector2 this[RectPoint point] => new Vector2(point.X * cellDimensions.x, point.Y * cellDimensions.y) + offset;
        public RectPoint this[Vector2 worldPoint] => new RectPoint(Nearest(worldPoint.x - offset.x, cellDimensions.x), Nearest(worldPoint.y - offset.y, cellDimensions.y));
        static int Nearest(float v, float size) => (int)Math.Floor(v / size + 0.5f);

        public RectMap WithWindow(Rect window) => new RectMap(cellDimensions) { offset = offset, window = window };
        public RectMap Translate(Vector2 translation) => new RectMap(cellDimensions) { offset = offset + translation, window = window };
        public RectMap AlignMiddleCenter(IEnumerable<RectPoint> grid)
        {
            var points = grid.ToList();
            var min = this[new RectPoint(points.Min(p => p.X), points.Min(p => p.Y))];
            var max = this[new RectPoint(points.Max(p => p.X), points.Max(p => p.Y))];
            return Translate(window.center - (min + max) / 2f);
        }
        public IMap3D<RectPoint> To3DXY() => new MapXY(this);

        class MapXY : IMap3D<RectPoint>
        {
            readonly RectMap map;
            public MapXY(RectMap map) { this.map = map; }
            public Vector3 this[RectPoint point] => map[point];
            public RectPoint this[Vector3 worldPoint] => map[(Vector2)worldPoint];
        }
    }

    public static class GridBuilderUtils
    {
        // The world position under a screen position, seen through a camera that renders the root's layer (the main one first).
        public static Vector3 ScreenToWorld(GameObject root, Vector3 screenPosition)
        {
            var main = Camera.main;
            var cam = Camera.allCameras.OrderBy(c => c == main ? 0 : 1).FirstOrDefault(c => (c.cullingMask & (1 << root.layer)) != 0) ?? main;
            return cam.ScreenToWorldPoint(screenPosition);
        }
    }
}
