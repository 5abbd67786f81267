namespace SpaceInvaders.GameObjects
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Infrastructure.ObjectModel;
    
    // The background class demonstrates the ability of inheritance applied on our previously written
    // sprite class. We apply some simple overrides to make the background behave differently
    // from other sprites. We also created our own Draw function to draw onto the entire backbuffer
    // instead of just our texture.
    public class Background : Sprite
    {
        private SpriteBatch m_BackgroundSpriteBatch;
        private Rectangle m_ScreenRectangle;


        /// <summary>
        /// Inistantiates our background object, with added opacity.
        /// </summary>
        /// <param name="i_Game">The game into which to add this object.</param>
        /// <param name="i_AssetName">The texture name to use.</param>
        /// <param name="i_Opacity">The opacity level to use.</param>
        public Background(Game i_Game, string i_AssetName, float i_Opacity)
            : base(i_AssetName, i_Game)
        {
            Opacity = i_Opacity;
        }


        /// <summary>
        /// Initializes the bounds of our class. Our class doesn't have a position, so we will initialize a
        /// rectangle that represents the bounds of the entire window. We also change the drawOrder to appear on the
        /// very bottom of it all.
        /// </summary>
        protected override void InitBounds()
        {
            base.InitBounds();
            // The background stretches the texture over the whole back buffer rather than drawing
            // at the texture size. The size is captured once, so a later change to the back buffer
            // is not picked up.
            m_ScreenRectangle = new Rectangle(0, 0, GraphicsDevice.PresentationParameters.BackBufferWidth,
                GraphicsDevice.PresentationParameters.BackBufferHeight);
            // int.MinValue places the background beneath every other drawable.
            DrawOrder = int.MinValue;
        }


        /// <summary>
        /// Here we load our content before initializing the background SpriteBatch.
        /// </summary>
        protected override void LoadContent()
        {
            // The batch must exist before base.LoadContent in case the base class triggers bound
            // setup or drawing.
            m_BackgroundSpriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }


        /// <summary>
        /// Our overriden Draw method allows us to use our the background SpriteBatch
        /// to draw onto the entire background.
        /// </summary>
        /// <param name="gameTime">Current game time.</param>
        public override void Draw(GameTime gameTime)
        {
            // The background uses its own batch with default Begin settings, independent of the
            // screen's BlendState. The base Draw is not called.
            m_BackgroundSpriteBatch.Begin();
            m_BackgroundSpriteBatch.Draw(Texture, m_ScreenRectangle, m_TintColor);
            m_BackgroundSpriteBatch.End();
        }
    }
}
