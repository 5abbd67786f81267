/*
 * Builds and drives the five-row grid of enemy ships. BuildMatrix places the ships and adds them
 * to the play screen. MatrixMovement and MatrixShooting each add up elapsed game time on their own
 * timer and act only once their interval has passed, so both need BuildMatrix to have filled
 * m_EnemyMatrix first. Movement steps every sprite sideways; when a visible one reaches a screen
 * edge the grid turns, drops and steps faster. Shooting picks a random visible ship and fires a
 * new bullet from it. The level read from the game widens the grid and shortens the shot interval,
 * and can also change the game's stored column settings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Infrastructure.ObjectModel.Screens;
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ObjectModel;
 
namespace SpaceInvaders.GameObjects.SpaceShips
{
    /// <summary>
    /// Class represents enemys's matrix movment
    /// </summary>
    internal class EnemyShipMatrix
    {
        /// <summary>
        /// Holds the latest bullet; the constructor makes one and each shot replaces it with a new
        /// one.
        /// </summary>
        private Bullet m_Bullet;
        private GameScreen m_PlayScreen;
        private Game m_Game;
        /// <summary>
        /// Rows by columns, filled by BuildMatrix: row 0 holds type 1 ships, rows 1 and 2 type 2,
        /// rows 3 and 4 type 3. Cells are never emptied here; the code below tells live ships apart
        /// by Visible.
        /// </summary>
        public Sprite[,] m_EnemyMatrix;
        /// <summary>
        /// Each of these starts as the ship passed in for the first cell of its type. After
        /// BuildMatrix it refers to the last ship of that type created there, and firing sounds are
        /// played through it.
        /// </summary>
        private EnemyShipType1 m_EnemyType1;
        private EnemyShipType2 m_EnemyType2;
        private EnemyShipType3 m_EnemyType3;
        /// <summary>
        /// Every bullet made by randomEnemyShooter is appended here; nothing in this class removes
        /// one.
        /// </summary>
        private List<Sprite> m_Bullets;
        public List<Sprite> Bullets
        {
            get { return m_Bullets; }
        }
 
        /// <summary>
        /// Passed negated to Bullet.Shoot, so every enemy shot gets false for that argument.
        /// </summary>
        private bool ShootFromAbove = true;
        private const float k_EnemyShipMatrixBulletVelocity = 605f;
        private Color m_BulletColor = Color.GreenYellow;
        public int m_EnemyMatrixColumnSize;
        private readonly int r_EnemyMatrixRowSize = 5;
        private float m_TimeBetweenShots = 0.43f;
        private float m_TimeCounterForEnemyMatrixMovement = 0f;
        private float m_TimeCounterForEnemyMatrixShootingDuration = 0f;
        /// <summary>
        /// Seconds between sideways steps. Each wall hit takes 4% off it and
        /// IncreaseSpeedIfEnemyDie takes off a given fraction, so here it only ever shrinks.
        /// </summary>
        private float m_TimeBetweenJumps = 0.4f;
        public float m_SpeedIncreseIfEnemyDie = 0.023f;
        /// <summary>
        /// Sideways step per jump in pixels; its sign flips at each wall hit.
        /// </summary>
        private Vector2 m_EnemyPositionJump = new Vector2(16f, 0f);
        private const float k_SpeedIncreseWhenHitWall = 0.04f;
 
        public EnemyShipMatrix(GameScreen i_PlayScreen, Game i_Game, EnemyShipType1 i_EnemyType1, EnemyShipType2 i_EnemyType2, EnemyShipType3 i_EnemyType3)
        {
            m_Game = i_Game;
            m_PlayScreen = i_PlayScreen;
            m_Bullet = new Bullet(i_Game);
            m_PlayScreen.Add(m_Bullet);
            m_Bullets = new List<Sprite>();
            m_EnemyType1 = i_EnemyType1;
            m_EnemyType2 = i_EnemyType2;
            m_EnemyType3 = i_EnemyType3;
            m_EnemyMatrixColumnSize = (m_Game as InvadersGame).EnemyMatrixColumnSize;
 
            // On levels whose remainder by GameLevelsModulo isn't 1, the grid gets one extra
            // column plus the game's prolongation: 7 columns with a prolongation of 2 give 10. At
            // level 3 the shot interval becomes 0.43 - 0.43 × 0.03 = 0.4171 s.
            if((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo != 1)
            {
                m_EnemyMatrixColumnSize++;
                m_EnemyMatrixColumnSize += (m_Game as InvadersGame).EnemyMatrixColumnSizeProlongation;
                // The shooting interval shrinks by one percent for each level number.
                m_TimeBetweenShots -= m_TimeBetweenShots*((m_Game as InvadersGame).CurrentGameLevel/ 100f);
            }
 
            // When this grid has exactly 20 columns and the prolongation is under 13, the game's
            // stored column count goes back to 7 and the prolongation grows by 2. Only the game's
            // values change; this grid keeps its 20 columns.
            if(m_EnemyMatrixColumnSize == 20 && (m_Game as InvadersGame).EnemyMatrixColumnSizeProlongation < 13)
            {
                (m_Game as InvadersGame).EnemyMatrixColumnSize = 7;
                (m_Game as InvadersGame).EnemyMatrixColumnSizeProlongation += 2;
            }
        }
 
        /// <summary>
        /// Method for enemy's movement
        /// </summary>
        /// <param name="i_GameTime"></param>
        public void MatrixMovement(GameTime i_GameTime)
        {
 
            m_TimeCounterForEnemyMatrixMovement += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            if (m_TimeCounterForEnemyMatrixMovement >= m_TimeBetweenJumps)
            {
                moveMatrix(m_EnemyMatrix, m_EnemyPositionJump);
                // The check runs after the step, so the step that reached the edge has already
                // been applied.
                if (checksIfMatrixHitWall(m_EnemyMatrix))
                {
                    // Reversing first lets enemyDownMovement add the new, opposite step, which
                    // cancels the one just made. With a 16 px step, the grid moves back 16 px
                    // while dropping half a ship's height.
                    m_EnemyPositionJump *= -1;
                    enemyDownMovement(m_EnemyMatrix, m_EnemyPositionJump);
                    // Takes 4% off the jump interval, so 0.4 s becomes 0.384 s.
                    increaseSpeedOfMatrix(k_SpeedIncreseWhenHitWall);
                }
 
                // Set to zero instead of reduced by the interval, so any time past the interval in
                // this frame is dropped.
                m_TimeCounterForEnemyMatrixMovement = 0;
            }
        }
 
        public void MatrixShooting(GameTime i_GameTime)
        {
            m_TimeCounterForEnemyMatrixShootingDuration += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
            if (m_TimeCounterForEnemyMatrixShootingDuration  >= m_TimeBetweenShots)
            {
                // At most one shot per elapsed interval, over the grid's current row and column
                // counts.
                randomEnemyShooter(m_EnemyMatrix, r_EnemyMatrixRowSize, m_EnemyMatrixColumnSize);
                m_TimeCounterForEnemyMatrixShootingDuration  = 0;
            }
        }
 
        public void BuildMatrix(EnemyMotherShip i_EnemyMotherShip)
        {
            // Holds the position of the previously placed ship. Each new ship goes 1.6 of its
            // width to the right of it, and at the end of a row it gives the Y for the next row.
            Vector2 positionTracer = new Vector2(0f, 0f);
            m_EnemyMatrix = new Sprite[r_EnemyMatrixRowSize, m_EnemyMatrixColumnSize];
 
            for (int i = 0; i < r_EnemyMatrixRowSize; i++)
            {
                for (int j = 0; j < m_EnemyMatrixColumnSize; j++)
                {
                    if (i == 0)
                    {
                        if (j == 0)
                        {
                            // The first ship reuses the type 1 instance passed in. It sits at X 0,
                            // below the mother ship by the mother ship's scaled height plus its
                            // own scaled width.
                            m_EnemyType1.Position = new Vector2(0f,
                            i_EnemyMotherShip.Position.Y + i_EnemyMotherShip.Height * (m_Game as InvadersGame).scaleToScreenResolution().Y + m_EnemyType1.Width * (m_Game as InvadersGame).scaleToScreenResolution().Y);
                            m_EnemyMatrix[i, j] = m_EnemyType1;
                        }
 
                        else
                        {
                            positionTracer = m_EnemyType1.Position;
                            // Creates the next ship and repoints m_EnemyType1 to it, so the next
                            // column reads this ship's position.
                            m_EnemyMatrix[i, j] = m_EnemyType1 = new EnemyShipType1(m_Game, Color.OrangeRed);
                            m_PlayScreen.Add(m_EnemyMatrix[i, j]);
                            // Initialize runs before Width is read for the spacing below.
                            m_EnemyType1.Initialize();
                            // The gap between ships is 0.6 of a width, so for a ship 32 px wide
                            // the next one starts 51.2 px to the right.
                            positionTracer.X += m_EnemyType1.Width + m_EnemyType1.Width * 0.6f;
                            m_EnemyType1.Position = positionTracer;
                        }
                    }
                    if (i == 1 || i == 2)
                    {
                        // Row 1 reuses the type 2 instance passed in. Its Y is row 0's Y, which
                        // positionTracer holds after the last column, plus a type 1 height and 0.6
                        // of a type 2 width.
                        if (i == 1 && j == 0)
                        {
                            m_EnemyType2.Position = new Vector2(0f,
                            positionTracer.Y + m_EnemyType1.Height + m_EnemyType2.Width * 0.6f);
                            m_EnemyMatrix[i, j] = m_EnemyType2;
                        }
                        else
                        {
                            positionTracer = m_EnemyType2.Position;
                            m_EnemyMatrix[i, j] = m_EnemyType2 = new EnemyShipType2(m_Game, Color.DeepSkyBlue);
                            m_PlayScreen.Add(m_EnemyMatrix[i, j]);
                            // Only the second row of each ship type sets this to 1, and it does so
                            // before Initialize.
                            if (i == 2)
                            {
                                m_EnemyType2.ChangeCellStartPostionByFactorOf = 1;
                            }
                            m_EnemyType2.Initialize();
                            positionTracer.X += m_EnemyType2.Width + m_EnemyType2.Width * 0.6f;
                            m_EnemyType2.Position = positionTracer;
                        }
 
                        // Row 2's first ship went through the else branch above as a new ship to
                        // the right of row 1's last one; this moves it back to X 0 and one row
                        // down.
                        if(i ==2 && j == 0)
                        { 
                            m_EnemyType2.Position = new Vector2(0f,positionTracer.Y + m_EnemyType2.Height + m_EnemyType2.Width * 0.6f); 
                        }
                    }
                    // Rows 3 and 4 repeat the pattern of rows 1 and 2, using the type 3 instance
                    // passed in and new type 3 ships.
                    if (i == 3 || i == 4)
                    {
                        if (i == 3 && j == 0)
                        {
                            m_EnemyType3.Position = new Vector2(0f,
                            positionTracer.Y + m_EnemyType2.Height + m_EnemyType3.Width * 0.6f);
                            m_EnemyMatrix[i, j] = m_EnemyType3;
                        }
                        else
                        {
                            positionTracer = m_EnemyType3.Position;
                            m_EnemyMatrix[i, j] = m_EnemyType3 = new EnemyShipType3(m_Game, Color.Yellow);
                            m_PlayScreen.Add(m_EnemyMatrix[i, j]);
                            if(i == 4)
                            {
                                m_EnemyType3.ChangeCellStartPostionByFactorOf = 1;
                            }
                            m_EnemyType3.Initialize();
                            positionTracer.X += m_EnemyType3.Width + m_EnemyType3.Width * 0.6f;
                            m_EnemyType3.Position = positionTracer;
                        }
 
                        if (i == 4 && j == 0)
                        { 
                            m_EnemyType3.Position = new Vector2(0f, positionTracer.Y + m_EnemyType3.Height + m_EnemyType3.Width * 0.6f);
                        }
                    }
                }
 
            }
 
        }
 
        /// <summary>
        /// Retries random cells until it finds a visible one; with no ship visible nobody shoots.
        /// </summary>
        private void randomEnemyShooter(Sprite[,] i_EnemyMatrix, int i_EnemyMatrixRowSize, int i_EnemyMatrixColumnSize)
        {
            int randomLocationRow;
            int randomLocationColumn;
            Random randomNumber = new Random();
            // Without this check the loop below would never end once every ship is hidden.
            if (!i_EnemyMatrix.Cast<Sprite>().Any(i_Sprite => i_Sprite.Visible))
            {
                return;
            }

            // The upper bound of Random.Next is exclusive, so indices stay inside the grid; when
            // few ships are left this may take many tries.
            do
            {
                randomLocationRow = randomNumber.Next(0, i_EnemyMatrixRowSize);
                randomLocationColumn = randomNumber.Next(0, i_EnemyMatrixColumnSize);
            }
            while (!(i_EnemyMatrix[randomLocationRow, randomLocationColumn].Visible));
 
            m_Bullet = new Bullet(m_Game);
            m_PlayScreen.Add(m_Bullet);
 
            // A ship that is visible but dying doesn't shoot. The sound plays through the
            // m_EnemyType field of the same type, not through the chosen ship.
            if (i_EnemyMatrix[randomLocationRow, randomLocationColumn] is EnemyShipType1 && !((EnemyShipType1)i_EnemyMatrix[randomLocationRow, randomLocationColumn]).m_isDying)
            {
                m_Bullet.Shoot(i_EnemyMatrix[randomLocationRow, randomLocationColumn], k_EnemyShipMatrixBulletVelocity,m_BulletColor, !ShootFromAbove);
                m_EnemyType1.FiringSoundEffect();
            }
 
            else if (i_EnemyMatrix[randomLocationRow, randomLocationColumn] is EnemyShipType2 && !((EnemyShipType2)i_EnemyMatrix[randomLocationRow, randomLocationColumn]).m_isDying)
            {
                m_Bullet.Shoot(i_EnemyMatrix[randomLocationRow, randomLocationColumn], k_EnemyShipMatrixBulletVelocity, m_BulletColor, !ShootFromAbove);
                m_EnemyType2.FiringSoundEffect();
            }
 
            else if (i_EnemyMatrix[randomLocationRow, randomLocationColumn] is EnemyShipType3 && !((EnemyShipType3)i_EnemyMatrix[randomLocationRow, randomLocationColumn]).m_isDying)
            {
                m_Bullet.Shoot(i_EnemyMatrix[randomLocationRow, randomLocationColumn], k_EnemyShipMatrixBulletVelocity, m_BulletColor, !ShootFromAbove);
                m_EnemyType3.FiringSoundEffect();
            }
            // The bullet is collected whether or not Shoot was called above.
            collectMatrixBullets(m_Bullet);
        }
 
        private void collectMatrixBullets(Bullet i_Bullet)
        {
            Bullets.Add(i_Bullet);
        }
 
        private bool checksIfMatrixHitWall(Sprite[,] i_EnemyMatrix)
        {
            bool isHit = false;
            foreach (Sprite sprite in i_EnemyMatrix)      
            {
                if (sprite.Visible)
                {
                    // Right edge: X at or past the viewport width minus the unscaled width. Left
                    // edge: X plus a quarter of the scaled width at or below 0. Only visible ships
                    // count, so hidden ones at the ends don't turn the grid.
                    if (sprite.Position.X >= m_Game.GraphicsDevice.Viewport.Width - sprite.WidthBeforeScale || sprite.Position.X + sprite.Width / 4 <= 0)
                    {
                        isHit = true;
                        break;
                    }
                }
            }
            return isHit;
        }
 
        private void enemyDownMovement(Sprite[,] i_EnemyMatrix, Vector2 i_EnemyPositionJump)
        {
            foreach (Sprite sprite in i_EnemyMatrix)
            {
                // Adds half the ship's height downward plus the already reversed sideways step.
                sprite.Position += new Vector2(0f, sprite.Height / 2) + i_EnemyPositionJump; 
            }
        }
 
        private void moveMatrix(Sprite[,] i_EnemyMatrix, Vector2 i_EnemyPositionJump)
        {
            foreach (Sprite sprite in i_EnemyMatrix)
            {
                // Hidden ships move too, so the grid's spacing stays fixed.
                sprite.Position += i_EnemyPositionJump;
            }
        }
 
        private void increaseSpeedOfMatrix(float i_IncreseSpeedWhenHitWall)
        {
            // The interval is multiplied by one minus the fraction.
            m_TimeBetweenJumps -= m_TimeBetweenJumps * i_IncreseSpeedWhenHitWall;
        }
 
        /// <summary>
        /// Takes the given fraction off the jump interval; 0.023 turns 0.4 s into 0.3908 s.
        /// </summary>
        public void IncreaseSpeedIfEnemyDie(float i_SpeedIncreseIfEnemyDie)
        {
            m_TimeBetweenJumps -= m_TimeBetweenJumps * i_SpeedIncreseIfEnemyDie;
        }
    }
}
