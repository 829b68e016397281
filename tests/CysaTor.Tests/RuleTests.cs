/*
 * Checks each piece's movement rule by trying refused and allowed moves from the starting
 * position, alternating white and black so each allowed move comes on its side's turn.
 */
using Xunit;

namespace CysaTor.Tests
{
    public class RuleTests
    {
        [Fact]
        public void RookBishopAndQueenDoNotPassAPiece()
        {
            using var play = new Play();
            // Clicking the rook's own square must not use up white's turn, since the moves that
            // follow are still white's.
            play.Stay(7, 0);
            // Each refused move is blocked by a white pawn on row 6.
            Assert.False(play.Move(7, 0, 5, 0));
            Assert.False(play.Move(7, 2, 5, 0));
            Assert.False(play.Move(7, 4, 5, 4));
            Assert.False(play.Move(7, 4, 5, 6));
            Assert.True(play.Move(6, 7, 4, 7));
            play.Move(1, 0, 2, 0);
            Assert.True(play.Move(7, 7, 5, 7));
            play.Move(2, 0, 3, 0);
            play.Move(6, 4, 4, 4);
            play.Move(3, 0, 4, 0);
            Assert.True(play.Move(7, 4, 5, 4));
            play.Move(1, 1, 2, 1);
            // The queen on (5, 4) stands between the rook and (5, 2).
            Assert.False(play.Move(5, 7, 5, 2));
            Assert.True(play.Move(7, 5, 5, 3));
        }

        [Fact]
        public void KnightJumpsInAnL()
        {
            using var play = new Play();
            Assert.False(play.Move(7, 1, 5, 1));
            // (6, 3) is an L away but holds a white pawn.
            Assert.False(play.Move(7, 1, 6, 3));
            Assert.True(play.Move(7, 1, 5, 2));
            Assert.True(play.Move(0, 6, 2, 5));
        }

        [Fact]
        public void PawnStepsForwardAndTakesDiagonally()
        {
            using var play = new Play();
            play.Stay(6, 4);
            Assert.False(play.Move(6, 4, 3, 4));
            Assert.False(play.Move(6, 4, 5, 5));
            Assert.True(play.Move(6, 4, 4, 4));
            play.Stay(1, 4);
            Assert.True(play.Move(1, 4, 3, 4));
            // Straight forward is blocked by the black pawn on (3, 4), the diagonal holds nothing
            // to take, and (2, 4) lies two rows ahead past that pawn.
            Assert.False(play.Move(4, 4, 3, 4));
            Assert.False(play.Move(4, 4, 3, 5));
            Assert.False(play.Move(4, 4, 2, 4));
            Assert.True(play.Move(6, 3, 5, 3));
            Assert.True(play.Move(1, 3, 3, 3));
            Assert.True(play.Move(4, 4, 3, 3));
        }

        [Fact]
        public void KingStepsOneSquare()
        {
            using var play = new Play();
            play.Move(6, 3, 4, 3);
            play.Move(1, 0, 2, 0);
            Assert.False(play.Move(7, 3, 5, 3));
            // (6, 4) holds a white pawn.
            Assert.False(play.Move(7, 3, 6, 4));
            Assert.True(play.Move(7, 3, 6, 3));
            play.Move(2, 0, 3, 0);
            Assert.False(play.Move(6, 3, 4, 5));
            Assert.True(play.Move(6, 3, 5, 4));
        }
    }
}
