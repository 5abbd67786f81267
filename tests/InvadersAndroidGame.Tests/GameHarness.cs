using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using Android.Gms.Common.Apis;
using Android.Gms.Games;
using Infrastructure.Managers;
using Infrastructure.ObjectModel.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Infrastructure.ObjectModel;
using SpaceInvaders;
using SpaceInvaders.GameObjects;
using SpaceInvaders.GameObjects.SpaceShips;
using SpaceInvaders.GameScreens;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace InvadersAndroidGame.Tests
{
    /// <summary>
    /// Builds the game as Activity1.OnCreate does, but steps it frame by frame at 60 frames a
    /// second instead of Run, which would not return. Keys and touches go into MonoGame's own
    /// input, tilt readings into the standard input that the accelerometer stand-in reads, and
    /// what the stand-ins print is kept in Output.
    /// </summary>
    internal sealed class GameHarness : IDisposable
    {
        private const BindingFlags k_Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private static readonly StreamWriter sr_StandardInput;
        private static readonly TimeSpan sr_Frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        private readonly List<Keys> r_KeysDown;
        private readonly StringWriter r_Output = new StringWriter();
        private TimeSpan m_TotalTime;
        private int m_TouchId;

        /// <summary>
        /// The accelerometer stand-in reads the standard input from its first start on, so the
        /// tests' own pipe takes its place before any game is built.
        /// </summary>
        static GameHarness()
        {
            AnonymousPipeServerStream pipe = new AnonymousPipeServerStream(PipeDirection.Out);
            Console.SetIn(new StreamReader(new AnonymousPipeClientStream(PipeDirection.In, pipe.ClientSafePipeHandle)));
            sr_StandardInput = new StreamWriter(pipe) { AutoFlush = true };
        }

        public GameHarness(int i_NumberOfPlayers = 1)
        {
            Console.SetOut(r_Output);
            Activity1 activity = new Activity1();
            Microsoft.Xna.Framework.Game.Activity = activity;
            Activity1.googleapiclient = new GoogleApiClient.Builder(activity).AddApi(GamesClass.API).Build();
            Activity1.googleapiclient.Connect();
            Game = new InvadersGame(activity);
            Game.CurrentGameLevel = 1;
            Game.NumberOfPlayers = i_NumberOfPlayers;
            Game.EnemyMatrixColumnSizeProlongation = 0;
            r_KeysDown = (List<Keys>)typeof(Keyboard).GetField("_keys", k_Members).GetValue(null);
            r_KeysDown.Clear();
            Game.RunOneFrame();
        }

        public InvadersGame Game { get; private set; }

        public string Output
        {
            get { return r_Output.ToString(); }
        }

        public GameScreen Screen
        {
            get { return ((ScreensMananger)Game.Services.GetService(typeof(ScreensMananger))).ActiveScreen; }
        }

        public static T Get<T>(object i_Object, string i_Field)
        {
            return (T)i_Object.GetType().GetField(i_Field, k_Members).GetValue(i_Object);
        }

        public static void Set(object i_Object, string i_Field, object i_Value)
        {
            i_Object.GetType().GetField(i_Field, k_Members).SetValue(i_Object, i_Value);
        }

        public static void Tilt(string i_Reading)
        {
            sr_StandardInput.WriteLine(i_Reading);
        }

        public void Step(int i_Frames = 1)
        {
            for (int i = 0; i < i_Frames; i++)
            {
                m_TotalTime += sr_Frame;
                GameTime gameTime = new GameTime(m_TotalTime, sr_Frame);
                invoke(Game, "DoUpdate", gameTime);
                invoke(Game, "DoDraw", gameTime);
            }
        }

        /// <summary>
        /// Steps until the condition holds, for at most the given number of frames.
        /// </summary>
        public bool StepUntil(Func<bool> i_Condition, int i_MaxFrames = 600)
        {
            for (int i = 0; i < i_MaxFrames && !i_Condition(); i++)
            {
                Step();
            }

            return i_Condition();
        }

        public void Press(Keys i_Key, int i_Frames = 1)
        {
            r_KeysDown.Add(i_Key);
            Step(i_Frames);
            r_KeysDown.Remove(i_Key);
            Step();
        }

        /// <summary>
        /// Taps at the point; a key given is pressed in the frame the tap ends, the frame in which
        /// the tap's gesture is read.
        /// </summary>
        public void Tap(float i_X, float i_Y, Keys? i_KeyAsTheTapEnds = null)
        {
            m_TouchId++;
            touch(TouchLocationState.Pressed, new Vector2(i_X, i_Y));
            Step();
            touch(TouchLocationState.Released, new Vector2(i_X, i_Y));
            if (i_KeyAsTheTapEnds.HasValue)
            {
                r_KeysDown.Add(i_KeyAsTheTapEnds.Value);
            }

            Step();
            r_KeysDown.Clear();
        }

        public List<GameScreen> Screens
        {
            get { return Get<List<GameScreen>>(Screen.ScreensManager, "r_Screens"); }
        }

        /// <summary>
        /// Starts a game from the welcome screen with the key and steps one frame into play. Unless
        /// asked, the invaders hold their fire, so no stray hit changes what a test counts.
        /// </summary>
        public PlayScreen StartPlay(Keys i_Key = Keys.Enter, bool i_InvadersShoot = false)
        {
            Press(i_Key);
            StepUntil(() => Screen is PlayScreen);
            PlayScreen playScreen = (PlayScreen)Screen;
            if (!i_InvadersShoot)
            {
                Set(Matrix(playScreen), "m_TimeBetweenShots", float.MaxValue);
            }

            Step();
            return playScreen;
        }

        /// <summary>
        /// Waits out a game over, continues on the game-over screen and starts a new game.
        /// </summary>
        public PlayScreen StartPlayAfterGameOver()
        {
            StepUntil(() => Screen is GameOverScreen);
            Press(Keys.Enter);
            return StartPlay();
        }

        public static Player1SpaceShip Player1(PlayScreen i_PlayScreen)
        {
            return Get<Player1SpaceShip>(i_PlayScreen, "m_Player1Ship");
        }

        public static EnemyShipMatrix Matrix(PlayScreen i_PlayScreen)
        {
            return Get<EnemyShipMatrix>(i_PlayScreen, "m_EnemyShipMatrix");
        }

        /// <summary>
        /// Has player 1 shoot and holds the bullet still over the target's centre.
        /// </summary>
        public static Bullet ShootAt(PlayScreen i_PlayScreen, Sprite i_Target)
        {
            Player1SpaceShip player1 = Player1(i_PlayScreen);
            player1.ShootRestrictedNumberOfBullets();
            Bullet bullet = (Bullet)player1.Bullets[player1.Bullets.Count - 1];
            bullet.Velocity = Vector2.Zero;
            bullet.Position = i_Target.Position + new Vector2(i_Target.Width / 2, i_Target.Height / 2);
            return bullet;
        }

        public bool ExitRequested
        {
            get { return (bool)typeof(Microsoft.Xna.Framework.Game).GetField("_shouldExit", k_Members).GetValue(Game); }
        }

        public void Dispose()
        {
            r_KeysDown.Clear();
            Game.Dispose();
            // Disposing the game shuts the sound system down; the next game starts it again.
            FieldInfo soundSystemState = typeof(SoundEffect).GetField("_systemState", k_Members);
            soundSystemState.SetValue(null, Enum.ToObject(soundSystemState.FieldType, 0));
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }

        private void touch(TouchLocationState i_State, Vector2 i_Position)
        {
            typeof(TouchPanel).GetMethod("AddEvent", k_Members, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null)
                .Invoke(null, new object[] { m_TouchId, i_State, i_Position, true });
        }

        private static void invoke(object i_Object, string i_Method, params object[] i_Arguments)
        {
            typeof(Microsoft.Xna.Framework.Game).GetMethod(i_Method, k_Members).Invoke(i_Object, i_Arguments);
        }
    }
}
