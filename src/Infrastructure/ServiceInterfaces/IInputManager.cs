using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Infrastructure.ServiceInterfaces
{
    /// <summary>
    /// The mouse buttons that IInputManager.ButtonPressed tells about.
    /// </summary>
    public enum eInputButtons
    {
        Left
    }

    /// <summary>
    /// The game's input service: this frame's keyboard and what changed since the last frame.
    /// </summary>
    public interface IInputManager
    {
        KeyboardState KeyboardState { get; }

        Vector2 MousePositionDelta { get; }

        bool KeyPressed(Keys i_Key);

        bool ButtonPressed(eInputButtons i_Button);
    }
}
