/*
 * Hosts the game and the state its screens share: current level, player count, scores, lives,
 * enemy grid settings, control options and the sound system. The constructor creates the
 * collision, input and screen managers, switches to full screen and makes WelcomeScreen current.
 * Initialize then enables touch gestures and starts the accelerometer, and LoadContent creates the
 * sound system. Screens reach this state by casting Game to InvadersGame, and they call
 * scaleToScreenResolution to fit art made for 2560x1440 to the real viewport.
 */
using Infrastructure;
using Infrastructure.Managers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input.Touch;
using Infrastructure.ObjectModel.Screens;
using SpaceInvaders.GameScreens;
using Infrastructure.ObjectModel;
using InvadersAndroidGame;
using SpaceInvaders.GameObjects.Systems;
using DeviceMotion.Plugin;
using DeviceMotion.Plugin.Abstractions;
using Microsoft.Xna.Framework.Content;

namespace SpaceInvaders
{
    class InvadersGame : Game
    {
        public GraphicsDeviceManager m_GraphicsManager;
        /// <summary>
        /// Static, so the level, like the player count below, lasts for the whole process and is
        /// shared by every InvadersGame instance rather than being reset with a new game object.
        /// </summary>
        private static int m_CurrentGameLevel = 1;
        private static int m_GameLevelsModulo = 6;
        private static int m_EnemyMatrixColumnSizeProlongation = 0;
        private CollisionsManager m_CollisionsManager;
        private InputManager m_InputManager;
        private ScreensMananger m_ScreensMananger;
        private SoundSystem m_InvadersGameSounds;
        private int m_Player1Lives = 3;
        private int m_Player2Lives = 3;
        public ContentManager m_SoundsContentManager;
        private static int m_NumberOfPlayers = 1;
        public bool isGameplayActive = false;
        private int m_Player1Score;
        private int m_Player2Score;

        public Activity1 m_MainActivity;
        private int m_EnemyMatrixColumnSize = 7;
        private bool m_TiltControls = false;
        private bool m_AutoShooting = false;

        // Dimention
        private static int m_OriginalGraphicHightResolution = 1440;
        /// <summary>
        /// The reference size the art was made for; scaleToScreenResolution divides the viewport
        /// size by these values.
        /// </summary>
        private static int m_OriginalGraphicWidthResolution = 2560;

        public InvadersGame(Activity1 i_MainActivity)
        {
            m_MainActivity = i_MainActivity;
            m_GraphicsManager = new GraphicsDeviceManager(this);

            m_CollisionsManager = new CollisionsManager(this);
            m_InputManager = new InputManager(this);
            m_ScreensMananger = new ScreensMananger(this);
            m_GraphicsManager.ToggleFullScreen();

            Content.RootDirectory = "Content";
            // A second content manager that shares Content's service provider and root directory.
            m_SoundsContentManager = new ContentManager(Content.ServiceProvider, Content.RootDirectory);
            // The first screen is set here in the constructor, before Initialize or LoadContent
            // have run.
            m_ScreensMananger.SetCurrentScreen(new WelcomeScreen(this));
        }

        protected override void Initialize()
        {
            TouchPanel.EnableMouseTouchPoint = true;
            // Only taps, free drags and holds are reported. GameOverScreen reads Tap gestures from
            // this queue, and with mouse gestures enabled a mouse click also produces them.
            TouchPanel.EnabledGestures = GestureType.Tap | GestureType.FreeDrag | GestureType.Hold;
            TouchPanel.EnableMouseGestures = true;
            CrossDeviceMotion.Current.Start(MotionSensorType.Accelerometer, MotionSensorDelay.Default);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            // Created after base.LoadContent, so InvadersGameSounds is null until content loading
            // has run.
            m_InvadersGameSounds = new SoundSystem(this);
        }

        /// <summary>
        /// LevelTransitionScreen reads this for its title, and GameOverScreen sets it back to 1
        /// before returning to the welcome screen.
        /// </summary>
        public int CurrentGameLevel
        {
            get
            {
                return m_CurrentGameLevel;
            }
            set
            {
                m_CurrentGameLevel = value;
            }
        }

        public int Player1Score
        {
            get
            {
                return m_Player1Score;
            }
            set
            {
                m_Player1Score = value;
            }
        }

        public int Player2Score
        {
            get
            {
                return m_Player2Score;
            }
            set
            {
                m_Player2Score = value;
            }
        }

        public int Player1Lives
        {
            get
            {
                return m_Player1Lives;
            }
            set
            {
                m_Player1Lives = value;
            }
        }

        public int Player2Lives
        {
            get
            {
                return m_Player2Lives;
            }
            set
            {
                m_Player2Lives = value;
            }
        }

        public int EnemyMatrixColumnSize
        {
            get
            {
                return m_EnemyMatrixColumnSize;
            }
            set
            {
                m_EnemyMatrixColumnSize = value;
            }
        }

        /// <summary>
        /// A value of 2 also makes GameOverScreen clear Player 2's score.
        /// </summary>
        public int NumberOfPlayers
        {
            get
            {
                return m_NumberOfPlayers;
            }
            set
            {
                m_NumberOfPlayers = value;
            }
        }

        public bool TiltControls
        {
            get
            {
                return m_TiltControls;
            }
            set
            {
                m_TiltControls = value;
            }
        }

        public bool AutoShooting
        {
            get
            {
                return m_AutoShooting;
            }
            set
            {
                m_AutoShooting = value;
            }
        }

        public SoundSystem InvadersGameSounds
        {
            get
            {
                return m_InvadersGameSounds;
            }
            set
            {
                m_InvadersGameSounds = value;
            }
        }

        public int GameLevelsModulo
        {
            get
            {
                return m_GameLevelsModulo;
            }
            set
            {
                m_GameLevelsModulo = value;
            }
        }

        public int EnemyMatrixColumnSizeProlongation
        {

            get
            {
                return m_EnemyMatrixColumnSizeProlongation;
            }
            set
            {
                m_EnemyMatrixColumnSizeProlongation = value;
            }

        }

          /// <summary>
          /// Returns the viewport-to-art ratios, height over 1440 and width over 2560. A 1920x1080
          /// viewport gives 0.75 for both, and screens multiply sprite scales, sizes and text
          /// scales by this vector.
          /// </summary>
          public Vector2 scaleToScreenResolution()
        {
            float sY, sX;
            
            sY = ((float)GraphicsDevice.Viewport.Height / (float)m_OriginalGraphicHightResolution);
              sX = ((float)GraphicsDevice.Viewport.Width / (float)m_OriginalGraphicWidthResolution);
            
            return new Vector2(sY ,sX);
        }
    }
}
