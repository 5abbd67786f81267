/*
 * A projectile sprite that stays idle until Shoot is called. Shoot makes it visible, tints it and
 * centers it horizontally on the shooter, moving it up when fired from above and down otherwise.
 * The first Update applies the game's screen-resolution scale once and copies the texture's pixels
 * into BulletPixels. Every Update then disables and disposes the bullet once it lies wholly
 * outside the back buffer.
 */
using System;
using Infrastructure.ObjectModel;
using Microsoft.Xna.Framework;

namespace SpaceInvaders.GameObjects
{
    // This class demonstrates the ability to create our classes from overriden classes from
    // within the Infrastructure namespace. This sample shows creating a class derived from our 
    // previously created sprite class.
    public class Bullet : Sprite
    {
        private const string k_AssetName = @"Items\Bullet";
        private Color[] m_BulletPixels;
        private Game m_Game;
        private bool updateToFitScreenResolution = true;
        public event EventHandler<EventArgs> Disposed;
        public Color[] BulletPixels
        {
            get { return this.m_BulletPixels; }
            set { this.m_BulletPixels = value; }
        }


        public Bullet(Game i_Game)
            : base(k_AssetName, i_Game)
        {
            m_Game = i_Game;
        }


        public override void Initialize()
        {
            base.Initialize();

            // Starts at the viewport's bottom-right corner, outside the visible area, until Shoot
            // moves it.
            this.m_Position = new Vector2(GraphicsDevice.Viewport.Width,GraphicsDevice.Viewport.Height);
        }


        protected override void LoadContent()
        {
            base.LoadContent();
        }


        public virtual void Shoot(Sprite i_Shooter, float i_BulletVelocity, Color i_BulletColor, bool i_ShootFromAbove)
        {
            Visible = true;
            TintColor = i_BulletColor;
            if (i_ShootFromAbove == true)
            {
                // Centers on the shooter: with shooter X 100, shooter width 32 and bullet width 6,
                // X = 100 + 16 - 3 = 113; Y starts half a bullet height above the shooter.
                Position = new Vector2(i_Shooter.Position.X + i_Shooter.WidthBeforeScale / 2 - WidthBeforeScale / 2, i_Shooter.Position.Y - HeightBeforeScale / 2);
                this.Velocity = new Vector2(0, -i_BulletVelocity);
            }
            else
            {
                Position = new Vector2(i_Shooter.Position.X + i_Shooter.WidthBeforeScale / 2 - WidthBeforeScale / 2, i_Shooter.Position.Y + HeightBeforeScale);
                this.Velocity = new Vector2(0, i_BulletVelocity);
            }
        }


        public override void Update(GameTime gameTime)
        {
            if (updateToFitScreenResolution == true)
            {
                // Done once, since the flag is cleared below; repeating it each frame would
                // compound the scale.
                Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_BulletPixels = new Color[(int)WidthBeforeScale * (int)HeightBeforeScale];
                Texture.GetData(m_BulletPixels);
                updateToFitScreenResolution = false;
            }

            // True only when the bullet is fully off screen on some side, for example Y of 800 on
            // an 800-high back buffer.
            if (Position.Y >= m_Game.GraphicsDevice.PresentationParameters.BackBufferHeight || Position.Y + Height <= 0 || Position.X >= m_Game.GraphicsDevice.PresentationParameters.BackBufferWidth || Position.X + Width <= 0)
            {
                Enabled = false;
                Dispose();
            }
            base.Update(gameTime);
        }
    }
}
