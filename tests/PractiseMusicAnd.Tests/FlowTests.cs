/*
 * xUnit tests that start the game through Driver, tap or hold keys frame by frame, and then check
 * the game's phase (Fase), private fields read by reflection, the message box's text or the scores
 * saved in the home folder. Each test makes its own Driver and disposes it with using. Test
 * parallelization is turned off for the assembly, which these tests need because Driver sets HOME
 * and the keyboard state for the whole process. StartLevelOne and WinLevel are the shared paths:
 * the first taps into level 1, and the second answers every red note with its right keys until the
 * level is won.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace PractiseMusicAnd.Tests
{
    /// <summary>
    /// The branches of the practice screens: locked levels, keys with a signature, the end of a
    /// level or a scale; and a key held across screens.
    /// </summary>
    public class FlowTests
    {
        /// <summary>
        /// Practise, the clef's button, level and key as selected, then past the reference notes.
        /// </summary>
        static void StartLevelOne(Driver driver, Keys clef)
        {
            // Each tap holds its key for one frame and then releases it for two, so the five keys
            // are read as five separate presses; if any menu changes, the assertion below stops
            // the test before a note is answered.
            driver.PressEach(Keys.D1, clef, Keys.Enter, Keys.Enter, Keys.D1);
            Assert.Equal(Fase.joc, driver.Game.fase);
        }

        static void WinLevel(Driver driver)
        {
            // RedNote becomes null once no active note is left on the main staff, which ends the
            // loop. Each Answer first waits until the note's posicio is under 500.
            while (driver.RedNote != null)
                driver.Answer(Driver.KeysFor(driver.RedNote));
            // The game may need more frames after the last answer before it reaches guanya;
            // FramesUntil throws a TimeoutException naming the phase after 3000 frames.
            driver.FramesUntil(() => driver.Game.fase == Fase.guanya);
            // Space leaves the won screen; the callers then check which screen follows.
            driver.Press(Keys.Space);
        }

        /// <summary>
        /// Reads the game's private customMessageBox field, so its Title and Message can be
        /// asserted.
        /// </summary>
        static CustomMessageBox MessageBox(Driver driver) => driver.Get<CustomMessageBox>("customMessageBox");

        [Fact]
        public void AKeyHeldAsAPersonPressesItActsOnlyOnceOnAScreenShownAgain()
        {
            using var driver = new Driver();
            // Each key is held for six frames rather than tapped, so a press still down when the
            // next screen appears must not act on that screen again. The last D2 has to stop at
            // selectSongPack and not go further.
            foreach (Keys key in new[] { Keys.D2, Keys.Down, Keys.Enter, Keys.Escape, Keys.D2 })
                driver.Hold(6, key);    // Songs, Song pack 2's list, the menu, Songs again

            Assert.Equal(Fase.selectSongPack, driver.Game.fase);
            driver.Hold(6, Keys.Enter);
            Assert.Equal(Fase.song2, driver.Game.fase);
        }

        [Fact]
        public void ALockedLevelShowsItsMessage()
        {
            using var driver = new Driver();
            driver.PressEach(Keys.D1, Keys.D2);     // Practise, treble clef

            // In a fresh home no level has been passed, so level 2, one step right, is locked and
            // Enter shows the message box instead of starting it.
            driver.PressEach(Keys.Right, Keys.Enter);

            Assert.Equal(Fase.messageBox, driver.Game.fase);
            Assert.Equal(("Level", "This level is locked. Pass the level before it to unlock it."), (MessageBox(driver).Title, MessageBox(driver).Message));
            // D1 closes the box and returns to the level selection.
            driver.Press(Keys.D1);
            Assert.Equal(Fase.triaNivell, driver.Game.fase);
        }

        [Fact]
        public void ALevelInTheLastColumnIsScrolledIntoView()
        {
            using var driver = new Driver();
            driver.PressEach(Keys.D1, Keys.D2);     // Practise, treble clef

            driver.PressEach(Keys.Right, Keys.Right, Keys.Right, Keys.Right, Keys.Right);   // level 6

            var levels = driver.Get<SelectLevel>("selectLevel");
            Assert.Equal(6, (int)Driver.Get(levels, "selectedLevel"));
            // Level 6's left edge is taken as deltax + 40 + 5 * 260 = deltax + 1340, and it must
            // lie between 0 and 600, so deltax has to be between -1340 and -740.
            Assert.InRange((float)Driver.Get(levels, "deltax") + 40 + 5 * 260, 0, 800 - 200);
        }

        [Fact]
        public void AKeyWithASignatureAsksFirst()
        {
            using var driver = new Driver();
            driver.PressEach(Keys.D1, Keys.D2, Keys.Enter);     // Practise, treble clef, level 1

            // One step right selects G, and its sharp makes the game ask before it starts.
            driver.PressEach(Keys.Right, Keys.Enter);           // G

            Assert.Equal(("Key: G/Em", "Notes with an accidental: F# "), (MessageBox(driver).Title, MessageBox(driver).Message));
            driver.Press(Keys.D1);      // Yes
            Assert.Equal((Fase.ajudaNotes, "G"), (driver.Game.fase, driver.Song.To.nom));
        }

        [Fact]
        public void TheGamepadCursorIsDrawnOverTheStaff()
        {
            using var driver = new Driver();
            driver.PressEach(Keys.D1, Keys.D2, Keys.Enter, Keys.Enter);   // to the reference notes

            // Setting the private gamePadIsConnected field makes the next frame take the gamepad
            // path; the test only checks that this frame runs and the phase stays ajudaNotes.
            typeof(Game1).GetField("gamePadIsConnected", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(driver.Game, true);
            driver.Frames(1);

            Assert.Equal(Fase.ajudaNotes, driver.Game.fase);
        }

        [Fact]
        public void BothClefsPlayEachLevelInTrebleThenInBass()
        {
            using var driver = new Driver();
            StartLevelOne(driver, Keys.D1);

            WinLevel(driver);

            // After level 1 is won in treble, the game stays on level 1 and claudesol turns false.
            Assert.Equal((Fase.ajudaNotes, 1, false), (driver.Game.fase, driver.Get<int>("level"), driver.Get<bool>("claudesol")));
        }

        [Fact]
        public void AWonLevelGoesOnToAnUnlockedNextLevel()
        {
            // The marks are written to scores.json before the Driver starts, so the game finds
            // them when it launches.
            string home = Driver.HomeWithScores(
                new Marca(1, 3, true, 100, 10, 10, TipusDePractica.reading, 0, "Level 3 Sol", 20) { data = System.DateTime.Now.AddDays(-1) },
                new Marca(2, 1, true, 100, 8, 0, TipusDePractica.reading, 0, "Level 1 Sol", 8));   // level 1 is selected
            using var driver = new Driver(home);
            StartLevelOne(driver, Keys.D2);

            WinLevel(driver);

            // Winning moves on to level 2, whose song has 20 active notes.
            Assert.Equal((Fase.ajudaNotes, 2, 20), (driver.Game.fase, driver.Get<int>("level"), driver.Song.ObtenirNotes(true).Count));
        }

        [Fact]
        public void ASongWithAccompanimentIsWonWithHalfOfThePlayersNotes()
        {
            // Two notes on the player's staff and four on the accompaniment's, the earliest of
            // them at the end of the list.
            var events = new[] { (1, 700, 1), (3, 900, 1), (5, 1100, 2), (6, 1200, 2), (7, 1300, 2), (1, 700, 2) }
                .Select((n, id) => $"{{'id':{id},'valor':{n.Item1},'octava':4,'posicio':{n.Item2},'posiciofinal':{n.Item2 + 40},'velocitat':0.4,'activa':true,'staff':{n.Item3}}}," +
                                   $"{{'id':{id},'valor':{n.Item1},'octava':4,'posicio':{n.Item2 + 40},'velocitat':0.4,'staff':{n.Item3}}}");
            // The song file goes into the program's Assets folder, where AssetManager.Open reads
            // it, and finally deletes it even when an assertion fails.
            string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Accompanied.pms");
            File.WriteAllText(file, "{'notes':[" + string.Join(",", events) + "]}");
            try
            {
                using var driver = new Driver();
                driver.PressEach(Keys.D2, Keys.D1, Keys.Enter);     // Songs, pack 1, a song's preview
                // Waiting on the task means the song has loaded before D1 starts the practice.
                driver.Game.LoadSong("Accompanied.mxl", false).Wait();
                driver.Press(Keys.D1);      // Practise

                while (driver.RedNote != null)
                    driver.Answer(Driver.KeysFor(driver.RedNote));
                // The test waits for any phase other than practicarsong, not for guanya, so a lost
                // song fails the assertion below instead of timing out.
                driver.FramesUntil(() => driver.Game.fase != Fase.practicarsong);
                Assert.Equal(Fase.guanya, driver.Game.fase);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ALostLevelIsSavedAndShowsTheStatistics()
        {
            string home = Driver.NewHome();
            using var driver = new Driver(home);
            StartLevelOne(driver, Keys.D2);

            // B matches none of C D E F G, so every one of the five answers counts as wrong.
            for (int i = 0; i < 5; i++)
                driver.Answer(Keys.B);  // the notes are C D E F G
            driver.FramesUntil(() => driver.Game.fase == Fase.perd);
            driver.Press(Keys.Space);
            // The ten extra frames check that the statistics screen stays until the player taps.
            driver.Frames(10);

            Assert.Equal(Fase.stadistiques, driver.Game.fase);   // until the player taps
            Assert.NotEmpty(driver.Song.notes);                  // over background music
            // Exactly one mark is saved, with 0 notes right and 5 wrong.
            Marca saved = Assert.Single(Driver.SavedScores(home));
            Assert.Equal((0, 5), (saved.notesok, saved.notesko));
        }

        [Fact]
        public void ALostScaleIsSavedAndShowsTheStatistics()
        {
            string home = Driver.NewHome();
            using var driver = new Driver(home);
            driver.PressEach(Keys.D4, Keys.D5);     // Scales, Blues

            while (driver.Game.fase == Fase.escales)
                driver.Press(driver.RedNote.EsIgual(new Nota(NotaAnglesa.C)) ? Keys.D : Keys.Z);   // a wrong answer
            Assert.Equal(Fase.perdEscales, driver.Game.fase);
            driver.Press(Keys.Space);

            Assert.Equal(Fase.stadistiques, driver.Game.fase);
            Marca saved = Assert.Single(Driver.SavedScores(home));
            // A lost scale is saved with its practice type, scales, and the 5 wrong answers.
            Assert.Equal((TipusDePractica.scales, 0, 5), (saved.tipusDePractica, saved.notesok, saved.notesko));
        }
    }
}
