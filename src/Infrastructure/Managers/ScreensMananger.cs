using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Infrastructure.ObjectModel.Screens;

namespace Infrastructure.Managers
{
    /// <summary>
    /// Holds the game's screens, the last set being the active one. Only the active screen updates
    /// and draws; the screens below it wait until it is removed. With no screen left the game
    /// exits, as the device's back key closes the app.
    /// </summary>
    public class ScreensMananger : DrawableGameComponent
    {
        private readonly List<GameScreen> r_Screens = new List<GameScreen>();
        private bool m_IsInitialized;

        /// <summary>
        /// Joins the game's components and services, so screens can find it as soon as they are
        /// built.
        /// </summary>
        public ScreensMananger(Game i_Game)
            : base(i_Game)
        {
            i_Game.Components.Add(this);
            i_Game.Services.AddService(typeof(ScreensMananger), this);
        }

        public GameScreen ActiveScreen
        {
            get { return r_Screens.Count > 0 ? r_Screens[r_Screens.Count - 1] : null; }
        }

        /// <summary>
        /// Makes the screen the active one; once the game is initialized, the screen is activated
        /// (and the first time initialized) at once.
        /// </summary>
        public void SetCurrentScreen(GameScreen i_Screen)
        {
            r_Screens.Remove(i_Screen);
            r_Screens.Add(i_Screen);
            if (m_IsInitialized)
            {
                i_Screen.Activate();
            }
        }

        /// <summary>
        /// Takes the screen off; when it was the active one, the screen below it becomes active
        /// and goes on where it was.
        /// </summary>
        public void Remove(GameScreen i_Screen)
        {
            bool wasActive = i_Screen == ActiveScreen;
            r_Screens.Remove(i_Screen);
            if (wasActive && ActiveScreen != null && m_IsInitialized)
            {
                ActiveScreen.Activate();
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            m_IsInitialized = true;
            if (ActiveScreen != null)
            {
                ActiveScreen.Activate();
            }
        }

        public override void Update(GameTime i_GameTime)
        {
            if (ActiveScreen == null)
            {
                Game.Exit();
            }
            else
            {
                ActiveScreen.Update(i_GameTime);
            }

            base.Update(i_GameTime);
        }

        public override void Draw(GameTime i_GameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            if (ActiveScreen != null)
            {
                ActiveScreen.Draw(i_GameTime);
            }

            base.Draw(i_GameTime);
        }
    }
}
