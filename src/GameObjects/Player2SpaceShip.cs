/*
 * Drives the second player's ship. Each frame it counts down the post-hit timer, applies the
 * screen scale once, fires on W or on a timer when auto-shooting is on, moves with the A/D keys or
 * a drag on the left half of the touch screen, and clamps the ship inside the viewport. Every shot
 * goes through ShootRestrictedNumberOfBullets, which keeps at most three live bullets in the
 * Bullets list. Once m_isDying is set, shooting stops and dying spins and fades the ship for two
 * seconds before hiding and disposing it. GameUI reads the public life and score fields to draw
 * the HUD.
 */
#region Global Using Directives and Namespace Declaration
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

using Infrastructure.ObjectModel;
using Infrastructure.ObjectModel.Screens;
using Infrastructure.ObjectModel.Animators;
using Infrastructure.ObjectModel.Animators.ConcreteAnimators;
using Infrastructure.ServiceInterfaces;
using SpaceInvaders.GameObjects.Systems;

namespace SpaceInvaders.GameObjects
#endregion
{
    public class Player2SpaceShip : Sprite
    {
        #region Fields

        public event EventHandler<EventArgs> Disposed;
        private const string k_AssetName = @"SpaceShips\Ship02_32x32";

        private IInputManager m_InputManager;
        private List<Sprite> m_Bullets;

        private Bullet m_Bullet;
        /// <summary>
        /// Cap on live bullets: the shoot method fires only while fewer than this many remain in
        /// m_Bullets after pruning.
        /// </summary>
        private const int NumberOfBulletsVisibleOnScreen = 3;
        private Game m_Game;
        private const float k_ShipVelocity = 430f;
        private const float k_SpaceShipBulletVelocity = 730f;
        private Vector2 m_InitalPostion;

        /// <summary>
        /// Copied from the game's Player2Lives in the constructor; GameUI compares it with its last
        /// seen value to trim the life icons.
        /// </summary>
        public int m_P2PlayerLifes;
        public int m_P2GameScore;
        public int m_P2BonusScore;
        private bool m_ShootFromAbove = true;

        private float m_TimeCounterForDying;
        private float m_TimeCounterForPressing;
        /// <summary>
        /// While true, Update blocks both shooting paths and calls dying every frame.
        /// </summary>
        public bool m_isDying = false;
        /// <summary>
        /// Update clears this flag 2.5 seconds after it is found true.
        /// </summary>
        public bool m_GotHit = false;
        private float m_TimeCounterForRestart;
        /// <summary>
        /// Lets Update multiply Scales by the resolution factor exactly once; repeating it would
        /// compound the scale.
        /// </summary>
        private bool updateToFitScreenResolution = true;
        private float m_TimeCounterForAutoShooting;

        private GameScreen m_PlayScreen;

        #endregion

        #region Properties and Indexers

        public List<Sprite> Bullets
        {
            get { return m_Bullets; }
        }

        #endregion

        #region Constructors

        public Player2SpaceShip(GameScreen i_PlayScreen, Game i_Game)
            : base(k_AssetName, i_Game)
        {
            m_PlayScreen = i_PlayScreen;
            m_Game = i_Game;
            // The as-casts assume the Game passed in is an InvadersGame; any other type would make
            // these reads fail on null.
            m_P2PlayerLifes = (m_Game as InvadersGame).Player2Lives;
            // The bonus applies only when the level's remainder by GameLevelsModulo is not 1. The
            // loop adds 30 for each level beyond the second, so level 4 yields 60 and level 2 or
            // lower adds nothing.
            if ((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo != 1)
            {
                for (int i = 0; i < ((m_Game as InvadersGame).CurrentGameLevel - 2); i++)
                {
                    m_P2BonusScore += 30;
                }
            }
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            // This first bullet is created, added to the screen and initialized before m_Bullets
            // exists, and it is never put in the list, so it does not count toward the
            // three-bullet cap.
            m_Bullet = new Bullet(Game);
            m_PlayScreen.Add(m_Bullet);
            m_Bullet.Initialize();
            m_Bullets = new List<Sprite>();
            // Update dereferences this every frame, so the input manager must already be
            // registered in the game's services.
            m_InputManager = Game.Services.GetService(typeof(IInputManager)) as IInputManager;
            // After base.Initialize the start point is set: x is a quarter of the viewport width,
            // and y sits one scaled ship height plus 1/25 of the viewport above the bottom. For
            // example, 800×600 with height 32 at scale 1 gives (200, 544). That point is also kept
            // in m_InitalPostion for the post-hit reset.
            base.Initialize();
            //////////////set pos//////////
            Position = m_InitalPostion = new Vector2((GraphicsDevice.Viewport.Width / 4), GraphicsDevice.Viewport.Height - Height * (m_Game as InvadersGame).scaleToScreenResolution().Y - GraphicsDevice.Viewport.Height / 25);
            initAnimations();
        }

        protected override void InitOrigins()
        {
            base.InitOrigins();
            // Centering the rotation origin makes the spin in dying turn the ship around its
            // middle rather than a corner.
            RotationOrigin = SourceRectangleCenter;
        }

        public override void Update(GameTime i_GameTime)
        {
            if (m_GotHit == true)
            {
                // Accumulates seconds while hit. At 2.5 s the flag and the timer reset together,
                // so the next hit starts a fresh count.
                m_TimeCounterForRestart += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
                if (m_TimeCounterForRestart >= 2.5f)
                {
                    m_GotHit = false;
                    m_TimeCounterForRestart = 0;
                }
            }
            if (updateToFitScreenResolution)
            {
                Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                updateToFitScreenResolution = false;
            }
            ///////////// Auto Shooting Mode //////////////
            if ((m_Game as InvadersGame).AutoShooting == true && m_isDying == false)
            {
                m_TimeCounterForAutoShooting += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
                // In auto-shoot mode a shot is tried about every 0.6 seconds, but not while the
                // ship is dying. If three bullets are already live, the attempt does nothing, but
                // the timer still resets.
                if (m_TimeCounterForAutoShooting > 0.6f)
                {
                    ShootRestrictedNumberOfBullets();
                    m_TimeCounterForAutoShooting = 0;
                }
            }
            ///////////////////////////////////////////////
            TouchCollection touchCollection = TouchPanel.GetState();
            foreach (TouchLocation touchLocation in touchCollection)
            {
                // Only touches on the left half of the viewport steer this ship. A moved touch
                // shifts X by its horizontal change from its previous location, and both branches
                // below amount to adding deltaX.
                if (touchLocation.Position.X < (m_Game.GraphicsDevice.Viewport.Width / 2))
                {
                    if (touchLocation.State == TouchLocationState.Moved)
                    {
                        TouchLocation prevLocation;
                        if (touchLocation.TryGetPreviousLocation(out prevLocation))
                        {
                            float deltaX = touchLocation.Position.X - prevLocation.Position.X;
                            if (deltaX > 0)
                            {
                                m_Position.X += deltaX;
                            }
                            else if (deltaX < 0)
                            {
                                m_Position.X -= deltaX * (-1);
                            }
                        }
                    }
                }
            }
            ///////////////////////////////////////////////
            /// Player2 Mechanics           ///
            ///////////////////////////////
            if (m_InputManager.KeyboardState.IsKeyDown(Keys.A))
            {
                // A wins over D when both are held. With neither key down, horizontal velocity is
                // zeroed, so keyboard motion stops.
                m_Velocity.X = -k_ShipVelocity;
            }
            else if (m_InputManager.KeyboardState.IsKeyDown(Keys.D))
            {
                m_Velocity.X = k_ShipVelocity;
            }
            else
            {
                m_Velocity.X = 0;
            }
            ///////////////////////////////
            /// SPACE SHIP SHOOTING   ///
            ///////////////////////////////
            if (m_isDying == false)
            {
                if (m_InputManager.KeyPressed(Keys.W))
                {
                    ShootRestrictedNumberOfBullets();
                }
            }
            // Runs after the touch move and before base.Update, keeping the left edge between 0
            // and viewport width minus ship width, e.g. 0 to 768 for an 800-wide view and a
            // 32-wide ship.
            m_Position.X = MathHelper.Clamp(base.Position.X, 0f, GraphicsDevice.Viewport.Width - base.Width);
            ///////////////////////////////////////////////

            if (m_isDying)
            {
                dying(i_GameTime);
            }
            base.Update(i_GameTime);
        }

        public void ShootRestrictedNumberOfBullets()
        {
            // Prunes bullets that reached the top, were hidden or have no height, so the cap below
            // counts only live shots.
            for (int i = 0; i < m_Bullets.Count; i++)
            {
                if (m_Bullets[i].Position.Y <= 0 || m_Bullets[i].Visible == false || m_Bullets[i].Height <= 0)
                {
                    m_Bullets.RemoveAt(i);
                }
            }
            // Count <= 2 means fewer than three live bullets; a further shot is refused until one
            // is pruned.
            if (m_Bullets.Count <= NumberOfBulletsVisibleOnScreen - 1)
            {
                m_Bullet = new Bullet(Game);
                m_PlayScreen.Add(m_Bullet);
                // Each shot is a fresh Bullet added to the screen and fired from this ship in
                // azure, with m_ShootFromAbove, which stays true.
                m_Bullet.Shoot(this, k_SpaceShipBulletVelocity, Color.Azure, m_ShootFromAbove);
                m_Bullets.Add(m_Bullet);
                (m_Game as InvadersGame).InvadersGameSounds.PlayerShipFiringSound();
            }
        }

        #endregion

        #region Auxilary Methods
        // Dying method - inner logic to cover the process of the disposing the object from the game pool.
        private void dying(GameTime i_GameTime)
        {
            // For the first two seconds the ship spins at four turns a second (8π rad/s), and its
            // tint is multiplied by 0.95 each frame. At 60 frames a second the tint falls to about
            // 5% after one second.
            m_TimeCounterForDying += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            if (m_TimeCounterForDying <= 2)
            {
                AngularVelocity = MathHelper.TwoPi * 4;
                TintColor *= 0.95f;
            }
            else
            {
                Visible = false;
                // A one-argument Vector2 sets both coordinates, so the ship moves to (-Width,
                // -Width), off the top-left of the screen, before Dispose.
                Position = new Vector2(-(Width));
                this.Dispose();
            }
        }
        // sequencial animator for the "Player 2" object - player 2 Got hit animation
        private void initAnimations()
        {
            SequencialAnimator sequencialAnimations = new SequencialAnimator(@"gotHit", TimeSpan.Zero, this, new BlinkAnimator(TimeSpan.FromSeconds(0.1), TimeSpan.FromSeconds(2)));
            Animations.Add(sequencialAnimations);
            // Subscribed after the sequence is added, so that when it finishes, the handler below
            // pauses animations and restores the start position.
            sequencialAnimations.Finished += sequencialAnimations_Finished;
        }

        private void sequencialAnimations_Finished(object sender, EventArgs e)
        {
            // Pausing all the ship's animations and restoring m_InitalPostion puts the ship back
            // at its spawn point after the hit sequence.
            Animations.Pause();
            Position = m_InitalPostion;
        }

        #endregion
    }
}
