/*
 * Runs a two-player chess game on an 8x8 grid. It holds the cells and the list of pieces, builds
 * both sides with a move rule for each piece, and handles mouse input, captures, turn order and
 * the end of a game. Each piece carries a delegate that Update calls with the from and to cells;
 * these delegates read the shared selectedPiece field and, when they approve a move, may also mark
 * a captured piece inactive, move a rook for castling, or replace a promoting pawn.
 * SetupBlackPieces must run before SetUpWhitePieces, because the white side reuses rules and finds
 * its king and rook by their index in the list. After each move Update removes inactive pieces,
 * and when a king piece is gone it asks on the console whether to exit or to rebuild both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CysaTor
{
    /// <summary>
    /// Game board sprite that also owns the game state: the cells, the pieces, the current
    /// selection and whose turn it is.
    /// </summary>
    class Board : Sprite
    {

        /// <summary>
        /// Indexed as [row, col]. Row 0 is black's back rank and row 7 is white's. Each cell is
        /// filled in the constructor, so no entry is null after construction.
        /// </summary>
        public Cell[,] board = new Cell[8, 8];
        const int boardSize = 512;  // The board is drawn as a 512x512 pixel square
        const int gridCellSize = 64;  // Assuming each cell is 64x64 pixels
        /// <summary>
        /// One shared texture from which every piece sprite takes its source rectangle.
        /// </summary>
        Texture2D piecesTexture;
        /// <summary>
        /// List order matters. The setup methods read pieces[0] to pieces[4], pieces[16] and
        /// pieces[19] by index, so pieces must be added in the order the setup methods use,
        /// starting from an empty list.
        /// </summary>
        public List<Piece> pieces = new List<Piece>();
        /// <summary>
        /// Mouse state from the previous Update. A press counts only when a button is down now and
        /// was up in this state, so holding a button down acts once, not once per frame.
        /// </summary>
        MouseState oldMouseState;
        /// <summary>
        /// Null when nothing is selected. The move delegates read its Color to tell friend from
        /// enemy, so it must be set before IsValidMove is called, and it is when Update calls it.
        /// </summary>
        Piece selectedPiece;
        /// <summary>
        /// Set by a move delegate to the enemy piece on the target cell just before that piece is
        /// marked inactive.
        /// </summary>
        Piece attackedPiece;
        /// <summary>
        /// Pieces whose loss ends the game. They are set by list index at the end of each setup
        /// method and replaced on every restart.
        /// </summary>
        Piece blackKing;
        Piece whiteKing;
        /// <summary>
        /// Rooks that the castling branches move and whose HasMoved flag they check.
        /// </summary>
        Piece blackRook;
        Piece whiteRook;
        /// <summary>
        /// Cell under the latest left click, found by dividing the mouse pixel position by
        /// gridCellSize.
        /// </summary>
        int selectedRow;
        int selectedCol;
        SoundEffect pickUp;
        SoundEffect place;
        SoundEffect crunch;
        SoundEffect victory;
        /// <summary>
        /// True while white is to move and false for black. It is compared with Piece.Color, which
        /// is true for white pieces and false for black ones.
        /// </summary>
        bool turn;
        /// <summary>
        /// Set when a king is captured. While it is true, the restart prompt keeps looping and no
        /// second game-over message is started.
        /// </summary>
        public bool isGameOver;


        /// <summary>
        /// Stores the sprites and sounds, gives white the first move, and builds all 64 cells. No
        /// pieces exist until SetupBlackPieces and then SetUpWhitePieces are called.
        /// </summary>
        public Board(Game game, SpriteBatch spriteBatch, Texture2D boardTexture, Texture2D piecesTexture,
                        SoundEffect pickUp, SoundEffect place, SoundEffect crunch, SoundEffect victory, Vector2 position, Rectangle source, float scale, float depth)
            : base(game, spriteBatch, boardTexture, position, source, scale, depth)
        {
            this.spriteBatch = spriteBatch;
            this.piecesTexture = piecesTexture;
            this.pickUp = pickUp;
            this.place = place;
            this.crunch = crunch;
            this.victory = victory;
            // True means white moves first. The restart path sets it back to true.
            turn = true;
            // Initialize the board with empty cells
            for (int row = 0; row < 8; row++)
            {
                for (int col = 0; col < 8; col++)
                {
                    // Each cell records its own row, column and 64-pixel size, so a piece can tell
                    // where it stands through its Place cell without searching the array.
                    board[row, col] = new Cell(); // Create a new Cell object
                    board[row, col].Row = row; // Assign row
                    board[row, col].Col = col; // Assign column
                    board[row, col].Size = gridCellSize; // Set cell size
                }
            }
            // Fits the board texture to 512 pixels tall. For example, a 1024-pixel-tall source
            // gives 512/1024 = 0.5. The float cast matters: integer division would give 0 for any
            // source taller than 512.
            this.scale = (float)(boardSize) / source.Height;
            // Multiplies the source size by the scale just computed. A 1024x1024 source at scale
            // 0.5 gives (512, 512).
            origin = new Vector2(source.Width, source.Height) * scale;
        }

        /// <summary>
        /// Creates a piece on board[row, col] and gives it a sprite cut from the shared pieces
        /// texture. The sprite is drawn one depth layer above the board. The method attaches the
        /// given move rule, appends the piece to pieces, and registers the sprite in
        /// game.Components so the game updates and draws it. Because the piece is appended, the
        /// order of calls decides its index, which later code uses. The color argument is false for
        /// black and true for white.
        /// </summary>
        private void AddPiece(int row, int col, Rectangle source, bool color, MoveChecker moveCheckMethod)
        {
            // Scales each piece to fill one 64-pixel cell by height. A 280-pixel-tall source gives
            // 64/280, about 0.229.
            float pieceScale = (float)(gridCellSize) / source.Height;

            Piece piece = new Piece();
            // The sprite starts at the cell's Position and is drawn above the board (depth + 1).
            piece.Image = new Sprite(game, spriteBatch, piecesTexture, board[row, col].Position, source, pieceScale, depth + 1);
            piece.Place = board[row, col];
            piece.IsValidMove = moveCheckMethod;
            pieces.Add(piece);
            game.Components.Add(piece.Image);
            piece.Color = color;
        }

        /// <summary>
        /// Adds black's back rank on row 0 and its pawns on row 1. Starting from an empty list,
        /// this gives 16 pieces at indices 0 to 15. The first five calls create the rules that
        /// later pieces reuse through pieces[0] to pieces[3], including the white pieces. The piece
        /// at (0,4) is added before the one at (0,3), so the castling-capable piece ends up at
        /// index 4.
        /// </summary>
        public void SetupBlackPieces()
        {
            // Black PIECES

            AddPiece(0, 0, new Rectangle(0, 340, 210, 280), false,
                            (row, col, targetRow, targetCol) =>
                            {
                                // Rule for straight lines, used by the corner pieces. A move must
                                // change exactly its row or exactly its column. A move that
                                // changes both, or neither, is rejected at once, so at most one of
                                // the two branches below runs.
                                if (row != targetRow && col != targetCol || row == targetRow && col == targetCol)
                                {
                                    return false;
                                }
                                // Vertical move. The path check, then the same-color check, then
                                // the capture, in that order.
                                if (row != targetRow)
                                {
                                    // Rejects the move if any piece in the same column stands
                                    // strictly between the start and target rows. For example,
                                    // going from (0,0) to (5,0) is blocked by a piece at (3,0). A
                                    // piece at (5,0) itself is not counted here; the color checks
                                    // below deal with it.
                                    if(pieces.Where(p => p.Place.Col == col && (p.Place.Row > row && p.Place.Row < targetRow || p.Place.Row < row && p.Place.Row > targetRow)).Count()>0)
                                    {
                                        return false;
                                    }
                                    
                                    // A piece of the mover's own color on the target cell blocks
                                    // the move. Comparing with selectedPiece.Color instead of a
                                    // fixed color lets the white corner pieces share this same
                                    // delegate.
                                    if(pieces.Where(p=> p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count()>0)
                                    {
                                        return false;
                                    }
                                    
                                    // An enemy on the target cell is captured during validation:
                                    // it is marked inactive and a crunch plays, and the move is
                                    // still approved. The captured piece stays in pieces until the
                                    // cleanup later in the same Update.
                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count()>0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                    }
                                }
                                // Horizontal move. The same three checks, this time scanning the
                                // row between the start and target columns.
                                if(col != targetCol)
                                {
                                    if (pieces.Where(p => p.Place.Row == row && (p.Place.Col > col && p.Place.Col < targetCol || p.Place.Col < col && p.Place.Col > targetCol)).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                    }
                                }
                                // Reached by any straight move that is not blocked and does not
                                // land on a friendly piece.
                                return true;
                            });

            // Rule for L-shaped jumps, shared with (0,6) and both white pieces on columns 1 and 6.
            // Nothing between the start and target cells is checked, so other pieces can be jumped
            // over.
            AddPiece(0, 1, new Rectangle(270, 340, 270, 280), false,
                            (row, col, targetRow, targetCol) =>
                            {
                                // Limits the target to within two rows and two columns, which
                                // leaves 3x3 = 9 pairs of row and column distances.
                                if (Math.Abs(row - targetRow) > 2 || Math.Abs(col - targetCol) > 2)
                                {
                                    return false;
                                }
                                // Removes six of the nine distance pairs. What is left is (1,2),
                                // (2,1) and (0,0). A (0,0) move is then rejected by the same-color
                                // check below, because the moving piece itself stands on the
                                // target. So only L-shaped jumps get through.
                                if ((Math.Abs(row - targetRow) == 1 && Math.Abs(col - targetCol) == 1) ||
                                        (Math.Abs(row - targetRow) == 2 && Math.Abs(col - targetCol) == 2) ||
                                        (Math.Abs(row - targetRow) == 1 && Math.Abs(col - targetCol) == 0) ||
                                        (Math.Abs(row - targetRow) == 0 && Math.Abs(col - targetCol) == 1) ||
                                            (Math.Abs(row - targetRow) == 2 && Math.Abs(col - targetCol) == 0) ||
                                            (Math.Abs(row - targetRow) == 0 && Math.Abs(col - targetCol) == 2))
                                {
                                    return false;
                                }

                                if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                {
                                    return false;
                                }

                                // Same capture side effect as the other rules: mark the enemy
                                // inactive, play the crunch sound, approve the move.
                                if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                {
                                    attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                    attackedPiece.IsActive = false;
                                    SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                    crunchinstance.Play();
                                }
                                return true;
                            });

            // Rule for diagonals, shared with (0,5) and both white pieces on columns 2 and 5.
            AddPiece(0, 2, new Rectangle(580, 340, 270, 280), false,
                            (row, col, targetRow, targetCol) =>
                            {
                                // The row distance must equal the column distance. For example,
                                // (0,2) to (2,4) gives 2 and 2 and passes, while (0,2) to (2,3)
                                // gives 2 and 1 and fails.
                                if(Math.Abs(row - targetRow) != Math.Abs(col - targetCol))
                                {
                                    return false;
                                }
                                // Check for blockades in diagonal path
                                if (pieces.Where(p => Math.Abs(p.Place.Row - row) == Math.Abs(p.Place.Col - col)
                                                    && Math.Sign(p.Place.Row - row) == Math.Sign(targetRow - row)
                                                    && Math.Sign(p.Place.Col - col) == Math.Sign(targetCol - col) 
                                                    && Math.Abs(targetCol - col) > Math.Abs(p.Place.Col - col)
                                                    && Math.Abs(targetRow - row) > Math.Abs(p.Place.Row - row)).Count() > 0)
                                {
                                    // A piece blocks the move if it lies on the same diagonal from
                                    // the start, in the same row and column direction as the
                                    // target, and strictly closer than the target. For example,
                                    // going from (0,2) to (3,5), a piece at (1,3) gives distances
                                    // 1 and 1, both signs positive, and 3 > 1, so the move is
                                    // blocked. The moving piece has sign 0 and never blocks
                                    // itself.
                                    return false;
                                }

                                // A friendly piece on the target cell stops the move. This also
                                // rejects a zero-length move, since the mover itself stands there.
                                if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                {
                                    return false;
                                }

                                if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                {
                                    attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                    attackedPiece.IsActive = false;
                                    SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                    crunchinstance.Play();
                                }
                                return true;
                            });

            // Rule that combines the diagonal and straight-line checks. It is also given to
            // white's piece at (7,4) through pieces[3]. Each branch returns on its own, and any
            // other shape of move falls through to false.
            AddPiece(0, 4, new Rectangle(1180, 340, 270, 280), false,
                            (row, col, targetRow, targetCol) =>
                            {
                                // Equal row and column distances send the move to the diagonal
                                // branch. This includes a zero-length move, which the same-color
                                // check then rejects.
                                if (Math.Abs(targetRow - row) == Math.Abs(targetCol - col))
                                {
                                    {
                                        // Check for blockades in diagonal path
                                        if (pieces.Where(p => Math.Abs(p.Place.Row - row) == Math.Abs(p.Place.Col - col)
                                                            && Math.Sign(p.Place.Row - row) == Math.Sign(targetRow - row)
                                                            && Math.Sign(p.Place.Col - col) == Math.Sign(targetCol - col)
                                                            && Math.Abs(targetCol - col) > Math.Abs(p.Place.Col - col)
                                                            && Math.Abs(targetRow - row) > Math.Abs(p.Place.Row - row)).Count() > 0)
                                        {
                                            return false;
                                        }

                                        if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                        {
                                            return false;
                                        }

                                        if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                        {
                                            attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                            attackedPiece.IsActive = false;
                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                            crunchinstance.Play();
                                            return true;
                                        }
                                        return true;
                                    }
                                    
                                }
                                else if (row != targetRow && col == targetCol)
                                {
                                    // Vertical branch, chosen when only the row changes. Its path
                                    // scan skips both end cells, just like the straight-line rule.
                                    if (pieces.Where(p => p.Place.Col == col && (p.Place.Row > row && p.Place.Row < targetRow || p.Place.Row < row && p.Place.Row > targetRow)).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                        return true;
                                    }
                                    return true;
                                }
                                else if (row == targetRow && col != targetCol)
                                {
                                    // Horizontal branch, chosen when only the column changes.
                                    if (pieces.Where(p => p.Place.Row == row && (p.Place.Col > col && p.Place.Col < targetCol || p.Place.Col < col && p.Place.Col > targetCol)).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                        return true;
                                    }
                                    return true;
                                }
                                // Neither diagonal nor straight, for example a jump of one row and
                                // two columns.
                                return false;
                            });

            // Black's single-step piece with castling. It becomes blackKing at index 4. Its rule
            // reads blackRook, which is set only after all black pieces are added; the rule runs
            // later, during play, so the field is set by then.
            AddPiece(0, 3, new Rectangle(880, 340, 270, 280), false,
                            (row, col, targetRow, targetCol) =>
                            {
                                // The castling branch is open only while neither this piece nor
                                // blackRook has its HasMoved flag set. Otherwise the plain
                                // one-step rule in the else branch applies.
                                if (selectedPiece.HasMoved==false && blackRook.HasMoved==false)
                                {
                                    // Only a move of exactly two columns toward column 0 on the
                                    // same row counts as castling. For example, from (0,3) to
                                    // (0,1).
                                    if (col - targetCol == 2 && row == targetRow)
                                    {
                                        // The scan includes the target cell. Going from column 3
                                        // to column 1, any piece on column 1 or 2 of row 0 blocks
                                        // castling.
                                        if (pieces.Where(p => p.Place.Row == row && (p.Place.Col > col && p.Place.Col <= targetCol || p.Place.Col < col && p.Place.Col >= targetCol)).Count() > 0)
                                        {
                                            return false;
                                        }
                                        // Moves the rook to (0,2), next to the king's target on
                                        // column 1. This happens during validation and the move is
                                        // approved without the usual same-color and capture
                                        // checks.
                                        blackRook.MovePiece(board[0,2]);
                                        return true;
                                    }
                                    // Outside castling, the piece may move at most one row and one
                                    // column.
                                    if (Math.Abs(row - targetRow) > 1 || Math.Abs(col - targetCol) > 1)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                    }
                                    return true;
                                }
                                else
                                {
                                    // Once the piece or the rook has moved, only the one-step rule
                                    // is left.
                                    if (Math.Abs(row - targetRow) > 1 || Math.Abs(col - targetCol) > 1)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                    }
                                    return true;
                                }
                                
                            });

            // Reuses the diagonal rule of pieces[2]. The index refers to the list as built so far
            // in this method.
            AddPiece(0, 5, new Rectangle(580, 340, 270, 280), false, pieces[2].IsValidMove);

            // Reuses the L-shaped jump rule of pieces[1].
            AddPiece(0, 6, new Rectangle(1500, 340, 270, 280), false, pieces[1].IsValidMove);

            // Reuses the straight-line rule of pieces[0]. This piece ends up at index 7 and is not
            // the one stored in blackRook.
            AddPiece(0, 7, new Rectangle(0, 340, 210, 280), false, pieces[0].IsValidMove);

            

            // Black PAWNS
            for (int column = 0; column < 8; column++)
            {
                // Adds eight black pawns on row 1 at indices 8 to 15. Each pawn gets its own
                // delegate, all built from the same code. Black pawns move toward higher row
                // numbers.
                AddPiece(1, column,
                            new Rectangle(1850, 345, 185, 280), false,
                            // For example, pawn
                            (row, col, targetRow, targetCol) =>
                            {
                                // From row 6 every forward move reaches row 7, so this branch
                                // handles promotion. The two-square first move is not offered
                                // here.
                                if (row == 6)
                                {
                                    // Diagonal capture into row 7: one row down, one column to
                                    // either side, and the target must hold an enemy.
                                    if (row + 1 == targetRow && (col + 1 == targetCol || col - 1 == targetCol) && pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                        // The pawn is removed from pieces and its sprite from
                                        // game.Components while its validator is still running.
                                        // The promoted piece takes its place below.
                                        pieces.Remove(selectedPiece);
                                        game.Components.Remove(selectedPiece.Image);
                                        // Creates a new black piece directly on the target cell.
                                        // It uses the sprite region of the (0,4) piece and a
                                        // freshly built copy of the combined diagonal-and-straight
                                        // rule. It is appended at the end of pieces, after every
                                        // index that setup relies on.
                                        AddPiece(targetRow, targetCol, new Rectangle( 1180, 340, 270, 280), false,
                                                (newRow, newCol, newTargetRow, newTargetCol) =>
                                                {
                                                    // This delegate has the same logic as the (0,4)
                                                    // rule. It takes its own parameter names so they do
                                                    // not clash with the outer lambda's parameters,
                                                    // which it could otherwise see.
                                                    if (Math.Abs(newTargetRow - newRow) == Math.Abs(newTargetCol - newCol))
                                                    {
                                                        // Check for blockades in diagonal path
                                                        if (pieces.Where(p => Math.Abs(p.Place.Row - newRow) == Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Sign(p.Place.Row - newRow) == Math.Sign(newTargetRow - newRow)
                                                                            && Math.Sign(p.Place.Col - newCol) == Math.Sign(newTargetCol - newCol)
                                                                            && Math.Abs(newTargetCol - newCol) > Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Abs(newTargetRow - newRow) > Math.Abs(p.Place.Row - newRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance promotedCrunch = crunch.CreateInstance();
                                                            promotedCrunch.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow != newTargetRow && newCol == newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Col == newCol && (p.Place.Row > newRow && p.Place.Row < newTargetRow || p.Place.Row < newRow && p.Place.Row > newTargetRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance promotedCrunch = crunch.CreateInstance();
                                                            promotedCrunch.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow == newTargetRow && newCol != newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Row == newRow && (p.Place.Col > newCol && p.Place.Col < newTargetCol || p.Place.Col < newCol && p.Place.Col > newTargetCol)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance promotedCrunch = crunch.CreateInstance();
                                                            promotedCrunch.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    return false;
                                                });
                                        // Approving the move lets Update play the place sound and
                                        // pass the turn.
                                        return true;
                                    }
                                    // A straight step into row 7 also promotes, but only onto an
                                    // empty cell: any piece there, friend or enemy, blocks it.
                                    if(row + 1 == targetRow && col == targetCol)
                                    {
                                        if(pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow).Count() > 0)
                                        {
                                            return false;
                                        }
                                        // Same replacement as the capture case, without a crunch.
                                        // The pawn and its sprite are removed, and a new black
                                        // piece is added on the target cell.
                                        pieces.Remove(selectedPiece);
                                        game.Components.Remove(selectedPiece.Image);
                                        AddPiece(targetRow, targetCol, new Rectangle(1180, 340, 270, 280), false,
                                                (newRow, newCol, newTargetRow, newTargetCol) =>
                                                {
                                                    if (Math.Abs(newTargetRow - newRow) == Math.Abs(newTargetCol - newCol))
                                                    {
                                                        // Check for blockades in diagonal path
                                                        if (pieces.Where(p => Math.Abs(p.Place.Row - newRow) == Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Sign(p.Place.Row - newRow) == Math.Sign(newTargetRow - newRow)
                                                                            && Math.Sign(p.Place.Col - newCol) == Math.Sign(newTargetCol - newCol)
                                                                            && Math.Abs(newTargetCol - newCol) > Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Abs(newTargetRow - newRow) > Math.Abs(p.Place.Row - newRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                                            crunchinstance.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow != newTargetRow && newCol == newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Col == newCol && (p.Place.Row > newRow && p.Place.Row < newTargetRow || p.Place.Row < newRow && p.Place.Row > newTargetRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                                            crunchinstance.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow == newTargetRow && newCol != newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Row == newRow && (p.Place.Col > newCol && p.Place.Col < newTargetCol || p.Place.Col < newCol && p.Place.Col > newTargetCol)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                                            crunchinstance.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    return false;
                                                });
                                        // Approved; the promoted piece already stands on the
                                        // target cell.
                                        return true;
                                    }
                                }
                                else
                                {
                                    // While HasMoved is false, a pawn may capture diagonally or
                                    // advance one or two rows. Any other move returns false inside
                                    // this block, so the later checks are never reached.
                                    if (selectedPiece.HasMoved == false)
                                    {
                                        // Diagonal capture: one row forward into either
                                        // neighboring column, only if an enemy stands there.
                                        if (row + 1 == targetRow && (col + 1 == targetCol || col - 1 == targetCol) && pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                        {
                                            attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                            attackedPiece.IsActive = false;
                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                            crunchinstance.Play();
                                            return true;
                                        }
                                        // Forward one or two rows in the same column. For example,
                                        // from (1,4) the targets (2,4) and (3,4) are accepted.
                                        if(targetRow - row <= 2 && targetRow-row > 0 && col == targetCol)
                                        {
                                            // The scan includes the target row. From (1,4) to
                                            // (3,4), a piece on (2,4) or (3,4) blocks. So a pawn
                                            // can never capture straight ahead.
                                            if(pieces.Where(p => p.Place.Col == col && (p.Place.Row > row && p.Place.Row <= targetRow || p.Place.Row < row && p.Place.Row >= targetRow))
                                                                         .Count() > 0)
                                            {
                                                return false;
                                            }
                                            return true;
                                        }
                                        return false;
                                    }

                                    // After the first move, a diagonal capture one row forward is
                                    // still allowed.
                                    if (row + 1 == targetRow && (col + 1 == targetCol || col - 1 == targetCol) && pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                        return true;
                                    }
                                    // After the first move, a straight advance of one row only,
                                    // onto an empty cell.
                                    if (row + 1 == targetRow && col == targetCol)
                                    {
                                        if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow).Count() > 0)
                                            return false;
                                        return true;
                                    }
                                }
                                // Any other target, including a promotion-row target that neither
                                // captures nor steps straight ahead.
                                return false;
                            });
            }
            // Index 4 is the piece added at (0,3), because (0,4) was added before it.
            blackKing = pieces[4];
            // Index 0 is the piece added at (0,0), the rook that the castling branch moves to
            // (0,2).
            blackRook = pieces[0];
        }

        /// <summary>
        /// Adds white's back rank on row 7 and its pawns on row 6, at indices 16 to 31. It must
        /// follow SetupBlackPieces on a list that started empty, because it reuses the rules at
        /// pieces[0] to pieces[3] and looks up its king and rook by index. The shared rules work
        /// for white because they compare against selectedPiece.Color.
        /// </summary>
        public void SetUpWhitePieces()
        {
            // White pieces
            AddPiece(7, 0, new Rectangle(0, 0, 210, 280), true, pieces[0].IsValidMove);

            // Index 17 gets the L-shaped jump rule, and index 18 (the next call) gets the diagonal
            // rule.
            AddPiece(7, 1, new Rectangle(270, 0, 270, 280), true, pieces[1].IsValidMove);

            AddPiece(7, 2, new Rectangle(580, 0, 270, 280), true, pieces[2].IsValidMove);

            // White's single-step piece with castling, at index 19. It has its own delegate so
            // that it can refer to whiteRook and board[7, 2].
            AddPiece(7, 3, new Rectangle(880, 0, 270, 280), true,
                            (row, col, targetRow, targetCol) =>
                            {
                                // Castling is allowed only while neither this piece nor whiteRook
                                // has its HasMoved flag set.
                                if (selectedPiece.HasMoved == false && whiteRook.HasMoved==false)
                                {
                                    // As on the black side, only a move two columns toward column
                                    // 0 on the same row counts. For example, from (7,3) to (7,1),
                                    // with columns 1 and 2 of row 7 empty.
                                    if (col - targetCol == 2 && row == targetRow)
                                    {
                                        if (pieces.Where(p => p.Place.Row == row && (p.Place.Col > col && p.Place.Col <= targetCol || p.Place.Col < col && p.Place.Col >= targetCol)).Count() > 0)
                                        {
                                            return false;
                                        }
                                        // The rook goes from (7,0) to (7,2) during validation, and
                                        // the move is approved at once.
                                        whiteRook.MovePiece(board[7, 2]);
                                        return true;
                                    }
                                    if (Math.Abs(row - targetRow) > 1 || Math.Abs(col - targetCol) > 1)
                                    {
                                        return false;
                                    }

                                    // In this branch the color test uses a fixed value: p.Color
                                    // being true means a white piece. Since this piece is white,
                                    // that gives the same result as comparing with
                                    // selectedPiece.Color.
                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color).Count() > 0)
                                    {
                                        return false;
                                    }

                                    // Enemy on the target is marked inactive. In this branch no
                                    // crunch sound is played.
                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && !p.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && !p.Color).First();
                                        attackedPiece.IsActive = false;
                                    }
                                    return true;
                                }
                                else
                                {
                                    // After castling rights are gone, only a one-step move is
                                    // left, with the usual friend and enemy checks.
                                    if (Math.Abs(row - targetRow) > 1 || Math.Abs(col - targetCol) > 1)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color == selectedPiece.Color).Count() > 0)
                                    {
                                        return false;
                                    }

                                    if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                    }
                                    return true;
                                }
                            });

            // Index 20 gets the combined diagonal-and-straight rule of pieces[3], which is the
            // black piece that was added at (0,4).
            AddPiece(7, 4, new Rectangle(1180, 0, 280, 280), true, pieces[3].IsValidMove);

            

            AddPiece(7, 5, new Rectangle(580, 0, 270, 280), true, pieces[2].IsValidMove);

            AddPiece(7, 6, new Rectangle(1500, 0, 270, 280), true, pieces[1].IsValidMove);

            // Index 23 gets the straight-line rule. The next call at index 16 is the one stored in
            // whiteRook.
            AddPiece(7, 7, new Rectangle(0, 0, 210, 280), true, pieces[0].IsValidMove);

            // White PAWNS
            for (int column = 0; column < 8; column++)
            {
                // Adds eight white pawns on row 6. They mirror the black pawn rule with the row
                // direction reversed: every "forward" step is row - 1.
                AddPiece(6, column, 
                            new Rectangle(1850, 10, 185, 280), true,
                            // For example, pawn
                            (row, col, targetRow, targetCol) =>
                            {
                                // From row 1 every forward move reaches row 0, so this branch
                                // handles white promotion.
                                if (row == 1)
                                {
                                    // Diagonal capture into row 0. Then the pawn is swapped for a
                                    // new white piece on the target cell, as on the black side.
                                    if (row - 1 == targetRow && (col + 1 == targetCol || col - 1 == targetCol) && pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                        pieces.Remove(selectedPiece);
                                        game.Components.Remove(selectedPiece.Image);
                                        // The promoted white piece uses the white sprite region of
                                        // the (7,4) piece and its own copy of the combined
                                        // diagonal-and-straight rule.
                                        AddPiece(targetRow, targetCol, new Rectangle(1180, 0, 280, 280), true,
                                                (newRow, newCol, newTargetRow, newTargetCol) =>
                                                {
                                                    if (Math.Abs(newTargetRow - newRow) == Math.Abs(newTargetCol - newCol))
                                                    {
                                                        // Check for blockades in diagonal path
                                                        if (pieces.Where(p => Math.Abs(p.Place.Row - newRow) == Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Sign(p.Place.Row - newRow) == Math.Sign(newTargetRow - newRow)
                                                                            && Math.Sign(p.Place.Col - newCol) == Math.Sign(newTargetCol - newCol)
                                                                            && Math.Abs(newTargetCol - newCol) > Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Abs(newTargetRow - newRow) > Math.Abs(p.Place.Row - newRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance promotedCrunch = crunch.CreateInstance();
                                                            promotedCrunch.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow != newTargetRow && newCol == newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Col == newCol && (p.Place.Row > newRow && p.Place.Row < newTargetRow || p.Place.Row < newRow && p.Place.Row > newTargetRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance promotedCrunch = crunch.CreateInstance();
                                                            promotedCrunch.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow == newTargetRow && newCol != newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Row == newRow && (p.Place.Col > newCol && p.Place.Col < newTargetCol || p.Place.Col < newCol && p.Place.Col > newTargetCol)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance promotedCrunch = crunch.CreateInstance();
                                                            promotedCrunch.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    return false;
                                                });
                                        return true;
                                    }
                                    // Straight step into row 0 onto an empty cell, which also
                                    // promotes.
                                    if (row - 1 == targetRow && col == targetCol)
                                    {
                                        if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow).Count() > 0)
                                        {
                                            return false;
                                        }
                                        pieces.Remove(selectedPiece);
                                        game.Components.Remove(selectedPiece.Image);
                                        AddPiece(targetRow, targetCol, new Rectangle(1180, 0, 280, 280), true,
                                                (newRow, newCol, newTargetRow, newTargetCol) =>
                                                {
                                                    if (Math.Abs(newTargetRow - newRow) == Math.Abs(newTargetCol - newCol))
                                                    {
                                                        // Check for blockades in diagonal path
                                                        if (pieces.Where(p => Math.Abs(p.Place.Row - newRow) == Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Sign(p.Place.Row - newRow) == Math.Sign(newTargetRow - newRow)
                                                                            && Math.Sign(p.Place.Col - newCol) == Math.Sign(newTargetCol - newCol)
                                                                            && Math.Abs(newTargetCol - newCol) > Math.Abs(p.Place.Col - newCol)
                                                                            && Math.Abs(newTargetRow - newRow) > Math.Abs(p.Place.Row - newRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                                            crunchinstance.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow != newTargetRow && newCol == newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Col == newCol && (p.Place.Row > newRow && p.Place.Row < newTargetRow || p.Place.Row < newRow && p.Place.Row > newTargetRow)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                                            crunchinstance.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    else if (newRow == newTargetRow && newCol != newTargetCol)
                                                    {
                                                        if (pieces.Where(p => p.Place.Row == newRow && (p.Place.Col > newCol && p.Place.Col < newTargetCol || p.Place.Col < newCol && p.Place.Col > newTargetCol)).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color == selectedPiece.Color).Count() > 0)
                                                        {
                                                            return false;
                                                        }

                                                        if (pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).Count() > 0)
                                                        {
                                                            attackedPiece = pieces.Where(p => p.Place.Col == newTargetCol && p.Place.Row == newTargetRow && p.Color != selectedPiece.Color).First();
                                                            attackedPiece.IsActive = false;
                                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                                            crunchinstance.Play();
                                                            return true;
                                                        }
                                                        return true;
                                                    }
                                                    return false;
                                                });
                                        return true;
                                    }
                                }
                                else
                                {
                                    // First move of a white pawn: a diagonal capture, or an
                                    // advance of one or two rows toward row 0.
                                    if (selectedPiece.HasMoved == false)
                                    {
                                        if (row - 1 == targetRow && (col + 1 == targetCol || col - 1 == targetCol) && pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                        {
                                            attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                            attackedPiece.IsActive = false;
                                            SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                            crunchinstance.Play();
                                            return true;
                                        }
                                        // Accepts targets one or two rows above in the same
                                        // column. For example, from (6,2) the targets (5,2) and
                                        // (4,2) are accepted.
                                        if (row - targetRow <= 2 && row - targetRow > 0 && col == targetCol)
                                        {
                                            // Here the second clause does the work. From (6,2) to
                                            // (4,2), any piece on rows 5 or 4 of column 2 blocks
                                            // the move.
                                            if (pieces.Where(p => p.Place.Col == col && (p.Place.Row > row && p.Place.Row <= targetRow || p.Place.Row < row && p.Place.Row >= targetRow))
                                                                         .Count() > 0)
                                            {
                                                return false;
                                            }
                                            return true;
                                        }
                                        return false;
                                    }

                                    // Later moves still allow a diagonal capture one row toward
                                    // row 0.
                                    if (row - 1 == targetRow && (col + 1 == targetCol || col - 1 == targetCol) && pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).Count() > 0)
                                    {
                                        attackedPiece = pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow && p.Color != selectedPiece.Color).First();
                                        attackedPiece.IsActive = false;
                                        SoundEffectInstance crunchinstance = crunch.CreateInstance();
                                        crunchinstance.Play();
                                        return true;
                                    }
                                    // Single straight step onto an empty cell.
                                    if (row - 1 == targetRow && col == targetCol)
                                    {
                                        if (pieces.Where(p => p.Place.Col == targetCol && p.Place.Row == targetRow).Count() > 0)
                                            return false;
                                        return true;
                                    }
                                }
                                return false;
                            });
            }
            // Index 19 is the piece added at (7,3), after the 16 black pieces and three white
            // ones.
            whiteKing = pieces[19];
            // Index 16 is the white piece at (7,0), the one the white castling branch moves.
            whiteRook = pieces[16];
        }
        /// <summary>
        /// Runs once per frame. It handles a left click (select or place), a right click
        /// (deselect), removes captured pieces, and checks whether either king is gone. The
        /// end-of-game prompt reads from the console inside this method, so the game loop waits
        /// while it runs.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Raw mouse position in window pixels. No board position is subtracted, so a click
            // maps to the right cell only when the grid is drawn from the window's top-left
            // corner.
            MouseState currentMouseState = Mouse.GetState();
            // Check for left button click event
            if (currentMouseState.LeftButton == ButtonState.Pressed && oldMouseState.LeftButton != ButtonState.Pressed)
            {
                // Integer division turns pixels into a cell. For example, Y = 200 gives row 3 (200
                // / 64) and X = 130 gives column 2. Positions of 512 or more give 8 and fail the
                // range checks below.
                selectedRow = currentMouseState.Y / gridCellSize;
                selectedCol = currentMouseState.X / gridCellSize;
                // No piece currently selected and location is calid:

                if (selectedPiece == null && 0 <= selectedRow && selectedRow < 8 && 0 <= selectedCol && selectedCol < 8 && pieces.FirstOrDefault(p => p.Place.Col == selectedCol && p.Place.Row == selectedRow) != null)
                {
                    // Selection needs no current selection, a click inside the grid, and a piece
                    // on that cell. Pieces of either color can be selected; the turn is only
                    // checked when placing.
                    Console.WriteLine($"Selected a piece at ({selectedRow}, {selectedCol})!");
                    // Select the piece you clicked on
                    selectedPiece = pieces.Where(p => p.Place.Col == selectedCol && p.Place.Row == selectedRow).First();
                    SoundEffectInstance pickUpInstance = pickUp.CreateInstance();
                    pickUpInstance.Play();
                    // Change sprite color to show it is selected by the user.
                    selectedPiece.Image.Color = Microsoft.Xna.Framework.Color.Yellow;

                    // These only log whose turn it is; they do not block the selection.
                    if (turn) // true means white's turn
                    {
                        Console.WriteLine("It is white's turn.");
                    }
                    if (!turn) // false means black's turn
                    {
                        Console.WriteLine("It is black's turn.");
                    }
                }
                
                
                // A selected piece and location is valid
                else if (selectedPiece != null && 0 <= selectedRow && selectedRow < 8 && 0 <= selectedCol && selectedCol < 8 
                         && selectedPiece.Color == turn)
                {
                    // Reached only when a piece is selected, the click is inside the grid, and the
                    // piece's color matches turn. A selected piece of the side not to move can
                    // only be cleared with a right click.
                    Console.WriteLine($"Trying to place at ({selectedRow}, {selectedCol})!");
                    // Calls the piece's rule with its current cell and the clicked cell. Before
                    // returning true, the rule may capture, move a rook, or swap in a promoted
                    // piece. If it returns false, the selection and the turn stay as they are.
                    if (selectedPiece.IsValidMove(selectedPiece.Place.Row, selectedPiece.Place.Col, selectedRow, selectedCol))
                    {
                        Console.WriteLine($"Moving to place at ({selectedRow}, {selectedCol})!");
                        SoundEffectInstance placeInstance = place.CreateInstance();
                        placeInstance.Play();
                        // The turn flips only after an approved move.
                        turn = !turn;
                        // Moves the selected piece onto the clicked cell. A piece captured there
                        // was already marked inactive by the rule, and it is removed further down
                        // in this Update.
                        selectedPiece.MovePiece(board[selectedRow, selectedCol]);
                        // Restoring sprite color now that the piece has been placed.
                        selectedPiece.Image.Color = Microsoft.Xna.Framework.Color.White;
                        // Unselect the piece now that it has been moved
                        selectedPiece = null;
                    }

                }
            }

            // Check for right button click event
            if (currentMouseState.RightButton == ButtonState.Pressed && oldMouseState.RightButton != ButtonState.Pressed && selectedPiece != null)
            {
                // Unselect the piece if you press the right button
                selectedPiece.Image.Color = Microsoft.Xna.Framework.Color.White;
                // Right click clears the selection and gives the sprite its white tint back. It is
                // checked separately from the left click, so it also works for a piece of the side
                // not to move.
                selectedPiece = null;
            }

            // Update old mouse state
            oldMouseState = currentMouseState;

            // Remove all pieces with Image's that are inactive
            var inactivePieces = pieces.Where(p => !p.IsActive);
            // inactivePieces is a deferred query, so this loop must run before RemoveAll below. If
            // RemoveAll ran first, the query would find nothing and the captured sprites would
            // stay in game.Components.
            foreach(var inactivePiece in inactivePieces)
            {
                game.Components.Remove(inactivePiece.Image);
            }
            // Removes captured pieces and promoted-away pawns are already gone from the list; this
            // drops every piece marked inactive during this frame.
            pieces.RemoveAll(p => !p.IsActive);

            // Game over logic:
            if(!blackKing.IsActive && !isGameOver)
            {
                // Setting the flag first stops this block from starting again and keeps the prompt
                // loop running until there is a valid answer.
                isGameOver = true;
                SoundEffectInstance victoryInstance = victory.CreateInstance();
                victoryInstance.Play();
                Console.WriteLine();
                Console.WriteLine("Checkmate! White wins!");
                Console.Write("Would you like to play again? (y/n) ");
                // Blocks this Update on console input until the player answers 'y' or 'n'.
                while (isGameOver == true)
                {
                    string line = Console.ReadLine();
                    // An empty line or end of input becomes a space, which falls through to the
                    // re-prompt instead of indexing an empty string.
                    char input = string.IsNullOrEmpty(line) ? ' ' : line[0];
                    if (input == 'n' || input == 'N')
                    {
                        // break leaves the loop directly, because isGameOver is still true on this
                        // path.
                        game.Exit();
                        break;
                    }
                    else if (input == 'y' || input == 'Y')
                    {
                        // Clearing the flag ends the prompt loop once this branch finishes.
                        isGameOver = false;
                        // Remove all remaining pieces
                        var toClearPieces = pieces.Where(p => p.IsActive);
                        // As with the cleanup above, the deferred query is walked before
                        // RemoveAll, so every remaining sprite leaves game.Components.
                        foreach (var toClearPiece in toClearPieces)
                        {
                            game.Components.Remove(toClearPiece.Image);
                        }
                        // Inactive pieces were already removed this frame, so this empties the
                        // list. That lets the setup methods rebuild the pieces from index 0.
                        pieces.RemoveAll(p => p.IsActive);
                        turn = true;
                        // Black must be built before white, because the white setup reads
                        // pieces[0] to pieces[3]. The two calls also replace blackKing, whiteKing
                        // and both rook fields.
                        SetupBlackPieces();
                        SetUpWhitePieces();
                    }
                    else
                    {
                        Console.Write("Please input 'y' or 'n':  ");
                    }
                }
            }
            // Same end-of-game flow for white's king. After a restart in the block above,
            // whiteKing points to a fresh active piece and isGameOver is false, so this block is
            // skipped.
            if(!whiteKing.IsActive && !isGameOver)
            {
                isGameOver = true;
                SoundEffectInstance victoryInstance = victory.CreateInstance();
                victoryInstance.Play();
                Console.WriteLine();
                Console.WriteLine("Checkmate! Black wins!");
                Console.Write("Would you like to play again? (y/n) ");
                // Waits for console input just like the black-wins prompt.
                while (isGameOver == true)
                {
                    string line = Console.ReadLine();
                    char input = string.IsNullOrEmpty(line) ? ' ' : line[0];
                    if (input == 'n' || input == 'N')
                    {
                        game.Exit();
                        break;
                    }
                    else if (input == 'y' || input == 'Y')
                    {
                        // Restart: clear the flag, empty pieces and its sprites, give white the
                        // move, then rebuild both sides in the required order.
                        isGameOver = false;
                        // Remove all remaining pieces
                        var toClearPieces = pieces.Where(p => p.IsActive);
                        foreach (var toClearPiece in toClearPieces)
                        {
                            game.Components.Remove(toClearPiece.Image);
                        }
                        pieces.RemoveAll(p => p.IsActive);
                        turn = true;
                        // Black before white again, for the same index reasons as in
                        // SetUpWhitePieces.
                        SetupBlackPieces();
                        SetUpWhitePieces();
                    }
                    else
                    {
                        Console.Write("Please input 'y' or 'n':  ");
                    }
                }
            }

            // The Sprite base update runs last, after input handling and piece cleanup.
            base.Update(gameTime);
        }
    }
}
