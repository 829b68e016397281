/*
 * Move-rule signature: takes current and target row and column, and returns whether allowed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CysaTor
{
    delegate bool MoveChecker(int currentRow, int currentCol, int targetRow, int targetCol);

}
