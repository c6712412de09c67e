/*
 * Sound manager singleton holding Inspector-assigned audio elements for this game's music and
 * sound effects.
 */
using Base;

namespace Game
{
    public class SoundManager : BaseSoundManager<SoundManager>
    {
        public BaseAudioElement introMusic;
        public BaseAudioElement levelMusic;
        public BaseAudioElement hit;
        public BaseAudioElement jump;
        public BaseAudioElement laser;
        public BaseAudioElement slime;
        public BaseAudioElement win;
    }
}
