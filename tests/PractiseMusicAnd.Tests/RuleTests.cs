/*
 * Checks the single rules the jobs rest on without going through the menus: pitch arithmetic on
 * Nota, key signatures on Tone, generated levels and scales on MySong, key reading and sample
 * choice on MusicTools, keyboard hit testing, word wrapping, and score storage, charts and stars.
 * Most objects are built directly; tests that need loaded content or a graphics device create a
 * Driver, and private methods are called by reflection. Score tests prepare a home directory with
 * the Driver helpers before creating a DataSource.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace PractiseMusicAnd.Tests
{
    /// <summary>
    /// The rules the jobs rest on: pitches, keys, generated levels and scales, samples, scores.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Formats a note as its name and octave, such as "C 4", so notes compare as plain strings.
        /// </summary>
        static string Name(Nota nota) => nota + " " + nota.octava;

        [Fact]
        public void EnharmonicNotesAreTheSamePitch()
        {
            // D flat is C sharp, C flat is B and F flat is E: different letters, same pitch.
            Assert.True(new Nota(NotaAnglesa.D, -1).EsIgual(new Nota(NotaAnglesa.C, 1)));
            Assert.True(new Nota(NotaAnglesa.C, -1).EsIgual(new Nota(NotaAnglesa.B)));
            Assert.True(new Nota(NotaAnglesa.F, -1).EsIgual(new Nota(NotaAnglesa.E)));
            // G in octave 3 and G in octave 5 compare equal, so EsIgual does not compare octaves.
            Assert.True(new Nota(NotaAnglesa.G, 0, 3).EsIgual(new Nota(NotaAnglesa.G, 0, 5)));
            Assert.False(new Nota(NotaAnglesa.D, -1).EsIgual(new Nota(NotaAnglesa.D)));
        }

        [Fact]
        public void SemitoneNumbersBecomeNotesAndOctaves()
        {
            // Semitone numbers count C as 1: 7 is F#, 12 is B, 13 rolls over to C of the next
            // octave and 25 lands two octaves on.
            Assert.Equal("F# 4", Name(new Nota(7, 4)));
            Assert.Equal("B 4", Name(new Nota(12, 4)));
            Assert.Equal("C 5", Name(new Nota(13, 4)));
            // E4 raised 3 semitones is G4; B4 raised 12 is B5.
            Assert.Equal("G 4", Name(new Nota(NotaAnglesa.E, 0, 4).IncrementaSemitons(3)));
            Assert.Equal("B 5", Name(new Nota(NotaAnglesa.B, 0, 4).IncrementaSemitons(12)));
            Assert.Equal("C 6", Name(new Nota(25, 4)));
            // C in octave 1 gives 24; differences of this value are the semitone steps the scale
            // test checks.
            Assert.Equal(24, new Nota(NotaAnglesa.C, 0, 1).ValorNumericAbsolut());
        }

        [Fact]
        public void KeysHaveTheirSignaturesAndFifths()
        {
            var d = new Tone("D");
            // D major has relative minor Bm, 2 fifths and the sharps F# and C#.
            Assert.Equal(("Bm", 2, "F# C#"), (d.menor, d.GetFifths(), string.Join(" ", d.armadura)));
            var eFlat = new Tone("Eb");
            // For Eb, GetFifths gives 9, that is -3 plus 12, while new Tone(-3) takes the signed
            // count and still gives Eb.
            Assert.Equal(("Cm", 9, "Bb Eb Ab"), (eFlat.menor, eFlat.GetFifths(), string.Join(" ", eFlat.armadura)));
            Assert.Equal("Eb", new Tone(-3).nom);
            Assert.Equal("F", new Tone(-1).nom);
        }

        [Fact]
        public void LevelOneClimbsTheScaleFromTheTonic()
        {
            var treble = new MySong();
            // The second argument chooses the clef: true for treble, false for bass.
            treble.GeneraSong(1, true);
            var bass = new MySong();
            bass.GeneraSong(1, false);

            Assert.Equal(new[] { "C 4", "D 4", "E 4", "F 4", "G 4", "A 4", "B 4", "C 5" }, treble.ObtenirNotes(true).Select(Name));
            // Level one starts at 480 and puts each note 80 after the last.
            Assert.Equal(new long[] { 480, 560, 640, 720, 800, 880, 960, 1040 }, treble.ObtenirNotes(true).Select(n => n.posicio));
            Assert.Equal(new[] { "C 3", "D 3", "E 3", "F 3", "G 3", "A 3", "B 3", "C 4" }, bass.ObtenirNotes(true).Select(Name));
        }

        [Fact]
        public void LevelsDrawTheirNotesFromTheirBand()
        {
            var song = new MySong("Level", "G");
            song.GeneraSong(5, true);
            // notaLevel5 gives the pitches level 5 may use; every generated note must match one by
            // letter and octave.
            var allowed = song.notaLevel5(true).Select(n => (n.valor, n.octava)).ToList();
            IList<Nota> notes = song.ObtenirNotes(true);
            Assert.Equal(20, notes.Count);
            Assert.All(notes, n => Assert.Contains((n.valor, n.octava), allowed));
            // The song is in G, so every F it draws must carry alteracio 1, the key's sharp.
            Assert.All(notes.Where(n => n.valor == notaruixa.fa), n => Assert.Equal(1, n.alteracio));   // the key's F sharp

            // Each tuple is level, note count and spacing; level 12, for instance, gives 40 notes
            // with the first at 400 + 100 = 500 and each next one 100 later.
            foreach (var (level, count, spacing) in new[] { (9, 20, 150), (12, 40, 100), (16, 40, 150) })
            {
                var generated = new MySong();
                generated.GeneraSong(level, true);
                var positions = generated.ObtenirNotes(true).Select(n => n.posicio).ToList();
                Assert.Equal(count, positions.Count);
                Assert.Equal(400 + spacing, positions[0]);
                Assert.Equal(spacing, positions[1] - positions[0]);
            }
        }

        [Fact]
        public void ScalesFollowTheirIntervalsAndUseFlatsWhereALetterIsMissing()
        {
            // Semitone steps between neighbouring notes for each scale type.
            var intervals = new Dictionary<TipusEscala, int[]>
            {
                [TipusEscala.Major] = new[] { 2, 2, 1, 2, 2, 2, 1 },
                [TipusEscala.Minor] = new[] { 2, 1, 2, 2, 1, 2, 2 },
                [TipusEscala.PentatonicaMajor] = new[] { 2, 2, 3, 2, 3 },
                [TipusEscala.PentatonicaMenor] = new[] { 3, 2, 2, 3, 2 },
                [TipusEscala.Blues] = new[] { 3, 2, 1, 1, 3, 2 },
            };
            foreach (var (type, steps) in intervals)
                for (int i = 0; i < 30; i++)
                {
                    // Each type is generated 30 times and every result is checked.
                    var song = new MySong();
                    song.GeneraEscala(type);
                    List<Nota> notes = song.ObtenirNotes(true).OrderBy(n => n.posicio).ToList();

                    // Steps are differences of ValorNumericAbsolut between neighbours in position
                    // order; C major, C D E F G A B C, gives 2 2 1 2 2 2 1.
                    Assert.Equal(steps, notes.Skip(1).Select((n, k) => n.ValorNumericAbsolut() - notes[k].ValorNumericAbsolut()));
                    // Sharps are allowed only when all seven letters appear; a scale that leaves a
                    // letter out must use no sharp at all.
                    bool everyLetter = Enumerable.Range(1, 7).All(v => notes.Any(n => n.valor == v));
                    Assert.True(everyLetter || notes.All(n => n.alteracio != 1), string.Join(" ", notes));
                    // The title is the first note's name followed by the translated name of the
                    // scale type.
                    Assert.Equal(notes[0] + " " + Utils.GetString(type.ToString()), song.Titol);
                }
        }

        [Fact]
        public void ASongsBoundsAreExclusiveAndAnEmptySongEndsAtMinusOne()
        {
            var song = new MySong();
            // A song with no notes ends at -1.
            Assert.Equal(-1, song.posicioFinal());
            foreach (long posicio in new long[] { 100, 200, 300 })
                song.AfegirNota(new Nota(1, 4, 1, 0, posicio) { posiciofinal = posicio + 150 });

            // Only notes inside the window come back; the note starting at exactly 100 and the one
            // at exactly 300 are left out, as both bounds are exclusive, and results are sorted
            // before comparing.
            Assert.Equal(new long[] { 200, 250 }, song.ObtenirNotes(100, 300).Select(n => n.posicio).Order());
            // The end is the latest posiciofinal: 300 + 150 = 450.
            Assert.Equal(450, song.posicioFinal());
        }

        [Fact]
        public void KeysAreReadAsNotesAndNotesFindTheirSamples()
        {
            // Key 103 reads as an active D2, key 2 as C#3.
            Assert.Equal(("D 2", true), (Name(MusicTools.TeclaNota(103)), MusicTools.TeclaNota(103).activa));
            Assert.Equal("C# 3", Name(MusicTools.TeclaNota(2)));

            using var driver = new Driver();
            var tools = driver.Get<MusicTools>("musictools");
            SoundEffect Sample(string name) => driver.Game.Content.Load<SoundEffect>("Sound\\" + name);
            (SoundEffect, float)? Chosen(NotaAnglesa step, int alteracio, int octava)
            {
                SoNota so = tools.getSoNota(new Nota(step, alteracio, octava));
                return so == null ? null : (so.soundEffect, so.pitch);
            }

            // In XNA a pitch of -1 is an octave down and 1 an octave up: C1 plays the c2 sample an
            // octave lower and D6 the d5 sample an octave higher, while Db1 and Ab4 use the sharp
            // samples of the same pitch unshifted and E#4 finds none.
            Assert.Equal((Sample("c2"), -1f), Chosen(NotaAnglesa.C, 0, 1));
            Assert.Equal((Sample("c2s"), -1f), Chosen(NotaAnglesa.D, -1, 1));
            Assert.Equal((Sample("c6"), 0f), Chosen(NotaAnglesa.C, 0, 6));
            Assert.Equal((Sample("d5"), 1f), Chosen(NotaAnglesa.D, 0, 6));
            Assert.Equal((Sample("c6s"), 0f), Chosen(NotaAnglesa.D, -1, 6));
            Assert.Equal((Sample("g4s"), 0f), Chosen(NotaAnglesa.A, -1, 4));
            Assert.Null(Chosen(NotaAnglesa.E, 1, 4));
        }

        [Fact]
        public void AReleaseFadesTheLatestSoundOfItsNote()
        {
            using var driver = new Driver();
            var tools = driver.Get<MusicTools>("musictools");
            var playing = (List<PlayingNote>)Driver.Get(tools, "playingNotes");
            // Id 99 marks this note's sounds so the released one can be found among the playing
            // sounds.
            var note = new Nota(NotaAnglesa.C, 0, 4) { id = 99, activa = true };

            tools.InterpretarNota(note);
            tools.InterpretarNota(note);    // pressed again while it still sounds
            // A copy with activa false is the release of the same note.
            tools.InterpretarNota(new Nota(note) { activa = false });

            // Of the two sounds for id 99, the latest is checked: its volume has dropped to 0.05.
            Assert.Equal(0.05f, playing.Last(p => p.Id == 99).soundInstance.Volume);
        }

        [Fact]
        public void APointOnTheKeyboardsPicksTheKeyDrawnThere()
        {
            using var driver = new Driver();
            object piano = driver.Get<object>("piano");
            // teclaPulsada is private, so it is called by reflection with a point and false.
            int Key(float x, float y) => (int)piano.GetType().GetMethod("teclaPulsada", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(piano, new object[] { new Vector2(x, y), false });

            // C sharp among the black keys, D below them, on the upper keyboard, then the lower one.
            Assert.Equal((2, 3, 102, 103), (Key(150, 150), Key(150, 220), Key(150, 360), Key(150, 420)));
        }

        [Fact]
        public void AWordWiderThanTheLineGetsALineOfItsOwn()
        {
            using var driver = new Driver();
            var font = driver.Game.Content.Load<SpriteFont>("Fonts\\LLetraNormal");
            var batch = new SpriteBatch(driver.Game.GraphicsDevice);

            batch.Begin();
            // Eighty W's are wider than the line, so the long word takes a line of its own and
            // "end" goes on the next.
            int below = new DrawUtils().TreuLinia(new string('W', 80) + " end", 20, font, batch);
            batch.End();

            // The returned y is the start, 20, plus two lines, each the height of "A" plus 10.
            Assert.Equal(20 + 2 * (int)(font.MeasureString("A").Y + 10), below);
        }

        [Fact]
        public async Task AScoreStaysInMemoryWhenTheFileCannotBeWritten()
        {
            string home = Driver.NewHome();
            // A directory named scores.json stands where the score file would be written, so
            // writing it cannot succeed.
            Directory.CreateDirectory(Path.Combine(home, "Documents", "scores.json"));
            // The home is set before DataSource is created, and GetMarques loads the scores before
            // one is added.
            Driver.UseHome(home);
            var scores = new DataSource();
            await scores.GetMarques();

            scores.addMarca(new Marca(1, 1, true, 100, 8, 0, TipusDePractica.reading, 0, "Level 1 Sol", 8));

            // The added score is still returned from memory.
            Assert.Single(await scores.GetMarques());
        }

        [Fact]
        public void TheHighestLevelIsKeptPerClefWithinOneToEighteen()
        {
            Driver.UseHome(Driver.NewHome());
            var scores = new DataSource();
            // With no scores saved, the highest treble level is 1.
            Assert.Equal(1, scores.getMaxLevel(true));

            scores.addMarca(new Marca(1, 3, true, 100, 8, 0, TipusDePractica.reading, 0, "Level 3 Sol", 8));
            scores.addMarca(new Marca(2, 19, true, 100, 8, 0, TipusDePractica.song, 0, "Twinkle", 8));
            scores.addMarca(new Marca(3, 0, false, 100, 8, 0, TipusDePractica.scales, 0, "Scales C Major", 8));
            // Neither the level-19 song score nor the level-0 scale score raises a clef's level
            // above the treble 3 and the default 1.
            Assert.Equal((3, 1), (scores.getMaxLevel(true), scores.getMaxLevel(false)));

            scores.addMarca(new Marca(4, 5, false, 100, 8, 0, TipusDePractica.reading, 0, "Level 5 Fa", 8));
            // A bass level-5 reading score raises bass to 5 and leaves treble at 3.
            Assert.Equal((3, 5), (scores.getMaxLevel(true), scores.getMaxLevel(false)));
        }

        [Fact]
        public void TheChartTotalsEachSessionOfTheChosenClefAndPractice()
        {
            // Session 1: treble 100. Session 2: treble 300 and 200, bass 50. Session 3: a treble
            // scales score of 40.
            Driver.HomeWithScores(
                new Marca(1, 1, true, 100, 8, 0, TipusDePractica.reading, 0, "Level 1 Sol", 8),
                new Marca(2, 1, true, 300, 8, 0, TipusDePractica.reading, 0, "Level 1 Sol", 8),
                new Marca(2, 2, true, 200, 8, 0, TipusDePractica.reading, 0, "Level 2 Sol", 8),
                new Marca(2, 1, false, 50, 8, 0, TipusDePractica.reading, 0, "Level 1 Fa", 8),
                new Marca(3, 0, true, 40, 8, 0, TipusDePractica.scales, 0, "Scales C Major", 8));
            var scores = new DataSource();
            var statistics = new Estadistica(null);

            // The chart is built for treble reading scores.
            statistics.RefreshData(scores, true, TipusDePractica.reading);

            var sessions = (List<totalPartida>)Driver.Get(statistics, "totalsPartida");
            // Per session: 1 gives 100, 2 gives 300 + 200 = 500; the bass score and the scales
            // score are left out.
            Assert.Equal(new[] { (1, 100), (2, 500) }, sessions.Select(t => (t.partida, t.puntuacio)));
            // Totals use every row whatever its practice type: 100 + 300 + 200 + 50 + 40 = 690,
            // treble 640, bass 50.
            Assert.Equal((690, 640, 50), ((int)Driver.Get(statistics, "total"), (int)Driver.Get(statistics, "totalsol"), (int)Driver.Get(statistics, "totalfa")));
        }

        [Fact]
        public void StarsComeFromTheBestScoreOfEachLevel()
        {
            // Level 1 treble has two attempts, 7 of 10 and 10 of 10; level 2 has an empty result;
            // the level-3 score is bass.
            string home = Driver.HomeWithScores(
                new Marca(1, 1, true, 100, 7, 3, TipusDePractica.reading, 0, "Level 1 Sol", 10),
                new Marca(2, 1, true, 50, 10, 0, TipusDePractica.reading, 0, "Level 1 Sol", 10),
                new Marca(3, 2, true, 0, 0, 0, TipusDePractica.reading, 0, "Level 2 Sol", 10),
                new Marca(4, 3, false, 100, 10, 0, TipusDePractica.reading, 0, "Level 3 Fa", 10));
            using var driver = new Driver(home);
            var levels = driver.Get<SelectLevel>("selectLevel");

            levels.refreshScores(true);

            // Level 1 shows 3 stars from its attempts; level 2's empty result gives 0, and the
            // bass level-3 score adds nothing to the treble list.
            Assert.Equal(new[] { 3, 0, 0, 0 }, ((List<int>)Driver.Get(levels, "scores")).Take(4));
        }
    }
}
