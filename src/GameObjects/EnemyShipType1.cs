namespace SpaceInvaders.GameObjects
{
    using System;
    using Infrastructure.ObjectModel;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Media;
    using Microsoft.Xna.Framework.Input;

    class EnemyShipType1 : Sprite
    {
        /// <summary>
        /// This is the cell stride. Its sign flips on every position change, so the source
        /// rectangle alternates between two neighbouring cells.
        /// </summary>
        private int m_SourceRectangleXPostionChange = -74;
        private bool updateToFitScreenResolution = true;

        // Const string with assets name inorder to load correct assets into spaceship.
        private const string k_AssetName = @"SpaceShips\EnemyMatrixSourceRectangle";

        private Color[] m_ShipPixels;
        private int m_ChangeCellStartPostionByFactorOf;
        private float m_TimeCounterForDying;
        private Game m_Game;
        public bool m_isDying;
        public event EventHandler<EventArgs> Disposed;

        /// <summary>
        /// Property for sourceRectangleXPosition modification by 'factor of 74s'.
        /// </summary>
        public int ChangeCellStartPostionByFactorOf
        {
            get { return this.m_ChangeCellStartPostionByFactorOf; }
            set { this.m_ChangeCellStartPostionByFactorOf = value; }
        }


        /// <summary>
        /// Constructs and instantiates an enemy ship. 
        /// </summary>
        /// <param name="i_Game">Pass an instance of the game to be able to use its resources in the future.</param>
        /// <param name="i_EnemyColor">Pass color for the ship.</param>
        public EnemyShipType1(Game i_Game, Color i_EnemyColor) : base(k_AssetName, i_Game)
        {
            this.m_Game = i_Game;
            this.m_TintColor = i_EnemyColor;
        }


        /// <summary>
        /// Property that holds the ship color array.
        /// </summary>
        public Color[] ShipPixels
        {
            get { return this.m_ShipPixels; }
            set { this.m_ShipPixels = value; }
        }


        /// <summary>
        /// Running one-time initializations.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            
            // The texture is a strip of six cells, so the width is one sixth of the texture. This
            // matches the source rectangle.
            base.Width /= 6;
        }


        /// <summary>
        /// Load our gameobject content such as textures, music and the like.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
            // The pixel array covers the whole six-cell texture, not just one cell.
            m_ShipPixels = new Color[Texture.Width * Texture.Height];
            this.Texture.GetData(m_ShipPixels);
        }


        /// <summary>
        /// Plays sound if gameobject enabled.
        /// </summary>
        public void FiringSoundEffect()
        {
            (m_Game as InvadersGame).InvadersGameSounds.EnemyShipFiringSound();
        }

        /// <summary>
        /// This method changes our X position depending on whether our sprite needs to be redrawn, 
        /// depending on animation frames.
        /// </summary>
        protected override void OnPositionChanged()
        {
            // Each position change flips the stride and then applies it, so the frame alternates
            // back and forth. For example, starting at X = 74, the X values run 0, 74, 0, and so
            // on.
            m_SourceRectangleXPostionChange *= -1;
            base.SourceRectangle = new Rectangle(base.SourceRectangle.X + m_SourceRectangleXPostionChange, 0, base.SourceRectangle.Width, base.SourceRectangle.Height);
            base.OnPositionChanged();
        }


        /// <summary>
        /// This method is for updating the gameObject.
        /// </summary>
        /// <param name="i_GameTime"></param>
        public override void Update(GameTime i_GameTime)
        {
            if (updateToFitScreenResolution == true)
            {
                Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                // Position is also multiplied once, so the starting layout scales with the screen.
                Position *= (m_Game as InvadersGame).scaleToScreenResolution();
                updateToFitScreenResolution = false;
            }
            if (m_isDying == true)
            {
                dying(i_GameTime);
            }
            base.Update(i_GameTime);
        }


        /// <summary>
        /// Calculate our object's origins that determine according to which points will a sprite be drawn,
        /// and about which points will it rotate.
        /// </summary>
        protected override void InitOrigins()
        {
            base.InitOrigins();
            this.RotationOrigin = this.SourceRectangleCenter;
        }


        /// <summary>
        /// Calls for dying activities required when the gameobject gets destroyed.
        /// </summary>
        /// <param name="i_GameTime"></param>
        private void dying(GameTime i_GameTime)
        {
            this.m_TimeCounterForDying += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            if (this.m_TimeCounterForDying <= 1.5)
            {
                // Roughly 10π radians per second of spin; the ship shrinks by 1% per frame while
                // dying and is hidden after 1.5 seconds.
                this.AngularVelocity = (float)Math.PI * 10;
                base.Scales *= 0.99f;
            }
            else
            {
                this.m_TimeCounterForDying = 0;
                this.Visible = false;
            }
        }

        /// <summary>
        /// Set source rectangle of the enemy ship animation.
        /// </summary>
        protected override void InitSourceRectangle()
        {
            // Runs base Initializesource rectangle.
            base.InitSourceRectangle();

            // Cells will be now adjusted to the specific settings
            SourceRectangle = new Rectangle(m_ChangeCellStartPostionByFactorOf, 0, (base.SourceRectangle.Width / 6), base.SourceRectangle.Height);

            // For a non-zero start cell the stride is pre-flipped to +74, so the first position
            // change steps back to the left (cell - 74) instead of moving further right.
            if (m_ChangeCellStartPostionByFactorOf != 0)
            {
                m_SourceRectangleXPostionChange *= -1;
            }
        }
    }
}
