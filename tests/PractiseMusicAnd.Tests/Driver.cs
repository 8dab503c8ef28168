using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using PractiseMusicAnd;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PractiseMusicAnd.Tests
{
    /// <summary>
    /// Starts the program as the host stand-in starts it, with the scores in a home folder of its
    /// own, and drives it frame by frame with MonoGame's keyboard state.
    /// </summary>
    sealed class Driver : IDisposable
    {
        public readonly Game1 Game;

        public Driver(string home = null)
        {
            UseHome(home ?? NewHome());
            Game = (Game1)((AndroidGameActivity)Host.Launch()).Game;
            Game.IsFixedTimeStep = false;
            Frames(2);
        }

        /// <summary>
        /// A new HOME holding a Documents folder, where DataSource keeps scores.json.
        /// </summary>
        public static string NewHome()
        {
            string home = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            return home;
        }

        /// <summary>
        /// A new HOME whose scores.json holds the marks.
        /// </summary>
        public static string HomeWithScores(params Marca[] marks)
        {
            string home = NewHome();
            UseHome(home);
            var scores = new DataSource();
            foreach (Marca mark in marks)
                scores.addMarca(mark);
            return home;
        }

        public static void UseHome(string home) => Environment.SetEnvironmentVariable("HOME", home);

        public static void SetKeys(params Keys[] keys) =>
            typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { keys.ToList() });

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        /// <summary>
        /// A quick tap: the keys are down for one frame.
        /// </summary>
        public void Press(params Keys[] keys) => Hold(1, keys);

        /// <summary>
        /// Taps each key in turn.
        /// </summary>
        public void PressEach(params Keys[] keys)
        {
            foreach (Keys key in keys)
                Press(key);
        }

        public void Hold(int frames, params Keys[] keys)
        {
            SetKeys(keys);
            Frames(frames);
            SetKeys();
            Frames(2);
        }

        public void FramesUntil(Func<bool> done, int limit = 3000)
        {
            for (int i = 0; i < limit && !done(); i++)
                Game.RunOneFrame();
            if (!done())
                throw new TimeoutException("Still in " + Game.fase);
        }

        public T Get<T>(string field) => (T)Get(Game, field);

        public static object Get(object owner, string field) =>
            owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        public MySong Song => Get<MySong>("song");

        /// <summary>
        /// The note the player has to answer now: the first active note on the main staff.
        /// </summary>
        public Nota RedNote => Song.ObtenirNotes(true).Where(n => n.staff == Get<int>("mainstaff"))
            .OrderBy(n => n.posicio).FirstOrDefault();

        /// <summary>
        /// The keys that answer a note: Z D E F G A B, with Shift a semitone up.
        /// </summary>
        public static Keys[] KeysFor(Nota nota)
        {
            int semitone = (nota.ValorNumeric() + 11) % 12 + 1;
            Keys[] letters = { Keys.Z, Keys.Z, Keys.D, Keys.D, Keys.E, Keys.F, Keys.F, Keys.G, Keys.G, Keys.A, Keys.A, Keys.B };
            return new[] { 2, 4, 7, 9, 11 }.Contains(semitone)
                ? new[] { letters[semitone - 1], Keys.LeftShift }
                : new[] { letters[semitone - 1] };
        }

        /// <summary>
        /// Waits until the red note can be answered, then holds the keys for the two frames in
        /// which the game reads one answer.
        /// </summary>
        public void Answer(params Keys[] keys)
        {
            FramesUntil(() => RedNote.posicio < 500);
            Hold(2, keys);
        }

        public static List<Marca> SavedScores(string home)
        {
            UseHome(home);
            return new DataSource().GetMarques().Result;
        }

        public void Dispose()
        {
            SetKeys();
            Game.Dispose();
            // Disposing a game shuts MonoGame's sound down for the process; the next game needs it.
            typeof(SoundEffect).GetMethod("PlatformInitialize", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }
    }
}
