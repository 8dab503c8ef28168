/*
 * Drives the game as a user would, through a Driver that presses and holds keys, steps frames and
 * reads the game's members by name, checking the phase (Fase) the game reaches after each step.
 * Tests that check saved scores first make a home directory with Driver.NewHome or
 * Driver.HomeWithScores, pass it to the Driver and read back what was written with
 * Driver.SavedScores. One test starts the built program as its own process and sends a real Escape
 * key with xdotool. Another parses a MusicXML string straight into a MySong and checks the timed
 * note events it yields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PractiseMusicAnd.Tests
{
    /// <summary>
    /// One test for each job the program does, run as a user runs it.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void StartShowsTheMainMenuWithABackgroundSong()
        {
            // No home is passed, since this test reads no saved scores.
            using var driver = new Driver();

            Assert.Equal(Fase.inici, driver.Game.fase);
            // The captions are read in order from the button group stored under IniciButons, so
            // the order of the expected array matters.
            var buttons = ((ButtonGroup)Driver.Get(driver.Game, "IniciButons")).Buttons.Select(b => b.caption);
            Assert.Equal(new[] { "Practise", "Songs", "Play piano", "Scales", "Statistics", "About" }, buttons);
            // The background song is shown to be loaded by its file name ending in .mxl and by its
            // note list being non-empty.
            Assert.EndsWith(".mxl", driver.Song.file);
            Assert.NotEmpty(driver.Song.notes);
        }

        [Fact]
        public void PractiseLevelOneSavesTheScoreAndUnlocksLevelTwo()
        {
            // A fresh home keeps scores from other tests out, so Assert.Single below sees only
            // this session's score.
            string home = Driver.NewHome();
            using var driver = new Driver(home);

            driver.Press(Keys.D1);      // Practise
            driver.Press(Keys.D2);      // Treble clef
            Assert.Equal(Fase.triaNivell, driver.Game.fase);
            driver.Press(Keys.Enter);   // level 1
            driver.Press(Keys.Enter);   // key C
            Assert.Equal(Fase.ajudaNotes, driver.Game.fase);
            driver.Press(Keys.D1);      // the reference notes are read
            Assert.Equal(Fase.joc, driver.Game.fase);
            // One answer for each of the eight notes of level one, which climbs from C to the C an
            // octave above; Z stands for C at both ends.
            foreach (Keys key in new[] { Keys.Z, Keys.D, Keys.E, Keys.F, Keys.G, Keys.A, Keys.B, Keys.Z })
                driver.Answer(key);
            // The last answer need not end the level in the same frame, so frames are stepped
            // until the win phase shows.
            driver.FramesUntil(() => driver.Game.fase == Fase.guanya);
            driver.Press(Keys.Space);

            Marca saved = Assert.Single(Driver.SavedScores(home));
            // Level 1, treble clef, 8 right and 0 wrong: every one of the eight answers was
            // counted correct.
            Assert.Equal((1, true, 8, 0), (saved.nivell, saved.claudesol, saved.notesok, saved.notesko));
            // Saving a won level-one score raises maxlevel from 1 to 2.
            Assert.Equal(2, driver.Get<int>("maxlevel"));
            // After a won level, Space leads to a message box, not back to the menu as song
            // practice does below.
            Assert.Equal(Fase.messageBox, driver.Game.fase);
        }

        [Fact]
        public void PractisingASongSavesItsResultAndItsStars()
        {
            string home = Driver.NewHome();
            using var driver = new Driver(home);

            driver.Press(Keys.D2);      // Songs
            driver.Press(Keys.D1);      // song pack 1
            Assert.Equal(Fase.song, driver.Game.fase);
            driver.Press(Keys.Enter);   // Twinkle, the first song
            // Enter on the first entry of the pack loads Twinkle.mxl and starts playing it.
            Assert.Equal((Fase.play, "Twinkle.mxl"), (driver.Game.fase, driver.Song.file));
            // Space is held for two frames; the cursor staying put over ten more frames shows
            // pause was toggled once, not paused and resumed.
            driver.Hold(2, Keys.Space); // pauses once, however long it is held
            long paused = driver.Get<long>("cursor");
            driver.Frames(10);
            Assert.Equal(paused, driver.Get<long>("cursor"));
            // Three frames of LeftShift move the cursor by 30, which is 10 per frame held.
            driver.Hold(3, Keys.LeftShift);  // seeks on while held
            Assert.Equal(paused + 30, driver.Get<long>("cursor"));
            driver.Press(Keys.D1);      // Practise
            Assert.Equal(Fase.practicarsong, driver.Game.fase);
            // Each pass answers whichever note is drawn red, using the key Driver.KeysFor gives
            // for it, until no red note is left.
            while (driver.RedNote != null)
                driver.Answer(Driver.KeysFor(driver.RedNote));
            driver.FramesUntil(() => driver.Game.fase == Fase.guanya);
            driver.Press(Keys.Space);

            Marca saved = Assert.Single(Driver.SavedScores(home));
            // All 16 of Twinkle's 16 notes were answered right.
            Assert.Equal(("Twinkle", 16, 16), (saved.songname, saved.notesok, saved.totalnotes));
            // A run with no mistakes gives Twinkle five stars.
            Assert.Equal(5, driver.Game.getScoreSongName("Twinkle"));
            Assert.Equal(Fase.inici, driver.Game.fase);
        }

        [Fact]
        public void ThePianoPlaysKeysAndEscapeReturnsToTheMenu()
        {
            using var driver = new Driver();

            driver.Press(Keys.D5);      // Play piano
            Assert.Equal(Fase.freeplay, driver.Game.fase);
            // The piano's sound tool is reached through two lookups by name so that the sounds it
            // plays can be counted.
            var tools = (MusicTools)Driver.Get(driver.Get<object>("piano"), "musictools");
            var playing = (List<PlayingNote>)Driver.Get(tools, "playingNotes");
            // Counting from the number already playing keeps the check apart from sounds started
            // earlier.
            int before = playing.Count;
            driver.Press(Keys.Z);
            Assert.Equal(before + 1, playing.Count);
            driver.Press(Keys.Escape);
            // Two frames are stepped after Escape before the phase is checked.
            driver.Frames(2);

            Assert.Equal(Fase.inici, driver.Game.fase);
        }

        [Fact]
        public void AWonScaleGoesOnToTheNextScaleAndIsSaved()
        {
            string home = Driver.NewHome();
            using var driver = new Driver(home);

            driver.Press(Keys.D4);      // Scales
            driver.Press(Keys.D1);      // Major
            Assert.Equal(Fase.escales, driver.Game.fase);
            // The first scale's title is kept, because the saved score is named "Scales " followed
            // by it.
            string first = driver.Song.Titol;
            // Each press answers the red note; the loop ends as soon as the phase leaves escales.
            while (driver.Game.fase == Fase.escales)
                driver.Press(Driver.KeysFor(driver.RedNote));
            Assert.Equal(Fase.guanyaEscales, driver.Game.fase);
            driver.Press(Keys.Space);

            Marca saved = Assert.Single(Driver.SavedScores(home));
            // A major scale runs from tonic to octave in eight notes, so a won scale saves 8 right
            // answers.
            Assert.Equal((TipusDePractica.scales, 8, "Scales " + first), (saved.tipusDePractica, saved.notesok, saved.songname));
            // Space after a won scale stays in the scales phase with a new eight-note scale
            // loaded.
            Assert.Equal(Fase.escales, driver.Game.fase);
            Assert.Equal(8, driver.Song.ObtenirNotes(true).Count);
        }

        [Fact]
        public void StatisticsShowTheLastSessionThenTheTotalsThenTheMenu()
        {
            // Session 1 holds one treble score of 100; session 2 holds two bass scores, 300 and
            // 200.
            string home = Driver.HomeWithScores(
                new Marca(1, 1, true, 100, 8, 0, TipusDePractica.reading, 0, "Level 1 Sol", 8),
                new Marca(2, 1, false, 300, 8, 0, TipusDePractica.reading, 0, "Level 1 Fa", 8),
                new Marca(2, 2, false, 200, 15, 5, TipusDePractica.reading, 0, "Level 2 Fa", 20));
            using var driver = new Driver(home);
            var statistics = driver.Get<Estadistica>("estadistiques");

            driver.Press(Keys.D6);      // Statistics
            Assert.Equal(Fase.stadistiques, driver.Game.fase);
            var rows = (List<Marca>)Driver.Get(statistics, "dadesPartida");
            // The first statistics page lists only the rows of the last session, session 2.
            Assert.Equal(new[] { "Level 1 Fa", "Level 2 Fa" }, rows.Select(m => m.songname));
            driver.Press(Keys.Space);
            Assert.Equal(Fase.stadis2, driver.Game.fase);
            // Totals cover every row: 100 + 300 + 200 = 600 in all, 100 treble, and 300 + 200 =
            // 500 bass.
            Assert.Equal((600, 100, 500), ((int)Driver.Get(statistics, "total"), (int)Driver.Get(statistics, "totalsol"), (int)Driver.Get(statistics, "totalfa")));
            driver.Press(Keys.Space);
            Assert.Equal(Fase.inici, driver.Game.fase);
        }

        [Fact]
        public void AboutShowsTheVersionAndRateAsksForTheStorePage()
        {
            using var driver = new Driver();
            // Console output is captured because the Rate action's store request is checked as
            // printed text; the finally block puts the old writer back so later output is not
            // lost.
            TextWriter console = Console.Out;
            var output = new StringWriter();

            driver.Press(Keys.D3);      // About
            Assert.Equal((Fase.credits, "1.0"), (driver.Game.fase, driver.Get<string>("appVersion")));
            Console.SetOut(output);
            try
            {
                driver.Press(Keys.D3);  // Rate
            }
            finally
            {
                Console.SetOut(console);
            }
            // The printed line is an intent action followed by a market link for the app's id.
            Assert.Equal("android.intent.action.VIEW market://details?id=PractiseMusicAnd.PractiseMusicAnd", output.ToString().Trim());
            driver.Press(Keys.D2);      // Close
            Assert.Equal(Fase.inici, driver.Game.fase);
        }

        [Fact]
        public void EscapeOnTheMainMenuEndsTheProgram()
        {
            // The built program runs as its own process from the test output directory, with a
            // fresh HOME so that earlier saved scores cannot change its start.
            var start = new ProcessStartInfo("dotnet", "PractiseMusicAnd.dll") { WorkingDirectory = AppContext.BaseDirectory };
            start.Environment["HOME"] = Driver.NewHome();
            using Process program = Process.Start(start);

            // Escape is held for a tenth of a second, so that a frame sees it.
            for (int i = 0; i < 60 && !program.WaitForExit(500); i++)
                Process.Start("xdotool", "keydown Escape sleep 0.1 keyup Escape").WaitForExit();

            // Up to 60 waits of half a second each, with Escape sent after every wait that ends
            // without an exit, allow about thirty seconds; exit code 0 means the program ended
            // normally.
            Assert.True(program.HasExited);
            Assert.Equal(0, program.ExitCode);
        }

        [Fact]
        public void SavedScoresAreReadOnTheNextRun()
        {
            // One saved treble score at level 3, 18 right and 2 wrong out of 20.
            string home = Driver.HomeWithScores(new Marca(1, 3, true, 500, 18, 2, TipusDePractica.reading, 0, "Level 3 Sol", 20));
            using var driver = new Driver(home);

            driver.Press(Keys.D1);      // Practise
            driver.Press(Keys.D2);      // Treble clef

            // The highest level comes back as 3 from the score saved on the earlier run.
            Assert.Equal(3, driver.Get<int>("maxlevel"));
            // Level three, at index 2, shows 4 stars for the saved 18-of-20 result.
            Assert.Equal(4, ((List<int>)Driver.Get(driver.Get<SelectLevel>("selectLevel"), "scores"))[2]);
        }

        [Fact]
        public async Task AMusicXmlScoreBecomesTheSongsNoteEvents()
        {
            // One small score holds a chord, a tied note, a rest, a backup, a forward, repeats
            // with first and second endings, a key of one flat and a second part with other
            // divisions.
            const string score = @"<score-partwise><movement-title>Test</movement-title>
<part id='P1'>
 <measure number='1'>
  <attributes><divisions>1</divisions><key><fifths>-1</fifths></key><time><beats>4</beats><beat-type>4</beat-type></time><clef><sign>G</sign></clef></attributes>
  <barline location='left'><repeat direction='forward'/></barline>
  <direction><sound tempo='120'/></direction>
  <note><pitch><step>C</step><octave>4</octave></pitch><duration>1</duration><type>quarter</type></note>
  <note><chord/><pitch><step>E</step><octave>4</octave></pitch><duration>1</duration><type>quarter</type></note>
  <note><pitch><step>D</step><octave>4</octave></pitch><duration>1</duration><tie type='start'/><type>quarter</type></note>
  <note><pitch><step>D</step><octave>4</octave></pitch><duration>1</duration><tie type='stop'/><type>quarter</type></note>
  <note><rest/><duration>1</duration></note>
 </measure>
 <measure number='2'>
  <barline location='left'><ending number='1' type='start'/></barline>
  <note><pitch><step>E</step><octave>4</octave></pitch><duration>2</duration><type>half</type><staff>1</staff></note>
  <backup><duration>2</duration></backup>
  <note><pitch><step>C</step><octave>3</octave></pitch><duration>2</duration><type>half</type><staff>2</staff></note>
  <barline location='right'><ending number='1' type='stop'/><repeat direction='backward'/></barline>
 </measure>
 <measure number='3'>
  <barline location='left'><ending number='2' type='start'/></barline>
  <forward><duration>2</duration></forward>
  <note><pitch><step>G</step><alter>1</alter><octave>4</octave></pitch><duration>2</duration><type>half</type></note>
  <barline location='right'><ending number='2' type='discontinue'/></barline>
 </measure>
 <measure number='4'>
  <barline location='left'><repeat direction='forward'/></barline>
  <note><pitch><step>F</step><octave>4</octave></pitch><duration>2</duration><type>half</type></note>
  <barline location='right'><repeat direction='backward'/></barline>
 </measure>
</part>
<part id='P2'>
 <measure number='1'>
  <attributes><divisions>2</divisions></attributes>
  <note><pitch><step>A</step><octave>3</octave></pitch><duration>2</duration><type>quarter</type></note>
 </measure>
</part>
</score-partwise>";
            var song = new MySong();

            await song.LoadStreamAsync(new MemoryStream(Encoding.UTF8.GetBytes(score)), false);

            // Only notes marked activa are listed, each as its name, octave, start and end
            // positions and staff.
            var events = song.notes.Where(n => n.activa).Select(n => $"{n} {n.octava} {n.posicio}-{n.posiciofinal} staff {n.staff}");
            // Worked timing: at tempo 120 with 1 division, a quarter spans 140 (700 to 840) and a
            // half 280. Measure 1 runs C and D at 700 and 840, the tied D, then the rest to 1260;
            // after the repeat it begins again at 1540, the first ending is skipped, and the
            // forward puts G# at 2380. Part 2 has 2 divisions, so its duration-2 A is also a
            // quarter.
            Assert.Equal(new[] {
                "C 4 700-840 staff 1", "E 4 700-840 staff 1", "D 4 840-980 staff 1",        // tied D sounds once
                "E 4 1260-1540 staff 1", "C 3 1260-1540 staff 2",                           // backup
                "C 4 1540-1680 staff 1", "E 4 1540-1680 staff 1", "D 4 1680-1820 staff 1",  // repeat, first ending left out
                "G# 4 2380-2660 staff 1",                                                   // second ending, after a forward
                "F 4 2660-2940 staff 1", "F 4 2940-3220 staff 1",                           // a second repeat
                "A 3 700-840 staff 1" }, events);                                           // second part
            // The note list holds 24 entries, twice the twelve active events checked above.
            Assert.Equal(24, song.notes.Count);
            // Fifths of -1 gives the key of F, and the G clef makes it treble.
            Assert.Equal(("Test", "F", true), (song.Titol, song.To.nom, song.claudesol));
        }

        [Fact]
        public void AScreenSizeChangeRescalesTheGame()
        {
            using var driver = new Driver();
            var graphics = (GraphicsDeviceManager)driver.Game.Services.GetService(typeof(IGraphicsDeviceManager));

            graphics.IsFullScreen = false;
            graphics.PreferredBackBufferWidth = 400;
            graphics.PreferredBackBufferHeight = 240;
            graphics.ApplyChanges();

            // A 400 by 240 buffer gives 0.5 on both axes, so the game's base size is 800 by 480; z
            // stays 1.
            Assert.Equal(new Vector3(0.5f, 0.5f, 1), driver.Get<Vector3>("ScalingFactor"));
        }
    }
}
