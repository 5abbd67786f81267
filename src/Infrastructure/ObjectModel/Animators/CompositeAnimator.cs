using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Infrastructure.ObjectModel.Animators
{
    /// <summary>
    /// A sprite's animations. They run together, from the first Restart until Pause.
    /// </summary>
    public class CompositeAnimator
    {
        private readonly List<SpriteAnimator> r_Animations = new List<SpriteAnimator>();
        private bool m_IsRunning;

        public void Add(SpriteAnimator i_Animation)
        {
            r_Animations.Add(i_Animation);
        }

        /// <summary>
        /// Plays every animation again from its start.
        /// </summary>
        public void Restart()
        {
            foreach (SpriteAnimator animation in r_Animations)
            {
                animation.Restart();
            }

            m_IsRunning = true;
        }

        public void Pause()
        {
            m_IsRunning = false;
        }

        public void Update(GameTime i_GameTime)
        {
            if (m_IsRunning)
            {
                foreach (SpriteAnimator animation in r_Animations.ToArray())
                {
                    animation.Update(i_GameTime);
                }
            }
        }
    }
}
