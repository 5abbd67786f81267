using Microsoft.Xna.Framework;

namespace Infrastructure.Managers
{
    /// <summary>
    /// The game's collisions manager. The screens test their collisions themselves (through
    /// CollisionSystem), so it has no work of its own yet.
    /// </summary>
    public class CollisionsManager : GameComponent
    {
        public CollisionsManager(Game i_Game)
            : base(i_Game)
        {
        }
    }
}
