using Microsoft.Xna.Framework;
using Infrastructure.ObjectModel;
using Infrastructure.ObjectModel.Screens;

namespace SpaceInvaders.GameObjects.Items
{
    /// <summary>
    /// The row of walls above player 1's ship. The walls move at the velocity that each wall takes
    /// from the level, and the row turns back once it has moved half a wall's width either way.
    /// </summary>
    internal class DefenceWallArray
    {
        private const int k_NumberOfWalls = 4;
        private readonly GameScreen r_PlayScreen;
        private readonly Game r_Game;
        private readonly Sprite[] r_Walls = new Sprite[k_NumberOfWalls];
        private float m_StartX;

        public DefenceWallArray(GameScreen i_PlayScreen, Game i_Game)
        {
            r_PlayScreen = i_PlayScreen;
            r_Game = i_Game;
        }

        public Sprite[] Walls
        {
            get { return r_Walls; }
        }

        /// <summary>
        /// The given wall is the first of the row; the others are added to the screen beside it.
        /// The walls stand at a fifth, two fifths, three and four fifths of the width, two wall
        /// heights above the ship.
        /// </summary>
        public void BuildDefenceWallArray(DefenceWall i_Wall, Player1SpaceShip i_Player1Ship)
        {
            for (int i = 0; i < k_NumberOfWalls; i++)
            {
                DefenceWall wall = i_Wall;
                if (i > 0)
                {
                    wall = new DefenceWall(r_Game);
                    r_PlayScreen.Add(wall);
                    wall.Initialize();
                }

                wall.Position = new Vector2((r_Game.GraphicsDevice.Viewport.Width * (i + 1) / (k_NumberOfWalls + 1)) - (wall.Width / 2), i_Player1Ship.Position.Y - (wall.Height * 2));
                r_Walls[i] = wall;
            }

            m_StartX = r_Walls[0].Position.X;
        }

        /// <summary>
        /// Turns the row back when it has moved half a wall's width from where it was built.
        /// </summary>
        public void ArrayMovement(GameTime i_GameTime)
        {
            float offset = r_Walls[0].Position.X - m_StartX;
            float halfWidth = r_Walls[0].Width / 2;
            if ((offset >= halfWidth && r_Walls[0].Velocity.X > 0) || (offset <= -halfWidth && r_Walls[0].Velocity.X < 0))
            {
                foreach (Sprite wall in r_Walls)
                {
                    wall.Velocity *= -1;
                }
            }
        }
    }
}
