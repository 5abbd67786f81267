/*
 * Toggles the sprite's visibility each time a blink length of game time runs out; the base class
 * ends it after the animation length, and RevertToOriginal then leaves the sprite visible.
 */
using System;
using Microsoft.Xna.Framework;

namespace Infrastructure.ObjectModel.Animators.ConcreteAnimators
{
    /// <summary>
    /// Shows and hides the sprite in turn, once every blink length, and leaves it visible at the
    /// end.
    /// </summary>
    public class BlinkAnimator : SpriteAnimator
    {
        private readonly TimeSpan r_BlinkLength;
        private TimeSpan m_TimeToBlink;

        public BlinkAnimator(TimeSpan i_BlinkLength, TimeSpan i_AnimationLength)
            : base("Blink", i_AnimationLength)
        {
            r_BlinkLength = i_BlinkLength;
            m_TimeToBlink = i_BlinkLength;
        }

        public override void Restart()
        {
            base.Restart();
            m_TimeToBlink = r_BlinkLength;
        }

        protected override void DoFrame(GameTime i_GameTime)
        {
            m_TimeToBlink -= i_GameTime.ElapsedGameTime;
            if (m_TimeToBlink <= TimeSpan.Zero)
            {
                Sprite.Visible = !Sprite.Visible;
                // Adding rather than resetting keeps the overshoot: with a 100 ms blink, a 130 ms
                // frame leaves -30 ms, so the next toggle comes 70 ms later.
                m_TimeToBlink += r_BlinkLength;
            }
        }

        protected override void RevertToOriginal()
        {
            Sprite.Visible = true;
        }
    }
}
