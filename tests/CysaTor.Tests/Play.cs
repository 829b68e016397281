using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CysaTor.Tests
{
    // A real Game1, started as Program.Main starts it, played with the real pointer (xdotool) one frame at a time.
    sealed class Play : IDisposable
    {
        // The SDL that MonoGame has loaded.
        internal const string Sdl = "libSDL2-2.0.so.0";

        /// <summary>
        /// Pulls the pointer events xdotool produced into SDL's queue before the frame reads the
        /// mouse.
        /// </summary>
        [DllImport(Sdl)]
        static extern void SDL_PumpEvents();

        public readonly Game1 Game = new Game1();
        public readonly StringWriter Output = new StringWriter();
        public bool Exited;

        public Play(string input = "")
        {
            // MonoGame closes the sound device with each disposed game and opens it once a process: open it again.
            typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController")
                .GetMethod("EnsureInitialized").Invoke(null, null);
            // Console is replaced for the whole process, which is why test parallelization is
            // disabled.
            Console.SetOut(Output);
            // Lines are answers to the play-again prompt; the default gives none.
            Console.SetIn(new StringReader(input));
            Game.IsMouseVisible = true;
            Game.Exiting += (sender, args) => Exited = true;
            // The first frame runs Initialize and LoadContent, so the board and pieces exist once
            // the constructor returns.
            Game.RunOneFrame();
        }

        public Board Board => Game.Components.OfType<Board>().Single();

        public Piece At(int row, int col) => Board.pieces.SingleOrDefault(p => p.Place.Row == row && p.Place.Col == col);

        public void Click(int row, int col, int button = 1)
        {
            var bounds = Game.Window.ClientBounds;
            // The +32 hits a square's centre: row 6, col 4 is at (X + 288, Y + 416).
            Frame($"mousemove {bounds.X + col * 64 + 32} {bounds.Y + row * 64 + 32} mousedown {button}");
            Frame($"mouseup {button}");
        }

        // Clicks the piece, then the target; a refused move is dropped with a right click. True when the piece moved.
        public bool Move(int row, int col, int targetRow, int targetCol)
        {
            // At throws nothing for an empty square, but piece is then null and the check below
            // throws.
            var piece = At(row, col);
            Click(row, col);
            Click(targetRow, targetCol);
            if (piece.Place.Row == targetRow && piece.Place.Col == targetCol)
                return true;
            Click(row, col, 3);
            return false;
        }

        // Clicks the piece, then its own square, then drops it with a right click.
        public void Stay(int row, int col)
        {
            Click(row, col);
            Click(row, col);
            Click(row, col, 3);
        }

        void Frame(string pointer)
        {
            // Waits for xdotool so the pointer has moved before the events are pumped.
            Process.Start("xdotool", pointer).WaitForExit();
            SDL_PumpEvents();
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            // MonoGame deletes a disposed game's GL context in the next game's run loop, after SDL has been shut down and
            // started anew, which crashes: delete it while this game's SDL is up.
            Game.GraphicsDevice.Dispose();
            typeof(GraphicsDevice).GetMethod("DisposeContexts", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Game.Dispose();
        }
    }
}
