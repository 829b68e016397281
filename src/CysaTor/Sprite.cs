/*
 * Draws one region of a texture as a game component, centred and scaled at Position, which callers
 * can change between frames, as Piece does when it moves a piece to a cell's centre. Each Draw
 * call opens and closes its own sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CysaTor
{
    class Sprite : Microsoft.Xna.Framework.DrawableGameComponent
    {
        protected Game game;

        protected SpriteBatch spriteBatch;
        protected Texture2D texture;

        protected Rectangle source;

        public Vector2 Position {get;set;}
        protected Vector2 origin;
        protected float scale;
        protected float depth;

        public Color Color;

        public Sprite(Game game, SpriteBatch spriteBatch, Texture2D texture, Vector2 position, 
            Rectangle source, float scale, float depth)
            : base(game)
        {
            this.game = game;
            this.spriteBatch = spriteBatch;
            this.texture = texture;
            this.source = source;
            this.scale = scale;
            Position = position;
            this.depth = depth;
            Color = Color.White;

            // The origin is the middle of the source region, so Position marks the sprite's
            // centre; a 64x64 source gives an origin of (32, 32).
            origin = new Vector2(source.Width, source.Height) * 0.5f;

        }

        public override void Draw(GameTime gameTime)
        {
            // With Deferred sorting, depth does not reorder anything; sprites appear in component
            // draw order.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(texture, Position, source, Color, 0f, origin, scale, SpriteEffects.None, depth);
            spriteBatch.End();
            base.Draw(gameTime);
        }

    }
}
