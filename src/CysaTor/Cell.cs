/*
 * Grid cell whose Position is the pixel centre of its square: Col 2, Row 1, Size 64 give (160,
 * 96).
 */
using Microsoft.Xna.Framework;

namespace CysaTor
{
    class Cell
    {
        public int Col { get; set; }
        public int Row { get; set; }
        public int Size { get; set; }
        public Vector2 Position { get { return new Vector2((Col + 0.5f) * Size, (Row + 0.5f) * Size); } }
    }
}
