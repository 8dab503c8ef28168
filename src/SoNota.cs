/*
 * Pairs a loaded sample with the whole-octave pitch shift that getSoNota chooses before tocaNota
 * plays it.
 */
using Microsoft.Xna.Framework.Audio;

namespace PractiseMusicAnd
{
    public class SoNota
    {
        public SoundEffect soundEffect { get; set; }
        public float pitch { get; set; }

        public SoNota(SoundEffect soundEffect, int pitch)
        {
            this.soundEffect = soundEffect;
            this.pitch = pitch;
        }

    }
}
