/*
 * Controls the first player's ship by reading keyboard, mouse, touch and tilt input, moving the
 * ship sideways within the viewport and firing bullets, with at most three of its own tracked at
 * once. In two-player mode, touches on the right half of the screen drive this ship, while taps on
 * the left half fire the second player's ship on the play screen. The flags m_GotHit and
 * m_isDying, set from outside, block firing. m_isDying also runs a spin-and-fade that ends by
 * disposing the ship, and the dispose override detaches the motion-sensor handler that Update
 * attaches in single-player mode. A "gotHit" blink animation returns the ship to its start
 * position when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Infrastructure.ServiceInterfaces;
using Infrastructure.ObjectModel;
using Infrastructure.ObjectModel.Animators;
using Infrastructure.ObjectModel.Animators.ConcreteAnimators;

using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;
using DeviceMotion.Plugin;
using DeviceMotion.Plugin.Abstractions;
using Android.Hardware;
using Android.Content;

namespace SpaceInvaders.GameObjects
{
   public class Player1SpaceShip : Sprite
   {
      //============================================ Data Members ============================================//

      private const string k_AssetName = @"SpaceShips\Ship01_32x32";

      private IInputManager m_InputManager;

      private List<Sprite> m_Bullets;

      public event EventHandler<EventArgs> Disposed;

      private Bullet m_Bullet;

      private bool m_ShootFromAbove = true;

      private bool updateToFitScreenResolution = true;

      /// <summary>
      /// Stays true until the end of the first Update, so touch releases in that first frame cannot
      /// fire.
      /// </summary>
      private bool m_isNew = true;

      private bool m_IsSubscribedToMotion = false;

      /// <summary>
      /// A shot is allowed only while the tracked list holds fewer than this many bullets.
      /// </summary>
      private const int NumberOfBulletsVisibleOnScreen = 3;

      private Game m_Game;

      private const float k_ShipVelocity = 430f;

      private const float k_SpaceShipBulletVelocity = 730f;

      private Vector2 m_InitalPostion;

      public int m_P1GameScore = 0;

      public int m_P1BonusScore = 0;

      public int m_P1PlayerLifes = 0;

      private float m_TimeCounterForDying = 0;

      /// <summary>
      /// Milliseconds since the last touch press or shot; a release at 150 or less counts as a tap.
      /// In two-player mode both screen halves share this one counter.
      /// </summary>
      private float m_TimeCounterForPressing = 0;

      public bool m_isDying = false;

      public bool m_GotHit = false;

      private float m_TimeCounterForRestart;

      private float m_TimeCounterForAutoShooting;

      /// <summary>
      /// Running low-pass average of the tilt Y reading; each sample moves it 0.755% of the way
      /// toward the new value.
      /// </summary>
      float m_AccelSmoother;

      private const float k_FilteringFactor = 0.00755f;

      private Infrastructure.ObjectModel.Screens.GameScreen m_PlayScreen;

      //============================================ Properties ============================================//

      public List<Sprite> Bullets
      {
          get
          {
              return m_Bullets;
          }
      }


        //============================================ Functions============================================//

        public Player1SpaceShip(Infrastructure.ObjectModel.Screens.GameScreen i_PlayScreen, Game i_Game) : base(k_AssetName, i_Game)
      {
         m_PlayScreen = i_PlayScreen;
         m_Game = i_Game;
         m_P1PlayerLifes = (m_Game as InvadersGame).Player1Lives;

         // Bonus is 30 per level beyond the second unless the level is the first of a cycle (level
         // % GameLevelsModulo == 1); for example, level 4 with a modulo of 6 gives 4 − 2 = 2
         // passes and 60 points.
         if ((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo != 1)
         {
            for (int i = 0; i < (m_Game as InvadersGame).CurrentGameLevel - 2; i++)
            {
               m_P1BonusScore += 30;
            }
         }
      }

      public override void Initialize()
      {
         // This first bullet is added to the screen but not to m_Bullets, so it does not count
         // toward the three-bullet limit.
         m_Bullet = new Bullet(Game);
         m_PlayScreen.Add(m_Bullet);
         m_Bullet.Initialize();
         m_Bullets = new List<Sprite>();
         m_InputManager = Game.Services.GetService(typeof(IInputManager)) as IInputManager;

         base.Initialize();
         if ((m_Game as InvadersGame).NumberOfPlayers == 1)
         {
            // Y places the bottom of the scaled ship 1/25 of the viewport height above the bottom
            // edge; a 600-high viewport, a 32-high ship and a scale of 1 give 600 − 32 − 24 = 544.
            // One player is centred, e.g. X = 384 on an 800-wide screen, and with two players the
            // ship moves a quarter of the width right, to 584.
            Position = m_InitalPostion = new Vector2(GraphicsDevice.Viewport.Width / 2 - Width / 2,
            (GraphicsDevice.Viewport.Height - Height * (m_Game as InvadersGame).scaleToScreenResolution().Y) - GraphicsDevice.Viewport.Height / 25);
         }
         else
         {
            Position = m_InitalPostion = new Vector2(GraphicsDevice.Viewport.Width / 2 - Width / 2 + GraphicsDevice.Viewport.Width / 4,
            (GraphicsDevice.Viewport.Height - Height * (m_Game as InvadersGame).scaleToScreenResolution().Y) - GraphicsDevice.Viewport.Height / 25);
         }

         // Puts the cursor on the ship; MousePositionDelta.X is added to the ship's X on every
         // update.
         Mouse.SetPosition((int)Position.X, (int)Position.Y);

         initAnimations();
      }

      public override void Update(GameTime i_GameTime)
      {
         // After 2.5 s of accumulated time m_GotHit clears itself; until then the keyboard, mouse
         // and touch fire paths stay blocked.
         if (m_GotHit)
         {
            m_TimeCounterForRestart += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            if (m_TimeCounterForRestart >= 2.5f)
            {
               m_GotHit = false;
               m_TimeCounterForRestart = 0;
            }
         }

         // With auto shooting on, a shot is attempted once more than 0.6 s has built up, and the
         // tap-to-fire paths are turned off.
         if ((m_Game as InvadersGame).AutoShooting && !m_isDying)
         {
            m_TimeCounterForAutoShooting += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            if (m_TimeCounterForAutoShooting > 0.6f)
            {
               ShootRestrictedNumberOfBullets();
               m_TimeCounterForAutoShooting = 0;
            }
         }

         m_TimeCounterForPressing += (float)i_GameTime.ElapsedGameTime.TotalMilliseconds;

         if ((m_Game as InvadersGame).NumberOfPlayers == 1)
         {
            foreach (TouchLocation touch in TouchPanel.GetState())
            {
               if (touch.State == TouchLocationState.Pressed)
               {
                  m_TimeCounterForPressing = 0;
               }

               // A release within 150 ms of the press is a tap and fires, unless the ship is
               // dying, was hit or is still in its first frame.
               if (touch.State == TouchLocationState.Released &&
            m_TimeCounterForPressing <= 150 && !m_isDying && !m_GotHit
            && !m_isNew && !(m_Game as InvadersGame).AutoShooting)
               {
                  ShootRestrictedNumberOfBullets();
                  m_TimeCounterForPressing = 0;
               }

               if (touch.State == TouchLocationState.Moved)
               {
                  if (touch.State == TouchLocationState.Released)
                  {
                     m_TimeCounterForPressing = 151;
                  }

                  TouchLocation prevTouch;

                  // Dragging moves the ship by the finger's horizontal change since its previous
                  // location; both branches add that change to X.
                  if (touch.TryGetPreviousLocation(out prevTouch))
                  {
                     float deltaXTouch = touch.Position.X - prevTouch.Position.X;
                     if (deltaXTouch > 0)
                     {
                        m_Position.X += deltaXTouch;
                     }
                     else if (deltaXTouch < 0)
                     {
                        m_Position.X -= deltaXTouch * -1;
                     }
                  }
               }
            }

                // The accelerometer handler is attached only once; the flag keeps later frames
                // from adding it again.
                if (!m_IsSubscribedToMotion)
                {
                    CrossDeviceMotion.Current.SensorValueChanged += onSensorValueChanged;
                    m_IsSubscribedToMotion = true;
                }
            }
         else
         {
            foreach (TouchLocation touch in TouchPanel.GetState())
            {
               // A touch exactly at mid-width matches neither half and is ignored.
               if (touch.Position.X > m_Game.GraphicsDevice.Viewport.Width / 2)
               {
                  if(touch.State == TouchLocationState.Pressed)
                  {
                     m_TimeCounterForPressing = 0;
                  }

                  if (touch.State == TouchLocationState.Released &&
               m_TimeCounterForPressing <= 150 && m_P1PlayerLifes > 0 && !m_isDying && !m_GotHit
               && !m_isNew && !(m_Game as InvadersGame).AutoShooting)
                  {
                     ShootRestrictedNumberOfBullets();
                     m_TimeCounterForPressing = 0;
                  }

                  if (touch.State == TouchLocationState.Moved)
                  {
                     if (touch.State == TouchLocationState.Released)
                     {
                        m_TimeCounterForPressing = 151;
                     }

                     TouchLocation prevTouch;
                     if (touch.TryGetPreviousLocation(out prevTouch))
                     {
                        float deltaXTouch = touch.Position.X - prevTouch.Position.X;
                        if (deltaXTouch > 0)
                        {
                           m_Position.X += deltaXTouch;
                        }
                        else if (deltaXTouch < 0)
                        {
                           m_Position.X -= deltaXTouch * -1;
                        }
                     }
                  }
               }
               else if (touch.Position.X < m_Game.GraphicsDevice.Viewport.Width / 2)
               {
                  if (touch.State == TouchLocationState.Pressed)
                  {
                     m_TimeCounterForPressing = 0;
                  }

                  // Left-half taps fire the second player's ship, so they check that ship's lives,
                  // dying and hit flags, while still using this ship's m_isNew and the shared
                  // press timer.
                  if (touch.State == TouchLocationState.Released && m_TimeCounterForPressing <= 150
                     && (m_PlayScreen as GameScreens.PlayScreen).m_Player2Ship.m_P2PlayerLifes > 0 
                     && !(m_PlayScreen as GameScreens.PlayScreen).m_Player2Ship.m_isDying 
                     && !(m_PlayScreen as GameScreens.PlayScreen).m_Player2Ship.m_GotHit
                     && !m_isNew && !(m_Game as InvadersGame).AutoShooting)
                  {
                     (m_PlayScreen as GameScreens.PlayScreen).m_Player2Ship.ShootRestrictedNumberOfBullets();
                     m_TimeCounterForPressing = 0;
                  }
               }
            }
         }

         // Runs after touch handling, so m_isNew is still true for every touch seen in the first
         // frame.
         if (updateToFitScreenResolution)
         {
            Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
            updateToFitScreenResolution = false;

            m_isNew = false;
         }

         // Left wins when both arrow keys are held; with neither held the horizontal velocity is
         // zero.
         if (m_InputManager.KeyboardState.IsKeyDown(Keys.Left))
         {
            m_Velocity.X = -k_ShipVelocity;
         }
         else if (m_InputManager.KeyboardState.IsKeyDown(Keys.Right))
         {
            m_Velocity.X = k_ShipVelocity;
         }
         else
         {
            m_Velocity.X = 0;
         }

         if (!m_isDying && !m_GotHit
         && (m_InputManager.KeyPressed(Keys.OemPipe) || m_InputManager.KeyPressed(Keys.OemTilde)
         || m_InputManager.KeyPressed(Keys.O)|| m_InputManager.KeyPressed(Keys.A) 
         || m_InputManager.KeyPressed(Keys.N) || m_InputManager.KeyPressed(Keys.J)))
         {
            ShootRestrictedNumberOfBullets();
         }

         m_Position.X += m_InputManager.MousePositionDelta.X;

         if (!m_isDying && !m_GotHit && m_InputManager.ButtonPressed(eInputButtons.Left))
         {
            ShootRestrictedNumberOfBullets();
         }

         // Clamps X to the range from 0 to viewport width − WidthBeforeScale after keyboard,
         // mouse, touch and tilt input have all moved it.
         Position = new Vector2(MathHelper.Clamp(Position.X, 0,
         GraphicsDevice.Viewport.Width - WidthBeforeScale), Position.Y);

         if (m_isDying)
         {
            dying(i_GameTime);
         }

         base.Update(i_GameTime);
      }

      /// <summary>
      /// Removes the list entries it finds for bullets that are above the top edge, hidden or
      /// without height, then fires only if two or fewer remain.
      /// </summary>
      public void ShootRestrictedNumberOfBullets()
      {
         for (int i = 0; i < m_Bullets.Count; i++)
         {
            if (m_Bullets[i].Position.Y <= 0 || m_Bullets[i].Visible == false || m_Bullets[i].Height <= 0)
            {
               m_Bullets.RemoveAt(i);
            }
         }

         if (m_Bullets.Count <= NumberOfBulletsVisibleOnScreen - 1)
         {
            m_Bullet = new Bullet(Game);
            m_PlayScreen.Add(m_Bullet);
            // Each shot is a new Bullet added to both the play screen and the list, moving at 730
            // and tinted orange, with m_ShootFromAbove passed as true.
            m_Bullet.Shoot(this, k_SpaceShipBulletVelocity, Color.Orange, m_ShootFromAbove);
            m_Bullets.Add(m_Bullet);

            (m_Game as InvadersGame).InvadersGameSounds.PlayerShipFiringSound();
         }
      }

      protected override void InitOrigins()
      {
         base.InitOrigins();
         RotationOrigin = SourceRectangleCenter;
      }

      private void dying(GameTime i_GameTime)
      {
         m_TimeCounterForDying += (float)i_GameTime.ElapsedGameTime.TotalSeconds;

         // For 2 s the ship spins at 8π rad/s and the tint fades by 5% per update; afterwards it
         // hides, moves to (−Width, −Width) and disposes itself, which also detaches the tilt
         // handler.
         if (m_TimeCounterForDying <= 2)
         {
            AngularVelocity = (float)Math.PI * 8;
            TintColor *= 0.95f;
         }
         else
         {
            Visible = false;
            Position = new Vector2(-Width);
            this.Dispose();
         }
      }

      private  void initAnimations()
      {
         // Only registers a 2 s blink at 0.1 s intervals under the name "gotHit"; nothing in this
         // class starts it.
         SequencialAnimator sequencialAnimations = new SequencialAnimator("gotHit", 
         TimeSpan.Zero, 
         this,
         new BlinkAnimator(TimeSpan.FromSeconds(0.1), 
             TimeSpan.FromSeconds(2)));

         Animations.Add(sequencialAnimations);

         sequencialAnimations.Finished += sequencialAnimations_Finished;
      }

      private void sequencialAnimations_Finished(object sender,  EventArgs e)
      {
         // When the blink ends, animations are paused and the ship and cursor go back to the
         // starting position.
         Animations.Pause();
         Position = m_InitalPostion;
         Mouse.SetPosition((int)Position.X, (int)Position.Y);
      }

        /// <summary>
        /// Stops the tilt readings from reaching this ship once it is disposed.
        /// </summary>
        protected override void Dispose(bool i_Disposing)
        {
            CrossDeviceMotion.Current.SensorValueChanged -= onSensorValueChanged;
            base.Dispose(i_Disposing);
        }

        /// <summary>
        /// The average is updated with every reading before the sensor type is checked. Example:
        /// starting from 0, a Y of 2 makes it 0.0151, and the ship moves 2 − 0.0151 = 1.9849.
        /// </summary>
        private void onSensorValueChanged(object s, SensorValueChangedEventArgs a)
        {
            // Handle event    
            m_AccelSmoother = (float)((MotionVector)a.Value).Y * k_FilteringFactor + m_AccelSmoother * (1f - k_FilteringFactor);


            if (a.SensorType == MotionSensorType.Accelerometer && (m_Game as InvadersGame).TiltControls == true)
            {
                // Only nonzero accelerometer readings with tilt controls enabled move the ship, by
                // the reading minus its running average.
                if (((MotionVector)a.Value).Y > 0 || ((MotionVector)a.Value).Y < 0)
                {
                    m_Position.X += (float)((MotionVector)a.Value).Y - m_AccelSmoother;
                }
            }
        }
    }
}
