/*
 * Draws the heads-up display: score text for one or two players and a strip of life icons cut from
 * a texture whose top half is player one's row and bottom half player two's. Each Update reads the
 * ships' public score and life fields, rebuilds the score strings, and trims a life row by one
 * third of the unscaled texture width when a life count changes. Initialize places the strip at
 * the top right and pre-trims the rows for lives already below three. Draw renders the text and
 * both rows with its own SpriteBatch, scaled to the screen resolution.
 */
using System;
using Infrastructure.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SpaceInvaders.GameObjects.Systems
{
    class GameUI : Sprite
    {
        #region Fields
        public string m_P1ScoreMessage = "";
        public string m_P2ScoreMessage = "";
        public SpriteFont m_P1ScoreFont;
        public SpriteFont m_P2ScoreFont;

        private Game m_Game;
        private SpriteBatch m_UISpriteBatch;
        private const string k_AssetName = @"Items\Game_UI";
        private Player1SpaceShip m_Player1Ship;
        private Player2SpaceShip m_Player2Ship;
        /// <summary>
        /// Last life count seen for each player; animateLifes compares against these to detect a
        /// change.
        /// </summary>
        private int m_P1lifesCheck;
        private int m_P2lifesCheck;
        private Rectangle m_P1SourceRectangle;
        private Rectangle m_P2SourceRectangle;
        private Rectangle m_GameViewPortBorder;
        private Rectangle m_UpperBorder;
        private Rectangle m_LeftBorder;
        private Rectangle m_BottomBorder;
        private Rectangle m_RightBorder;
        /// <summary>
        /// Loop counters used only in Initialize to trim each row up to three lives.
        /// </summary>
        private int m_P1LivesCounter;
        private int m_P2LivesCounter;
        /// <summary>
        /// Makes Update multiply Scales by the resolution factor only once.
        /// </summary>
        private bool updateToFitScreenResolution = true;
        public event EventHandler<EventArgs> Disposed;
        #endregion
        #region Properties and Indexers

        public Rectangle GameViewPortBorder
        {
            get { return m_GameViewPortBorder; }
        }
        #endregion



        #region Constructors
        public GameUI(Game i_Game, Player1SpaceShip i_Player1Ship, Player2SpaceShip i_Player2Ship)
            : base(k_AssetName, i_Game)
        {
            m_Game = i_Game;
            m_Player1Ship = i_Player1Ship;
            m_Player2Ship = i_Player2Ship;
        }

        #endregion



        #region Methods
        protected override void InitBounds()
        {
            // Maximum DrawOrder so the HUD sorts after other drawables that use DrawOrder.
            DrawOrder = int.MaxValue;
            base.InitBounds();
        }

        protected override void InitSourceRectangle()
        {
            base.InitSourceRectangle();
            // Player one uses the top half of the source. The bottom half is assigned only with
            // two players; otherwise m_P2SourceRectangle keeps its default empty value.
            m_P1SourceRectangle = new Rectangle(0, 0, base.SourceRectangle.Width, base.SourceRectangle.Height / 2);
            if((m_Game as InvadersGame).NumberOfPlayers == 2)
                m_P2SourceRectangle = new Rectangle(0, base.SourceRectangle.Height / 2, base.SourceRectangle.Width, base.SourceRectangle.Height / 2);
        }

        public override void Initialize()
        {
            m_Game.Window.Title = "Space Invaders || Developed By Sam Sample © 2015";
            m_P1lifesCheck = m_Player1Ship.m_P1PlayerLifes;
            // Player two's lives are read even in one-player games, so a Player2SpaceShip instance
            // must be supplied.
            m_P2lifesCheck = m_Player2Ship.m_P2PlayerLifes;
            base.Initialize();
            // The strip is right-aligned: x = viewport width − (scaled width + width/50), and y =
            // height/35. For example, 800×600 with a 90-wide strip at scale 1 gives (694, 17).
            Position = new Vector2(base.GraphicsDevice.Viewport.Width - (base.Width * (m_Game as InvadersGame).scaleToScreenResolution().X + GraphicsDevice.Viewport.Width / 50), GraphicsDevice.Viewport.Height / 35);
            m_P1LivesCounter = m_P1lifesCheck;
            m_P2LivesCounter = m_P2lifesCheck;
            // Each missing life below three removes one icon width, WidthBeforeScale/3. With 90 px
            // and 2 lives the row shrinks to 60 px and shows two icons. Trimming starts from the
            // half rectangles built in InitSourceRectangle.
            while (m_P1LivesCounter < 3)
            {
                m_P1SourceRectangle = new Rectangle(0, 0, m_P1SourceRectangle.Width - (int)WidthBeforeScale / 3, base.SourceRectangle.Height / 2);
                m_P1LivesCounter++;
            }
            while (m_P2LivesCounter < 3)
            {
                m_P2SourceRectangle = new Rectangle(0, (base.SourceRectangle.Height / 2), m_P2SourceRectangle.Width - (int)WidthBeforeScale / 3, base.SourceRectangle.Height / 2);
                m_P2LivesCounter++;
            }

        }

        protected override void LoadContent()
        {
            m_P1ScoreFont = m_Game.Content.Load<SpriteFont>(@"Fonts\Player1ScoreFont");
            m_P2ScoreFont = m_Game.Content.Load<SpriteFont>(@"Fonts\Player2ScoreFont");
            // A separate SpriteBatch lets Draw choose its own sort mode and blend state.
            m_UISpriteBatch = new SpriteBatch(GraphicsDevice);
            base.LoadContent();
        }
        /// <summary>
        /// When a player loses a life, the lives shown on the screen for that player shrink by one,
        /// by narrowing the player's source rectangle.
        /// </summary>
        private void animateLifes()
        {
            // Any change in the count, whatever its size or sign, trims exactly one icon width and
            // then records the new count.
            if (m_P1lifesCheck != m_Player1Ship.m_P1PlayerLifes)
            {
                m_P1SourceRectangle = new Rectangle(0, 0, m_P1SourceRectangle.Width - (int)WidthBeforeScale / 3, base.SourceRectangle.Height / 2);
                m_P1lifesCheck = m_Player1Ship.m_P1PlayerLifes;
            }
            if (m_P2lifesCheck != m_Player2Ship.m_P2PlayerLifes)
            {
                m_P2SourceRectangle = new Rectangle(0, (base.SourceRectangle.Height / 2), m_P2SourceRectangle.Width - (int)WidthBeforeScale / 3, base.SourceRectangle.Height / 2);
                m_P2lifesCheck = m_Player2Ship.m_P2PlayerLifes;
            }

        }

        public override void Update(GameTime i_GameTime)
        {
            if (updateToFitScreenResolution)
            {
                Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                updateToFitScreenResolution = false;
            }
            ///////////////////////////////
            if ((m_Game as InvadersGame).NumberOfPlayers == 1)
            {
                // One player gets a plain label; two players get P1/P2 prefixes and a second
                // string.
                m_P1ScoreMessage = string.Format("Score  {0}", m_Player1Ship.m_P1GameScore);
            }
            else
            {
                m_P1ScoreMessage = string.Format("P1 Score  {0}", m_Player1Ship.m_P1GameScore);
                m_P2ScoreMessage = string.Format("P2 Score  {0}", m_Player2Ship.m_P2GameScore);
            }
            animateLifes();
            base.Update(i_GameTime);
        }

        public override void Draw(GameTime i_GameTime)
        {

            m_UISpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            float rotationAngle = 0;
            Vector2 rotationOrigin = new Vector2(0, 0);
            // Text is scaled by the raw resolution factor, not by Scales.
            Vector2 scales = (m_Game as InvadersGame).scaleToScreenResolution();
            SpriteEffects spriteEffect = SpriteEffects.None;
            float layerDepth = 0;
            if((m_Game as InvadersGame).NumberOfPlayers == 1)
            {
            m_UISpriteBatch.DrawString(m_P1ScoreFont, m_P1ScoreMessage, new Vector2(GraphicsDevice.Viewport.Width / 50, GraphicsDevice.Viewport.Height / 35), Color.ForestGreen, rotationAngle, rotationOrigin, scales, spriteEffect, layerDepth);
            }
            else
            {
            m_UISpriteBatch.DrawString(m_P1ScoreFont, m_P1ScoreMessage, new Vector2(GraphicsDevice.Viewport.Width / 50, GraphicsDevice.Viewport.Height / 35), Color.OrangeRed, rotationAngle, rotationOrigin, scales, spriteEffect, layerDepth);
            // Player two's text starts after player one's text plus 10%: x = width/50 + measured
            // P1 width × 1.1 × scale X. For example, 16 + 120 × 1.1 = 148 at scale 1 on an
            // 800-wide view.
            m_UISpriteBatch.DrawString(m_P2ScoreFont, m_P2ScoreMessage, new Vector2((GraphicsDevice.Viewport.Width / 50) + (m_P1ScoreFont.MeasureString(m_P1ScoreMessage).X * 1.1f * (m_Game as InvadersGame).scaleToScreenResolution().X), GraphicsDevice.Viewport.Height / 35), Color.RoyalBlue, rotationAngle, rotationOrigin, scales, spriteEffect, layerDepth);
            }
            // Color.White * 0.7 scales every channel, alpha included, so under non-premultiplied
            // blending the icons come out dimmed and 70% opaque.
            m_UISpriteBatch.Draw(Texture, Position, m_P1SourceRectangle, (Color.White) * 0.7f, rotationAngle, new Vector2(0, 0), Scales, SpriteEffects.None, layerDepth);
            // Player two's row is drawn Height / 2 below Position, directly under player one's
            // row.
            m_UISpriteBatch.Draw(Texture, new Vector2(Position.X, Position.Y + Height / 2), m_P2SourceRectangle, (Color.White) * 0.7f, rotationAngle, new Vector2(0, 0), Scales, SpriteEffects.None, layerDepth);
            m_UISpriteBatch.End();

        }
        #endregion










    }
}
