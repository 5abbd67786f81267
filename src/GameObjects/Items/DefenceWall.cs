using System;
using Infrastructure.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SpaceInvaders.GameObjects.Systems;
 
namespace SpaceInvaders.GameObjects.Items
{
    /// <summary>
    /// Barrier sprite whose pixel colours are kept in WallPixels and drawn with its own
    /// SpriteBatch.
    /// </summary>
    internal class DefenceWall : Sprite
    {
        private CollisionSystem m_CollisionSystem = new CollisionSystem();
        private const string k_AssetName = @"Items\Barrier0_44x32";
        private SpriteBatch m_DefenceWallSpriteBatch;
        private Vector2 m_WallVelocity = new Vector2(55f,0f);
        private Game m_Game;
        private Color[] m_WallPixels;
        public event EventHandler<EventArgs> Disposed;
        bool updateToFitScreenResolution = true;
 
        public DefenceWall(Game i_Game) : base(k_AssetName, i_Game)
        {
            m_Game = i_Game;
            // First level of each cycle keeps walls still, the second moves them at 55 px/s.
            if((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo == 1)
            {
                Velocity = new Vector2(0f, 0f); 
            }
            else if ((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo == 2)
            {
                Velocity = m_WallVelocity;
            }
            else
            {
                // Each pass raises the speed by 5%, once for each level above the second, so the
                // third level moves at 57.75 px/s and later ones faster.
                for (int i = 0; i < (m_Game as InvadersGame).CurrentGameLevel - 2; i++)
                {
                    m_WallVelocity += m_WallVelocity * 0.05f;
                    Velocity = m_WallVelocity;
                }
            }
            TintColor = Color.AntiqueWhite;
        }
 
        public Color[] WallPixels
        {
            get { return m_WallPixels; }
            set { m_WallPixels = value; }
        }
 
        protected override void LoadContent()
        {
            m_DefenceWallSpriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }
 
        public override void Update(GameTime gameTime)
        {
            // Texture pixels are copied once on the first Update, since the texture may not be
            // loaded at construction.
            if (updateToFitScreenResolution)
            {
                WallPixels = new Color[(int)WidthBeforeScale * (int)HeightBeforeScale];
                Texture.GetData(WallPixels);
                // Each wall draws its own copy of the texture, so a hole in one wall does not
                // show on the others that were loaded with it.
                Texture = new Texture2D(GraphicsDevice, Texture.Width, Texture.Height);
                Texture.SetData(WallPixels);
                updateToFitScreenResolution = false;
            } 
            base.Update(gameTime);
            
        }
 
        public override void Draw(GameTime i_GameTime)
        {
            // NonPremultiplied blending is used for drawing the barrier texture.
            m_DefenceWallSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, null, null, null, null, null);
            m_DefenceWallSpriteBatch.Draw(Texture, Position, SourceRectangle, m_TintColor, Rotation, PositionOrigin, Scales, SpriteEffects.None, 0);
            m_DefenceWallSpriteBatch.End();
        }

        /// <summary>
        /// Releases the wall's own SpriteBatch, and its own texture copy once Update has made it.
        /// </summary>
        protected override void Dispose(bool i_Disposing)
        {
            if (i_Disposing)
            {
                m_DefenceWallSpriteBatch.Dispose();
                if (!updateToFitScreenResolution)
                {
                    Texture.Dispose();
                }
            }
            base.Dispose(i_Disposing);
        }
 
    }
}
