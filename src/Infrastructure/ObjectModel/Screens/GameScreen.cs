using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Infrastructure.Managers;
using Infrastructure.ServiceInterfaces;

namespace Infrastructure.ObjectModel.Screens
{
    /// <summary>
    /// A screen of the game: it owns its sprites, updates the enabled ones and draws the visible
    /// ones in DrawOrder. The screens manager initializes it when it first becomes the active
    /// screen; sprites added before that are initialized with it, later ones as they are added.
    /// </summary>
    public class GameScreen : DrawableGameComponent
    {
        private readonly List<Sprite> r_Sprites = new List<Sprite>();
        private readonly ScreensMananger r_ScreensManager;
        private readonly IInputManager r_InputManager;
        private readonly ContentManager r_ContentManager;
        private SpriteBatch m_SpriteBatch;
        private Texture2D m_FadeTexture;
        private bool m_IsRunning;
        private BlendState m_BlendState = BlendState.AlphaBlend;
        private TimeSpan m_ActivationLength = TimeSpan.Zero;
        private TimeSpan m_DeactivationLength = TimeSpan.Zero;
        private bool m_UseFadeTransition = true;
        private float m_TransitionPosition = 1f;

        /// <summary>
        /// Finds the managers at once, so a screen built in the game's constructor can use them.
        /// </summary>
        public GameScreen(Game i_Game)
            : base(i_Game)
        {
            r_ScreensManager = i_Game.Services.GetService(typeof(ScreensMananger)) as ScreensMananger;
            r_InputManager = i_Game.Services.GetService(typeof(IInputManager)) as IInputManager;
            r_ContentManager = new ContentManager(i_Game.Services, i_Game.Content.RootDirectory);
        }

        public ScreensMananger ScreensManager
        {
            get { return r_ScreensManager; }
        }

        public IInputManager InputManager
        {
            get { return r_InputManager; }
        }

        /// <summary>
        /// The screen's own content, apart from the game's.
        /// </summary>
        public ContentManager ContentManager
        {
            get { return r_ContentManager; }
        }

        /// <summary>
        /// Shared by the screen's sprites; it is ended when base.Draw returns.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return m_SpriteBatch; }
        }

        public BlendState BlendState
        {
            get { return m_BlendState; }
            set { m_BlendState = value; }
        }

        public TimeSpan ActivationLength
        {
            get { return m_ActivationLength; }
            set { m_ActivationLength = value; }
        }

        public TimeSpan DeactivationLength
        {
            get { return m_DeactivationLength; }
            set { m_DeactivationLength = value; }
        }

        /// <summary>
        /// When set, the screen fades in from black while it activates.
        /// </summary>
        public bool UseFadeTransition
        {
            get { return m_UseFadeTransition; }
            set { m_UseFadeTransition = value; }
        }

        /// <summary>
        /// Runs from 0 to 1 over ActivationLength after the screen becomes active, and is 1 after.
        /// </summary>
        public float TransitionPosition
        {
            get { return m_TransitionPosition; }
        }

        public Vector2 CenterOfViewPort
        {
            get { return new Vector2(GraphicsDevice.Viewport.Width / 2f, GraphicsDevice.Viewport.Height / 2f); }
        }

        /// <summary>
        /// A sprite added while the screen runs is initialized at once, so it can be used right
        /// after. One added while the screen initializes is left to the code that adds it, or to
        /// the screen's activation.
        /// </summary>
        public void Add(Sprite i_Sprite)
        {
            i_Sprite.Screen = this;
            r_Sprites.Add(i_Sprite);
            if (m_IsRunning && !i_Sprite.IsInitialized)
            {
                i_Sprite.Initialize();
            }
        }

        public void Remove(Sprite i_Sprite)
        {
            r_Sprites.Remove(i_Sprite);
        }

        public void Clear()
        {
            r_Sprites.Clear();
        }

        public override void Initialize()
        {
            base.Initialize();
            initializeSprites();
        }

        protected override void LoadContent()
        {
            m_SpriteBatch = new SpriteBatch(GraphicsDevice);
            m_FadeTexture = new Texture2D(GraphicsDevice, 1, 1);
            m_FadeTexture.SetData(new[] { Color.White });
            base.LoadContent();
        }

        /// <summary>
        /// Called by the screens manager when the screen becomes the active one. The first time,
        /// it initializes the screen; the transition then starts over.
        /// </summary>
        internal void Activate()
        {
            if (!m_IsRunning)
            {
                Initialize();
                m_IsRunning = true;
                initializeSprites();
            }

            m_TransitionPosition = m_ActivationLength > TimeSpan.Zero ? 0f : 1f;
            OnActivating();
        }

        protected virtual void OnActivating()
        {
        }

        /// <summary>
        /// Takes the screen off the screens manager.
        /// </summary>
        public void ExitScreen()
        {
            r_ScreensManager.Remove(this);
        }

        public override void Update(GameTime i_GameTime)
        {
            if (m_TransitionPosition < 1f)
            {
                m_TransitionPosition = Math.Min(1f, m_TransitionPosition + (float)(i_GameTime.ElapsedGameTime.TotalSeconds / m_ActivationLength.TotalSeconds));
            }

            foreach (Sprite sprite in r_Sprites.ToArray())
            {
                if (sprite.Enabled)
                {
                    sprite.Update(i_GameTime);
                }
            }

            base.Update(i_GameTime);
        }

        public override void Draw(GameTime i_GameTime)
        {
            foreach (Sprite sprite in r_Sprites.Where(i_Sprite => i_Sprite.Visible).OrderBy(i_Sprite => i_Sprite.DrawOrder).ToArray())
            {
                sprite.Draw(i_GameTime);
            }

            if (m_UseFadeTransition && m_TransitionPosition < 1f)
            {
                m_SpriteBatch.Begin();
                m_SpriteBatch.Draw(m_FadeTexture, GraphicsDevice.Viewport.Bounds, Color.Black * (1f - m_TransitionPosition));
                m_SpriteBatch.End();
            }

            base.Draw(i_GameTime);
        }

        private void initializeSprites()
        {
            foreach (Sprite sprite in r_Sprites.ToArray())
            {
                if (!sprite.IsInitialized)
                {
                    sprite.Initialize();
                }
            }
        }
    }
}
