using System;
using Microsoft.Xna.Framework;

namespace Infrastructure.ObjectModel.Animators
{
    /// <summary>
    /// An animation that a sprite runs. It ends when its length has passed (a zero length leaves
    /// the end to the animation itself), puts the sprite back as it was and raises Finished.
    /// </summary>
    public abstract class SpriteAnimator
    {
        private readonly string r_Name;
        private readonly TimeSpan r_AnimationLength;
        private TimeSpan m_ElapsedTime;
        private bool m_IsFinished;
        private Sprite m_Sprite;

        public event EventHandler Finished;

        protected SpriteAnimator(string i_Name, TimeSpan i_AnimationLength)
        {
            r_Name = i_Name;
            r_AnimationLength = i_AnimationLength;
        }

        public string Name
        {
            get { return r_Name; }
        }

        public Sprite Sprite
        {
            get { return m_Sprite; }
            internal set { m_Sprite = value; }
        }

        public bool IsFinished
        {
            get { return m_IsFinished; }
        }

        public void Update(GameTime i_GameTime)
        {
            if (!m_IsFinished)
            {
                m_ElapsedTime += i_GameTime.ElapsedGameTime;
                DoFrame(i_GameTime);
                if (!m_IsFinished && r_AnimationLength > TimeSpan.Zero && m_ElapsedTime >= r_AnimationLength)
                {
                    Finish();
                }
            }
        }

        /// <summary>
        /// Plays the animation again from its start.
        /// </summary>
        public virtual void Restart()
        {
            m_ElapsedTime = TimeSpan.Zero;
            m_IsFinished = false;
        }

        protected void Finish()
        {
            m_IsFinished = true;
            RevertToOriginal();
            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }

        protected abstract void DoFrame(GameTime i_GameTime);

        protected virtual void RevertToOriginal()
        {
        }
    }
}
