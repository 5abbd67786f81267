/*
 * Animates one enemy ship drawn from a shared sprite sheet. The source rectangle is narrowed to
 * one sixth of the texture and flips between two neighbouring cells each time the position
 * changes, which gives a two-frame animation as the ship moves. On its first update the sprite
 * scales its size and position to the screen resolution once. While m_isDying is set, the ship
 * spins and shrinks until it is hidden. Loading content copies the whole texture's pixels into
 * ShipPixels, and the firing sound goes through the game's sound object.
 */
using System;
using Infrastructure.ObjectModel;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SpaceInvaders.GameObjects
{
   class EnemyShipType2 : Sprite
   {
      //============================================ Data Members ============================================//

      public event EventHandler<EventArgs> Disposed;

      private const string k_AssetName = @"SpaceShips\EnemyMatrixSourceRectangle";

      private Color[] m_ShipPixels;

      int m_OriginalSourceRectangleXPostion = 74;

      /// <summary>
      /// Signed step added to the source rectangle's X on each position change; its sign is flipped
      /// before every use, so the cell alternates back and forth.
      /// </summary>
      int m_SourceRectangleXPostionChange = -74;

      private bool updateToFitScreenResolution = true;

      /// <summary>
      /// Read only in InitSourceRectangle, so it has to be set before the source rectangle is
      /// initialised to have any effect.
      /// </summary>
      private int m_ChangeCellStartPostionByFactorOf;

      private float m_TimeCounterForDying;

      public bool m_isDying;

      private Game m_Game;

      //============================================ Functions ============================================//

      public EnemyShipType2(Game i_Game, Color i_EnemyColor) : base(k_AssetName, i_Game)
      {
         m_Game = i_Game;
         m_TintColor = i_EnemyColor;
      }

      protected override void InitOrigins()
      {
         base.InitOrigins();
         RotationOrigin = SourceRectangleCenter;
      }

      private void dying(GameTime i_GameTime)
      {
         m_TimeCounterForDying += (float)i_GameTime.ElapsedGameTime.TotalSeconds;

         // For 1.5 s of accumulated time it spins at 10π rad/s and loses 1% of scale per update;
         // at 60 updates a second that is 90 updates, leaving about 0.40 of the size.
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

      public override void Initialize()
      {
         base.Initialize();
         // Runs after base initialisation so the sprite's width matches the single cell chosen in
         // InitSourceRectangle rather than the whole sheet.
         Width /= 6;
      }

      public override void Update(GameTime i_GameTime)
      {
         if (updateToFitScreenResolution)
         {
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

      protected override void InitSourceRectangle()
      {
         base.InitSourceRectangle();
         // With factor 0 the cell starts at X = 74 × 2 = 148 and moves to 222 on the first
         // position change; a nonzero factor flips the step, so factor 1 starts at 222 and moves
         // to 148.
         SourceRectangle = new Rectangle(m_OriginalSourceRectangleXPostion * (2 + m_ChangeCellStartPostionByFactorOf), 0,
            SourceRectangle.Width / 6, SourceRectangle.Height);

         if (m_ChangeCellStartPostionByFactorOf != 0)
         {
            m_SourceRectangleXPostionChange *= -1;
         }
      }

      protected override void LoadContent()
      {
         base.LoadContent();

         m_ShipPixels = new Color[Texture.Width * Texture.Height];
         Texture.GetData<Color>(m_ShipPixels);
      }

      protected override void OnPositionChanged()
      {
         m_SourceRectangleXPostionChange *= -1;
         SourceRectangle = new Rectangle(SourceRectangle.X + m_SourceRectangleXPostionChange, 0,
            SourceRectangle.Width, SourceRectangle.Height);

         base.OnPositionChanged();
      }

      public void FiringSoundEffect()
      {
         (m_Game as InvadersGame).InvadersGameSounds.EnemyShipFiringSound();
      }
   }
}
