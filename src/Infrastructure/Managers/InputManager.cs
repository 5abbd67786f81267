using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Infrastructure.ServiceInterfaces;

namespace Infrastructure.Managers
{
    /// <summary>
    /// Reads the keyboard and the mouse once a frame, before the screens update, and tells what
    /// changed since the frame before.
    /// </summary>
    public class InputManager : DrawableGameComponent, IInputManager
    {
        private KeyboardState m_PreviousKeyboardState;
        private KeyboardState m_KeyboardState;
        private MouseState m_PreviousMouseState;
        private MouseState m_MouseState;
        private Point m_LastMousePosition;
        private Vector2 m_MousePositionDelta;

        /// <summary>
        /// Joins the game's components and services; it updates before every other component.
        /// </summary>
        public InputManager(Game i_Game)
            : base(i_Game)
        {
            UpdateOrder = int.MinValue;
            i_Game.Components.Add(this);
            i_Game.Services.AddService(typeof(IInputManager), this);
        }

        public KeyboardState KeyboardState
        {
            get { return m_KeyboardState; }
        }

        /// <summary>
        /// How far the mouse moved since the last frame; a Mouse.SetPosition during a frame is not
        /// counted as movement.
        /// </summary>
        public Vector2 MousePositionDelta
        {
            get { return m_MousePositionDelta; }
        }

        /// <summary>
        /// True when the key is down now and was up in the last frame.
        /// </summary>
        public bool KeyPressed(Keys i_Key)
        {
            return m_KeyboardState.IsKeyDown(i_Key) && m_PreviousKeyboardState.IsKeyUp(i_Key);
        }

        /// <summary>
        /// True when the mouse button is down now and was up in the last frame.
        /// </summary>
        public bool ButtonPressed(eInputButtons i_Button)
        {
            return m_MouseState.LeftButton == ButtonState.Pressed && m_PreviousMouseState.LeftButton == ButtonState.Released;
        }

        public override void Update(GameTime i_GameTime)
        {
            m_PreviousKeyboardState = m_KeyboardState;
            m_KeyboardState = Keyboard.GetState();
            m_PreviousMouseState = m_MouseState;
            m_MouseState = Mouse.GetState();
            m_MousePositionDelta = (m_MouseState.Position - m_LastMousePosition).ToVector2();
            m_LastMousePosition = m_MouseState.Position;
            base.Update(i_GameTime);
        }

        /// <summary>
        /// Reads the mouse's position again after every component has updated, so the next delta
        /// starts from where the code may have put the mouse.
        /// </summary>
        public override void Draw(GameTime i_GameTime)
        {
            m_LastMousePosition = Mouse.GetState().Position;
            base.Draw(i_GameTime);
        }
    }
}
