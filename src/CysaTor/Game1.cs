using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace CysaTor
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SoundEffect pickUp;
        SoundEffect place;
        SoundEffect crunch;
        SoundEffect victory;
        SpriteBatch spriteBatch;

        // resources for drawing
        Texture2D piecesTexture; // texture for all the chess pieces
        Texture2D boardTexture; // texture for the chess board


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Play in the tests maps a square to 64 pixels (512 / 8) and clicks at that spacing,
            // so a new size moves every test click.
            graphics.PreferredBackBufferWidth = 512; // resized to fit the chessboard
            graphics.PreferredBackBufferHeight = 512;

        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Asset names must match the Content project; a missing one makes Load throw and the
            // game never starts.
            piecesTexture = Content.Load<Texture2D>("Chess-Pieces-2400px");
            boardTexture = Content.Load<Texture2D>("chessBoard");

            pickUp = Content.Load<SoundEffect>("pop");
            place = Content.Load<SoundEffect>("place");
            crunch = Content.Load<SoundEffect>("crunch");
            victory = Content.Load<SoundEffect>("winning");

            // The board is drawn at half its texture size, centred on the window: (512, 512) * 0.5
            // puts its centre at (256, 256).
            float boardScale = 0.5f;

            // Create the game board
            Board board = new Board(this, spriteBatch, boardTexture, piecesTexture, pickUp, place, crunch, victory,
                new Vector2(graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight) * 0.5f,
                new Rectangle(0, 0, boardTexture.Width, boardTexture.Height), boardScale, 0f);
            // Play finds the board with Components.OfType<Board>().Single(), so exactly one Board
            // may be added.
            Components.Add(board);

            // Black fills rows 0-1 and white rows 6-7, 32 pieces in all on distinct squares.
            board.SetupBlackPieces();
            board.SetUpWhitePieces();


        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();
        
            // The Board component's Update runs from here, so clicks are handled only when this is
            // reached.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            // These states are set again every frame before base.Draw runs the components.
            GraphicsDevice.BlendState = BlendState.Opaque;
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            base.Draw(gameTime);
        }
    }
}
