/*
 * Main menu screen. The constructor creates tinted menu sprites and a full-screen background and
 * adds them to the screen, and Initialize lays them out from the title's position and the viewport
 * size. The first Update multiplies each menu sprite's Scales by the game's screen-resolution
 * factor. Every Update then requests menu music and polls input: Start, Enter and several other
 * keys begin a one-player game, Back or Space a two-player game, and Escape exits. Queued taps are
 * hit-tested against the sprites to start a game, open Options, quit, or launch the Play Games
 * leaderboard and achievements screens.
 */
namespace SpaceInvaders.GameScreens
{
    using System;
    using System.Collections.Generic;
    using Android.Views;
    using Android.Content;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Input.Touch;
    using Infrastructure.ObjectModel.Screens;
    using Infrastructure.ObjectModel;
    using SpaceInvaders.GameObjects;
    using Infrastructure.ObjectModel.Animators.ConcreteAnimators;
    using Android.Gms.Games;
    using Android.App;

    using InvadersAndroidGame;
    // The WelcomeScreen acts as our splashscreen. It allows players to press start to progress
    // into the game, and represents a simple implementation of the GameScreen class.
    internal class WelcomeScreen : GameScreen
    {
        // We use Sprites instead of plain Textures because we have decided to exhibit use of new 
        // classes throughout the game, rather than limit our examples because of previously written
        // reuseable code.
        
        private Sprite m_GameTitle;
        private Sprite m_PlayMsg;
        private Sprite m_Options;
        private Sprite m_2KLogo;
        /// <summary>
        /// Not rescaled in Update: Background draws its texture over a rectangle covering the whole
        /// back buffer and sets its DrawOrder to int.MinValue, the lowest possible value.
        /// </summary>
        private Background m_Background;
        private Sprite m_LocalMultiplayer;
        private Sprite m_Quit2;
        private Sprite m_leaderboardIcon;
        private Sprite m_AchievementsIcon;
        private Sprite m_Invaders3D;
        /// <summary>
        /// Kept so InvadersGame members can be reached through a cast on each use.
        /// </summary>
        private Game m_Game;
        /// <summary>
        /// Request codes handed to StartActivityForResult; Android returns the matching code with
        /// each activity's result.
        /// </summary>
        const int REQUEST_LEADERBOARD = 9002;
        const int REQUEST_ACHIEVEMENTS = 9004;
        /// <summary>
        /// Cleared after the first Update so the resolution scale is applied to each sprite only
        /// once.
        /// </summary>
        private bool updateToFitScreenResolution = true;


        /// <summary>
        /// Instantiates your welcome screen class and initialize all needed componenets.
        /// </summary>
        /// <param name="i_Game">The game into which to add this screen's components.</param>
        public WelcomeScreen(Game i_Game) : base(i_Game)
        {
            // Stored first because the next two lines cast it to InvadersGame to mark gameplay
            // inactive and show the mouse cursor.
            this.m_Game = i_Game;
            (m_Game as InvadersGame).isGameplayActive = false;
            (m_Game as InvadersGame).IsMouseVisible = true;

            this.m_Background = new Background(Game, @"Items\MenuBG", 1f);
            m_Background.TintColor = Color.LightYellow;
            this.Add(this.m_Background);

            this.m_GameTitle = new Sprite(@"MenuItems\GameTitle", Game);
            m_GameTitle.TintColor = Color.AntiqueWhite;
            this.Add(this.m_GameTitle);

            this.m_2KLogo = new Sprite(@"MenuItems\2KLOGO", Game);
            m_2KLogo.TintColor = Color.AntiqueWhite;
            this.Add(this.m_2KLogo);

            this.m_PlayMsg = new Sprite(@"MenuItems\Play2", Game);
            m_PlayMsg.TintColor = Color.Lime;
            this.Add(this.m_PlayMsg);

            this.m_Options = new Sprite(@"MenuItems\Options3", Game);
            m_Options.TintColor = Color.DeepSkyBlue;
            this.Add(this.m_Options);

            this.m_LocalMultiplayer = new Sprite(@"MenuItems\LocalMultiplayer", Game);
            this.m_LocalMultiplayer.TintColor = Color.Yellow;
            this.Add(this.m_LocalMultiplayer);

            this.m_Quit2 = new Sprite(@"MenuItems\Quit2", Game);
            this.m_Quit2.TintColor = Color.OrangeRed;
            this.Add(this.m_Quit2);

            this.m_leaderboardIcon = new Sprite(@"MenuItems\leaderboardIcon", Game);
            this.m_leaderboardIcon.TintColor = Color.Orange;
            this.Add(this.m_leaderboardIcon);

            this.m_AchievementsIcon = new Sprite(@"MenuItems\AchievementsIcon", Game);
            this.m_AchievementsIcon.TintColor = Color.YellowGreen;
            this.Add(this.m_AchievementsIcon);


            // Leaving takes one second and uses no fade; NonPremultiplied blending treats the
            // textures' alpha as straight rather than premultiplied.
            this.DeactivationLength = TimeSpan.FromSeconds(1);
            this.UseFadeTransition = false;
            this.BlendState = BlendState.NonPremultiplied;
        }


        public override void Initialize()
        {
            base.Initialize();

            // Width is multiplied by the resolution factor here because that factor reaches Scales
            // only in the first Update, which runs after this layout. Example: a viewport 1920
            // wide, a title 800 wide and a factor of 1.5 give X = 960 - 600 = 360, centering the
            // title; Y is a thirteenth of the viewport height.
            this.m_GameTitle.Position = new Vector2(this.GraphicsDevice.Viewport.Width / 2 - (m_GameTitle.Width) * (m_Game as InvadersGame).scaleToScreenResolution().X / 2, this.GraphicsDevice.Viewport.Height / 13);
            // Right-aligns the logo with the title's right edge and sets it directly below the
            // title.
            m_2KLogo.Position = new Vector2(m_GameTitle.Position.X + m_GameTitle.Width * (m_Game as InvadersGame).scaleToScreenResolution().X - m_2KLogo.Width * (m_Game as InvadersGame).scaleToScreenResolution().X, m_GameTitle.Position.Y + m_GameTitle.Height * (m_Game as InvadersGame).scaleToScreenResolution().Y);
            // Play sits 1.8 scaled title heights below the title's top, left-aligned with it; the
            // vertical offset uses the factor's X component.
            this.m_PlayMsg.Position = new Vector2(m_GameTitle.Position.X, m_GameTitle.Position.Y + m_GameTitle.Height * (m_Game as InvadersGame).scaleToScreenResolution().X * 1.8f);
            // Each following row sits 1.35 scaled heights of the row above it lower, keeping the
            // title's left edge.
            this.m_LocalMultiplayer.Position = new Vector2(m_GameTitle.Position.X, m_PlayMsg.Position.Y + m_PlayMsg.Height * (m_Game as InvadersGame).scaleToScreenResolution().X * 1.35f);
            this.m_Options.Position = new Vector2(m_GameTitle.Position.X, m_LocalMultiplayer.Position.Y + m_LocalMultiplayer.Height * (m_Game as InvadersGame).scaleToScreenResolution().X * 1.35f);
            // Quit shares the Options row, shifted right from the title's left edge by the Options
            // width scaled by the factor's Y component.
            m_Quit2.Position = new Vector2(m_GameTitle.Position.X + m_Options.Width * (m_Game as InvadersGame).scaleToScreenResolution().Y, m_Options.Position.Y);
            // Both icons are flush with the viewport's right edge, on the Local Multiplayer and
            // Quit rows respectively.
            m_leaderboardIcon.Position = new Vector2(this.GraphicsDevice.Viewport.Width - m_leaderboardIcon.Width * (m_Game as InvadersGame).scaleToScreenResolution().Y, m_LocalMultiplayer.Position.Y);
            m_AchievementsIcon.Position = new Vector2(this.GraphicsDevice.Viewport.Width - m_AchievementsIcon.Width * (m_Game as InvadersGame).scaleToScreenResolution().Y, m_Quit2.Position.Y);
        }

        private void PlayMenuMusic()
        {
            (m_Game as InvadersGame).InvadersGameSounds.MenuOpeningMusic();
        }

        public override void Update(GameTime i_GameTime)
        {
            base.Update(i_GameTime);

            if (updateToFitScreenResolution == true)
            {
                // Positions already used the factor in Initialize, so only Scales change here,
                // bringing each sprite's size in line with the spacing computed there.
                m_LocalMultiplayer.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_Options.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_2KLogo.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_GameTitle.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_PlayMsg.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_AchievementsIcon.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_leaderboardIcon.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                m_Quit2.Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
                updateToFitScreenResolution = false;
            }

            // Requested on every Update while this screen is updating, not only on entry.
            PlayMenuMusic();

            // Check if Player has selected single player and press Enter | press Start
            if (GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed || 
                InputManager.KeyPressed(Keys.Enter) || 
                InputManager.KeyPressed(Keys.OemAuto) || 
                InputManager.KeyPressed(Keys.Oem8) ||
                InputManager.KeyPressed(Keys.O) || 
                InputManager.KeyPressed(Keys.None) ||
                InputManager.KeyPressed(Keys.N) ||
                InputManager.KeyPressed(Keys.Multiply))
            {
                (m_Game as InvadersGame).InvadersGameSounds.MenuMoveSound();
                (m_Game as InvadersGame).InvadersGameSounds.MenuOpeningMusicStop();
                // Teardown order used by each exit to a game: dispose and clear the active screen,
                // remove this one from the manager, run ExitScreen, store the player count, and
                // only then construct and set the LevelTransitionScreen.
                ScreensManager.ActiveScreen.Dispose();
                ScreensManager.ActiveScreen.Clear();
                ScreensManager.Remove(this);
                this.ExitScreen();
                (m_Game as InvadersGame).NumberOfPlayers = 1;
                ScreensManager.SetCurrentScreen(new LevelTransitionScreen(m_Game));
            }

            // Check if Player has selected 2 player mode and he presses Space | Press Back 
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || InputManager.KeyPressed(Keys.Space))
            {
                (m_Game as InvadersGame).InvadersGameSounds.MenuMoveSound();
                (m_Game as InvadersGame).InvadersGameSounds.MenuOpeningMusicStop();
                // Same sequence as the one-player branch, storing two players.
                ScreensManager.ActiveScreen.Dispose();
                ScreensManager.ActiveScreen.Clear();
                ScreensManager.Remove(this);
                this.ExitScreen();
                (m_Game as InvadersGame).NumberOfPlayers = 2;
                ScreensManager.SetCurrentScreen(new LevelTransitionScreen(m_Game));
            }

            // Escape ends the game from the menu.
            if (InputManager.KeyPressed(Keys.Escape))
            {
                Game.Exit();
            }


            // The loop drains every queued gesture this frame, so no taps are left over for the
            // next frame. Each gesture is tested against every menu item's bounds until this
            // screen has left, by a start key above or an earlier tap; the rest are dropped.
            while (TouchPanel.IsGestureAvailable)
            {
                // Reading dequeues the gesture, so skipping it below still consumes it.
                GestureSample TapCheck = TouchPanel.ReadGesture();
                if (ScreensManager.ActiveScreen != this)
                {
                    continue;
                }
                // Because && binds tighter than ||, the four bounds tests form one tap condition
                // that is an alternative to the start keys; the strict comparisons mean a tap
                // exactly on the Play sprite's edge does not count.
                if (InputManager.KeyPressed(Keys.Enter) || 
                    InputManager.KeyPressed(Keys.OemAuto) || 
                    InputManager.KeyPressed(Keys.Oem8) ||
                    InputManager.KeyPressed(Keys.O) || 
                    InputManager.KeyPressed(Keys.None) ||
                    InputManager.KeyPressed(Keys.N) ||
                    InputManager.KeyPressed(Keys.Multiply) ||
                    TapCheck.GestureType == GestureType.Tap && TapCheck.Position.X > m_PlayMsg.Position.X && TapCheck.Position.X < m_PlayMsg.Position.X + m_PlayMsg.Width && TapCheck.Position.Y > m_PlayMsg.Position.Y && TapCheck.Position.Y < m_PlayMsg.Position.Y + m_PlayMsg.Height)
                {
                    (m_Game as InvadersGame).InvadersGameSounds.MenuMoveSound();
                    (m_Game as InvadersGame).InvadersGameSounds.MenuOpeningMusicStop();
                    ScreensManager.ActiveScreen.Dispose();
                    ScreensManager.ActiveScreen.Clear();
                    ScreensManager.Remove(this);
                    this.ExitScreen();
                    (m_Game as InvadersGame).NumberOfPlayers = 1;
                    ScreensManager.SetCurrentScreen(new LevelTransitionScreen(m_Game));
                }

                // An Options tap plays the move sound but does not stop the menu music, and passes
                // null as the Options screen's second argument.
                if (TapCheck.GestureType == GestureType.Tap && TapCheck.Position.X > m_Options.Position.X && TapCheck.Position.X < m_Options.Position.X + m_Options.Width && TapCheck.Position.Y > m_Options.Position.Y && TapCheck.Position.Y < m_Options.Position.Y + m_Options.Height)
                {
                    (m_Game as InvadersGame).InvadersGameSounds.MenuMoveSound();
                    ScreensManager.ActiveScreen.Dispose();
                    ScreensManager.ActiveScreen.Clear();
                    ScreensManager.Remove(this);
                    this.ExitScreen();
                    ScreensManager.SetCurrentScreen(new SpaceInvaders.GameMenus.Options(m_Game, null));
                }

                // A tap on Local Multiplayer starts a two-player game through the same teardown
                // sequence.
                if (TapCheck.GestureType == GestureType.Tap && TapCheck.Position.X > m_LocalMultiplayer.Position.X && TapCheck.Position.X < m_LocalMultiplayer.Position.X + m_LocalMultiplayer.Width && TapCheck.Position.Y > m_LocalMultiplayer.Position.Y && TapCheck.Position.Y < m_LocalMultiplayer.Position.Y + m_LocalMultiplayer.Height)
                {
                    (m_Game as InvadersGame).InvadersGameSounds.MenuMoveSound();
                    (m_Game as InvadersGame).InvadersGameSounds.MenuOpeningMusicStop();
                    ScreensManager.ActiveScreen.Dispose();
                    ScreensManager.ActiveScreen.Clear();
                    ScreensManager.Remove(this); 
                    this.ExitScreen();
                    (m_Game as InvadersGame).NumberOfPlayers = 2;
                    ScreensManager.SetCurrentScreen(new LevelTransitionScreen(m_Game));
                }

                // Tapping Quit ends the game.
                if (TapCheck.GestureType == GestureType.Tap && TapCheck.Position.X > m_Quit2.Position.X && TapCheck.Position.X < m_Quit2.Position.X + m_Quit2.Width && TapCheck.Position.Y > m_Quit2.Position.Y && TapCheck.Position.Y < m_Quit2.Position.Y + m_Quit2.Height)
                {
                    Game.Exit();
                }

                if (TapCheck.GestureType == GestureType.Tap && TapCheck.Position.X > m_leaderboardIcon.Position.X && TapCheck.Position.X < m_leaderboardIcon.Position.X + m_leaderboardIcon.Width && TapCheck.Position.Y > m_leaderboardIcon.Position.Y && TapCheck.Position.Y < m_leaderboardIcon.Position.Y + m_leaderboardIcon.Height)
                {
                    // Builds the Play Games leaderboard intent from the API client held statically
                    // on Activity1 and the given leaderboard id string, then starts it for a
                    // result tagged REQUEST_LEADERBOARD; this screen is not torn down.
                    Intent intent = GamesClass.Leaderboards.GetLeaderboardIntent(InvadersAndroidGame.Activity1.googleapiclient, "YOUR_LEADERBOARD_ID");

                    (Game.Activity as Activity1).StartActivityForResult(intent, REQUEST_LEADERBOARD);

                }

                if (TapCheck.GestureType == GestureType.Tap && TapCheck.Position.X > m_AchievementsIcon.Position.X && TapCheck.Position.X < m_AchievementsIcon.Position.X + m_AchievementsIcon.Width && TapCheck.Position.Y > m_AchievementsIcon.Position.Y && TapCheck.Position.Y < m_AchievementsIcon.Position.Y + m_AchievementsIcon.Height)
                {
                    // Same pattern for achievements, which need no id; the result is tagged
                    // REQUEST_ACHIEVEMENTS and this screen is not torn down.
                    Intent achievementsIntent = GamesClass.Achievements.GetAchievementsIntent(InvadersAndroidGame.Activity1.googleapiclient);
                    (Game.Activity as Activity1).StartActivityForResult(achievementsIntent, REQUEST_ACHIEVEMENTS);
                }

                            
            }
        }
    }
}
