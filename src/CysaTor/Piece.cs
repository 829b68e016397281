/*
 * A chess piece ties its sprite to a board cell and carries its move rule, colour flag and moved
 * state.
 */
using Microsoft.Xna.Framework;


namespace CysaTor
{
    class Piece
    {
        public Sprite Image { get; set; }
        public Cell Place { get; set; }
        public bool IsActive { get; set; } = true;
        public MoveChecker IsValidMove { get; set; } // this is the validity function for the piece
        public bool HasMoved { get; set; }
        public bool Color { get; set; }


        /// <summary>
        /// Keeps the cell and the sprite in step by centring the image on the new cell; HasMoved
        /// then stays true.
        /// </summary>
        public void MovePiece(Cell newCell)
        {
            Place = newCell;
            Image.Position = newCell.Position;
            HasMoved = true;
        }

    }
}
