using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Infrastructure.ObjectModel.Animators;
using Infrastructure.ObjectModel.Screens;

namespace Infrastructure.ObjectModel
{
    /// <summary>
    /// A textured object of a screen. It loads its texture through the game's content, moves by
    /// its velocity and angular velocity on every update, runs its animations and draws itself
    /// with its screen's SpriteBatch. Position is its top-left corner; Width and Height are its
    /// size after Scales.
    /// </summary>
    public class Sprite : DrawableGameComponent
    {
        private readonly string r_AssetName;
        private readonly CompositeAnimator r_Animations;
        private bool m_IsInitialized;
        private Texture2D m_Texture;
        private GameScreen m_Screen;
        protected Vector2 m_Position;
        protected Vector2 m_Velocity;
        protected Color m_TintColor = Color.White;
        private Vector2 m_Scales = Vector2.One;
        private float m_WidthBeforeScale;
        private float m_HeightBeforeScale;
        private float m_Opacity = 1f;
        private float m_Rotation;
        private float m_AngularVelocity;
        private Rectangle m_SourceRectangle;
        private Vector2 m_RotationOrigin;
        private Vector2 m_PositionOrigin;

        public Sprite(string i_AssetName, Game i_Game)
            : base(i_Game)
        {
            r_AssetName = i_AssetName;
            r_Animations = new CompositeAnimator();
        }

        public Texture2D Texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        /// <summary>
        /// The screen that draws this sprite; set when the sprite is added to it.
        /// </summary>
        internal GameScreen Screen
        {
            get { return m_Screen; }
            set { m_Screen = value; }
        }

        internal bool IsInitialized
        {
            get { return m_IsInitialized; }
        }

        public CompositeAnimator Animations
        {
            get { return r_Animations; }
        }

        /// <summary>
        /// Setting the position calls OnPositionChanged, also when the value is the same.
        /// </summary>
        public Vector2 Position
        {
            get { return m_Position; }
            set
            {
                m_Position = value;
                OnPositionChanged();
            }
        }

        public Vector2 Velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>
        /// Radians per second added to Rotation on every update.
        /// </summary>
        public float AngularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public float Rotation
        {
            get { return m_Rotation; }
            set { m_Rotation = value; }
        }

        public Vector2 Scales
        {
            get { return m_Scales; }
            set { m_Scales = value; }
        }

        /// <summary>
        /// The width after Scales. Setting it sets the width before scale, so Width /= 6 leaves one
        /// cell of a six-cell sheet.
        /// </summary>
        public float Width
        {
            get { return m_WidthBeforeScale * m_Scales.X; }
            set { m_WidthBeforeScale = value / m_Scales.X; }
        }

        public float Height
        {
            get { return m_HeightBeforeScale * m_Scales.Y; }
        }

        public float WidthBeforeScale
        {
            get { return m_WidthBeforeScale; }
        }

        public float HeightBeforeScale
        {
            get { return m_HeightBeforeScale; }
        }

        public Color TintColor
        {
            get { return m_TintColor; }
            set { m_TintColor = value; }
        }

        /// <summary>
        /// Multiplies the tint when the sprite draws itself: 0 is transparent, 1 opaque.
        /// </summary>
        public float Opacity
        {
            get { return m_Opacity; }
            set { m_Opacity = value; }
        }

        public Rectangle SourceRectangle
        {
            get { return m_SourceRectangle; }
            set { m_SourceRectangle = value; }
        }

        /// <summary>
        /// The centre of the source rectangle, in texels.
        /// </summary>
        public Vector2 SourceRectangleCenter
        {
            get { return new Vector2(m_SourceRectangle.Width / 2f, m_SourceRectangle.Height / 2f); }
        }

        /// <summary>
        /// The texel the sprite rotates and scales about. The sprite is drawn so that changing it
        /// does not move the sprite.
        /// </summary>
        public Vector2 RotationOrigin
        {
            get { return m_RotationOrigin; }
            set { m_RotationOrigin = value; }
        }

        /// <summary>
        /// The point of the sprite that Position places, measured from its top-left corner.
        /// </summary>
        public Vector2 PositionOrigin
        {
            get { return m_PositionOrigin; }
            set { m_PositionOrigin = value; }
        }

        public Rectangle Bounds
        {
            get
            {
                return new Rectangle((int)(m_Position.X - m_PositionOrigin.X), (int)(m_Position.Y - m_PositionOrigin.Y), (int)Width, (int)Height);
            }
        }

        /// <summary>
        /// Loads the texture (through the base class, once) and then sets the bounds from it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            InitBounds();
            m_IsInitialized = true;
        }

        protected override void LoadContent()
        {
            m_Texture = Game.Content.Load<Texture2D>(r_AssetName);
            base.LoadContent();
        }

        /// <summary>
        /// Takes the size from the texture, then sets the source rectangle and the origins.
        /// </summary>
        protected virtual void InitBounds()
        {
            m_WidthBeforeScale = m_Texture.Width;
            m_HeightBeforeScale = m_Texture.Height;
            InitSourceRectangle();
            InitOrigins();
        }

        protected virtual void InitSourceRectangle()
        {
            m_SourceRectangle = new Rectangle(0, 0, (int)m_WidthBeforeScale, (int)m_HeightBeforeScale);
        }

        protected virtual void InitOrigins()
        {
        }

        protected virtual void OnPositionChanged()
        {
        }

        /// <summary>
        /// Moves by the velocities for the elapsed seconds and runs the animations. The position is
        /// only set when there is a velocity, since every set calls OnPositionChanged.
        /// </summary>
        public override void Update(GameTime i_GameTime)
        {
            float elapsedSeconds = (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            if (m_Velocity != Vector2.Zero)
            {
                Position += m_Velocity * elapsedSeconds;
            }

            m_Rotation += m_AngularVelocity * elapsedSeconds;
            r_Animations.Update(i_GameTime);
            base.Update(i_GameTime);
        }

        public override void Draw(GameTime i_GameTime)
        {
            SpriteBatch spriteBatch = m_Screen.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred, m_Screen.BlendState);
            spriteBatch.Draw(m_Texture, m_Position - m_PositionOrigin + (m_RotationOrigin * m_Scales), m_SourceRectangle, m_TintColor * m_Opacity, m_Rotation, m_RotationOrigin, m_Scales, SpriteEffects.None, 0);
            spriteBatch.End();
            base.Draw(i_GameTime);
        }
    }
}
