/*
 * Drives whole games through Play, which starts a real game and feeds it pointer clicks one frame
 * at a time, then checks the pieces and console output. Squares are (row, col) with row 0 at the
 * top; black pieces (Color false) start on rows 0 and 1 and white ones on rows 6 and 7. Play.Move
 * returns false when the game refused the move and the selection was dropped. Each test owns its
 * own Play, and the game keeps whose turn it is between moves.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

namespace CysaTor.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartSetsUpTheBoardAndThirtyTwoPieces()
        {
            using var play = new Play();
            var pieces = play.Board.pieces;
            Assert.Equal(32, pieces.Count);
            Assert.All(pieces, p => Assert.Contains(p.Image, play.Game.Components));
            Assert.All(pieces.Where(p => !p.Color), p => Assert.InRange(p.Place.Row, 0, 1));
            Assert.All(pieces.Where(p => p.Color), p => Assert.InRange(p.Place.Row, 6, 7));
            // Counting distinct (row, col) pairs proves no two pieces share a square.
            Assert.Equal(32, pieces.Select(p => (p.Place.Row, p.Place.Col)).Distinct().Count());
        }

        [Fact]
        public void LeftClickSelectsAndRightClickDropsTheSelection()
        {
            using var play = new Play();
            var pawn = play.At(6, 4);
            play.Click(6, 4);
            // Selecting tints the piece yellow; the right click (button 3) below restores white.
            Assert.Equal(Color.Yellow, pawn.Image.Color);
            Assert.Contains("Selected a piece at (6, 4)!\nIt is white's turn.", play.Output.ToString());
            play.Click(6, 4, 3);
            Assert.Equal(Color.White, pawn.Image.Color);
            play.Click(6, 3);
            Assert.Contains("Selected a piece at (6, 3)!", play.Output.ToString());
        }

        [Fact]
        public void WhiteMovesFirstAndTheTurnPasses()
        {
            using var play = new Play();
            // Black's pawn is refused because white moves first; the white pawn is refused because
            // three rows is too far.
            Assert.False(play.Move(1, 4, 3, 4));
            Assert.False(play.Move(6, 4, 3, 4));
            Assert.True(play.Move(6, 4, 4, 4));
            Assert.Contains("Trying to place at (4, 4)!\nMoving to place at (4, 4)!", play.Output.ToString());
            // A second white move is refused because the turn passed to black.
            Assert.False(play.Move(6, 3, 4, 3));
            Assert.True(play.Move(1, 4, 3, 4));
            Assert.Contains("It is black's turn.", play.Output.ToString());
        }

        [Fact]
        public void CaptureTakesThePieceOffTheBoard()
        {
            using var play = new Play();
            play.Move(6, 4, 4, 4);
            play.Move(1, 3, 3, 3);
            var taken = play.At(3, 3);
            // The white pawn on (4, 4) takes diagonally forward onto (3, 3), and the taken pawn
            // leaves both the pieces list and the game's components.
            Assert.True(play.Move(4, 4, 3, 3));
            Assert.Equal(31, play.Board.pieces.Count);
            Assert.DoesNotContain(taken, play.Board.pieces);
            Assert.DoesNotContain(taken.Image, play.Game.Components);
        }

        [Fact]
        public void KingsCastleWithTheirRookAfterAPieceIsTaken()
        {
            using var play = new Play();
            var blackRook = play.At(0, 0);
            var whiteRook = play.At(7, 0);
            // Knights and bishops move out so the squares between each king (column 3) and its
            // rook on column 0 are empty; the white knight's trip also takes the black pawn on (1,
            // 2).
            play.Move(7, 1, 5, 2);
            play.Move(0, 1, 2, 2);
            play.Move(5, 2, 3, 1);
            play.Move(1, 1, 2, 1);
            Assert.True(play.Move(3, 1, 1, 2));
            Assert.Equal(31, play.Board.pieces.Count);
            play.Move(0, 2, 1, 1);
            play.Move(6, 1, 5, 1);
            // The king moves two squares toward column 0 and the rook lands on the square it
            // crossed, (0, 2).
            Assert.True(play.Move(0, 3, 0, 1));
            Assert.Same(blackRook, play.At(0, 2));
            play.Move(7, 2, 6, 1);
            play.Move(1, 7, 2, 7);
            Assert.True(play.Move(7, 3, 7, 1));
            Assert.Same(whiteRook, play.At(7, 2));
        }

        [Fact]
        public void PawnOnTheLastRowBecomesAPieceThatMovesLikeAQueen()
        {
            using var play = new Play();
            play.Move(6, 0, 4, 0);
            play.Move(1, 1, 3, 1);
            play.Move(4, 0, 3, 1);
            play.Move(1, 7, 2, 7);
            play.Move(3, 1, 2, 1);
            play.Move(2, 7, 3, 7);
            play.Move(2, 1, 1, 0);
            play.Move(3, 7, 4, 7);
            var pawn = play.At(1, 0);
            // The white pawn takes the knight on row 0 and is replaced by a new white piece, not
            // the same object.
            Assert.True(play.Move(1, 0, 0, 1));
            var promoted = play.At(0, 1);
            Assert.NotSame(pawn, promoted);
            Assert.True(promoted.Color);
            Assert.DoesNotContain(pawn, play.Board.pieces);
            Assert.DoesNotContain(pawn.Image, play.Game.Components);
            play.Move(4, 7, 5, 7);
            // Three rows straight, then two squares diagonally from (3, 1) to (5, 3), moves no
            // pawn could make.
            Assert.True(play.Move(0, 1, 3, 1));
            play.Move(1, 6, 2, 6);
            Assert.True(play.Move(3, 1, 5, 3));
        }

        [Fact]
        public void TakingAKingEndsTheGameAndAsksToPlayAgain()
        {
            // Console input answers the replay question: 'x' is rejected with a prompt, 'y'
            // restarts, and 'n' answers after the second game.
            using var play = new Play("x\ny\nn\n");
            play.Move(6, 5, 5, 5);
            play.Move(1, 4, 3, 4);
            play.Move(7, 4, 4, 7);
            play.Move(1, 0, 2, 0);
            // The white queen crosses the cleared diagonal and takes the black king on (0, 3),
            // ending the game.
            play.Move(4, 7, 0, 3);
            Assert.Contains("Checkmate! White wins!\nWould you like to play again? (y/n) Please input 'y' or 'n':", play.Output.ToString());
            // After 'y' the board is rebuilt with a full set and white moves first again.
            Assert.Equal(32, play.Board.pieces.Count);
            Assert.Equal(33, play.Game.Components.Count); // the board and its 32 pieces
            Assert.False(play.Exited);

            Assert.True(play.Move(6, 4, 4, 4));
            play.Move(1, 5, 2, 5);
            play.Move(6, 0, 5, 0);
            play.Move(0, 4, 3, 7);
            play.Move(5, 0, 4, 0);
            // The black queen takes the white king on (7, 3); the 'n' answer then exits.
            play.Move(3, 7, 7, 3);
            Assert.Contains("Checkmate! Black wins!\nWould you like to play again? (y/n) ", play.Output.ToString());
            Assert.True(play.Exited);
        }

        /// <summary>
        /// These bind to the same SDL library MonoGame loaded, so the virtual device is seen by the
        /// game's own input.
        /// </summary>
        [DllImport(Play.Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport(Play.Sdl)] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport(Play.Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [Fact]
        public void GamePadBackButtonQuits()
        {
            using var play = new Play();
            var pad = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0)); // a game controller
            Assert.Equal(0, SDL_JoystickSetVirtualButton(pad, 4, 1)); // its Back button, pressed
            var timedOut = false;
            // If Back never quits, the timer exits after ten seconds so Run returns, and timedOut
            // fails the test.
            using var timer = new Timer(_ => { timedOut = true; play.Game.Exit(); }, null, 10000, Timeout.Infinite);
            play.Game.Run();
            Assert.False(timedOut);
            Assert.True(play.Exited);
        }
    }
}
