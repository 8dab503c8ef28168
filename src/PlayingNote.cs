using Microsoft.Xna.Framework.Audio;

namespace PractiseMusicAnd
{
    /// <summary>
    /// Ties one sound instance to the id of the note that started it, so a later release of that
    /// note can find it.
    /// </summary>
    public class PlayingNote
    {
        public long Id { get; set; }
        public SoundEffectInstance soundInstance { get; set; }
        /// <summary>
        /// Each call makes a fresh instance, so the same sample can sound several times at once
        /// without cutting itself off.
        /// </summary>
        public PlayingNote(SoundEffect nota, long pvalorNota)
        {
            // The id is not unique by construction: two notes with the same id both stay in the
            // list, and a release finds the last one started.
            Id = pvalorNota;
            soundInstance = nota.CreateInstance();
        }
    }
}
