using System;
using Infrastructure.ObjectModel;
using Infrastructure.ObjectModel.Animators;
using Infrastructure.ObjectModel.Animators.ConcreteAnimators;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace SpaceInvaders.GameObjects
{
    class EnemyMotherShip : Sprite
    {
        private const string k_AssetName = @"SpaceShips\MotherShip_32x120";
        private float m_TimeCounterForMotherShipApperance;
        private float m_TimeCounterForRandomTimeBetweenApperances;
        private int m_RandomTimeBetweenApperances;
        private float m_TimeCounterForDying;
        private bool updateToFitScreenResolution = true;
        public bool m_isDying;
        private Game m_Game;

        /// <summary>
        /// Event for when our object is destroyed.
        /// </summary>
        public event EventHandler<EventArgs> Disposed;

        /// <summary>
        /// The constructor of the enemy mothership class.
        /// </summary>
        /// <param name="i_Game">Pass the current game instance on which the mothership will appear.</param>
        /// <param name="i_EnemyColor">Pass color of the enemy mothership.</param>
        public EnemyMotherShip(Game i_Game, Color i_EnemyColor)
            : base(k_AssetName, i_Game)
        {
            m_Game = i_Game;
            m_TintColor = i_EnemyColor;
        }


        /// <summary>
        /// Running one-time initializations.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            initAnimations();
        }

        /// <summary>
        /// Load our gameobject content such as textures, music and the like.
        /// </summary>
        protected override void LoadContent()
        {
            base.LoadContent();
        }


        /// <summary>
        /// Initializes the bounds of our gameobject, using the SpriteBatch and the texture object.
        /// </summary>
        protected override void InitBounds()
        {
            base.InitBounds();
            // The ship starts off screen to the left, 1.7 scaled widths past the edge, one
            // thirty-fifth of the way down.
            this.m_Position = new Vector2((-this.Width) * (m_Game as InvadersGame).scaleToScreenResolution().X * 1.7f, GraphicsDevice.Viewport.Height / 35);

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
                updateToFitScreenResolution = false;
            }

            // Two counters are needed: the first sets the 20-second cycle, and the second measures
            // time against the random delay. Both are reset together.
            m_TimeCounterForMotherShipApperance += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            m_TimeCounterForRandomTimeBetweenApperances += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            //The speedfactor can be anything, It just specifies how fast the mothership is acctually moving across the screen
            Position += new Vector2(650, 0) * (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            //This method is for random apperances
            RandomlyAppearingAcrossXAxis(25);


            if (this.m_isDying == true)
            {
                dying(i_GameTime);
            }
            base.Update(i_GameTime);
        }

        ///<summary>
        ///This method is for tracking time between appearences of the MotherShip.
        ///</summary>
        /// <param name="i_MaxPossibleTimeBetweenApperances">Pass the maximum possible time for which the MotherShip will be gone.</param>
        public void RandomlyAppearingAcrossXAxis(int i_MaxPossibleTimeBetweenApperances)
        {
            // A new Random is created on every call. The upper bound of Next is exclusive, so with
            // 25 the delay is 0 to 24 seconds.
            Random rnd = new Random();
            if (this.m_TimeCounterForMotherShipApperance >= 20)    //Every 20 seconds, a random time is picked between 0 and maximum possible time
            {
                m_RandomTimeBetweenApperances = rnd.Next(0, i_MaxPossibleTimeBetweenApperances); 
                m_TimeCounterForMotherShipApperance = 0f;
                m_TimeCounterForRandomTimeBetweenApperances = 0f;
            }

            //If 'm_TimeCounterForRandomTimeBetweenApperances' is greater than the current random time, Reset positions, Create a new random time, and continue until we reach a new positive value.
            if (this.m_TimeCounterForRandomTimeBetweenApperances >= m_RandomTimeBetweenApperances)
            {
                this.m_Position = new Vector2((-this.Width) * (m_Game as InvadersGame).scaleToScreenResolution().X * 1.7f, GraphicsDevice.Viewport.Height / 35);

            }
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
            // The ship shrinks by 3% per frame for up to 1.5 seconds, then the counter resets.
            // While m_isDying stays true, the shrinking starts over.
            if (this.m_TimeCounterForDying <= 1.5)
            {
                base.Scales *= 0.97f;
            }
            else
            {
                this.m_TimeCounterForDying = 0;
            }
        }
        /// <summary>
        /// Method that Initializes and sets parameters for sprite object's animations.
        /// </summary>
        private void initAnimations()
        {
            // The "gotHit" sequence blinks every 0.1 seconds for 2 seconds.
            SequencialAnimator sequencialAnimations = new SequencialAnimator("gotHit", TimeSpan.Zero, this,
               new BlinkAnimator(TimeSpan.FromSeconds(0.1), TimeSpan.FromSeconds(2)));

            // Add our sequencial animation (containing one animation).
            this.Animations.Add(sequencialAnimations);

            // Register to the finished event.
            sequencialAnimations.Finished += sequencialAnimations_Finished;

        }

        /// <summary>
        /// Pauses the animations and moves the sprite to the right edge of the screen once the animation is finished.
        /// </summary>
        /// <param name="sender">Reference to the sender, not used.</param>
        /// <param name="e">EventArgs not used.</param>
        private void sequencialAnimations_Finished(object sender, EventArgs e)
        {
            this.Animations.Pause();
            // Once the blink finishes, the ship is parked at the right edge of the viewport.
            this.Position = new Vector2(base.GraphicsDevice.Viewport.Width, 0);
        }

    }
}
