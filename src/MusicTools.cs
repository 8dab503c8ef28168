/*
 * Turns note descriptions into sounds played through XNA audio. The constructor loads one sampled
 * sound per semitone from C2 up to C#6. getSoNota maps a note's octave, accidental and step to one
 * of those samples plus a whole-octave pitch shift, and InterpretarNota plays or releases the
 * note. Each started note gets its own SoundEffectInstance, tagged with the note id and kept in
 * playingNotes, which is the one piece of shared state. A later release looks that list up by id,
 * NetejaLLista disposes and drops instances that have finished, and the static TeclaNota builds an
 * active note from an integer key code.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using System.Linq;

namespace PractiseMusicAnd
{
    public class MusicTools
    {

        /// <summary>
        /// One preloaded sample per semitone, named by letter, an optional sus for the sharp, and
        /// octave number; the set runs chromatically from C2 to C#6, 50 samples in all, and notes
        /// outside that range are reached by repitching these in getSoNota.
        /// </summary>
        SoundEffect soC2;
        SoundEffect soCsus2;
        SoundEffect soD2;
        SoundEffect soDsus2;
        SoundEffect soE2;
        SoundEffect soF2;
        SoundEffect soFsus2;
        SoundEffect soG2;
        SoundEffect soGsus2;
        SoundEffect soA2;
        SoundEffect soAsus2;
        SoundEffect soB2;
        SoundEffect soC3;
        SoundEffect soCsus3;
        SoundEffect soD3;
        SoundEffect soDsus3;
        SoundEffect soE3;
        SoundEffect soF3;
        SoundEffect soFsus3;
        SoundEffect soG3;
        SoundEffect soGsus3;
        SoundEffect soA3;
        SoundEffect soAsus3;
        SoundEffect soB3;
        SoundEffect soC4;
        SoundEffect soCsus4;
        SoundEffect soD4;
        SoundEffect soDsus4;
        SoundEffect soE4;
        SoundEffect soF4;
        SoundEffect soFsus4;
        SoundEffect soG4;
        SoundEffect soGsus4;
        SoundEffect soA4;
        SoundEffect soAsus4;
        SoundEffect soB4;
        SoundEffect soC5;
        SoundEffect soCsus5;
        SoundEffect soD5;
        SoundEffect soDsus5;
        SoundEffect soE5;
        SoundEffect soF5;
        SoundEffect soFsus5;
        SoundEffect soG5;
        SoundEffect soGsus5;
        SoundEffect soA5;
        SoundEffect soAsus5;
        SoundEffect soB5;
        SoundEffect soC6;
        SoundEffect soCsus6;

        /// <summary>
        /// Kept from the constructor argument; within this class only the constructor loads through
        /// it.
        /// </summary>
        ContentManager Content;
        /// <summary>
        /// Every instance started through tocaNota, tagged with its note id, so InterpretarNota can
        /// find the one to release; entries leave only through NetejaLLista, once their instance
        /// has stopped and been disposed.
        /// </summary>
        List<PlayingNote> playingNotes = new List<PlayingNote>();

        /// <summary>
        /// Loads every sample up front, so playing a note never waits on content loading. Asset
        /// names follow the pattern Sound\ plus lower-case letter, octave digit and a trailing s
        /// for the sharp, e.g. c4s for C#4. A missing asset makes Content.Load throw, so
        /// construction fails instead of leaving a null sample.
        /// </summary>
        public MusicTools(ContentManager pContent)
        {
            Content = pContent;
            soC2 = Content.Load<SoundEffect>("Sound\\c2");
            soCsus2 = Content.Load<SoundEffect>("Sound\\c2s");
            soD2 = Content.Load<SoundEffect>("Sound\\d2");
            soDsus2 = Content.Load<SoundEffect>("Sound\\d2s");
            soE2 = Content.Load<SoundEffect>("Sound\\e2");
            soF2 = Content.Load<SoundEffect>("Sound\\f2");
            soFsus2 = Content.Load<SoundEffect>("Sound\\f2s");
            soG2 = Content.Load<SoundEffect>("Sound\\g2");
            soGsus2 = Content.Load<SoundEffect>("Sound\\g2s");
            soA2 = Content.Load<SoundEffect>("Sound\\a2");
            soAsus2 = Content.Load<SoundEffect>("Sound\\a2s");
            soB2 = Content.Load<SoundEffect>("Sound\\b2");
            soC3 = Content.Load<SoundEffect>("Sound\\c3");
            soCsus3 = Content.Load<SoundEffect>("Sound\\c3s");
            soD3 = Content.Load<SoundEffect>("Sound\\d3");
            soDsus3 = Content.Load<SoundEffect>("Sound\\d3s");
            soE3 = Content.Load<SoundEffect>("Sound\\e3");
            soF3 = Content.Load<SoundEffect>("Sound\\f3");
            soFsus3 = Content.Load<SoundEffect>("Sound\\f3s");
            soG3 = Content.Load<SoundEffect>("Sound\\g3");
            soGsus3 = Content.Load<SoundEffect>("Sound\\g3s");
            soA3 = Content.Load<SoundEffect>("Sound\\a3");
            soAsus3 = Content.Load<SoundEffect>("Sound\\a3s");
            soB3 = Content.Load<SoundEffect>("Sound\\b3");
            soC4 = Content.Load<SoundEffect>("Sound\\c4");
            soCsus4 = Content.Load<SoundEffect>("Sound\\c4s");
            soD4 = Content.Load<SoundEffect>("Sound\\d4");
            soDsus4 = Content.Load<SoundEffect>("Sound\\d4s");
            soE4 = Content.Load<SoundEffect>("Sound\\e4");
            soF4 = Content.Load<SoundEffect>("Sound\\f4");
            soFsus4 = Content.Load<SoundEffect>("Sound\\f4s");
            soG4 = Content.Load<SoundEffect>("Sound\\g4");
            soGsus4 = Content.Load<SoundEffect>("Sound\\g4s");
            soA4 = Content.Load<SoundEffect>("Sound\\a4");
            soAsus4 = Content.Load<SoundEffect>("Sound\\a4s");
            soB4 = Content.Load<SoundEffect>("Sound\\b4");
            soC5 = Content.Load<SoundEffect>("Sound\\c5");
            soCsus5 = Content.Load<SoundEffect>("Sound\\c5s");
            soD5 = Content.Load<SoundEffect>("Sound\\d5");
            soDsus5 = Content.Load<SoundEffect>("Sound\\d5s");
            soE5 = Content.Load<SoundEffect>("Sound\\e5");
            soF5 = Content.Load<SoundEffect>("Sound\\f5");
            soFsus5 = Content.Load<SoundEffect>("Sound\\f5s");
            soG5 = Content.Load<SoundEffect>("Sound\\g5");
            soGsus5 = Content.Load<SoundEffect>("Sound\\g5s");
            soA5 = Content.Load<SoundEffect>("Sound\\a5");
            soAsus5 = Content.Load<SoundEffect>("Sound\\a5s");
            soB5 = Content.Load<SoundEffect>("Sound\\b5");
            soC6 = Content.Load<SoundEffect>("Sound\\c6");
            soCsus6 = Content.Load<SoundEffect>("Sound\\c6s");

        }

        /// <summary>
        /// Creates a fresh instance of the sample instead of playing the SoundEffect directly, so
        /// this one note can later be found and quietened on its own; it is registered in
        /// playingNotes under valor before being returned, so it is tracked before it even starts.
        /// </summary>
        SoundEffectInstance getPlayingNote(long valor, SoundEffect soundEffect)
        {
            PlayingNote pn = new PlayingNote(soundEffect, valor);
            playingNotes.Add(pn);
            return pn.soundInstance;
        }

        /// <summary>
        /// Registers and starts one note; pan, volume and pitch are set on the new instance before
        /// Play, so the sound starts with them already applied. Pitch is the octave shift from
        /// getSoNota, e.g. -1 drops a C2 sample to sound one octave lower.
        /// </summary>
        void tocaNota(long idNota, SoundEffect soundEffect, float pitch, float volum, float pan)
        {
            var snd = getPlayingNote(idNota, soundEffect);

            snd.Pan = pan; //-1 - 0 - 1
            snd.Volume = volum; //0 - 1
            snd.Pitch = pitch; //-1 - 1
            // Play starts the sample once; the instance is not set to loop here, so it reaches
            // Stopped by itself when the sample ends.
            snd.Play();
        }

        /// <summary>
        /// Picks the sample and octave shift for a note. The outer tests select octava 1 to 6 and
        /// the inner ones alteracio 0, 1 or -1; since each field holds one value, at most one
        /// switch matches. Anything without a matching case, such as octava 0 or 7, alteracio 2, mi
        /// or si sharpened, or do or fa flattened, leaves the result null, and InterpretarNota then
        /// plays nothing.
        /// </summary>
        public SoNota getSoNota(Nota nota)
        {
            // Stays null unless one of the cases below matches, so callers must check the result.
            SoNota soNota = null;

            //CDEFGABCDEF
            if (nota.octava == 1)
            {
                // Octave 1 has no samples of its own, so it reuses the octave-2 samples with pitch
                // -1, which plays them one octave lower; e.g. la in octave 1 is soA2 shifted down.
                if (nota.alteracio == 0)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soC2, pitch: -1);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soD2, pitch: -1);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soE2, pitch: -1);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soF2, pitch: -1);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soG2, pitch: -1);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soA2, pitch: -1);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soB2, pitch: -1);
                            break;
                    }

                // Sharp samples exist for do, re, fa, sol and la only; mi and si with alteracio 1
                // have no case and stay null.
                if (nota.alteracio == 1)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soCsus2, pitch: -1);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soDsus2, pitch: -1);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soFsus2, pitch: -1);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soGsus2, pitch: -1);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soAsus2, pitch: -1);
                            break;
                    }

                // A flat is sounded as the sharp of the step below: re flat is C#, mi flat D#, sol
                // flat F#, la flat G# and si flat A#; do and fa flat have no case.
                if (nota.alteracio == -1)
                    switch (nota.valor)
                    {
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soCsus2, pitch: -1);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soDsus2, pitch: -1);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soFsus2, pitch: -1);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soGsus2, pitch: -1);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soAsus2, pitch: -1);
                            break;
                    }
            }

            //CDEFGABCDEF
            if (nota.octava == 2)
            {
                // Octave 2 reads the same samples as octave 1, but at pitch 0, so they sound as
                // recorded.
                if (nota.alteracio == 0)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soC2, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soD2, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soE2, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soF2, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soG2, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soA2, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soB2, pitch: 0);
                            break;
                    }

                // Same sharp mapping as octave 1, without the downward shift.
                if (nota.alteracio == 1)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soCsus2, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soDsus2, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soFsus2, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soGsus2, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soAsus2, pitch: 0);
                            break;
                    }

                // Same flat-to-sharp mapping as above, e.g. si flat in octave 2 plays soAsus2.
                if (nota.alteracio == -1)
                    switch (nota.valor)
                    {
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soCsus2, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soDsus2, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soFsus2, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soGsus2, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soAsus2, pitch: 0);
                            break;
                    }
            }

            //CDEFGABCDEF
            if (nota.octava == 3)
            {
                // From octave 3 on, each octave reads its own sample set, so the pitch stays 0 and
                // only the field names change.
                if (nota.alteracio == 0)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soC3, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soD3, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soE3, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soF3, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soG3, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soA3, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soB3, pitch: 0);
                            break;
                    }

                if (nota.alteracio == 1)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soCsus3, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soDsus3, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soFsus3, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soGsus3, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soAsus3, pitch: 0);
                            break;
                    }

                if (nota.alteracio == -1)
                    switch (nota.valor)
                    {
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soCsus3, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soDsus3, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soFsus3, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soGsus3, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soAsus3, pitch: 0);
                            break;
                    }
            }

            //CDEFGABCDEF
            if (nota.octava == 4)
            {
                // Octaves 4 and 5 follow the same pattern with their own samples; the C#4 sample,
                // for example, answers both do sharp and re flat.
                if (nota.alteracio == 0)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soC4, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soD4, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soE4, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soF4, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soG4, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soA4, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soB4, pitch: 0);
                            break;
                    }

                if (nota.alteracio == 1)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soCsus4, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soDsus4, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soFsus4, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soGsus4, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soAsus4, pitch: 0);
                            break;
                    }

                if (nota.alteracio == -1)
                    switch (nota.valor)
                    {
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soCsus4, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soDsus4, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soFsus4, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soGsus4, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soAsus4, pitch: 0);
                            break;
                    }
            }

            //CDEFGABCDEF
            if (nota.octava == 5)
            {
                // Octave 5 is the highest octave with a full set of samples; octave 6 below
                // borrows most of them.
                if (nota.alteracio == 0)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soC5, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soD5, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soE5, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soF5, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soG5, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soA5, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soB5, pitch: 0);
                            break;
                    }

                if (nota.alteracio == 1)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soCsus5, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soDsus5, pitch: 0);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soFsus5, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soGsus5, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soAsus5, pitch: 0);
                            break;
                    }

                if (nota.alteracio == -1)
                    switch (nota.valor)
                    {
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soCsus5, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soDsus5, pitch: 0);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soFsus5, pitch: 0);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soGsus5, pitch: 0);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soAsus5, pitch: 0);
                            break;
                    }
            }

            //CDEFGABCDEF
            if (nota.octava == 6)
            {
                // Octave 6 has samples only for C and C#, so do uses soC6 directly, while every
                // other step takes its octave-5 sample with pitch 1, one octave up; e.g. sol in
                // octave 6 is soG5 raised.
                if (nota.alteracio == 0)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soC6, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soD5, pitch: 1);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soE5, pitch: 1);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soF5, pitch: 1);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soG5, pitch: 1);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soA5, pitch: 1);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soB5, pitch: 1);
                            break;
                    }

                // Sharps in octave 6 follow the same rule: do sharp uses soCsus6 unshifted, and
                // the others raise the octave-5 sharp by one octave.
                if (nota.alteracio == 1)
                    switch (nota.valor)
                    {
                        case notaruixa.do_i:
                            soNota = new SoNota(soundEffect: soCsus6, pitch: 0);
                            break;
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soDsus5, pitch: 1);
                            break;
                        case notaruixa.fa:
                            soNota = new SoNota(soundEffect: soFsus5, pitch: 1);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soGsus5, pitch: 1);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soAsus5, pitch: 1);
                            break;
                    }

                if (nota.alteracio == -1)
                    switch (nota.valor)
                    {
                        // Re flat in octave 6 is C#6, which has its own sample, so it is the one
                        // flat here left at pitch 0.
                        case notaruixa.re:
                            soNota = new SoNota(soundEffect: soCsus6, pitch: 0);
                            break;
                        case notaruixa.mi:
                            soNota = new SoNota(soundEffect: soDsus5, pitch: 1);
                            break;
                        case notaruixa.sol:
                            soNota = new SoNota(soundEffect: soFsus5, pitch: 1);
                            break;
                        case notaruixa.la:
                            soNota = new SoNota(soundEffect: soGsus5, pitch: 1);
                            break;
                        case notaruixa.si:
                            soNota = new SoNota(soundEffect: soAsus5, pitch: 1);
                            break;
                    }
            }

            // Each call builds a new SoNota; nothing is cached between calls.
            return soNota;
        }

        /// <summary>
        /// Releases finished notes: first every instance whose State is Stopped is disposed, then
        /// all disposed entries are removed. The order matters, since removing first would drop the
        /// references without disposing them. An instance still playing, including one turned down
        /// to 0.05 by a release, stays until it finishes. This runs at the start of each
        /// InterpretarNota call, so finished instances linger until the next note arrives.
        /// </summary>
        public void NetejaLLista()
        {
            playingNotes.ForEach(t =>
            {
                // Only Stopped counts as finished; a Playing or Paused instance is left in the
                // list untouched.
                if (t.soundInstance.State == SoundState.Stopped)
                {
                    t.soundInstance.Dispose();
                }
            });
            // Tests IsDisposed rather than State, so it removes the entries the loop above has
            // just disposed.
            playingNotes.RemoveAll(t => t.soundInstance.IsDisposed);
        }

        /// <summary>
        /// Plays an active note or releases an inactive one; either way, finished instances are
        /// cleaned up first.
        /// </summary>
        public void InterpretarNota(Nota nota)
        {
            NetejaLLista();
            
            // Volume is half the note's velocitat, e.g. 0.5 from TeclaNota gives 0.25, and a
            // velocitat of 1 gives 0.5.
            float volum = nota.velocitat / 2;
            float pan = 0;
            // Staff 0 sits slightly to the right (0.2) and any other staff slightly to the left
            // (-0.2), on XNA's pan scale of -1 for left to 1 for right.
            if (nota.staff == 0)
            {
                pan = 0.2f;
            }
            else
            {
                pan = -0.2f;
            }

            // An inactive note is a release: the most recently started instance with the same id
            // is turned down to 0.05 instead of stopped. It plays on near silence until the sample
            // ends, and a later NetejaLLista then disposes it. LastOrDefault picks the newest when
            // the same id was started more than once, and if none is found nothing changes. Either
            // way, no new sound starts.
            if (!nota.activa)
            {
                //mirem si hem de parar una nota
                var playingNota = playingNotes.LastOrDefault(t => t.Id == nota.id);
                if (playingNota != null)
                {
                    playingNota.soundInstance.Volume = 0.05f;
                }
                
                return;
            }

            // A null result, for a note outside the mapped octaves or accidentals, is skipped
            // silently; otherwise the sound is tracked under nota.id, so a later inactive note
            // with that id can release it.
            var soundNota = getSoNota(nota);
            if (soundNota !=null)
                tocaNota(nota.id, soundNota.soundEffect, soundNota.pitch, volum, pan);
        }

        /// <summary>
        /// Builds a playable note from a key code: a code above 100 becomes octave 2 after
        /// subtracting 100, and anything else stays unchanged in octave 3. For example, 105 gives
        /// Nota(5, 2) and 5 gives Nota(5, 3); how the remaining number turns into a step and
        /// accidental is up to the Nota constructor.
        /// </summary>
        public static Nota TeclaNota(int tecla)
        {
            int octava = 1;
            // Exactly 100 is not above the threshold, so it stays 100 and goes to octave 3.
            if (tecla > 100)
            {
                octava = 2;
                tecla = tecla - 100;
            }
            else
                octava = 3;

            Nota nota = new Nota(tecla, octava);
            // Fixed velocitat 0.5, which InterpretarNota halves to a volume of 0.25; activa true
            // makes InterpretarNota play the note instead of treating it as a release.
            nota.velocitat = 0.5f;
            nota.duracio = 300;
            nota.activa = true;

            return nota;
        }
    }
}
