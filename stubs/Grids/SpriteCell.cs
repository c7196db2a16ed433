// Stand-in for Grids (Gamelogic.Grids): SpriteCell, a grid cell behaviour whose Color is its sprite renderer's colour.
using UnityEngine;

namespace Gamelogic.Grids
{
    public class SpriteCell : MonoBehaviour
    {
        Color color = Color.white;
        public Color Color
        {
            get { var r = GetComponent<SpriteRenderer>(); return r != null ? r.color : color; }
            set { color = value; var r = GetComponent<SpriteRenderer>(); if (r != null) r.color = value; }
        }
    }
}
