/*
 * Loads ten sound effects through the game's sound content manager, keeps one playable instance of
 * each, and plays them when asked. Background music and effects each have a level on a 0–100
 * scale, which becomes a 0–1 instance volume when set. Muting zeroes both levels and every
 * instance after saving the instance volumes; unmuting puts them back. The two volume-step methods
 * raise a level by 10 up to 100 and then wrap to 0, and change nothing while muted. Two sounds
 * play straight from their SoundEffect, with a volume worked out from the effects level at that
 * moment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
 
namespace SpaceInvaders.GameObjects.Systems
{
    internal class SoundSystem
    {
 
        /// <summary>
        /// Loaded once in the constructor.
        /// </summary>
        private SoundEffect m_GameOverSound;
        private SoundEffect m_AllEnemiesDeadSound;
        private SoundEffect m_PlayerShipFiringSound;
        private SoundEffect m_PlayerLifeLostSound;
        private SoundEffect m_EnemyShipFiringSound;
        private SoundEffect m_EnemyShipExplosionSound;
        private SoundEffect m_EnemyMothershipExplosionSound;
        private SoundEffect m_BulletCollidedWallSound;
        private SoundEffect m_MenuMoveSound;
        private SoundEffect m_MenuOpeningMusic;
 
        /// <summary>
        /// One instance per sound. A single instance plays one copy at a time, and its Volume, from
        /// 0 to 1, is what the level and mute methods change.
        /// </summary>
        private SoundEffectInstance m_GameOverSoundInstance;
        private SoundEffectInstance m_AllEnemiesDeadSoundInstance;
        private SoundEffectInstance m_PlayerShipFiringSoundInstance;
        private SoundEffectInstance m_PlayerLifeLostSoundInstance;
        private SoundEffectInstance m_EnemyShipFiringSoundInstance;
        private SoundEffectInstance m_EnemyShipExplosionSoundInstance;
        private SoundEffectInstance m_EnemyMothershipExplosionSoundInstance;
        private SoundEffectInstance m_BulletCollidedWallSoundInstance;
        private SoundEffectInstance m_MenuMoveSoundInstance;
        private SoundEffectInstance m_MenuOpeningMusicInstance;
 
        /// <summary>
        /// Instance volumes stored by SaveSoundsLevels and put back by RestoreSoundsLevels.
        /// </summary>
        private float m_GameOverSoundPreMutedVolume;
        private float m_AllEnemiesDeadSoundPreMutedVolume;
        private float m_PlayerShipFiringSoundPreMutedVolume;
        private float m_PlayerLifeLostSoundPreMutedVolume;
        private float m_EnemyShipFiringSoundPreMutedVolume;
        private float m_EnemyShipExplosionSoundPreMutedVolume;
        private float m_EnemyMothershipExplosionSoundPreMutedVolume;
        private float m_BulletCollidedWallSoundPreMutedVolume;
        private float m_MenuMoveSoundPreMutedVolume;
        private float m_MenuOpeningMusicPreMutedVolume;
 
        private bool m_IsSoundMute = false;
        /// <summary>
        /// Levels run from 0 to 100 in steps of 10. Float adds these small whole numbers exactly,
        /// so the == 100 tests below can match.
        /// </summary>
        private float m_BackgroundMusicVolume = 100;
        private float m_SoundsEffectsVolume = 100;
        /// <summary>
        /// Levels from before a mute, which UnMuteAllSounds puts back.
        /// </summary>
        private float m_SoundsEffectsPreMutedVolume;
        private float m_BackgroundMusicPreMutedVolume;
 
        public SoundSystem(Game i_Game)
        {
            m_BulletCollidedWallSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\BarrierHit");
            m_EnemyMothershipExplosionSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\MotherShipKill");
            m_EnemyShipExplosionSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\EnemyKill");
            m_EnemyShipFiringSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\EnemyGunShot");
            m_PlayerLifeLostSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\LifeDie");
            m_PlayerShipFiringSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\SSGunShot");
            m_GameOverSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\GameOver");
            m_AllEnemiesDeadSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\LevelWin");
            m_MenuMoveSound = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\MenuMove");
            m_MenuOpeningMusic = (i_Game as InvadersGame).m_SoundsContentManager.Load<SoundEffect>("Sounds\\MoonageDaydream");
 
            // Instances start at the default volume of 1, which matches the starting levels of
            // 100.
            m_GameOverSoundInstance = m_GameOverSound.CreateInstance();
            m_AllEnemiesDeadSoundInstance = m_AllEnemiesDeadSound.CreateInstance();
            m_PlayerShipFiringSoundInstance = m_PlayerShipFiringSound.CreateInstance();
            m_PlayerLifeLostSoundInstance = m_PlayerLifeLostSound.CreateInstance();
            m_EnemyShipFiringSoundInstance = m_EnemyShipFiringSound.CreateInstance();
            m_EnemyShipExplosionSoundInstance = m_EnemyShipExplosionSound.CreateInstance();
            m_EnemyMothershipExplosionSoundInstance = m_EnemyMothershipExplosionSound.CreateInstance();
            m_BulletCollidedWallSoundInstance = m_BulletCollidedWallSound.CreateInstance();
            m_MenuMoveSoundInstance = m_MenuMoveSound.CreateInstance();
            m_MenuOpeningMusicInstance = m_MenuOpeningMusic.CreateInstance();
        }
 
        public bool IsSoundMute
        {
            get { return m_IsSoundMute; }
        }
 
        public float BackgroundMusicVolume
        {
            get { return m_BackgroundMusicVolume; }
        }
 
        public float SoundsEffectsVolume
        {
            get { return m_SoundsEffectsVolume; }
        }
 
        public void BulletCollidedWallSound()
        {
            // Fire-and-forget play on the SoundEffect at a quarter of the effects volume, so mute
            // and the effects volume setting reach this sound too.
            m_BulletCollidedWallSound.Play(0.25f * m_SoundsEffectsVolume / 100, 0, 0);
        }
 
        public void EnemyMothershipExplosionSound()
        {
            // Plays at the instance's current volume; this and the other instance plays below use
            // whatever the level and mute methods last set.
            m_EnemyMothershipExplosionSoundInstance.Play();
        }
 
        public void EnemyShipFiringSound()
        {
            // Sets the volume to a fifth of the effects volume on every shot, so it stays quieter
            // than the other effects and is silent while muted.
            m_EnemyShipFiringSoundInstance.Volume = 0.2f * m_SoundsEffectsVolume / 100;
            m_EnemyShipFiringSoundInstance.Play();
        }
 
        public void EnemyShipExplosionSound()
        {
            // Plays on the SoundEffect, not its instance, so explosions overlap; the effects volume
            // is passed in, so mute and the effects setting apply.
            m_EnemyShipExplosionSound.Play(m_SoundsEffectsVolume / 100, 0, 0);
        }
 
        public void PlayerLifeLostSound()
        {
            m_PlayerLifeLostSoundInstance.Play();
        }
 
        public void PlayerShipFiringSound()
        {
            m_PlayerShipFiringSoundInstance.Play();
        }
 
        public void GameOverSound()
        {
            m_GameOverSoundInstance.Play();
        }
 
        public void AllEnemiesDeadSound()
        {
            m_AllEnemiesDeadSoundInstance.Play();
        }
 
        public void MenuMoveSound()
        {
            m_MenuMoveSoundInstance.Play();
        }
 
        public void MenuOpeningMusic()
        {
            // The music's volume follows the background level, the only level that touches this
            // instance.
            m_MenuOpeningMusicInstance.Play();
        }
 
        public void MenuOpeningMusicStop()
        {
            // Stopping lets a later MenuOpeningMusic call start the music from the beginning.
            m_MenuOpeningMusicInstance.Stop();
        }
 
        public void MuteAllSounds()
        {
            // The guard makes a second mute do nothing, so the saved values aren't overwritten
            // with zeros.
            if(!IsSoundMute)
            {
                m_BackgroundMusicPreMutedVolume = m_BackgroundMusicVolume;
                m_BackgroundMusicVolume = 0;
                m_SoundsEffectsPreMutedVolume = m_SoundsEffectsVolume;
                m_SoundsEffectsVolume = 0;
                m_IsSoundMute = true;
                // Saved after the levels are zeroed but before the instances are, so the instance
                // volumes from before the mute are kept. Saving after the zeroing below would
                // store zeros.
                SaveSoundsLevels();
                m_GameOverSoundInstance.Volume = 0;
                m_AllEnemiesDeadSoundInstance.Volume = 0;
                m_PlayerShipFiringSoundInstance.Volume = 0;
                m_PlayerLifeLostSoundInstance.Volume = 0;
                m_EnemyShipFiringSoundInstance.Volume = 0;
                m_EnemyShipExplosionSoundInstance.Volume = 0;
                m_EnemyMothershipExplosionSoundInstance.Volume = 0;
                m_BulletCollidedWallSoundInstance.Volume = 0;
                m_MenuMoveSoundInstance.Volume = 0;
                m_MenuOpeningMusicInstance.Volume = 0;
            }
        }
 
        /// <summary>
        /// The music and effects level values and the instance volumes come back.
        /// </summary>
        public void UnMuteAllSounds()
        {
            // Without this guard, an unmute before any mute would set both levels to the default 0
            // of the saved fields.
            if(IsSoundMute)
            {
                m_BackgroundMusicVolume = m_BackgroundMusicPreMutedVolume;
                m_SoundsEffectsVolume = m_SoundsEffectsPreMutedVolume;
                m_IsSoundMute = false;
                RestoreSoundsLevels();
            }
        }
 
        public void BackgroundMusicVolumeIncreaseBy10Percent()
        {
            // At 100 the level wraps to 0 instead of going higher, so the values run 0, 10, …,
            // 100, 0.
            if (m_BackgroundMusicVolume == 100)
            {
                m_BackgroundMusicVolume = 0;
                m_MenuOpeningMusicInstance.Volume = 0;
            }
            else
            {
                // While muted the level is 0, so this branch is reached and nothing changes. When
                // not muted, 90 becomes 100 and the music plays at volume 1.
                if(!IsSoundMute)
                {
                    m_BackgroundMusicVolume += 10;
                    m_MenuOpeningMusicInstance.Volume = m_BackgroundMusicVolume / 100;
                }
            }
        }
 
        public void SoundsEffectsVolumeIncreaseBy10Percent()
        {
            // The same cycle for effects, applied to the nine effect instances. The opening music
            // instance is left to the background level.
            if (m_SoundsEffectsVolume == 100)
            {
                m_SoundsEffectsVolume = 0;
                m_GameOverSoundInstance.Volume = 0;
                m_AllEnemiesDeadSoundInstance.Volume = 0;
                m_PlayerShipFiringSoundInstance.Volume = 0;
                m_PlayerLifeLostSoundInstance.Volume = 0;
                m_EnemyShipFiringSoundInstance.Volume = 0;
                m_EnemyShipExplosionSoundInstance.Volume = 0;
                m_EnemyMothershipExplosionSoundInstance.Volume = 0;
                m_BulletCollidedWallSoundInstance.Volume = 0;
                m_MenuMoveSoundInstance.Volume = 0;
            }
            else
            {
                if(!IsSoundMute)
                {
                    // 60 becomes 70, and each effect instance gets volume 0.7.
                    m_SoundsEffectsVolume += 10;
                    m_GameOverSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_AllEnemiesDeadSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_PlayerShipFiringSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_PlayerLifeLostSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_EnemyShipFiringSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_EnemyShipExplosionSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_EnemyMothershipExplosionSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_BulletCollidedWallSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                    m_MenuMoveSoundInstance.Volume = m_SoundsEffectsVolume / 100;
                }
            }
        }
 
        /// <summary>
        /// Copies every instance's current volume, the music's included. MuteAllSounds calls it
        /// before zeroing the instances.
        /// </summary>
        public void SaveSoundsLevels()
        {
            m_GameOverSoundPreMutedVolume = m_GameOverSoundInstance.Volume;
            m_AllEnemiesDeadSoundPreMutedVolume = m_AllEnemiesDeadSoundInstance.Volume;
            m_PlayerShipFiringSoundPreMutedVolume = m_PlayerShipFiringSoundInstance.Volume;
            m_PlayerLifeLostSoundPreMutedVolume = m_PlayerLifeLostSoundInstance.Volume;
            m_EnemyShipFiringSoundPreMutedVolume = m_EnemyShipFiringSoundInstance.Volume;
            m_EnemyShipExplosionSoundPreMutedVolume = m_EnemyShipExplosionSoundInstance.Volume;
            m_EnemyMothershipExplosionSoundPreMutedVolume = m_EnemyMothershipExplosionSoundInstance.Volume;
            m_BulletCollidedWallSoundPreMutedVolume = m_BulletCollidedWallSoundInstance.Volume;
            m_MenuMoveSoundPreMutedVolume = m_MenuMoveSoundInstance.Volume;
            m_MenuOpeningMusicPreMutedVolume = m_MenuOpeningMusicInstance.Volume;
        }
 
        /// <summary>
        /// Puts back the volumes saved last; UnMuteAllSounds calls it after restoring the levels.
        /// </summary>
        public void RestoreSoundsLevels()
        {
            m_GameOverSoundInstance.Volume = m_GameOverSoundPreMutedVolume;
            m_AllEnemiesDeadSoundInstance.Volume = m_AllEnemiesDeadSoundPreMutedVolume;
            m_PlayerShipFiringSoundInstance.Volume = m_PlayerShipFiringSoundPreMutedVolume;
            m_PlayerLifeLostSoundInstance.Volume = m_PlayerLifeLostSoundPreMutedVolume;
            m_EnemyShipFiringSoundInstance.Volume = m_EnemyShipFiringSoundPreMutedVolume;
            m_EnemyShipExplosionSoundInstance.Volume = m_EnemyShipExplosionSoundPreMutedVolume;
            m_EnemyMothershipExplosionSoundInstance.Volume = m_EnemyMothershipExplosionSoundPreMutedVolume;
            m_BulletCollidedWallSoundInstance.Volume = m_BulletCollidedWallSoundPreMutedVolume;
            m_MenuMoveSoundInstance.Volume = m_MenuMoveSoundPreMutedVolume;
            m_MenuOpeningMusicInstance.Volume = m_MenuOpeningMusicPreMutedVolume;
        }
    }
}
