using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Gms.Games;
using SpaceInvaders.GameObjects.Systems;
using SpaceInvaders.GameObjects.Items;
using SpaceInvaders.GameObjects;
using SpaceInvaders.GameObjects.SpaceShips;
using SpaceInvaders.GameMenus;
using Android.Gms.Games.LeaderBoard;
using InvadersAndroidGame;
using Android.Content;
using Android.Gms.Ads;
using Microsoft.Xna.Framework.Input.Touch;
using Infrastructure.ObjectModel;
using Infrastructure.ObjectModel.Screens;
using Infrastructure.ObjectModel.Animators;


namespace SpaceInvaders.GameScreens
{
	/// <summary>
	/// Every object of the level is owned here; state that must survive into the next level is
	/// written back to InvadersGame during teardown.
	/// </summary>
	public class PlayScreen : GameScreen
	{
		private Game m_Game;
		/// <summary>
		/// Invader sprites of each kind, handed to EnemyShipMatrix; the collision and end-of-level
		/// checks walk the matrix's own grid, not these fields.
		/// </summary>
		private EnemyShipType1 m_EnemyType1;
		private EnemyShipType2 m_EnemyType2;
		private EnemyShipType3 m_EnemyType3;
		private EnemyMotherShip m_EnemyMotherShip;
		private Player1SpaceShip m_Player1Ship;
		/// <summary>
		/// Player 2 is always constructed, even in single-player, because GameUI and
		/// CollisionInteraction read its position and size; it is only added to the screen when
		/// there are two players.
		/// </summary>
		public Player2SpaceShip m_Player2Ship;
		private Background m_Background;
		private EnemyShipMatrix m_EnemyShipMatrix;
		private GameUI m_GameUI;
		/// <summary>
		/// The single wall is added to the screen and later passed to BuildDefenceWallArray, which
		/// fills m_WallArray.Walls used by collisions and teardown.
		/// </summary>
		private DefenceWall m_Wall;
		private DefenceWallArray m_WallArray;
		/// <summary>
		/// Gives both the cheap rectangle test (DetectCollision) and the per-pixel wall test used
		/// before wall damage sounds.
		/// </summary>
		private CollisionSystem m_CollisionSystem = new CollisionSystem();
		/// <summary>
		/// Set by the end checks or by an invader touching a ship; once true, Update waits 2.5
		/// seconds and then calls gameOver.
		/// </summary>
		private bool m_IsGameOver;
		/// <summary>
		/// Seconds accumulated since m_IsGameOver became true.
		/// </summary>
		private float m_TimeCounterForDying;
		/// <summary>
		/// Seconds since the last leaderboard submit; reset to 0 after each submit at 1 second.
		/// </summary>
		private float m_TimeCounterForSubmitingScore;
		/// <summary>
		/// Seconds since the last achievement check; reset after each check at 3.3 seconds.
		/// </summary>
		private float m_TimeCounterForSubmitingAchievements;
		/// <summary>
		/// Keeps the ad view from being requested more than once per game over.
		/// </summary>
		private bool m_ShowedAD;
		public PlayScreen(Game i_Game) : base(i_Game)
		{
			m_Game = i_Game;
			(m_Game as InvadersGame).isGameplayActive = true;
			m_Background = new Background(i_Game, @"Items\BG_Space01_1024x768", 1f);
			this.Add(m_Background);

			m_EnemyMotherShip = new EnemyMotherShip(i_Game, Color.YellowGreen);
			this.Add(m_EnemyMotherShip);

			m_EnemyType1 = new EnemyShipType1(i_Game, Color.OrangeRed);
			this.Add(m_EnemyType1);

			m_EnemyType2 = new EnemyShipType2(i_Game, Color.DeepSkyBlue);
			this.Add(m_EnemyType2);

			m_EnemyType3 = new EnemyShipType3(i_Game, Color.Yellow);
			this.Add(m_EnemyType3);

			m_Player1Ship = new Player1SpaceShip(this, i_Game);
			this.Add(m_Player1Ship);
			// Restores the score carried from the previous level, so points accumulate across
			// levels.
			m_Player1Ship.m_P1GameScore = (m_Game as InvadersGame).Player1Score;
			// A player who lost all lives in an earlier level starts the new level hidden.
			if ((m_Game as InvadersGame).Player1Lives == 0)
			{
				m_Player1Ship.Visible = false;
			}

			// Created before the player-count check so the reference is never null for later code.
			m_Player2Ship = new Player2SpaceShip(this, i_Game);
			if ((m_Game as InvadersGame).NumberOfPlayers == 2)
			{
				this.Add(m_Player2Ship);
				m_Player2Ship.m_P2GameScore = (m_Game as InvadersGame).Player2Score;
			}
			// Checked regardless of player count, so a single-player game with Player2Lives at 0
			// just hides a ship that was never added.
			if ((m_Game as InvadersGame).Player2Lives == 0)
			{
				m_Player2Ship.Visible = false;
			}

			// The HUD receives both ships; its score fonts and messages are also measured by
			// Update for the tap hit area.
			m_GameUI = new GameUI(i_Game, m_Player1Ship, m_Player2Ship);
			this.Add(m_GameUI);
			// Only constructed here; the grid itself is filled in Initialize by BuildMatrix.
			m_EnemyShipMatrix = new EnemyShipMatrix(this, i_Game, m_EnemyType1, m_EnemyType2, m_EnemyType3);
			m_Wall = new DefenceWall(i_Game);
			this.Add(m_Wall);
			// Not added to the screen; BuildDefenceWallArray in Initialize creates the walls from
			// m_Wall and the player 1 ship.
			m_WallArray = new DefenceWallArray(this, i_Game);
		}
		/// <summary>
		/// Grid and wall row are built after base.Initialize rather than in the constructor;
		/// BuildMatrix receives the mothership and BuildDefenceWallArray the single wall and player
		/// 1 ship.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			m_EnemyShipMatrix.BuildMatrix(m_EnemyMotherShip);
			m_WallArray.BuildDefenceWallArray(m_Wall, m_Player1Ship);
		}
		/// <summary>
		/// Runs each time this screen becomes active, including the return from Options, so the
		/// music restarts then; the teardown stops it with MenuOpeningMusicStop.
		/// </summary>
		protected override void OnActivating()
		{
			base.OnActivating();
			(m_Game as InvadersGame).InvadersGameSounds.MenuOpeningMusic();
		}
		protected override void LoadContent()
		{
			base.LoadContent();
		}
		/// <summary>
		/// Per-frame order: input, grid and wall movement, invader shooting, online submits,
		/// base.Update, collisions, then end checks.
		/// </summary>
		public override void Update(GameTime i_GameTime)
		{
			// The Options screen opens once per P key press, with or without a touch gesture, or
			// on a tap in the top-left score area: two lines of the player 2 score font tall, or
			// three lines of the player 1 font. Every queued gesture is read here so none are
			// left over for a later frame; once the Options screen is open, the rest are dropped.
			if (base.InputManager.KeyPressed(Microsoft.Xna.Framework.Input.Keys.P))
			{
				// The new Options screen receives this screen so it can return to it.
				base.ScreensManager.SetCurrentScreen(new Options(m_Game, this));
			}
			while (TouchPanel.IsGestureAvailable)
			{
				GestureSample gesture = TouchPanel.ReadGesture();
				// Gestures are still read and discarded while another screen is active, so the
				// queue is emptied every frame.
				if (base.ScreensManager.ActiveScreen != this)
				{
					continue;
				}
				if (gesture.GestureType == GestureType.Tap &&
					gesture.Position.X < m_GameUI.m_P1ScoreFont.MeasureString(m_GameUI.m_P1ScoreMessage).X &&
					gesture.Position.Y < m_GameUI.m_P2ScoreFont.MeasureString(m_GameUI.m_P2ScoreMessage).Y * 2f)
				{
					base.ScreensManager.SetCurrentScreen(new Options(m_Game, this));
				}
				else if (gesture.GestureType == GestureType.Tap &&
					gesture.Position.X < m_GameUI.m_P1ScoreFont.MeasureString(m_GameUI.m_P1ScoreMessage).X &&
					gesture.Position.Y < m_GameUI.m_P1ScoreFont.MeasureString(m_GameUI.m_P1ScoreMessage).Y * 3f)
				{
					base.ScreensManager.SetCurrentScreen(new Options(m_Game, this));
				}
			}
			// Movement and shooting run before base.Update, so components update with this frame's
			// positions.
			m_EnemyShipMatrix.MatrixMovement(i_GameTime);
			m_WallArray.ArrayMovement(i_GameTime);
			m_EnemyShipMatrix.MatrixShooting(i_GameTime);
			// Online submits only happen in single-player and while the client is connected;
			// otherwise the timers do not advance.
			if ((m_Game as InvadersGame).NumberOfPlayers == 1 && Activity1.googleapiclient.IsConnected)
			{
				m_TimeCounterForSubmitingAchievements += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
				m_TimeCounterForSubmitingScore += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
				// The score is sent about once a second: with 60 frames of about 0.0167 s each,
				// the counter reaches 1 after roughly 60 frames and is reset to 0.
				if (m_TimeCounterForSubmitingScore >= 1f)
				{
					GamesClass.Leaderboards.SubmitScore(Activity1.googleapiclient,
														"LEADERBOARD_ID_PLACEHOLDER",
														m_Player1Ship.m_P1GameScore);
					m_TimeCounterForSubmitingScore = 0f;
				}
				// Achievements are checked every 3.3 seconds of connected single-player play.
				if (m_TimeCounterForSubmitingAchievements >= 3.3)
				{
					AchievementsUnlocks();
					m_TimeCounterForSubmitingAchievements = 0f;
				}
			}
			base.Update(i_GameTime);
			CollisionInteraction();
			// The level and game-over checks also come after base.Update: on the first frame the
			// invaders stand at their unscaled build positions until their first update.
			if (!m_IsGameOver)
			{
				checkGameOverTriggers();
			}
			else
			{
				// The ad view is requested on the first frame after game over is set.
				if (!m_ShowedAD)
				{
					(m_Game as InvadersGame).m_MainActivity.adView();
					m_ShowedAD = true;
				}
				m_TimeCounterForDying += (float)i_GameTime.ElapsedGameTime.TotalSeconds;
				// The 2.5-second pause lets the final frame play out before gameOver switches to
				// GameOverScreen; the flag is then cleared.
				if (m_TimeCounterForDying >= 2.5f)
				{
					gameOver();
					m_IsGameOver = false;
				}
			}
		}
		/// <summary>
		/// Each achievement unlocks only while the player 1 score lies strictly inside a 5000-point
		/// window: 520 unlocks the first, 19500 the second, while 5000 or 24000 unlock nothing.
		/// Scores between windows unlock nothing on that call.
		/// </summary>
		private void AchievementsUnlocks()
		{
			// Because checks repeat every 3.3 seconds and at level end, a score passing through a
			// window while connected is seen there; a score that jumps past a whole window between
			// checks is not.
			if (m_Player1Ship.m_P1GameScore > 500 && m_Player1Ship.m_P1GameScore < 5000)
			{
				GamesClass.Achievements.Unlock(Activity1.googleapiclient, "ACHIEVEMENT_ID_PLACEHOLDER_1");
			}
			if (m_Player1Ship.m_P1GameScore > 19000 && m_Player1Ship.m_P1GameScore < 24000)
			{
				GamesClass.Achievements.Unlock(Activity1.googleapiclient, "ACHIEVEMENT_ID_PLACEHOLDER_2");
			}
			if (m_Player1Ship.m_P1GameScore > 100000 && m_Player1Ship.m_P1GameScore < 105000)
			{
				GamesClass.Achievements.Unlock(Activity1.googleapiclient, "ACHIEVEMENT_ID_PLACEHOLDER_3");
			}
			if (m_Player1Ship.m_P1GameScore > 300000 && m_Player1Ship.m_P1GameScore < 305000)
			{
				GamesClass.Achievements.Unlock(Activity1.googleapiclient, "ACHIEVEMENT_ID_PLACEHOLDER_4");
			}
			if (m_Player1Ship.m_P1GameScore > 750000 && m_Player1Ship.m_P1GameScore < 755000)
			{
				GamesClass.Achievements.Unlock(Activity1.googleapiclient, "ACHIEVEMENT_ID_PLACEHOLDER_5");
			}
			if (m_Player1Ship.m_P1GameScore > 1200000 && m_Player1Ship.m_P1GameScore < 1205000)
			{
				GamesClass.Achievements.Unlock(Activity1.googleapiclient, "ACHIEVEMENT_ID_PLACEHOLDER_6");
			}
			if (m_Player1Ship.m_P1GameScore > 2050300 && m_Player1Ship.m_P1GameScore < 2055300)
			{
				GamesClass.Achievements.Unlock(Activity1.googleapiclient, "ACHIEVEMENT_ID_PLACEHOLDER_7");
			}
		}
		/// <summary>
		/// Walks every grid cell: a visible invader whose top Y has reached viewport height minus
		/// its own height ends the game, and visible invaders are counted for the level-cleared
		/// test.
		/// </summary>
		private void checkGameOverTriggers()
		{
			int aliveEnemiesCounter = 0;

			Sprite[,] matrix = m_EnemyShipMatrix.m_EnemyMatrix;

			for (var i = matrix.GetLowerBound(0); i <= matrix.GetUpperBound(0); i++)
			{
				for (var j = matrix.GetLowerBound(1); j <= matrix.GetUpperBound(1); j++)
				{
					Sprite SpaceShip = matrix[i, j];
					// With a 768-pixel viewport and a 32-pixel invader, game over triggers once
					// Position.Y is 736 or more, that is when its bottom edge touches the screen
					// bottom.
					if (SpaceShip.Position.Y >= GraphicsDevice.Viewport.Height - SpaceShip.Height && SpaceShip.Visible)
					{
						m_IsGameOver = true;
					}
					if (SpaceShip.Visible)
					{
						aliveEnemiesCounter++;
					}
				}
			}
			// No visible invaders means the level is cleared: the level number rises, the
			// single-player score and achievements are sent, the scene is torn down and
			// LevelTransitionScreen is shown.
			if (aliveEnemiesCounter == 0)
			{
				m_IsGameOver = true;
				(m_Game as InvadersGame).InvadersGameSounds.AllEnemiesDeadSound();
				(m_Game as InvadersGame).CurrentGameLevel++;
				if ((m_Game as InvadersGame).NumberOfPlayers == 1 && Activity1.googleapiclient.IsConnected)
				{
					GamesClass.Leaderboards.SubmitScore(Activity1.googleapiclient,
														"LEADERBOARD_ID_PLACEHOLDER",
														m_Player1Ship.m_P1GameScore);
					AchievementsUnlocks();
				}
				toDoWhenExitingPlayScreen();
				base.ScreensManager.SetCurrentScreen(new LevelTransitionScreen(m_Game));
			}
			// In two-player mode the game ends only when both players have no lives left.
			if ((m_Game as InvadersGame).NumberOfPlayers == 2 &&
				m_Player1Ship.m_P1PlayerLifes <= 0 &&
				m_Player2Ship.m_P2PlayerLifes <= 0)
			{
				m_IsGameOver = true;
			}
			// In single-player mode the game ends when player 1 has no lives left.
			if ((m_Game as InvadersGame).NumberOfPlayers == 1 &&
				m_Player1Ship.m_P1PlayerLifes <= 0)
			{
				m_IsGameOver = true;
			}
		}
		/// <summary>
		/// Plays the game-over sound, builds the result text, tears the scene down, resets lives
		/// and grid width for a fresh game and shows GameOverScreen with the text.
		/// </summary>
		private void gameOver()
		{
			(m_Game as InvadersGame).InvadersGameSounds.GameOverSound();
			string gameResult = "";
			// Player 1 is labelled Red and player 2 Blue; equal scores produce the tie message.
			if ((m_Game as InvadersGame).NumberOfPlayers == 2)
			{
				if (m_Player1Ship.m_P1GameScore > m_Player2Ship.m_P2GameScore)
				{
					gameResult = string.Format("Red Player WON!\n\n\nRed Player Score: {0}\n\nBlue Player Score: {1}", m_Player1Ship.m_P1GameScore, m_Player2Ship.m_P2GameScore);
				}
				else if (m_Player1Ship.m_P1GameScore < m_Player2Ship.m_P2GameScore)
				{
					gameResult = string.Format("Blue Player WON!\n\n\nBlue Player Score: {0}\n\nRed Player Score: {1}", m_Player2Ship.m_P2GameScore, m_Player1Ship.m_P1GameScore);
				}
				else
				{
					gameResult = string.Format("It's a tie!\n\n\nRed Player Score: {0}\n\nBlue Player Score: {1}", m_Player1Ship.m_P1GameScore, m_Player2Ship.m_P2GameScore);
				}
			}
			if ((m_Game as InvadersGame).NumberOfPlayers == 1)
			{
				gameResult = string.Format("Your Score: {0} Points", m_Player1Ship.m_P1GameScore);
			}
			// The result text is built first because the teardown zeroes both ships' scores.
			toDoWhenExitingPlayScreen();
			// The teardown has reset the ship's score to 0 and kept it in Player1Score.
			if ((m_Game as InvadersGame).NumberOfPlayers == 1 && Activity1.googleapiclient.IsConnected)
			{
				GamesClass.Leaderboards.SubmitScore(Activity1.googleapiclient,
													"LEADERBOARD_ID_PLACEHOLDER",
													(m_Game as InvadersGame).Player1Score);
			}
			(m_Game as InvadersGame).EnemyMatrixColumnSize = 7;
			(m_Game as InvadersGame).Player1Lives = 3;
			// Player 2 lives are reset only in a two-player game.
			if ((m_Game as InvadersGame).NumberOfPlayers == 2)
			{
				(m_Game as InvadersGame).Player2Lives = 3;
			}
			base.ScreensManager.SetCurrentScreen(new GameOverScreen(m_Game, gameResult));
		}
		/// <summary>
		/// Shared teardown for both endings. Each wall, invader, bullet, mothership, HUD and the
		/// single wall is removed, disposed, moved far off screen, hidden and disabled. Player
		/// scores and lives are copied to InvadersGame before the ships' scores are zeroed, and
		/// content is unloaded before the screen removes itself and exits.
		/// </summary>
		public void toDoWhenExitingPlayScreen()
		{
			Sprite[] walls = m_WallArray.Walls;
			foreach (DefenceWall item in walls)
			{
				this.Remove(item);
				item.Dispose();
				// Besides disposal, each object is hidden and disabled, so every collision test
				// that requires Visible skips it.
				item.Position = new Vector2(-1000, -10000);
				item.Visible = false;
				item.Enabled = false;
			}
			Sprite[,] matrix = m_EnemyShipMatrix.m_EnemyMatrix;
			for (var i = matrix.GetLowerBound(0); i <= matrix.GetUpperBound(0); i++)
			{
				for (var j = matrix.GetLowerBound(1); j <= matrix.GetUpperBound(1); j++)
				{
					Sprite SpaceShip = matrix[i, j];
					this.Remove(SpaceShip);
					SpaceShip.Dispose();
					SpaceShip.Position = new Vector2(-1000, -1000f);
					SpaceShip.Visible = false;
					SpaceShip.Enabled = false;
				}
			}
			// Player 1 bullets are cleared in every mode; player 2 bullets only in two-player
			// mode, matching where they were added.
			foreach (Bullet item in m_Player1Ship.Bullets)
			{
				this.Remove(item);
				item.Dispose();
				item.Position = new Vector2(-1000, -100);
				item.Visible = false;
				item.Enabled = false;
			}
			if ((m_Game as InvadersGame).NumberOfPlayers == 2)
			{
				foreach (Bullet item in m_Player2Ship.Bullets)
				{
					this.Remove(item);
					item.Dispose();
					item.Position = new Vector2(-1000, -100);
					item.Visible = false;
					item.Enabled = false;
				}
			}
			foreach (Bullet item in m_EnemyShipMatrix.Bullets)
			{
				this.Remove(item);
				item.Dispose();
				item.Position = new Vector2(-100, -1000);
				item.Visible = false;
				item.Enabled = false;
			}
			this.Remove(m_EnemyMotherShip);
			m_EnemyMotherShip.Dispose();
			m_EnemyMotherShip.Position = new Vector2(10000);
			m_EnemyMotherShip.Visible = false;
			m_EnemyMotherShip.Enabled = false;
			m_GameUI.Dispose();
			m_GameUI.Position = new Vector2(-10000);
			m_GameUI.Visible = false;
			m_GameUI.Enabled = false;
			m_Wall.Dispose();
			m_Wall.Position = new Vector2(-10000);
			m_Wall.Visible = false;
			m_Wall.Enabled = false;
			(m_Game as InvadersGame).Player1Score = m_Player1Ship.m_P1GameScore;
			(m_Game as InvadersGame).Player1Lives = m_Player1Ship.m_P1PlayerLifes;
			// Score and lives were copied into InvadersGame just above; the next PlayScreen reads
			// Player1Score back in its constructor.
			this.Remove(m_Player1Ship);
			m_Player1Ship.Dispose();
			m_Player1Ship.Visible = false;
			m_Player1Ship.m_P1GameScore = 0;
			// Player 2 state is carried over only in two-player mode.
			if ((m_Game as InvadersGame).NumberOfPlayers == 2)
			{
				(m_Game as InvadersGame).Player2Score = m_Player2Ship.m_P2GameScore;
				(m_Game as InvadersGame).Player2Lives = m_Player2Ship.m_P2PlayerLifes;
				this.Remove(m_Player2Ship);
				m_Player2Ship.Dispose();
				m_Player2Ship.Visible = false;
				m_Player2Ship.m_P2GameScore = 0;
			}

			// Unloads both this screen's ContentManager and the game-wide Content, so later
			// screens reload what they draw.
			base.Dispose();
			base.Clear();
			this.UnloadContent();
			base.ContentManager.Unload();
			m_Game.Content.Unload();
			(m_Game as InvadersGame).InvadersGameSounds.MenuOpeningMusicStop();
			// Also disposes and clears whatever screen ScreensManager currently reports as active.
			base.ScreensManager.ActiveScreen.Dispose();
			base.ScreensManager.ActiveScreen.Clear();
			(m_Game as InvadersGame).EnemyMatrixColumnSize = m_EnemyShipMatrix.m_EnemyMatrixColumnSize;
			// Removal and clearing the gameplay flag come before ExitScreen, which is the last
			// step.
			base.ScreensManager.Remove(this);
			(m_Game as InvadersGame).isGameplayActive = false;
			base.ExitScreen();
		}
		#region Collission Managment

		/// <summary>
		/// Builds axis-aligned rectangles from each sprite's Position, Width and Height and tests
		/// them with DetectCollision. The order is player bullets against walls, each invader
		/// bullet against walls, player bullets and player ships, then each invader against walls,
		/// player bullets, the mothership check and the player ships.
		/// </summary>
		public void CollisionInteraction()
		{
			Rectangle player1Rect = new Rectangle((int)m_Player1Ship.Position.X,
													(int)m_Player1Ship.Position.Y,
													(int)m_Player1Ship.Width,
													(int)m_Player1Ship.Height);
			// Built in every mode, but only tested when there are two players.
			Rectangle player2Rect = new Rectangle((int)m_Player2Ship.Position.X,
													(int)m_Player2Ship.Position.Y,
													(int)m_Player2Ship.Width,
													(int)m_Player2Ship.Height);
			Rectangle MotherShipRect = new Rectangle((int)m_EnemyMotherShip.Position.X,
													(int)m_EnemyMotherShip.Position.Y,
													(int)m_EnemyMotherShip.Width,
													(int)m_EnemyMotherShip.Height);
			// Vibration lengths are in milliseconds: 12 for an invader hit, 230 for a player hit,
			// 312 or 412 for ship contact and 412 for a mothership hit.
			Vibrator vibrator = (Vibrator)global::Android.App.Application.Context.GetSystemService(Context.VibratorService);

			// Checking collison with the Defence Wall:

			foreach (DefenceWall item in m_WallArray.Walls)
			{
				Rectangle wallRect = new Rectangle((int)item.Position.X,
													(int)item.Position.Y,
													(int)item.Width,
													(int)item.Height);
				foreach (Bullet item1 in m_Player1Ship.Bullets)
				{
					Rectangle bulletRect = new Rectangle((int)item1.Position.X,
														(int)item1.Position.Y,
														(int)item1.Width,
														(int)item1.Height);
					if (m_CollisionSystem.DetectCollision(wallRect, bulletRect)
						&& item1.Visible)
					{
						item1.Visible = true;
						// The pixel test runs only when the rectangles overlap; the wall sound
						// plays only when it returns true.
						if (m_CollisionSystem.PixelBasedcollision(item, item1, item.WallPixels, item1.BulletPixels, true, 0f, 0.55f))
						{
							(m_Game as InvadersGame).InvadersGameSounds.BulletCollidedWallSound();
						}
					}
				}
				if ((m_Game as InvadersGame).NumberOfPlayers == 2)
				{
					foreach (Bullet item1 in m_Player2Ship.Bullets)
					{
						Rectangle bulletRect = new Rectangle((int)item1.Position.X,
															(int)item1.Position.Y,
															(int)item1.Width,
															(int)item1.Height);
						if (m_CollisionSystem.DetectCollision(wallRect, bulletRect)
							&& item1.Visible)
						{
							item1.Visible = true;
							if (m_CollisionSystem.PixelBasedcollision(item, item1, item.WallPixels, item1.BulletPixels, true, 0f, 0.55f))
							{
								(m_Game as InvadersGame).InvadersGameSounds.BulletCollidedWallSound();
							}
						}
					}
				}
			}
			// Each invader bullet is tested against every wall, every player bullet and both
			// player ships.
			foreach (Bullet item1 in m_EnemyShipMatrix.Bullets)
			{
				///// Checking EnemyBullets against walls
				Rectangle bulletRect = new Rectangle((int)item1.Position.X,
													(int)item1.Position.Y,
													(int)item1.Width,
													(int)item1.Height);
				#region Collission Check: Player Bullets Vs Enemy's
				foreach (DefenceWall item in m_WallArray.Walls)
				{
					Rectangle wallRect = new Rectangle((int)item.Position.X,
														(int)item.Position.Y,
														(int)item.Width,
														(int)item.Height);
					if (m_CollisionSystem.DetectCollision(wallRect, bulletRect)
					&& item1.Visible)
					{
						item1.Visible = true;
						if (m_CollisionSystem.PixelBasedcollision(item, item1, item.WallPixels, item1.BulletPixels, true, 0f, 0.55f))
						{
							(m_Game as InvadersGame).InvadersGameSounds.BulletCollidedWallSound();
						}
					}
				}
				/////
				///// Checking player1 Bullets
				foreach (Bullet item in m_Player1Ship.Bullets)
				{
					Rectangle player1Bullet = new Rectangle((int)item.Position.X,
															(int)item.Position.Y,
															(int)item.Width,
															(int)item.Height);
					if (m_CollisionSystem.DetectCollision(player1Bullet, bulletRect)
						&& item1.Visible)
					{
						item1.Visible = true;
						// Random.Next(0, 4) yields 0 to 3, so in one clash out of four both
						// bullets vanish; otherwise only the player's bullet disappears and the
						// invader bullet keeps flying.
						if (new Random().Next(0, 4) == 1)
						{
							item1.Visible = false;
							item.Visible = false;
						}
						else
						{
							item.Visible = false;
						}

					}

				}
				/////
				///// Checking player2 Bullets VS. Enemy Bullets
				if ((m_Game as InvadersGame).NumberOfPlayers == 2)
				{
					foreach (Bullet item in m_Player2Ship.Bullets)
					{
						Rectangle player2Bullet = new Rectangle((int)item.Position.X,
																(int)item.Position.Y,
																(int)item.Width,
																(int)item.Height);
						if (m_CollisionSystem.DetectCollision(player2Bullet, bulletRect)
							&& item1.Visible)
						{
							item1.Visible = true;
							// Same one-in-four outcome as for player 1 bullets.
							if (new Random().Next(0, 4) == 1)
							{
								item1.Visible = false;
								item.Visible = false;
							}
							else
							{
								item.Visible = false;
							}

						}
					}
				}
				#endregion
				#region Collission Check: Enemy Bullets Vs Spaceships
				//// Checking player 1 and 2 Spaceship Collision with bullets
				if (m_CollisionSystem.DetectCollision(player1Rect, bulletRect)
					&& item1.Visible
					&& m_Player1Ship.Visible
					&& m_Player1Ship.m_GotHit == false
					&& m_Player1Ship.m_isDying == false)
				{
					// A hit needs the ship visible and neither already hit nor dying; setting
					// m_GotHit blocks further hits until it is cleared.
					vibrator.Vibrate(230);
					m_Player1Ship.m_GotHit = true;
					item1.Visible = false;
					(m_Game as InvadersGame).InvadersGameSounds.PlayerLifeLostSound();
					m_Player1Ship.m_P1PlayerLifes--;
					// The score penalty is floored at zero: 600 becomes -400, then 0.
					m_Player1Ship.m_P1GameScore -= 1000;
					if (m_Player1Ship.m_P1GameScore < 0)
					{
						m_Player1Ship.m_P1GameScore = 0;
					}
					// Losing the last life tints the ship white and marks it dying instead of
					// restarting its animations.
					if (m_Player1Ship.m_P1PlayerLifes == 0)
					{
						m_Player1Ship.TintColor = Color.White;
						m_Player1Ship.m_isDying = true;
					}
					else
					{
						m_Player1Ship.Animations.Restart();
					}
				}
				if ((m_Game as InvadersGame).NumberOfPlayers == 2)
				{
					// Player 2 hits follow the same rules, life loss and penalty as player 1.
					if (m_CollisionSystem.DetectCollision(player2Rect, bulletRect)
						&& item1.Visible
						&& m_Player2Ship.Visible
						&& m_Player2Ship.m_GotHit == false
						&& m_Player2Ship.m_isDying == false)
					{
						vibrator.Vibrate(230);
						item1.Visible = false;
						m_Player2Ship.m_GotHit = true;
						(m_Game as InvadersGame).InvadersGameSounds.PlayerLifeLostSound();
						m_Player2Ship.m_P2PlayerLifes--;
						m_Player2Ship.m_P2GameScore -= 1000;
						if (m_Player2Ship.m_P2GameScore < 0)
						{
							m_Player2Ship.m_P2GameScore = 0;
						}
						if (m_Player2Ship.m_P2PlayerLifes == 0)
						{
							m_Player2Ship.TintColor = Color.White;
							m_Player2Ship.m_isDying = true;
						}
						else
						{
							m_Player2Ship.Animations.Restart();
						}
					}
				}
				#endregion
			}
			#region Collission Check: Invaders Vs Defence Wall
			// Each visible invader is tested against walls, player bullets, the mothership check
			// and the player ships.
			Sprite[,] matrix = m_EnemyShipMatrix.m_EnemyMatrix;
			for (var i = matrix.GetLowerBound(0); i <= matrix.GetUpperBound(0); i++)
			{
				for (var j = matrix.GetLowerBound(1); j <= matrix.GetUpperBound(1); j++)
				{
					Sprite SpaceShip = matrix[i, j];

					Rectangle invadersRect = new Rectangle((int)SpaceShip.Position.X,
															(int)SpaceShip.Position.Y,
															(int)SpaceShip.Width,
															(int)SpaceShip.Height);
					#region Collission Check: Invader Vs Wall
					foreach (DefenceWall wall in m_WallArray.Walls)
					{
						Rectangle wallRect = new Rectangle((int)wall.Position.X,
															(int)wall.Position.Y,
															(int)wall.Width,
															(int)wall.Height);
						// The wall test picks the ShipPixels of the invader's concrete type; its
						// result is not used here.
						if (m_CollisionSystem.DetectCollision(wallRect, invadersRect)
							&& SpaceShip.Visible)
						{
							SpaceShip.Visible = true;
							if (SpaceShip is EnemyShipType1)
							{
								m_CollisionSystem.PixelBasedcollision(wall, SpaceShip, wall.WallPixels, (SpaceShip as EnemyShipType1).ShipPixels, false, 0f, 0f);
							}
							if (SpaceShip is EnemyShipType2)
							{
								m_CollisionSystem.PixelBasedcollision(wall, SpaceShip, wall.WallPixels, (SpaceShip as EnemyShipType2).ShipPixels, false, 0f, 0f);
							}
							if (SpaceShip is EnemyShipType3)
							{
								m_CollisionSystem.PixelBasedcollision(wall, SpaceShip, wall.WallPixels, (SpaceShip as EnemyShipType3).ShipPixels, false, 0f, 0f);
							}
						}
					}
					#endregion
					#region Collission Check: Invather Vs Player 1's Bullets
					foreach (Bullet bullet in m_Player1Ship.Bullets)
					{
						Rectangle bulletRect = new Rectangle((int)bullet.Position.X,
															(int)bullet.Position.Y,
															(int)bullet.Width,
															(int)bullet.Height);
						// A hit calls OnCollision, raises grid speed and adds points once per
						// invader, guarded by m_isDying: 250 for type 1, 180 for type 2, 120 for
						// type 3.
						if (m_CollisionSystem.DetectCollision(bulletRect, invadersRect)
							&& SpaceShip.Visible
							&& bullet.Visible)
						{
							vibrator.Vibrate(12);
							m_CollisionSystem.OnCollision(bullet, SpaceShip);
							SpaceShip.Visible = true;
							m_EnemyShipMatrix.IncreaseSpeedIfEnemyDie(m_EnemyShipMatrix.m_SpeedIncreseIfEnemyDie);
							if ((SpaceShip is EnemyShipType1) && !(SpaceShip as EnemyShipType1).m_isDying)
							{
								m_Player1Ship.m_P1GameScore += 250;
								(SpaceShip as EnemyShipType1).m_isDying = true;
							}
							if ((SpaceShip is EnemyShipType2) && !(SpaceShip as EnemyShipType2).m_isDying)
							{
								m_Player1Ship.m_P1GameScore += 180;
								(SpaceShip as EnemyShipType2).m_isDying = true;
							}
							if ((SpaceShip is EnemyShipType3) && !(SpaceShip as EnemyShipType3).m_isDying)
							{
								m_Player1Ship.m_P1GameScore += 120;
								(SpaceShip as EnemyShipType3).m_isDying = true;
							}
							(m_Game as InvadersGame).InvadersGameSounds.EnemyShipExplosionSound();
							// The bonus is added when CurrentGameLevel % GameLevelsModulo is 1;
							// with a modulo of 4 that is levels 1, 5 and 9.
							if ((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo == 1)
							{
								m_Player1Ship.m_P1GameScore += m_Player1Ship.m_P1BonusScore;
							}
						}

						// This test sits inside the invader loop, so it repeats for each grid
						// cell; a mothership hit is worth 750 plus the same level bonus.
						if (m_CollisionSystem.DetectCollision(bulletRect, MotherShipRect)
							&& bullet.Visible
							&& m_EnemyMotherShip.Visible)
						{
							vibrator.Vibrate(412);
							m_CollisionSystem.OnCollision(bullet, m_EnemyMotherShip);
							m_EnemyMotherShip.Visible = true;
							m_Player1Ship.m_P1GameScore += 750;
							if ((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo == 1)
							{
								m_Player1Ship.m_P1GameScore += m_Player1Ship.m_P1BonusScore;
							}
							m_EnemyMotherShip.m_isDying = true;
							(m_Game as InvadersGame).InvadersGameSounds.EnemyMothershipExplosionSound();
							m_EnemyMotherShip.Animations.Restart();
						}
					}
					#endregion
					#region Collission Check: Invader Vs Player1
					// Checking Player 1 Vs Invaders Collision
					if (m_CollisionSystem.DetectCollision(player1Rect, invadersRect) && SpaceShip.Visible)
					{
						// An invader touching player 1 ends the game at once through m_IsGameOver.
						vibrator.Vibrate(312);
						m_CollisionSystem.OnCollision(m_Player1Ship, SpaceShip);
						m_IsGameOver = true;
					}
					#endregion
					#region Collission Check: Invather Vs Player 2 and its Bullets
					// Check for Player 2:
					if ((m_Game as InvadersGame).NumberOfPlayers == 2)
					{
						// Player 2 bullets score by the same table and bonus rule, credited to
						// m_P2GameScore.
						foreach (Bullet bullet in m_Player2Ship.Bullets)
						{
							Rectangle bulletRect = new Rectangle((int)bullet.Position.X,
																(int)bullet.Position.Y,
																(int)bullet.Width,
																(int)bullet.Height);
							if (m_CollisionSystem.DetectCollision(bulletRect, invadersRect)
								&& SpaceShip.Visible
								&& bullet.Visible)
							{
								vibrator.Vibrate(12);
								m_CollisionSystem.OnCollision(bullet, SpaceShip);
								SpaceShip.Visible = true;
								m_EnemyShipMatrix.IncreaseSpeedIfEnemyDie(m_EnemyShipMatrix.m_SpeedIncreseIfEnemyDie);
								if ((SpaceShip is EnemyShipType1) && !(SpaceShip as EnemyShipType1).m_isDying)
								{
									m_Player2Ship.m_P2GameScore += 250;
									(SpaceShip as EnemyShipType1).m_isDying = true;
								}
								if ((SpaceShip is EnemyShipType2) && !(SpaceShip as EnemyShipType2).m_isDying)
								{
									m_Player2Ship.m_P2GameScore += 180;
									(SpaceShip as EnemyShipType2).m_isDying = true;
								}
								if ((SpaceShip is EnemyShipType3) && !(SpaceShip as EnemyShipType3).m_isDying)
								{
									m_Player2Ship.m_P2GameScore += 120;
									(SpaceShip as EnemyShipType3).m_isDying = true;
								}
								(m_Game as InvadersGame).InvadersGameSounds.EnemyShipExplosionSound();
								if ((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo == 1)
								{
									m_Player2Ship.m_P2GameScore += m_Player2Ship.m_P2BonusScore;
								}
							}

							if (m_CollisionSystem.DetectCollision(bulletRect, MotherShipRect)
								&& bullet.Visible
								&& m_EnemyMotherShip.Visible)
							{
								vibrator.Vibrate(412);
								m_CollisionSystem.OnCollision(bullet, m_EnemyMotherShip);
								m_EnemyMotherShip.Visible = true;
								m_Player2Ship.m_P2GameScore += 750;
								if ((m_Game as InvadersGame).CurrentGameLevel % (m_Game as InvadersGame).GameLevelsModulo == 1)
								{
									m_Player2Ship.m_P2GameScore += m_Player2Ship.m_P2BonusScore;
								}
								m_EnemyMotherShip.m_isDying = true;
								(m_Game as InvadersGame).InvadersGameSounds.EnemyMothershipExplosionSound();
								m_EnemyMotherShip.Animations.Restart();
							}
						}
						// An invader touching player 2 also ends the game at once.
						if (m_CollisionSystem.DetectCollision(player2Rect, invadersRect) && SpaceShip.Visible)
						{
							vibrator.Vibrate(412);
							m_CollisionSystem.OnCollision(m_Player2Ship, SpaceShip);
							m_IsGameOver = true;
						}
					}
					#endregion
				}
			}
			#endregion
		}
		#endregion
	}
}
