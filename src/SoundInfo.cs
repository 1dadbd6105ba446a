/*
 * Pairs a one-shot cue with the emitter that places it in 3D.
 */
using Microsoft.Xna.Framework.Audio;

namespace LSystemSpace
{
    public class SoundInfo
    {
        public AudioEmitter emitter = new AudioEmitter();
        public Cue sound;
    }
}
