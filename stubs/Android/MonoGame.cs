// Stand-in for MonoGame's Android parts, which DesktopGL lacks: AndroidGameActivity, and the
// static Game.Activity and the View service of Android's Game. PractiseMusicAnd.Game derives
// from DesktopGL's Game; in the game's namespace it wins over Microsoft.Xna.Framework.Game.
using Android.App;
using Android.OS;
using Android.Views;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework
{
    public class AndroidGameActivity : Activity
    {
        /// <summary>
        /// The game that Run handed to this activity; OnResume runs its loop.
        /// </summary>
        public Game Game { get; internal set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            PractiseMusicAnd.Game.Activity = this;
            base.OnCreate(savedInstanceState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Game?.Run();
        }
    }
}

namespace PractiseMusicAnd
{
    public class Game : Microsoft.Xna.Framework.Game
    {
        public static AndroidGameActivity Activity { get; internal set; }

        public Game()
        {
            Services.AddService(typeof(View), new View(this));
        }

        /// <summary>
        /// As on Android, Run returns at once so that OnCreate can end: it hands the game to its
        /// activity, and the game's loop runs when the activity resumes.
        /// </summary>
        public new void Run()
        {
            Activity.Game = this;
        }
    }
}
