/*
 * Checks the game's rules end to end through GameHarness. Each test builds its own harness in a
 * using block, drives the screens with StartPlay, Step, Tap and Press, and then inspects the
 * sprites, scores and screens that result. Private state is read and written by passing the field
 * name as a string to GameHarness.Get and Set, so those strings must match the field names. Most
 * tests place a sprite by hand or shoot straight at it, then run one Step so the game's own
 * collision and scoring code settles the outcome.
 */
using System;
using System.Linq;
using System.Threading;
using Infrastructure.Managers;
using Infrastructure.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using SpaceInvaders.GameMenus;
using SpaceInvaders.GameObjects;
using SpaceInvaders.GameObjects.Items;
using SpaceInvaders.GameObjects.SpaceShips;
using SpaceInvaders.GameObjects.Systems;
using SpaceInvaders.GameScreens;
using Xunit;

namespace InvadersAndroidGame.Tests
{
    /// <summary>
    /// The rules and branches that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void Scoring_InvadersPay250_180_120AndTheMothership750_OnceEach_AndADyingInvaderEndsHidden()
        {
            using (GameHarness harness = new GameHarness())
            {
                PlayScreen playScreen = harness.StartPlay();
                Player1SpaceShip player1 = GameHarness.Player1(playScreen);
                Sprite[,] invaders = GameHarness.Matrix(playScreen).m_EnemyMatrix;
                // These are running totals. The first kill of the top-row invader pays 250, and a
                // second shot at the same invader adds nothing. Row 1 adds 180 (250 + 180 = 430),
                // and row 3 adds 120 (430 + 120 = 550).
                int[] expected = { 250, 250, 430, 550 };
                Sprite[] targets = { invaders[0, 0], invaders[0, 0], invaders[1, 0], invaders[3, 0] };
                for (int i = 0; i < targets.Length; i++)
                {
                    // Each shot is aimed at its target and settled by a single Step before the
                    // score is checked.
                    GameHarness.ShootAt(playScreen, targets[i]);
                    harness.Step();
                    Assert.Equal(expected[i], player1.m_P1GameScore);
                }

                // Invader kills vibrate for 12 ms, while the mothership hit below vibrates for 412
                // ms.
                Assert.Contains("Vibrator: vibrate 12 ms", harness.Output);
                Sprite motherShip = GameHarness.Get<EnemyMotherShip>(playScreen, "m_EnemyMotherShip");
                GameHarness.Set(motherShip, "m_RandomTimeBetweenApperances", 100);
                // The mothership's appearance timer is set and the ship is placed on screen at
                // (300, 20) so the shot can land on it.
                motherShip.Position = new Vector2(300, 20);
                GameHarness.ShootAt(playScreen, motherShip);
                harness.Step();
                // The mothership pays 750, which on top of the 550 from the invaders gives 1300.
                Assert.Equal(1300, player1.m_P1GameScore);
                Assert.Contains("Vibrator: vibrate 412 ms", harness.Output);
                // A hit invader is not hidden at once: it stays visible through the frame of the
                // hit and is hidden within the next 100 steps.
                Assert.True(invaders[0, 0].Visible);
                harness.Step(100);
                Assert.False(invaders[0, 0].Visible);
            }
        }

        [Fact]
        public void TwoPlayerResult_NamesTheHigherScorerFirst_OrATie()
        {
            using (GameHarness harness = new GameHarness())
            {
                // The winner's line comes first and the winner's score is listed first. On a tie,
                // the Red score is listed first.
                string[] expected =
                {
                    "Red Player WON!\n\n\nRed Player Score: 300\n\nBlue Player Score: 200",
                    "Blue Player WON!\n\n\nBlue Player Score: 300\n\nRed Player Score: 200",
                    "It's a tie!\n\n\nRed Player Score: 200\n\nBlue Player Score: 200"
                };
                int[,] scores = { { 300, 200 }, { 200, 300 }, { 200, 200 } };
                for (int i = 0; i < expected.Length; i++)
                {
                    // Each round starts a fresh play screen with Space passed to StartPlay, then
                    // writes both scores directly before ending the game.
                    PlayScreen playScreen = harness.StartPlay(Keys.Space);
                    GameHarness.Player1(playScreen).m_P1GameScore = scores[i, 0];
                    playScreen.m_Player2Ship.m_P2GameScore = scores[i, 1];
                    // gameOver is private, so it is called through reflection. It replaces the
                    // play screen with a GameOverScreen, whose text is read back from m_Message.
                    playScreen.GetType().GetMethod("gameOver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(playScreen, null);
                    Assert.IsType<GameOverScreen>(harness.Screen);
                    Assert.Equal(expected[i], GameHarness.Get<string>(harness.Screen, "m_Message"));
                    // Enter leaves the game over screen so the next round can start play again.
                    harness.Press(Keys.Enter);
                }
            }
        }

        [Fact]
        public void InvaderGrid_StepsSideways_TurnsAndDropsAtAnEdge_AndSpeedsUp()
        {
            using (GameHarness harness = new GameHarness())
            {
                PlayScreen playScreen = harness.StartPlay();
                EnemyShipMatrix matrix = GameHarness.Matrix(playScreen);
                Sprite first = matrix.m_EnemyMatrix[0, 0];
                Sprite last = matrix.m_EnemyMatrix[0, 6];
                Vector2 start = first.Position;
                // With the movement timer zeroed, the first 0.2 s call leaves the grid in place.
                // The second call brings the total to 0.4 s and moves the grid 16 pixels right, so
                // one jump takes more than 0.2 s and at most 0.4 s.
                GameHarness.Set(matrix, "m_TimeCounterForEnemyMatrixMovement", 0f);
                matrix.MatrixMovement(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.2)));
                Assert.Equal(start, first.Position);
                matrix.MatrixMovement(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.2)));
                Assert.Equal(start + new Vector2(16, 0), first.Position);
                // Shifting every invader by this amount puts the right edge of column 6 ten pixels
                // inside the viewport, close enough that the next jump turns instead of stepping
                // right.
                float shift = harness.Game.GraphicsDevice.Viewport.Width - last.WidthBeforeScale - last.Position.X - 10;
                foreach (Sprite invader in matrix.m_EnemyMatrix)
                {
                    invader.Position += new Vector2(shift, 0);
                }

                start = first.Position;
                matrix.MatrixMovement(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.4)));
                // At the edge the grid drops by half an invader's height instead of stepping
                // sideways, and the jump interval shrinks to 0.384 s.
                Assert.Equal(start + new Vector2(0, first.Height / 2), first.Position);
                Assert.Equal(0.384f, GameHarness.Get<float>(matrix, "m_TimeBetweenJumps"), 5);
                matrix.MatrixMovement(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.384)));
                // After the turn, the next jump moves the grid 16 pixels to the left.
                Assert.Equal(start.X - 16, first.Position.X, 3);
                // Each invader death multiplies the jump interval by 0.977, here 0.384 × 0.977.
                matrix.IncreaseSpeedIfEnemyDie(matrix.m_SpeedIncreseIfEnemyDie);
                Assert.Equal(0.384f * 0.977f, GameHarness.Get<float>(matrix, "m_TimeBetweenJumps"), 5);
            }
        }

        [Fact]
        public void InvaderShot_WithNoInvaderVisible_NobodyShootsAndTheShotReturns()
        {
            using (GameHarness harness = new GameHarness())
            {
                // Invader shooting is switched on and then every invader is hidden, so
                // MatrixShooting has no invader that can fire.
                PlayScreen playScreen = harness.StartPlay(i_InvadersShoot: true);
                EnemyShipMatrix matrix = GameHarness.Matrix(playScreen);
                foreach (Sprite invader in matrix.m_EnemyMatrix)
                {
                    invader.Visible = false;
                }

                int bullets = matrix.Bullets.Count;
                // The call runs on a background thread joined with a 5 s limit, so a search that
                // never ends fails the test instead of hanging it. Because the thread is a
                // background thread, it does not keep the process alive.
                Thread shot = new Thread(() => matrix.MatrixShooting(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1)))) { IsBackground = true };
                shot.Start();
                Assert.True(shot.Join(5000));
                // No bullet is added when no invader can shoot.
                Assert.Equal(bullets, matrix.Bullets.Count);
            }
        }

        [Fact]
        public void InvaderLanding_AtTheBottomOrOnThePlayer_EndsTheGame()
        {
            using (GameHarness harness = new GameHarness())
            {
                PlayScreen playScreen = harness.StartPlay();
                Sprite invader = GameHarness.Matrix(playScreen).m_EnemyMatrix[4, 0];
                // An invader in row 4 is moved so its bottom edge meets the bottom of the
                // viewport, and one Step is enough to end the game.
                invader.Position = new Vector2(invader.Position.X, harness.Game.GraphicsDevice.Viewport.Height - invader.Height);
                harness.Step();
                Assert.True(GameHarness.Get<bool>(playScreen, "m_IsGameOver"));
                // Play restarts after the game over, and this time an invader is placed on Player
                // 1's position, which also ends the game.
                playScreen = harness.StartPlayAfterGameOver();
                invader = GameHarness.Matrix(playScreen).m_EnemyMatrix[4, 3];
                invader.Position = GameHarness.Player1(playScreen).Position;
                harness.Step();
                Assert.True(GameHarness.Get<bool>(playScreen, "m_IsGameOver"));
            }
        }

        [Fact]
        public void Levels_AddAColumnAfterTheFirst_AndMoveTheWallsFromTheSecond()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Step();
                // Level 1 has 7 columns and still walls. Levels 2 and 3 have 8 columns, with walls
                // moving at 55 and then 57.75 (55 × 1.05). Level 7 is back to 7 columns and still
                // walls.
                int[] levels = { 1, 2, 3, 7 };
                int[] columns = { 7, 8, 8, 7 };
                float[] wallSpeeds = { 0, 55, 57.75f, 0 };
                for (int i = 0; i < levels.Length; i++)
                {
                    harness.Game.CurrentGameLevel = levels[i];
                    // A new matrix and a new wall are built after each level change, since their
                    // column count and wall speed differ by level. The Step above creates the
                    // screen the matrix is attached to.
                    EnemyShipMatrix matrix = new EnemyShipMatrix(harness.Screen, harness.Game, null, null, null);
                    Assert.Equal(columns[i], matrix.m_EnemyMatrixColumnSize);
                    Assert.Equal(wallSpeeds[i], new DefenceWall(harness.Game).Velocity.X, 3);
                }
            }
        }

        [Fact]
        public void SoundSystem_MuteSavesAndUnmuteRestoresMusicAndEffects_VolumesStepBy10AndWrap()
        {
            using (GameHarness harness = new GameHarness())
            {
                SoundSystem sounds = harness.Game.InvadersGameSounds;
                sounds.BackgroundMusicVolumeIncreaseBy10Percent();
                sounds.BackgroundMusicVolumeIncreaseBy10Percent();
                // Muting sets both volumes to zero, along with the effect instances played
                // afterwards. A raise while muted is ignored. Unmuting restores the saved levels,
                // 10 and 100, rather than applying the ignored raise.
                sounds.MuteAllSounds();
                Assert.True(sounds.IsSoundMute);
                Assert.Equal(new[] { 0f, 0f }, new[] { sounds.BackgroundMusicVolume, sounds.SoundsEffectsVolume });
                sounds.EnemyShipFiringSound();
                Assert.Equal(0, GameHarness.Get<SoundEffectInstance>(sounds, "m_EnemyShipFiringSoundInstance").Volume);
                sounds.BackgroundMusicVolumeIncreaseBy10Percent();
                Assert.Equal(0, sounds.BackgroundMusicVolume);
                sounds.UnMuteAllSounds();
                Assert.False(sounds.IsSoundMute);
                Assert.Equal(new[] { 10f, 100f }, new[] { sounds.BackgroundMusicVolume, sounds.SoundsEffectsVolume });
                sounds.BackgroundMusicVolumeIncreaseBy10Percent();
                // The volume is a percentage: 20 becomes 0.2 on the menu music instance.
                Assert.Equal(20, sounds.BackgroundMusicVolume);
                Assert.Equal(0.2f, GameHarness.Get<SoundEffectInstance>(sounds, "m_MenuOpeningMusicInstance").Volume, 3);
                // Effects wrap from 100 to 0 on the first raise and go to 10 on the second.
                sounds.SoundsEffectsVolumeIncreaseBy10Percent();
                sounds.SoundsEffectsVolumeIncreaseBy10Percent();
                Assert.Equal(10, sounds.SoundsEffectsVolume);
            }
        }

        [Fact]
        public void OptionsEntries_ChangeWhatTheyName_AndAutoShootingFiresInTheNextGame()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Step();
                // Taps are screen coordinates, first on the main menu and then on the options
                // list, whose entries sit about 42 pixels apart at y 80, 122, 164, 205 and 247.
                harness.Tap(233, 407);
                Assert.IsType<Options>(harness.Screen);
                SoundSystem sounds = harness.Game.InvadersGameSounds;
                // The first two entries turn on tilt controls and auto shooting.
                harness.Tap(200, 80);
                harness.Tap(200, 122);
                Assert.True(harness.Game.TiltControls && harness.Game.AutoShooting);
                // Two taps at y 205 and one at y 247 leave music at 10 and effects at 0. As in the
                // sound test, effects wrap from 100 to 0.
                harness.Tap(200, 205);
                harness.Tap(200, 205);
                harness.Tap(200, 247);
                Assert.Equal(new[] { 10f, 0f }, new[] { sounds.BackgroundMusicVolume, sounds.SoundsEffectsVolume });
                // The entry at y 164 toggles mute on and then off again.
                harness.Tap(200, 164);
                Assert.True(sounds.IsSoundMute);
                harness.Tap(200, 164);
                Assert.False(sounds.IsSoundMute);
                // With auto shooting on, Player 1 has fired within 40 steps of a new game without
                // any fire input.
                harness.Tap(130, 290);
                PlayScreen playScreen = harness.StartPlay();
                harness.Step(40);
                Assert.NotEmpty(GameHarness.Player1(playScreen).Bullets);
            }
        }

        [Fact]
        public void ScreensManager_EscapeOnTheLastScreen_LeavesNoScreenAndTheGameExits()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Step();
                ScreensMananger screensManager = harness.Screen.ScreensManager;
                // The current screen is removed so that the GameOverScreen set next is the only
                // screen.
                screensManager.Remove(harness.Screen);
                screensManager.SetCurrentScreen(new GameOverScreen(harness.Game, "Your Score: 0 Points"));
                Assert.IsType<GameOverScreen>(harness.Screen);
                // Escape on that last screen closes it, which leaves no current screen and asks
                // the game to exit.
                harness.Press(Keys.Escape);
                Assert.Null(harness.Screen);
                Assert.True(harness.ExitRequested);
            }
        }

        [Fact]
        public void WallHit_ErasesTheWallsPixelsWhereTheBulletOverlaps_HidesTheBulletAndShowsOnlyOnThatWall()
        {
            using (GameHarness harness = new GameHarness())
            {
                PlayScreen playScreen = harness.StartPlay();
                Sprite[] walls = GameHarness.Get<DefenceWallArray>(playScreen, "m_WallArray").Walls;
                DefenceWall wall = (DefenceWall)walls[1];
                // Shooting at the wall at index 1 and stepping once settles the bullet against
                // that wall's pixels.
                Bullet bullet = GameHarness.ShootAt(playScreen, wall);
                harness.Step();
                // Pixels the bullet overlaps are erased by making them transparent (alpha 0), and
                // the bullet is hidden.
                Assert.Contains(wall.WallPixels, i_Pixel => i_Pixel.A == 0);
                Assert.False(bullet.Visible);
                // The texture is read back and must match WallPixels, so the erased pixels are
                // what gets drawn.
                Color[] drawn = new Color[wall.WallPixels.Length];
                wall.Texture.GetData(drawn);
                Assert.Equal(wall.WallPixels, drawn);
                ((DefenceWall)walls[2]).Texture.GetData(drawn);
                // The wall at index 2 has no transparent pixel, so the erasure reached only the
                // texture of the wall that was hit.
                Assert.DoesNotContain(drawn, i_Pixel => i_Pixel.A == 0);
            }
        }
    }
}
