/*
 * Shows the end-of-game screen: a tinted space background, a game-over sprite, a continue button
 * and a message from the caller drawn beneath the sprite. The constructor builds and adds the
 * components, Initialize places them once the viewport is known, and the first Update scales them
 * by the screen ratio from InvadersGame. Pressing one of the listed keys, or tapping the continue
 * button, resets scores and level, removes this screen and opens a new WelcomeScreen; Escape only
 * removes the screen. Every method casts the game to InvadersGame, so the screen must be built
 * with that game type.
 */
using Infrastructure;
using Infrastructure.ObjectModel;
using Infrastructure.ObjectModel.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using SpaceInvaders.GameObjects;
using System;
using System.Collections.Generic;

namespace SpaceInvaders.GameScreens
{
    internal class GameOverScreen : GameScreen
    {
        private Sprite m_GameOverSprite;
        private Sprite m_ContinueButton;
        private SpriteFont m_GameOverMessage;
        private string m_Message;
        private Background m_Background;
        private Game m_Game;
        /// <summary>
        /// True until the first Update has multiplied both sprite scales by the screen ratio, then
        /// false for good, so the factor is applied once instead of compounding each frame; with a
        /// 0.5 ratio a scale of 1 becomes 0.5 and stays there, rather than dropping to 0.25 on the
        /// next frame.
        /// </summary>
        private bool updateToFitScreenResolution=true;

        public GameOverScreen(Game i_Game, string i_GameOverMessage)
            : base(i_Game)
        {
            m_Game = i_Game;
            m_Message = i_GameOverMessage;

            m_Background = new Background(i_Game, @"Items\BG_Space01_1024x768", 1);
            m_Background.TintColor = Color.Blue;
            this.Add(m_Background);

            m_GameOverSprite = new Sprite(@"MenuItems\GameOverSprite", base.Game);
            m_GameOverSprite.TintColor = Color.IndianRed;
            this.Add(m_GameOverSprite);

            m_ContinueButton = new Sprite(@"MenuItems\ContinueButton", base.Game);
            m_ContinueButton.TintColor = Color.LightCyan;
            this.Add(m_ContinueButton);

            // The one-second activation is the span during which TransitionPosition lies strictly
            // between 0 and 1, and that span drives the sprite's grow effect in Update.
            ActivationLength = TimeSpan.FromSeconds(1);
        }

        public override void Initialize()
        {
            base.Initialize();
            // The game-over sprite's X is a quarter of its source-rectangle centre X, and its Y is
            // the centre Y pushed down by half the sprite's height at screen scale.
            m_GameOverSprite.Position = new Vector2((m_GameOverSprite.SourceRectangleCenter.X / 4), (m_GameOverSprite.SourceRectangleCenter.Y + ((m_GameOverSprite.Height) * (m_Game as InvadersGame).scaleToScreenResolution().Y / 2)));
            // Puts the button's scaled bottom-right corner one fifteenth of the viewport in from
            // the bottom-right edge; a 1920x1080 viewport with ratio 0.75 and a 400x100 button
            // gives X = 1920 − 300 − 128 = 1492 and Y = 1080 − 75 − 72 = 933.
            m_ContinueButton.Position = new Vector2(
                (this.GraphicsDevice.Viewport.Width - m_ContinueButton.Width* (m_Game as InvadersGame).scaleToScreenResolution().X) - (this.GraphicsDevice.Viewport.Width / 15),
                (this.GraphicsDevice.Viewport.Height - m_ContinueButton.Height* (m_Game as InvadersGame).scaleToScreenResolution().Y) - (this.GraphicsDevice.Viewport.Height /15));
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            m_GameOverMessage = base.ContentManager.Load<SpriteFont>(@"Fonts\GameMenusFont");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (updateToFitScreenResolution==true) {
                m_GameOverSprite.Scales = m_GameOverSprite.Scales * (m_Game as InvadersGame).scaleToScreenResolution();
                m_ContinueButton.Scales = m_ContinueButton.Scales * (m_Game as InvadersGame).scaleToScreenResolution();
                updateToFitScreenResolution = false;
            }
            if (InputManager.KeyPressed(Keys.Enter) || InputManager.KeyPressed(Keys.OemAuto) || InputManager.KeyPressed(Keys.Oem8) || InputManager.KeyPressed(Keys.O) || InputManager.KeyPressed(Keys.None) || InputManager.KeyPressed(Keys.N) || InputManager.KeyPressed(Keys.Multiply))
            {
                (m_Game as InvadersGame).Player1Score = 0;
                // Player 2's score is cleared only in a two-player game; with one player it is
                // left as it is.
                if ((m_Game as InvadersGame).NumberOfPlayers == 2)
                {
                    (m_Game as InvadersGame).Player2Score = 0;
                }
                (m_Game as InvadersGame).InvadersGameSounds.MenuMoveSound();
                // The active screen is disposed and cleared, and this screen is removed and
                // exited, before the level goes back to 1 and a fresh WelcomeScreen becomes
                // current, so the next run starts from the first level.
                base.ScreensManager.ActiveScreen.Dispose();
                base.ScreensManager.ActiveScreen.Clear();
                base.ScreensManager.Remove(this);
                base.ExitScreen();
                (m_Game as InvadersGame).CurrentGameLevel = 1;
                base.ScreensManager.SetCurrentScreen(new WelcomeScreen(m_Game));
            }
            // Every waiting gesture is read here, so gestures never stay queued into the next
            // frame; once this screen has left, the rest are dropped.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (base.ScreensManager.ActiveScreen != this)
                {
                    continue;
                }
                // The && tests bind tighter than ||. Enter has already continued above, so here a
                // tap on the button continues. The hit box uses the unscaled width and height.
                if (gesture.GestureType == GestureType.Tap &&
                    gesture.Position.X > m_ContinueButton.Position.X &&
                    gesture.Position.X < m_ContinueButton.Position.X + m_ContinueButton.Width &&
                    gesture.Position.Y > m_ContinueButton.Position.Y &&
                    gesture.Position.Y < m_ContinueButton.Position.Y + m_ContinueButton.Height||InputManager.KeyPressed(Keys.Enter))
                {
                    (m_Game as InvadersGame).Player1Score = 0;
                    if ((m_Game as InvadersGame).NumberOfPlayers == 2)
                    {
                        (m_Game as InvadersGame).Player2Score = 0;
                    }
                    (m_Game as InvadersGame).InvadersGameSounds.MenuMoveSound();
                    // Same reset and hand-over to a new WelcomeScreen as the key path above.
                    base.ScreensManager.ActiveScreen.Dispose();
                    base.ScreensManager.ActiveScreen.Clear();
                    base.ScreensManager.Remove(this);
                    base.ExitScreen();
                    (m_Game as InvadersGame).CurrentGameLevel = 1;
                    base.ScreensManager.SetCurrentScreen(new WelcomeScreen(m_Game));
                }
            }

            // Escape removes and exits this screen without resetting scores or level and without
            // making any other screen current.
            if(InputManager.KeyPressed(Keys.Escape))
                {
                    base.ScreensManager.ActiveScreen.Dispose();
                    base.ScreensManager.ActiveScreen.Clear();
                    base.ScreensManager.Remove(this);
                    base.ExitScreen();
                }

            // The game-over sprite grows with the transition up to its screen-fitted scale while
            // the transition runs, and is left alone at 0 or 1.
            if (TransitionPosition != 1 && TransitionPosition != 0)
            {
                m_GameOverSprite.Scales = new Vector2(TransitionPosition) * (m_Game as InvadersGame).scaleToScreenResolution();
            }
        }

        public override void Draw(GameTime i_GameTime)
        {
            base.Draw(i_GameTime);
            // Drawing settings for the message: no rotation, origin at the top-left corner, no
            // flipping and layer depth 0.
            float rotationAngle = 0;
            Vector2 originPoint = new Vector2(0, 0);
            // The message is drawn at three quarters of the screen ratio, for example 0.75 × 0.75
            // = 0.5625 on a 1920x1080 viewport.
            Vector2 scaleOfDrawing = (m_Game as InvadersGame).scaleToScreenResolution() * 0.75f;
            SpriteEffects effect = SpriteEffects.None;
            float imageOrder = 0;

            SpriteBatch.Begin();
            // Centred on the viewport using the measured width at the drawing scale, and placed 1.8
            // scaled sprite heights below the sprite.
            SpriteBatch.DrawString(m_GameOverMessage, m_Message,
                                                new Vector2(base.CenterOfViewPort.X - (m_GameOverMessage.MeasureString(m_Message).X * scaleOfDrawing.X / 2),
                                                m_GameOverSprite.Position.Y + m_GameOverSprite.Height * (m_Game as InvadersGame).scaleToScreenResolution().Y * 1.8f),
                                                Color.LightCoral, rotationAngle, originPoint, scaleOfDrawing, effect, imageOrder);
            SpriteBatch.End();
        }
    }
}
