/*
 * Android launcher activity that hosts the Microsoft.Xna.Framework game Game1. OnCreate builds the
 * game, shows its view as the screen content and starts it with Run. Configuration changes listed
 * in the attribute are passed on to the game's Resize, and the other lifecycle overrides only
 * defer to the base activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;


namespace PractiseMusicAnd
{
    /// <summary>
    /// Keyboard and screen-size changes are declared here, so Android keeps the activity alive and
    /// calls OnConfigurationChanged for them instead of recreating it. SingleInstance keeps it as
    /// the only activity in its task.
    /// </summary>
    [Activity(Label = "Practise Music", MainLauncher = true, Icon = "@drawable/icon",
        Theme = "@style/Theme.Splash",
        AlwaysRetainTaskState = true,
        LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, ScreenOrientation = ScreenOrientation.Landscape,
        ConfigurationChanges=ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
	
	public class Activity1 : AndroidGameActivity
	{
		Game1 g;
		
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            g = new Game1();
            // The game's drawing surface comes from its service container as a View, and it is
            // shown as content before Run starts the game.
            SetContentView((View)g.Services.GetService(typeof(View)));
            g.Run(); 
        }

        protected override void OnActivityResult(int requestCode,[GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }
        
        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
        	base.OnConfigurationChanged(newConfig);
        	// g is assigned only in OnCreate, so this check skips resizing while no game exists.
        	if(g!=null)
        		this.g.Resize();
        	
        }
        
        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
        
        protected override void OnDestroy()
		{
			base.OnDestroy();
		}
        
        protected override void OnStop()
		{
			base.OnStop();
		}
        
    }
}
