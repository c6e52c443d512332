/*
 * Loads seven songs and five sound effects and plays them through MediaPlayer and SoundEffect.
 * Stored user volume levels are kept apart from the levels actually applied to the players.
 * playMusic records which track started and when. updateSlow, called repeatedly after that, fades
 * the last five seconds and calls chooseMusic to start a different random track. load must run
 * before any play call, since both arrays start empty.
 */
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;

namespace Diplomatie
{
    class Sound
    {
        Data _D; Game1 _G;
        Song[] _Music; SoundEffect[] _Sound;
        /// <summary>
        /// _Num stays -1 until the first playMusic, which keeps updateSlow idle; _Start holds
        /// _G.getTime() from when the current track began.
        /// </summary>
        int _Start; public int _Num = -1;
        /// <summary>
        /// Stored levels from 0 to 1; music is applied to MediaPlayer at a quarter of its stored
        /// level.
        /// </summary>
        float _VolumeMusic = 0.25f, _VolumeSound = 0.75f;
        public Sound(Game1 G, Data D)
        {
            _G = G; _D = D;
            _Music = new Song[7]; _Sound = new SoundEffect[5];
        }
        internal void load(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            _Music[0] = content.Load<Song>("music/The Other Side of the Door");
            _Music[1] = content.Load<Song>("music/Sneaky Snitch");
            _Music[2] = content.Load<Song>("music/The Path of the Goblin King");
            _Music[3] = content.Load<Song>("music/Heavy Interlude");
            _Music[4] = content.Load<Song>("music/Constance");
            _Music[5] = content.Load<Song>("music/The Path of the Goblin King v2");
            _Music[6] = content.Load<Song>("music/Mechanolith");
            _Sound[0] = content.Load<SoundEffect>("music/sound/healing");
            _Sound[1] = content.Load<SoundEffect>("music/sound/attack");
            _Sound[2] = content.Load<SoundEffect>("music/sound/bow");
            _Sound[3] = content.Load<SoundEffect>("music/sound/click");
            _Sound[4] = content.Load<SoundEffect>("music/sound/levelUp");
        }
        /// <summary>
        /// Reapplies the stored level after starting, which also clears any fade updateSlow left on
        /// the player.
        /// </summary>
        internal void playMusic(int num)
        {
            _Num = num; _Start = _G.getTime();
            MediaPlayer.Play(_Music[num]);
            setMusicPlayerVolume(_VolumeMusic);
        }
        internal void playSound(int num)
        {
            _Sound[num].Play();
            // SoundEffect.MasterVolume is global, so this sets the stored level for every effect,
            // not just this one.
            setSoundVolume(_VolumeSound);
        }
        internal void pauseMusic()
        {
            MediaPlayer.Pause();
        }
        internal void resumeMusic()
        {
            MediaPlayer.Resume();
        }
        /// <summary>
        /// Draws from 0 to 5 only, so track 6 plays only through a direct playMusic call. The loop
        /// redraws until the pick differs from the current track. It ends on the first draw when
        /// _Num is -1 or 6.
        /// </summary>
        internal void chooseMusic()
        {
            int val = _D.getRandom().Next(6);
            while (val == _Num)
            {
                val = _D.getRandom().Next(6);
            }
            playMusic(val);
        }
        internal float getMusicVolume()
        {
            return _VolumeMusic;
        }
        internal void changeMusicVolume()
        {
            // Cycles the level through 0.75, 0.5, 0.25 and 0, then back to 1. Quarter steps are
            // exact in binary floating point, so 0 is hit exactly and the reset fires at -0.25.
            _VolumeMusic -= 0.25f;
            if (_VolumeMusic < 0) { _VolumeMusic = 1; }
            setMusicVolume(_VolumeMusic);
        }
        internal void setMusicVolume(float music)
        {
            _VolumeMusic = music; setMusicPlayerVolume(music);
        }
        internal void setMusicPlayerVolume(float music)
        {
            // Example: the default level 0.25 sets MediaPlayer to 0.0625.
            MediaPlayer.Volume = music * 0.25f;
        }

        internal float getSoundVolume()
        {
            return _VolumeSound;
        }
        internal void changeSoundVolume()
        {
            // Same cycle as changeMusicVolume, starting from the default 0.75.
            _VolumeSound -= 0.25f;
            if (_VolumeSound < 0) { _VolumeSound = 1; }
            setSoundVolume(_VolumeSound);
        }
        internal void setSoundVolume(float sound)
        {
            _VolumeSound = sound; setSoundPlayerVolume(sound);
        }
        internal void setSoundPlayerVolume(float sound)
        {
            SoundEffect.MasterVolume = sound;
        }

        /// <summary>
        /// Fades the current track over its last five seconds, then starts a different one. The
        /// elapsed time is compared against the track length truncated to whole seconds.
        /// </summary>
        internal void updateSlow()
        {
            if(_Num != -1)
            {
                float volume;
                int elapsed = _G.getTime() - _Start;
                // Truncation means a 124.8-second track gives max 124.
                int max = (int)_Music[_Num].Duration.TotalSeconds;
                if (elapsed > (max - 5) && elapsed < max)
                {
                    // Fades from 0.8 to 0.2 of the stored level over the whole seconds inside the
                    // window; max 120 and elapsed 117 give 0.2 * 3 = 0.6. Only the player volume
                    // changes, so _VolumeMusic is kept for the next track.
                    volume = 0.2f * (max - elapsed) * _VolumeMusic;
                    setMusicPlayerVolume(volume);
                }
                if (elapsed >= max)
                {
                    // Starts a new track, which resets _Start and restores the player volume.
                    chooseMusic();
                }
            }
        }
    }
}
