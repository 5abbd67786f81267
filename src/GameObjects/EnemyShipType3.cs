/*
 * Animates another enemy ship from the same sprite sheet, using a different pair of cells. The
 * source rectangle is one sixth of the texture wide and alternates between two neighbouring cells
 * on every position change. The first update scales size and position to the screen resolution
 * once. While m_isDying is set, the ship spins and shrinks until hidden. Loading content copies
 * the full texture's pixels into ShipPixels and creates a SpriteBatch, which Dispose releases.
 */
using System;
using Infrastructure.ObjectModel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SpaceInvaders.GameObjects
{
   class EnemyShipType3 : Sprite
   {
      //============================================ Data Members ============================================//

      public event EventHandler<EventArgs> Disposed;

      private const string k_AssetName = @"SpaceShips\EnemyMatrixSourceRectangle";

      private Color[] m_ShipPixels;

      int m_OriginalSourceRectangleXPostion = 74;

      /// <summary>
      /// The sign flips before each position change, so X swings by 74 one way and then back again.
      /// </summary>
      int m_SourceRectangleXPostionChange = -74;

      private bool updateToFitScreenResolution = true;

      private int m_ChangeCellStartPostionByFactorOf;

      private float m_TimeCounterForDying;

      public bool m_isDying;

      private Game m_Game;

      private SpriteBatch m_SpriteBatch;

      //============================================ Functions ============================================//

      public EnemyShipType3(Game i_Game, Color i_EnemyColor) : base(k_AssetName, i_Game)
      {
         m_Game = i_Game;
         m_TintColor = i_EnemyColor;
      }

      public override void Update(GameTime i_GameTime)
      {
         if (updateToFitScreenResolution)
         {
            // Position is multiplied by the same factor as the scale, so a position set before the
            // first update is scaled exactly once.
            Scales *= (m_Game as InvadersGame).scaleToScreenResolution();
            Position *= (m_Game as InvadersGame).scaleToScreenResolution();
            updateToFitScreenResolution = false;
         }

         if (m_isDying)
         {
            dying(i_GameTime);
         }

         base.Update(i_GameTime);
      }

      protected override void InitOrigins()
      {
         base.InitOrigins();
         RotationOrigin = SourceRectangleCenter;
      }

      private void dying(GameTime i_GameTime)
      {
         m_TimeCounterForDying += (float)i_GameTime.ElapsedGameTime.TotalSeconds;

         // Spins at 10π rad/s and shrinks by 1% per update for 1.5 s; at 60 updates a second, 0.99
         // to the power 90 leaves about 0.40 of the scale before the ship is hidden.
         if (m_TimeCounterForDying <= 1.5f)
         {
            AngularVelocity = (float)Math.PI * 10;
            Scales *= 0.99f;
         }
         else
         {
            Visible = false;
            m_TimeCounterForDying = 0;
         }
      }

      public void FiringSoundEffect()
      {
         (m_Game as InvadersGame).InvadersGameSounds.EnemyShipFiringSound();
      }

      public int ChangeCellStartPostionByFactorOf
      {
         get
         {
            return m_ChangeCellStartPostionByFactorOf;
         }
         set
         {
            m_ChangeCellStartPostionByFactorOf = value;
         }
      }

      public Color[] ShipPixels
      {
         get
         {
            return m_ShipPixels;
         }

         set
         {
            m_ShipPixels = value;
         }
      }

      protected override void InitSourceRectangle()
      {
         base.InitSourceRectangle();
         // With factor 0 the cell starts at X = 74 × 4 = 296 and moves to 370 on the first
         // position change; a nonzero factor flips the step, so factor 1 starts at 370 and moves
         // to 296.
         SourceRectangle = new Rectangle(m_OriginalSourceRectangleXPostion * (4 + m_ChangeCellStartPostionByFactorOf), 0,
              SourceRectangle.Width / 6, SourceRectangle.Height);

         if (m_ChangeCellStartPostionByFactorOf != 0)
         {
            m_SourceRectangleXPostionChange *= -1;
         }
      }

      public override void Initialize()
      {
         base.Initialize();
         // Cuts the width to one of six cells, matching the source rectangle width set in
         // InitSourceRectangle.
         Width /= 6;
      }

      protected override void LoadContent()
      {
         base.LoadContent();

         // Row-major copy of the entire sheet, Width × Height entries, not only the current cell.
         m_ShipPixels = new Color[Texture.Width * Texture.Height];
         Texture.GetData<Color>(m_ShipPixels);
         m_SpriteBatch = new SpriteBatch(GraphicsDevice);
      }

      /// <summary>
      /// Releases the SpriteBatch made in LoadContent.
      /// </summary>
      protected override void Dispose(bool i_Disposing)
      {
         if (i_Disposing)
         {
            m_SpriteBatch.Dispose();
         }
         base.Dispose(i_Disposing);
      }

      protected override void OnPositionChanged()
      {
         // Flipping first and then adding gives +74 and −74 alternately when the factor is 0, and
         // −74 then +74 when it is not.
         m_SourceRectangleXPostionChange *= -1;
         SourceRectangle = new Rectangle(SourceRectangle.X + m_SourceRectangleXPostionChange, 0,
         SourceRectangle.Width, SourceRectangle.Height);

         base.OnPositionChanged();
      }
   }
}
