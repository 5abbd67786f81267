/*
 * Counts down three seconds before a level starts, showing the current level number and the whole
 * seconds left over a gold-tinted background, and then replaces itself with a new PlayScreen.
 * Update adds up elapsed time, works out the countdown from it and hands over once three seconds
 * have passed. Draw reads the level from InvadersGame and shows the countdown value that Update
 * last stored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Infrastructure;
using Infrastructure.ObjectModel.Screens;
using Infrastructure.ObjectModel;
using SpaceInvaders.GameObjects;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using SpaceInvaders.GameObjects.Systems;

namespace SpaceInvaders.GameScreens
{
    class LevelTransitionScreen : GameScreen
    {
        private SpriteFont m_LevelNumber;
        private SpriteFont m_LevelStartCounter;
        private Background m_Background;
        private Game m_Game;
        /// <summary>
        /// Total seconds this instance has been updated, starting at 0 for each new screen.
        /// </summary>
        private float m_TimeCounterForLevelStart;
        private float m_SecondsRemainingToLevelStart;
        

        public LevelTransitionScreen(Game i_Game)
            : base(i_Game)
        {
            m_Game = i_Game;
            // Fading is turned off; the background's opacity instead follows TransitionPosition in
            // Update during the three-second deactivation.
            base.UseFadeTransition = false;
            base.DeactivationLength = TimeSpan.FromSeconds(3);
            m_Background = new Background(i_Game, @"Items\BG_Space01_1024x768", 1);
            m_Background.TintColor = Color.Goldenrod;
            this.Add(m_Background);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            m_LevelNumber = base.ContentManager.Load<SpriteFont>(@"Fonts\GameMenusFont");
            // Both fonts come from the same asset, one for the level line and one for the
            // countdown line.
            m_LevelStartCounter = base.ContentManager.Load<SpriteFont>(@"Fonts\GameMenusFont");
        }

        public override void Update(GameTime i_GameTime)
        {
            base.Update(i_GameTime);
            m_TimeCounterForLevelStart += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            // Casting to int truncates the elapsed seconds, so after 0.4 s the screen shows 3,
            // after 1.2 s it shows 2 and after 2.9 s it shows 1.
            m_SecondsRemainingToLevelStart = (3 - (int)m_TimeCounterForLevelStart);

            // Once three or more seconds have passed, the screen removes itself and makes a fresh
            // PlayScreen current.
            if ((m_TimeCounterForLevelStart) >= 3)
            {
                base.ScreensManager.ActiveScreen.Dispose();
                base.ScreensManager.ActiveScreen.Clear();
                base.ScreensManager.Remove(this);
                base.ExitScreen();
                base.ScreensManager.SetCurrentScreen(new PlayScreen(m_Game));
            }

            if (TransitionPosition != 1 && TransitionPosition != 0)
            {
                // While the transition runs, the background's opacity equals TransitionPosition;
                // at exactly 0 or 1 it keeps its last value.
                m_Background.Opacity = TransitionPosition;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
            float rotationAngle = 0;
            Vector2 originPoint = new Vector2(0, 0);
            Vector2 scaleOfDrawing = (m_Game as InvadersGame).scaleToScreenResolution();
            SpriteEffects effect = SpriteEffects.None;
            float imageOrder = 0;
            
           
            SpriteBatch.Begin();
            // Each line is centred horizontally from half its measured width times the screen
            // ratio, reduced by a factor of 0.87. Vertically both lines are measured from half of
            // the viewport centre's X: the level line sits 1.5 scaled half-heights above that
            // point and the countdown the same distance below it.
            SpriteBatch.DrawString(m_LevelNumber, String.Format("Level {0}", (m_Game as InvadersGame).CurrentGameLevel),
                                   new Vector2(((this.GraphicsDevice.Viewport.Width / 2) - ((m_LevelNumber.MeasureString("Level {0}").X / 2*(m_Game as InvadersGame).scaleToScreenResolution().X)*0.87f)),
                                   ((CenterOfViewPort.X / 2f) - ((m_LevelNumber.MeasureString("Level {0}").Y / 2*(m_Game as InvadersGame).scaleToScreenResolution().Y))*1.5F)),
                                   Color.Yellow, rotationAngle, originPoint, scaleOfDrawing, effect, imageOrder);
            SpriteBatch.DrawString(m_LevelStartCounter, String.Format("Starts in {0}..",m_SecondsRemainingToLevelStart),
                                   new Vector2(((this.GraphicsDevice.Viewport.Width/2) - ((m_LevelStartCounter.MeasureString("Starts in {0}..").X/2 * (m_Game as InvadersGame).scaleToScreenResolution().X)*0.87f)), 
                                    ((CenterOfViewPort.X / 2f) + ((m_LevelStartCounter.MeasureString("Starts in {0}..").Y / 2* (m_Game as InvadersGame).scaleToScreenResolution().Y))*1.5F)),
                                   Color.LawnGreen, rotationAngle, originPoint, scaleOfDrawing, effect, imageOrder);
            
            SpriteBatch.End();
        }
    }
}
