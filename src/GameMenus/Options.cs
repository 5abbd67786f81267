using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Infrastructure.ObjectModel.Screens;
using SpaceInvaders.GameObjects;
using SpaceInvaders.GameObjects.Systems;
using SpaceInvaders.GameScreens;

namespace SpaceInvaders.GameMenus
{
    /// <summary>
    /// Lists tilt controls, auto shooting, sound, music volume and effects volume with their
    /// values; a tap on an entry changes it. Back returns to the play screen that opened the
    /// options, where it was, or, with no play screen, to a new welcome screen.
    /// </summary>
    internal class Options : GameScreen
    {
        private const int k_BackEntry = 5;
        private Game m_Game;
        private GameScreen m_PlayScreen;
        private Background m_Background;
        private SpriteFont m_OptionsFont;

        public Options(Game i_Game, GameScreen i_PlayScreen)
            : base(i_Game)
        {
            m_Game = i_Game;
            m_PlayScreen = i_PlayScreen;
            m_Background = new Background(i_Game, @"Items\BG_Space01_1024x768", 1);
            m_Background.TintColor = Color.SlateBlue;
            this.Add(m_Background);
            this.UseFadeTransition = false;
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            m_OptionsFont = base.ContentManager.Load<SpriteFont>(@"Fonts\GameMenusFont");
        }

        /// <summary>
        /// The entries' texts, in the order they are listed; the last is Back.
        /// </summary>
        private string[] entries()
        {
            InvadersGame game = m_Game as InvadersGame;
            SoundSystem sounds = game.InvadersGameSounds;
            return new string[]
            {
                string.Format("Tilt Controls: {0}", game.TiltControls ? "On" : "Off"),
                string.Format("Auto Shooting: {0}", game.AutoShooting ? "On" : "Off"),
                string.Format("Sound: {0}", sounds.IsSoundMute ? "Off" : "On"),
                string.Format("Music Volume: {0}", sounds.BackgroundMusicVolume),
                string.Format("Effects Volume: {0}", sounds.SoundsEffectsVolume),
                "Back"
            };
        }

        /// <summary>
        /// The entries stand one under another from an eighth of the viewport, a line and a fifth
        /// apart, at the screen factor.
        /// </summary>
        private Rectangle entryBounds(int i_Entry, string i_Text)
        {
            Vector2 scale = (m_Game as InvadersGame).scaleToScreenResolution();
            Vector2 size = m_OptionsFont.MeasureString(i_Text) * scale;
            return new Rectangle(GraphicsDevice.Viewport.Width / 8, (int)((GraphicsDevice.Viewport.Height / 8) + (i_Entry * m_OptionsFont.LineSpacing * scale.Y * 1.2f)), (int)size.X, (int)size.Y);
        }

        public override void Update(GameTime i_GameTime)
        {
            base.Update(i_GameTime);
            // Every waiting gesture is read, so none is left for the next screen; once Back has
            // left this screen, the rest are dropped.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (base.ScreensManager.ActiveScreen != this)
                {
                    continue;
                }
                string[] texts = entries();
                for (int i = 0; i < texts.Length; i++)
                {
                    if (gesture.GestureType == GestureType.Tap && entryBounds(i, texts[i]).Contains(gesture.Position))
                    {
                        changeEntry(i);
                    }
                }
            }
        }

        private void changeEntry(int i_Entry)
        {
            InvadersGame game = m_Game as InvadersGame;
            SoundSystem sounds = game.InvadersGameSounds;
            sounds.MenuMoveSound();
            switch (i_Entry)
            {
                case 0:
                    game.TiltControls = !game.TiltControls;
                    break;
                case 1:
                    game.AutoShooting = !game.AutoShooting;
                    break;
                case 2:
                    if (sounds.IsSoundMute)
                    {
                        sounds.UnMuteAllSounds();
                    }
                    else
                    {
                        sounds.MuteAllSounds();
                    }

                    break;
                case 3:
                    sounds.BackgroundMusicVolumeIncreaseBy10Percent();
                    break;
                case 4:
                    sounds.SoundsEffectsVolumeIncreaseBy10Percent();
                    break;
                case k_BackEntry:
                    base.ScreensManager.Remove(this);
                    base.ExitScreen();
                    if (m_PlayScreen == null)
                    {
                        base.ScreensManager.SetCurrentScreen(new WelcomeScreen(m_Game));
                    }

                    break;
            }
        }

        public override void Draw(GameTime i_GameTime)
        {
            base.Draw(i_GameTime);
            Vector2 scale = (m_Game as InvadersGame).scaleToScreenResolution();
            string[] texts = entries();
            SpriteBatch.Begin();
            for (int i = 0; i < texts.Length; i++)
            {
                Rectangle bounds = entryBounds(i, texts[i]);
                SpriteBatch.DrawString(m_OptionsFont, texts[i], new Vector2(bounds.X, bounds.Y), i == k_BackEntry ? Color.OrangeRed : Color.Yellow, 0, Vector2.Zero, scale, SpriteEffects.None, 0);
            }

            SpriteBatch.End();
        }
    }
}
