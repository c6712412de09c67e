/*
 * Checks SoundManager's music, effects and master volume. Music fades in, fades out before a clip
 * change, can be muted without losing its target volume, and can be stopped. Effects share a
 * three-source pool in which a group replaces its own sound and a new sound displaces one of equal
 * or lower priority. Elements come from the Sound helper, taking clip length first.
 */
using Base;
using Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SoundTests : EngineTest
    {
        [Fact]
        public void Music_fades_in_changes_through_a_fade_out_mutes_and_stops()
        {
            SoundManager sound = SoundManager.instance;
            AudioSource music = sound.GetComponent<AudioSource>();
            BaseAudioElement intro = Sound(60f, volume: 0.5f, loop: true), level = Sound(60f, volume: 0.8f, loop: true);
            sound.PlayMusic(intro);
            // The fade-in puts the volume between 0.1 and 0.4 after 0.3 s and at the clip's 0.5 by
            // 1.3 s.
            Engine.Step(3, 0.1f);
            Assert.InRange(music.volume, 0.1f, 0.4f);
            Engine.Step(10, 0.1f);
            Assert.Equal(0.5f, music.volume);

            // Asking for the music that is already playing does not restart the fade, so the
            // volume stays at 0.5.
            sound.PlayMusic(intro);
            Assert.Equal(0.5f, music.volume);
            // The old clip stays on while it fades out, and the new clip is in place at its own
            // 0.8 volume within 2.8 s.
            sound.PlayMusic(level);
            Engine.Step(3, 0.1f);
            Assert.Same(intro.audioClip, music.clip);
            Assert.InRange(music.volume, 0.1f, 0.4f);
            Engine.Step(25, 0.1f);
            Assert.Same(level.audioClip, music.clip);
            Assert.Equal(0.8f, music.volume);

            sound.MuteMusic(true);
            Assert.Equal(0f, music.volume);
            sound.MuteMusic(false);
            Assert.Equal(0.8f, music.volume);

            sound.StopMusic();
            Engine.Step(12, 0.1f);
            Assert.False(music.isPlaying);
            sound.PlayMusic(level);
            Engine.Step(12, 0.1f);
            Assert.True(music.isPlaying);

            // While muted, a clip change still takes place but the volume stays at 0, and unmuting
            // restores the new clip's 0.5.
            sound.MuteMusic(true);
            sound.PlayMusic(intro);
            Engine.Step(25, 0.1f);
            Assert.Same(intro.audioClip, music.clip);
            Assert.Equal(0f, music.volume);
            sound.MuteMusic(false);
            Assert.Equal(0.5f, music.volume);
        }

        [Fact]
        public void Sounds_share_a_pool_reusing_a_source_or_replacing_the_lowest_priority()
        {
            SoundManager sound = SoundManager.instance;
            // The second argument acts as the group and the third as the priority: groups 1, 2 and
            // 3 with priorities 2, 1 and 3 fill the pool.
            BaseAudioElement a = Sound(5f, 1, 2), b = Sound(5f, 2, 1), c = Sound(5f, 3, 3);
            sound.PlaySound(a);
            sound.PlaySound(b);
            sound.PlaySound(c);
            Assert.True(sound.IsPlayingSound(a) && sound.IsPlayingSound(b) && sound.IsPlayingSound(c));

            BaseAudioElement equal = Sound(5f, 4, 1), lower = Sound(5f, 5, 0), sameGroup = Sound(5f, 3, 0);
            // Priority 1 matches b's, the lowest in the pool, so b is replaced. Priority 0 then
            // loses to everything, but group 3 replaces c despite its lower priority. The pool
            // stays at three children.
            sound.PlaySound(equal);
            Assert.True(sound.IsPlayingSound(equal));
            Assert.False(sound.IsPlayingSound(b));
            sound.PlaySound(lower);
            Assert.False(sound.IsPlayingSound(lower));
            sound.PlaySound(sameGroup);
            Assert.True(sound.IsPlayingSound(sameGroup));
            Assert.False(sound.IsPlayingSound(c));
            Assert.Equal(3, sound.transform.childCount);

            sound.StopSound(a);
            Assert.False(sound.IsPlayingSound(a));
            // Stopping a frees a source, so the priority-0 sound now gets one.
            sound.PlaySound(lower);
            Assert.True(sound.IsPlayingSound(lower));
            sound.StopAllSounds();
            Assert.False(sound.IsPlayingSound(lower) || sound.IsPlayingSound(equal) || sound.IsPlayingSound(sameGroup));

            BaseAudioElement shortOne = Sound(0.3f, 6);
            // A 0.3 s clip is no longer reported as playing after 0.4 s.
            sound.PlaySound(shortOne);
            Engine.Step(4, 0.1f);
            Assert.False(sound.IsPlayingSound(shortOne));
        }

        [Fact]
        public void Muted_effects_a_null_element_a_missing_clip_or_zero_volume_play_nothing()
        {
            SoundManager sound = SoundManager.instance;
            BaseAudioElement muted = Sound(5f), silent = Sound(5f, volume: 0f);
            sound.MuteEffects(true);
            sound.PlaySound(muted);
            sound.MuteEffects(false);
            sound.PlaySound(null);
            sound.PlaySound(new BaseAudioElement());
            sound.PlaySound(silent);
            // No source was created for any of these four calls, so none of them played anything.
            Assert.Equal(0, sound.transform.childCount);
            Assert.False(sound.IsPlayingSound(muted) || sound.IsPlayingSound(silent) || sound.IsPlayingSound(null));
        }

        [Fact]
        public void Master_volume_follows_over_time_and_mutes()
        {
            SoundManager sound = SoundManager.instance;
            // The listener volume moves about 0.1 per 0.1 s step, from 0 to 0.2 after two steps,
            // and reaches 0.5 within a second.
            sound.masterVolume = 0.5f;
            Engine.Step(2, 0.1f);
            Assert.Equal(0.2f, AudioListener.volume, 3);
            Engine.Step(8, 0.1f);
            Assert.Equal(0.5f, AudioListener.volume, 3);

            // Muting eases the volume down the same way, from 0.5 to 0.3 after two steps and then
            // to 0. Passing true as the second argument mutes at once.
            sound.MuteMaster(true);
            Engine.Step(2, 0.1f);
            Assert.Equal(0.3f, AudioListener.volume, 3);
            Engine.Step(5, 0.1f);
            Assert.Equal(0f, AudioListener.volume);

            sound.MuteMaster(false);
            Engine.Step(10, 0.1f);
            Assert.Equal(0.5f, AudioListener.volume, 3);
            sound.MuteMaster(true, true);
            Assert.Equal(0f, AudioListener.volume);
        }
    }
}
