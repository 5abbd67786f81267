/*
 * Plays child animations one after another on one sprite. Each frame only the current child
 * updates, and the index moves on once that child reports IsFinished. After the last child, Finish
 * runs. The base class can also end the whole sequence early when its own length is positive and
 * runs out.
 */
using System;
using Microsoft.Xna.Framework;

namespace Infrastructure.ObjectModel.Animators
{
    /// <summary>
    /// Runs its animations on one sprite, one after another, and finishes after the last.
    /// </summary>
    public class SequencialAnimator : SpriteAnimator
    {
        private readonly SpriteAnimator[] r_Animations;
        private int m_CurrentAnimation;

        public SequencialAnimator(string i_Name, TimeSpan i_AnimationLength, Sprite i_Sprite, params SpriteAnimator[] i_Animations)
            : base(i_Name, i_AnimationLength)
        {
            Sprite = i_Sprite;
            r_Animations = i_Animations;
            foreach (SpriteAnimator animation in r_Animations)
            {
                animation.Sprite = i_Sprite;
            }
        }

        public override void Restart()
        {
            base.Restart();
            m_CurrentAnimation = 0;
            foreach (SpriteAnimator animation in r_Animations)
            {
                animation.Restart();
            }
        }

        protected override void DoFrame(GameTime i_GameTime)
        {
            if (m_CurrentAnimation < r_Animations.Length)
            {
                r_Animations[m_CurrentAnimation].Update(i_GameTime);
                if (r_Animations[m_CurrentAnimation].IsFinished)
                {
                    // The next child gets its first update on the following frame, not this one.
                    m_CurrentAnimation++;
                }
            }

            // With no children, the sequence finishes on its very first update.
            if (m_CurrentAnimation == r_Animations.Length)
            {
                Finish();
            }
        }
    }
}
