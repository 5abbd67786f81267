using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Infrastructure.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SpaceInvaders.GameMenus;
using SpaceInvaders.GameObjects;
using SpaceInvaders.GameObjects.Items;
using SpaceInvaders.GameScreens;
using Xunit;

namespace InvadersAndroidGame.Tests
{
    /// <summary>
    /// One test for each job the program offers, run through the game as the program joins it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// This test needs the built program, the dotnet host, xdotool, import and an X display,
        /// since it drives a real window rather than the harness.
        /// </summary>
        [Fact]
        public void Start_LauncherRunsActivity1IntoTheWelcomeMenu_AndEscapeQuits()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet", "InvadersAndroidGame.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            Process game = Process.Start(startInfo);
            try
            {
                // Each ReadLine blocks until the line arrives, so these three checks also wait for
                // startup: the activity's create line, then the AndroidGameActivity line printed
                // once the SDL event watch is added, then the sign-in line from
                // GoogleApiClient.Connect.
                Assert.Equal("Activity: create Activity1", game.StandardOutput.ReadLine());
                Assert.Equal("AndroidGameActivity: the left mouse button is the touch screen", game.StandardOutput.ReadLine());
                Assert.Equal("Play Games: signed in as the local player", game.StandardOutput.ReadLine());
                // With --sync, the search waits until a window of that process exists and prints
                // its id; Trim drops the newline so the id fits into the next command.
                string window = run("xdotool", "search --sync --pid " + game.Id).Trim();
                // The pause lets the menu be drawn before a pixel is sampled; sampling earlier
                // could read an empty window.
                Thread.Sleep(1500);
                // The Play entry of the menu is drawn lime.
                Assert.Contains("#00FF00", run("import", "-window root -depth 8 -crop 1x1+233+243 txt:-"));
                // The key is held for a few frames, as a player's press is.
                run("xdotool", "windowfocus " + window + " keydown Escape sleep 0.1 keyup Escape");
                // Escape must end the program on its own: WaitForExit gives up after ten seconds
                // and fails the test instead of hanging, and exit code 0 means Main returned
                // normally.
                Assert.True(game.WaitForExit(10000));
                Assert.Equal(0, game.ExitCode);
            }
            finally
            {
                // A program still running after a failed check is killed, so it does not outlive
                // the test run.
                if (!game.HasExited)
                {
                    game.Kill();
                }
            }
        }

        [Fact]
        public void OnePlayerGame_EnterCountsDownToFiveRowsOfSevenInvaders_ShipMovesAndFiresOncePerPress()
        {
            using (GameHarness harness = new GameHarness())
            {
                Assert.IsType<WelcomeScreen>(harness.Screen);
                // Enter is held in the frame the tap ends; the single screen left afterwards shows
                // the welcome screen was replaced, not kept under the countdown.
                harness.Tap(700, 20, Keys.Enter);
                Assert.IsType<LevelTransitionScreen>(Assert.Single(harness.Screens));
                // The countdown has to outlast 170 frames (about 2.83 s at 60 frames a second) yet
                // reach play within 15 more, so by 185 frames (about 3.08 s) at most.
                harness.Step(170);
                Assert.IsType<LevelTransitionScreen>(harness.Screen);
                Assert.True(harness.StepUntil(() => harness.Screen is PlayScreen, 15));
                harness.Step();
                PlayScreen playScreen = (PlayScreen)harness.Screen;
                Sprite[,] invaders = GameHarness.Matrix(playScreen).m_EnemyMatrix;
                // Dimension 0 is the rows and dimension 1 the columns, so a level-1 grid is 5 by
                // 7.
                Assert.Equal(new[] { 5, 7 }, new[] { invaders.GetLength(0), invaders.GetLength(1) });
                // Every invader must match the first one's width to three decimal places.
                Assert.All(invaders.Cast<Sprite>(), i_Invader => Assert.Equal(invaders[0, 0].Width, i_Invader.Width, 3));
                Player1SpaceShip player1 = GameHarness.Player1(playScreen);
                float startX = player1.Position.X;
                // Press holds the key for 10 frames and releases it for one more; over those
                // frames the ship must move more than 60 units to the right.
                harness.Press(Keys.Right, 10);
                Assert.True(player1.Position.X > startX + 60);
                // Holding A for 10 frames still leaves a single bullet, so firing happens once per
                // press, not once a frame.
                harness.Press(Keys.A, 10);
                Assert.Single(player1.Bullets);
                Assert.False(GameHarness.Get<bool>(playScreen, "m_IsGameOver"));
                // Screen Y grows downward, so a smaller Y after one step means the bullet climbs.
                float bulletY = player1.Bullets[0].Position.Y;
                harness.Step();
                Assert.True(player1.Bullets[0].Position.Y < bulletY);
            }
        }

        [Fact]
        public void TwoPlayerGame_SpaceAddsPlayer2_WhoMovesWithDAndFiresWithW()
        {
            using (GameHarness harness = new GameHarness())
            {
                PlayScreen playScreen = harness.StartPlay(Keys.Space);
                Player2SpaceShip player2 = playScreen.m_Player2Ship;
                Assert.Equal(2, harness.Game.NumberOfPlayers);
                Assert.True(player2.Visible && player2.Enabled);
                // Player 2 starts to the left of player 1.
                Assert.True(player2.Position.X < GameHarness.Player1(playScreen).Position.X);
                float startX = player2.Position.X;
                harness.Press(Keys.D, 10);
                Assert.True(player2.Position.X > startX + 60);
                harness.Press(Keys.W);
                Assert.Single(player2.Bullets);
            }
        }

        [Fact]
        public void EnemyHit_CostsALifeAnd1000Points_NeverBelowZero_VibratesAndTheShipBlinksBackToItsStart()
        {
            using (GameHarness harness = new GameHarness())
            {
                // The invaders fire here, since the test needs an enemy bullet to exist.
                PlayScreen playScreen = harness.StartPlay(i_InvadersShoot: true);
                Player1SpaceShip player1 = GameHarness.Player1(playScreen);
                Vector2 start = player1.Position;
                // With 1500 points, one hit at 1000 points leaves 500.
                player1.m_P1GameScore = 1500;
                // Moving the ship away first makes its later return to the recorded start
                // something the test can see.
                harness.Press(Keys.Left, 20);
                Assert.True(harness.StepUntil(() => GameHarness.Matrix(playScreen).Bullets.Count > 0));
                // Freezing the enemy bullet on the ship makes the next step a hit, wherever the
                // bullet was fired from.
                Bullet enemyBullet = (Bullet)GameHarness.Matrix(playScreen).Bullets[0];
                enemyBullet.Velocity = Vector2.Zero;
                enemyBullet.Position = player1.Position;
                harness.Step();
                Assert.Equal(2, player1.m_P1PlayerLifes);
                Assert.Equal(500, player1.m_P1GameScore);
                Assert.Contains("Vibrator: vibrate 230 ms", harness.Output);
                // The ship must disappear within 10 frames, blinking, and after 125 more frames be
                // visible again at its starting X, to 0 decimal places.
                Assert.True(harness.StepUntil(() => !player1.Visible, 10));
                harness.Step(125);
                Assert.True(player1.Visible);
                Assert.Equal(start.X, player1.Position.X, 0);
                // Clearing m_GotHit and showing the bullet again set up a second hit: 500 - 1000
                // would be -500, but the score stops at 0.
                player1.m_GotHit = false;
                enemyBullet.Visible = true;
                enemyBullet.Position = player1.Position;
                harness.Step();
                Assert.Equal(0, player1.m_P1GameScore);
            }
        }

        [Fact]
        public void NextLevel_NoInvaderLeft_RaisesTheLevelAndCountsDownToAWiderGridWithMovingWalls()
        {
            using (GameHarness harness = new GameHarness())
            {
                PlayScreen playScreen = harness.StartPlay();
                // Hiding every invader is how the grid is emptied; the next step finds no invader
                // left.
                foreach (Sprite invader in GameHarness.Matrix(playScreen).m_EnemyMatrix)
                {
                    invader.Visible = false;
                }

                harness.Step();
                Assert.Equal(2, harness.Game.CurrentGameLevel);
                Assert.IsType<LevelTransitionScreen>(harness.Screen);
                Assert.True(harness.StepUntil(() => harness.Screen is PlayScreen));
                harness.Step();
                playScreen = (PlayScreen)harness.Screen;
                // Level 2's grid has 8 columns, one more than level 1's 7.
                Assert.Equal(8, GameHarness.Matrix(playScreen).m_EnemyMatrix.GetLength(1));
                Sprite wall = GameHarness.Get<DefenceWallArray>(playScreen, "m_WallArray").Walls[0];
                float wallX = wall.Position.X;
                harness.Step(10);
                Assert.True(wall.Position.X > wallX);
            }
        }

        [Fact]
        public void GameOver_AfterTheLastLife_ShowsTheScoreAndTheAdOnce_EnterStartsOverAtLevel1()
        {
            using (GameHarness harness = new GameHarness())
            {
                PlayScreen playScreen = harness.StartPlay();
                // Level 3 is set so that the later return to level 1 can be seen.
                harness.Game.CurrentGameLevel = 3;
                Player1SpaceShip player1 = GameHarness.Player1(playScreen);
                player1.m_P1GameScore = 1230;
                player1.m_P1PlayerLifes = 0;
                // With no lives left, the game over must come after 140 frames but within 160.
                harness.Step(140);
                Assert.IsType<PlayScreen>(harness.Screen);
                Assert.True(harness.StepUntil(() => harness.Screen is GameOverScreen, 20));
                Assert.Equal("Your Score: 1230 Points", GameHarness.Get<string>(harness.Screen, "m_Message"));
                // Across everything printed, exactly one line shows an ad.
                Assert.Single(harness.Output.Split('\n'), i_Line => i_Line.StartsWith("Ads: interstitial ad"));
                // The last submit line decides, so earlier submissions do not mask the final
                // score.
                Assert.Equal("Play Games: submit score 1230 to LEADERBOARD_ID_PLACEHOLDER", harness.Output.Split('\n').Last(i_Line => i_Line.StartsWith("Play Games: submit")));
                harness.Step(60);
                // After 60 frames, the game-over sprite's X scale equals the game's screen scale
                // to one decimal place.
                Assert.Equal(harness.Game.scaleToScreenResolution().X, GameHarness.Get<Sprite>(harness.Screen, "m_GameOverSprite").Scales.X, 1);
                harness.Tap(20, 20, Keys.Enter);
                Assert.IsType<WelcomeScreen>(harness.Screen);
                // Exactly one welcome screen is on the stack, so continuing does not pile up
                // copies.
                Assert.Single(harness.Screens, i_Screen => i_Screen is WelcomeScreen);
                Assert.Equal(1, harness.Game.CurrentGameLevel);
                Assert.Equal(0, harness.Game.Player1Score);
            }
        }

        [Fact]
        public void Options_OpensFromTheMenuAndFromPlay_BackReturnsToTheMenuOrToTheSameGame()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Step();
                harness.Tap(233, 407);
                Assert.IsType<Options>(harness.Screen);
                harness.Tap(130, 290);
                Assert.IsType<WelcomeScreen>(harness.Screen);
                PlayScreen playScreen = harness.StartPlay();
                Player1SpaceShip player1 = GameHarness.Player1(playScreen);
                player1.m_P1GameScore = 750;
                Sprite invader = GameHarness.Matrix(playScreen).m_EnemyMatrix[0, 0];
                // The invader's position is kept to show that play stands still behind the options
                // screen and moves again after returning.
                Vector2 invaderPosition = invader.Position;
                harness.Tap(20, 20);
                Assert.IsType<Options>(harness.Screen);
                harness.Step(60);
                Assert.Equal(invaderPosition, invader.Position);
                harness.Tap(130, 290);
                // Same instance and unchanged score: back returns to the game in progress rather
                // than starting a new one.
                Assert.Same(playScreen, harness.Screen);
                Assert.Equal(750, player1.m_P1GameScore);
                harness.Step(30);
                Assert.NotEqual(invaderPosition, invader.Position);
                // Holding P for five frames opens the options screen as well.
                harness.Press(Keys.P, 5);
                Assert.IsType<Options>(harness.Screen);
                harness.Tap(130, 290);
                Assert.Same(playScreen, harness.Screen);
            }
        }

        [Fact]
        public void PlayGames_IconsOpenLeaderboardAndAchievements_AndAOnePlayerGameSubmitsScoresAndUnlocks()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Step();
                harness.Tap(765, 330);
                Assert.Contains("Activity: start leaderboard YOUR_LEADERBOARD_ID for result 9002", harness.Output);
                harness.Tap(765, 410);
                Assert.Contains("Activity: start achievements for result 9004", harness.Output);
                PlayScreen playScreen = harness.StartPlay();
                // Over the next 205 frames, a one-player game with 1000 points must both submit
                // that score and unlock the achievement.
                GameHarness.Player1(playScreen).m_P1GameScore = 1000;
                harness.Step(205);
                Assert.Contains("Play Games: submit score 1000 to LEADERBOARD_ID_PLACEHOLDER", harness.Output);
                Assert.Contains("Play Games: unlock ACHIEVEMENT_ID_PLACEHOLDER_1", harness.Output);
            }
        }

        [Fact]
        public void Tilt_WithTiltControlsOn_AnAccelerometerReadingMovesPlayer1()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Game.TiltControls = true;
                PlayScreen playScreen = harness.StartPlay();
                Player1SpaceShip player1 = GameHarness.Player1(playScreen);
                float startX = player1.Position.X;
                GameHarness.Tilt("0 5 0");
                Assert.True(harness.StepUntil(() => player1.Position.X > startX + 4, 300), harness.Output);
            }
        }

        [Fact]
        public void Quit_ATapOnQuitClosesTheGame()
        {
            using (GameHarness harness = new GameHarness())
            {
                harness.Step();
                harness.Tap(395, 407);
                // ExitRequested reads the game's private exit flag, so the tap's effect is seen
                // without running the real loop.
                Assert.True(harness.ExitRequested);
            }
        }

        private static string run(string i_Program, string i_Arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(i_Program, i_Arguments) { RedirectStandardOutput = true };
            using (Process process = Process.Start(startInfo))
            {
                // The whole output is read before waiting for the exit, so a child that fills its
                // output pipe cannot stall both processes.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
