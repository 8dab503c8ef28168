/*
 * Runs the whole game as a state machine on the single `fase` value. `Update` and `Draw` both
 * switch on it every frame, so each screen is an Update/Draw pair, usually with a `ButtonGroup`
 * whose click handlers set the next `fase`. Mouse, touch, keyboard and gamepad input are read into
 * shared fields, and the previous frame's values in `mousepressed`, `isButtonAPressed` and similar
 * flags turn held buttons into single presses. A song is loaded from an asset into `song`:
 * `reproduir` advances `cursor` and sounds the notes it passes, while the practice screens shift
 * note positions left and let `ComprobarResposta` grade presses into `notesok`/`notesko`, `stars`
 * and `lives`. Results are saved as `Marca` records through `datasource`, and the saved records
 * are summed back into totals and star ratings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using MusicXml;
using Microsoft.Xna.Framework.Input.Touch;
using Android.Content.PM;
using Android.Content;
using Android.Net;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace PractiseMusicAnd
{

    /// <summary>
    /// Designs everything for an 800x480 virtual screen; `Scale` stretches drawing to the real back
    /// buffer, and input positions are divided by `ScalingFactor` to get back to virtual
    /// coordinates.
    /// </summary>
    public class Game1 : Game
    {
        
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Viewport viewport;
        bool pressed;
        int numPartida;
        int mainstaff;
        /// <summary>
        /// Playback position in song position units. `reproduir` adds `velocitat * factorvelocitat`
        /// to it per call while `playing` is true, and the play screen moves it by dragging; it is
        /// reset to 0 on load and set to -300 when a scale round ends.
        /// </summary>
        long cursor;
        public SpriteFont spFont;
        public SpriteFont spFontPetita;
        const long TIKCS = 180000;
        /// <summary>
        /// `level` is the practice level being played; the value `constants.LEVELSONGS` marks song
        /// practice instead of a generated level. `bonus` is `1000 * level` on a win and 0 on a
        /// loss, added to `score` when a practice run ends.
        /// </summary>
        int level, bonus;
        bool claudesol = true;
        bool acompanyament = true;
        bool gamePadButtonBackReleased=true;
        /// <summary>
        /// Step size multiplier: every per-step movement uses `velocitat * factorvelocitat`, so
        /// with the starting `velocitat` of 2 notes and the cursor move 4 units per step.
        /// </summary>
        int factorvelocitat = 2;
        int velocitat = 2;
        /// <summary>
        /// Static flags read by other screens: `hasSelectTone` is passed to the tone screen's
        /// `Draw`, and `hasUnlockAllLevels` makes `SetMaxLevel` open 18 levels regardless of stored
        /// progress.
        /// </summary>
        static public bool hasSelectTone = false;
        static public bool hasUnlockAllLevels=false;
        bool isTrial = true;
        Random r = new Random();
        bool playing = true;
        /// <summary>
        /// X boundaries, in virtual pixels, of the upper row of on-screen keys. The 13 values bound
        /// 12 bands: `teclaPulsada` returns how many boundaries lie left of a touch, and
        /// `GestioGamePad` centres the marker between entries `gamepadnote-1` and `gamepadnote`.
        /// For example, key 6 centres at 346 + (424-346)/2 = 385.
        /// </summary>
        float[] teclesdalt = new float[13] { 32, 114, 164, 218, 268, 346, 424, 470, 524, 572, 630, 678, 756 };
        /// <summary>
        /// X boundaries of the lower row. Repeated values make some bands zero width, so a touch
        /// here can only yield 1, 3, 5, 6, 8, 10 or 12 (or 0/13 outside the keys). For example,
        /// x=200 passes 32, 138 and 138 but not 242, giving 3, never 2.
        /// </summary>
        float[] teclesbaix = new float[13] { 32, 138, 138, 242, 242, 346, 444, 444, 548, 548, 648, 648, 756 };
        /// <summary>
        /// Key numbers that exist only in the upper row; they are exactly the numbers `pressKey`
        /// returns only with Shift or Ctrl held. `GestioGamePad` uses them to shift the selection
        /// when the marker changes rows.
        /// </summary>
        int[] notesalterades = new int[5] { 2, 4, 7, 9, 11 };
        int lives = 5;
        /// <summary>
        /// Key number (1..12) the gamepad marker points at; pressing A submits it as the answer in
        /// `ComprobarResposta`. It wraps from 1 to 12 and back.
        /// </summary>
        int gamepadnote = 6;
        int maxlevel = 1;
        /// <summary>
        /// Particles spawned 40 at a time on a wrong answer; `Update` advances them and drops those
        /// whose `actiu` is false, and the game and scale screens draw them as 7-pixel squares.
        /// </summary>
        List<Punt> punts;
        /// <summary>
        /// Busy flag for song loading: `carregaFitxer` does nothing while it is set, `reproduir`
        /// will not start new background music while it is set, and the end of a scale round sets
        /// it to hold off both until the result is dismissed.
        /// </summary>
        bool carregantSong = false;
        /// <summary>
        /// Offset ahead of `cursor` at which a note counts as reached: `reproduir` sounds notes
        /// near `cursor + centre`, and the play screen draws notes left of that line as played.
        /// </summary>
        long centre = 200l;
        /// <summary>
        /// `stars` counts correct answers in the current run and `requisits` is how many are needed
        /// to win: half the notes for levels and songs, three quarters for scales.
        /// </summary>
        int stars = 0;
        int requisits = 0;
        /// <summary>
        /// Notes in the current run; `DrawLives` divides the progress bar by it, and `UpdateFi`
        /// stores it in the `Marca` so star ratings can be computed as a ratio later.
        /// </summary>
        int totalnotes = 0;
        int fallos = 0;
        /// <summary>
        /// Points the last correct answer gave, shown as "+N" at the top; `ComprobarResposta`
        /// recomputes it before every check.
        /// </summary>
        int incrementpuntuacio = 0;
        /// <summary>
        /// Host callbacks: `GameBackButtonPressed` calls `actgamepag` from the start and info
        /// screens, and `Update` calls `desactgamepag` when A is pressed on the info screen. Both
        /// must be assigned before those paths run, since invoking a null delegate throws.
        /// </summary>
        public delegate void activarGamePage();
        public activarGamePage actgamepag { get; set; }
        public delegate void desactivarGamePage();
        public desactivarGamePage desactgamepag { get; set; }
        /// <summary>
        /// Number of levels available; set to 18 in `IsTrial`, used to cap `maxlevel` and to detect
        /// reaching the last level.
        /// </summary>
        int totalnivells = 0;
        /// <summary>
        /// When set, a won level is replayed in bass clef before `level` advances, and the next
        /// level starts again in treble clef.
        /// </summary>
        bool bothCleffs = false;
        /// <summary>
        /// Whether the left mouse button was down when last seen. Comparing it with the current
        /// state detects a fresh press, and handlers set it to true on screen changes so the click
        /// that opened a screen is not taken as a click on it.
        /// </summary>
        bool mousepressed = false;
        bool obrintfitxer = false;

        /// <summary>
        /// Per-key latches for the answer keys: `pressKey` sets one when its key first goes down,
        /// and `releaseKey` clears it once the key is up, so holding a key answers only once.
        /// </summary>
        bool teclaA = false;
        bool teclaB = false;
        bool teclaC = false;
        bool teclaD = false;
        bool teclaE = false;
        bool teclaF = false;
        bool teclaG = false;

        Texture2D Inici;
        Texture2D PantallaPrincipal;
        Texture2D PantallaCredits;
        Texture2D PantallaNivell;
        Texture2D PantallaPartitura;
        Texture2D negra;
        Texture2D claudeSol;
        Texture2D claudeFa;
        Texture2D notaok;
        Texture2D star;
        Texture2D star2;
        Texture2D star3;
        Texture2D heart;
        Texture2D blank;
        Texture2D back;
        Partitura partitura;
        SoundEffect soGlassBreak;
        SoundEffect soApplause;
        public Fase fase { get; set; }
        MusicTools musictools;
        DrawUtils drawUtils;
        SelectTone selectTone;
        Estadistica estadistiques;
        SelectLevel selectLevel;
        CustomMessageBox customMessageBox;
        /// <summary>
        /// Screen that the play screen's Close button and Escape return to; `AccioPlay` records it
        /// only when coming from a screen other than play itself.
        /// </summary>
        public Fase FaseAnterior { get; set; }
        /// <summary>
        /// Notes already answered, right (`notesok`) or wrong (`notesko`). They keep scrolling left
        /// after being answered and are removed at position 0; a level only ends once both lists
        /// are empty.
        /// </summary>
        public List<Nota> notesok;
        public List<Nota> notesko;
        Piano piano;
        /// <summary>
        /// Animation phase, 0..178 in steps of 2 per frame (it wraps at 180). It drives pulsing
        /// colours and rotations, and `Update` runs practice steps only when it is a multiple of 4.
        /// </summary>
        int tick;
        int score;
        /// <summary>
        /// Upper limit for `velocitat`, which rises by one on each correct answer; `IniciaJoc` sets
        /// it from the level and `accioReady` sets it to 2 for songs.
        /// </summary>
        int maxVelocitat;
        /// <summary>
        /// Gamepad marker in virtual coordinates. In the practice screens Y is either 440 (lower
        /// key row) or 320 (upper row); in free play it moves freely.
        /// </summary>
        Vector2 joystickPosition;
        bool gamePadIsConnected;
        /// <summary>
        /// Whether A was down when last seen, so a held A submits one answer or one button click
        /// only.
        /// </summary>
        bool isButtonAPressed;
        /// <summary>
        /// Previous-frame state of each left/right input, compared in `GestioGamePad` so one push
        /// moves the selection by one step instead of once per frame.
        /// </summary>
        bool isdpadrightselected;
        bool isdpadleftselected;
        bool isthumbstickleftselected;
        bool isthumbstickrightselected;
        bool istriggerrightselected;
        bool istriggerleftselected;
        /// <summary>
        /// All saved result records, replaced whenever `carregaMarques` finishes loading; the score
        /// totals and song ratings are sums over this list.
        /// </summary>
        List<Marca> marques;
        MySong song;
        PackageManager manager;
        /// <summary>
        /// Design resolution that all layout and input coordinates are expressed in;
        /// `ScalingFactor` is back-buffer size divided by it.
        /// </summary>
        Vector2 virtualScreen;
        Vector3 ScalingFactor;
        Matrix Scale;
        DataSource datasource;
        string currentfile;
        string appVersion;
        Vector2 mousePrevPosition = new Vector2(0, 0);

        MouseState mouseState;
        GamePadState gamepadState;
        /// <summary>
        /// Notes being handed to `MusicTools` in `reproduir`; each is added and removed within the
        /// same loop pass.
        /// </summary>
        List<Nota> notesEnCurs;
        TipusDePractica tipusDePractica;
        TipusEscala escalaSeleccionada;
        /// <summary>
        /// Previous-frame state of Escape and Space, so each press acts once instead of every frame
        /// it is held.
        /// </summary>
        bool keyEscPressed=false;
        bool keySpacePressed=false;

        ButtonGroup CreditsButons;
        ButtonGroup IniciButons;
        ButtonGroup SongButons;
        ButtonGroup PlayButons;
        ButtonGroup MoreSongButons;
        ButtonGroup SelectTipusEscala;
        ButtonGroup SelectSongPackButtons;
        ButtonGroup ChristmasSongs;
        ButtonGroup SelectCleffButtons;
        ButtonGroup AjudaNotesButtons;
        public static bool HasFeature(string feature)
        {
            return false;
        }
        /// <summary>
        /// Switches the game to its full configuration: 18 levels and tone selection enabled, with
        /// the level count pushed to `selectLevel`. It needs `selectLevel` to exist, which is why
        /// `Initialize` calls it right after creating that object.
        /// </summary>
        public async void IsTrial()
        {
            isTrial = false;
            totalnivells = 18;
            hasSelectTone = !isTrial;
            selectLevel.setTotalNivells(totalnivells);
        }

        /// <summary>
        /// Derives per-axis scale from the real back buffer. For example, a 1600x960 buffer gives 2
        /// on each axis; the resulting matrix is passed to every `SpriteBatch.Begin`, and touch and
        /// mouse positions are divided by the same factors.
        /// </summary>
        void CalculateScalingFactor()
        {
            float scaleX = GraphicsDevice.PresentationParameters.BackBufferWidth / virtualScreen.X;
            float scaleY = GraphicsDevice.PresentationParameters.BackBufferHeight / virtualScreen.Y;

            ScalingFactor = new Vector3(scaleX, scaleY, 1);
            Scale = Matrix.CreateScale(ScalingFactor);
        }

        public void Resize()
        {
            CalculateScalingFactor();
        }
        /// <summary>
        /// Requests a full-screen 800x480 landscape buffer and creates the lists and data source
        /// that the load methods fill. `mousepressed` starts false and the expression on the last
        /// line keeps it false.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.IsFullScreen = true;
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 480;
            graphics.SupportedOrientations = DisplayOrientation.LandscapeLeft | DisplayOrientation.LandscapeRight;
            Content.RootDirectory = "Content";
            datasource = new DataSource();
            fase = Fase.inici;
            notesok = new List<Nota>();
            notesko = new List<Nota>();
            punts = new List<Punt>();
            virtualScreen = new Vector2(800, 480);
            Mouse.GetState();
            mousepressed = mousepressed && (mouseState.LeftButton == ButtonState.Pressed);
        }

        /// <summary>
        /// Sums the stored points of one session number; `DrawPuntuacions` adds this to the running
        /// `score` so the total shown covers the whole session.
        /// </summary>
        public int getTotalScore(int partida)
        {

            if (marques.Where(o => o.partida == partida).Count() > 0)
                return marques.Where(o => o.partida == partida).Sum(o => o.puntuacio);
            else
                return 0;
        }
		
		/// <summary>
		/// Computes a 0..5 star rating for a song over every stored record with that title: total
		/// correct notes times 5, divided by total notes, using integer division. For example, 30
		/// correct out of 40 gives 150/40 = 3. It returns 0 when the song has no records or no
		/// notes, and it is handed to song buttons as `getStars`.
		/// </summary>
		public int getScoreSongName(string songName)
        {
            int numer = marques.Where(o => o.songname == songName).Sum(o => o.notesok);
            int dividend = marques.Where(o => o.songname == songName).Sum(o => o.totalnotes);


            if (dividend != 0)
            {
                return numer * 5 / dividend;
            }
            else
                return 0;
        }
        /// <summary>
        /// Sums stored points over all records played in the given clef (true for treble).
        /// </summary>
        public int getTotalScore(bool clau)
        {

            if (marques.Where(o => o.claudesol == clau).Count() > 0)
                return marques.Where(o => o.claudesol == clau).Sum(o => o.puntuacio);
            else
                return 0;
        }

        /// <summary>
        /// Starts a reload of the records, then returns the highest session number in the list as
        /// it stands, or 0 if it is empty; callers add 1 to open a new session.
        /// </summary>
        public int getNumPartida(){
            carregaMarques();
            if(marques.Count == 0)
                return 0;
            else
                return marques.Max(o=>o.partida);
        }
        /// <summary>
        /// Replaces `marques` when the data source returns. Callers do not wait for this, so code
        /// running right after it still sees the previous list.
        /// </summary>
        public async void carregaMarques()
        {
            marques = await datasource.GetMarques();
        }

        /// <summary>
        /// Picks background music: `Next(15)` yields 0..14, and each value has its own case, so
        /// every listed piece has an equal chance. It does nothing while another load is in
        /// progress; `reproduir` then plays the loaded piece on the menu screens.
        /// </summary>
        public async void carregaMusicaFons()
        {
            if (!carregantSong)
            {
                Random r = new Random();
                int rndsong = r.Next(15);

                switch (rndsong)
                {
                    case 0:await LoadSong("Canon.mxl", false);break;

                    case 1:await LoadSong("Jesu.mxl", false);break;
                    
                    case 2:await LoadSong("Fur_Elise.mxl", false);break;

                    case 3:await LoadSong("Minuet.mxl", false); break;

                    case 4:await LoadSong("Clair_de_Lune.mxl", false);break;

                    case 5:await LoadSong("Prelude.mxl", false); break;

                    case 6:await LoadSong("Badinerie.mxl", false); break;

                    case 7:await LoadSong("Nocturne.mxl", false); break;

                    case 8:await LoadSong("The_Entertainer.mxl", false); break;

                    case 9:await LoadSong("Praeludium.mxl", false); break;

                    case 10:await LoadSong("Prelude_No._1.mxl", false); break;

                    case 11:await LoadSong("Someone_to_Watch.mxl", false); break;

                    case 12:await LoadSong("Sonata_in_C.mxl", false); break;

                    case 13:await LoadSong("Alla_Turca.mxl", false); break;

                    case 14:await LoadSong("Eine_Kleine.mxl", false); break;

                }
            }
        }

        /// <summary>
        /// Builds the helpers in dependency order: the sprite batch before `SelectLevel`,
        /// `SelectLevel` before `IsTrial`, and the graphics device before `Resize`. It reads the
        /// installed version name for the credits screen and starts the record load.
        /// `base.Initialize` runs `LoadContent`, so the placeholder `song` created just before it
        /// is what background playback sees until music is loaded.
        /// </summary>
        protected override void Initialize()
        {
            IsMouseVisible = true;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            selectLevel = new SelectLevel(Content, spriteBatch, ScalingFactor, datasource);
            IsTrial();
            musictools = new MusicTools(Content);
            piano = new Piano(velocitat, Content);
            partitura = new Partitura(GraphicsDevice, Content);
            selectTone = new SelectTone(Content);
            viewport = graphics.GraphicsDevice.Viewport;
            Resize();
            manager = Game.Activity.PackageManager;            
            PackageInfo info = manager.GetPackageInfo(Game.Activity.PackageName, 0);
            appVersion = info.VersionName;
            
            carregaMarques();

            blank = new Texture2D(spriteBatch.GraphicsDevice, 1, 1);
            blank.SetData(new[] { Color.White });
            drawUtils = new DrawUtils(blank);
            estadistiques = new Estadistica(GraphicsDevice);
            notesEnCurs = new List<Nota>();
            song = new MySong("Song1","C");
            base.Initialize();
        }

        /// <summary>
        /// Loads every font, texture and sound the screens use. `CrearPantalles` must come after
        /// the fonts and star textures, because buttons keep references to them, and the message
        /// box needs the small font.
        /// </summary>
        protected override void LoadContent()
        {

            spriteBatch = new SpriteBatch(GraphicsDevice);
            spFont = Content.Load<SpriteFont> ("Fonts\\LLetraNormal");
            spFontPetita = Content.Load<SpriteFont>("Fonts\\LLetraPetita");
            Inici = Content.Load<Texture2D>("Images\\Inici");
            PantallaPrincipal = Content.Load<Texture2D>("Images\\principal");
            PantallaPartitura = Content.Load<Texture2D>("Images\\partitura");
            PantallaCredits = Content.Load<Texture2D>("Images\\About");
            negra = Content.Load<Texture2D>("Images\\negra");
            PantallaNivell = Content.Load<Texture2D>("Images\\Level");
            notaok = Content.Load<Texture2D>("Images\\notaok");
            star = Content.Load<Texture2D>("Images\\star");
            star2 = Content.Load<Texture2D>("Images\\star2");
            star3 = Content.Load<Texture2D>("Images\\star3");
            back = Content.Load<Texture2D>("Images\\back");
            heart = Content.Load<Texture2D>("Images\\heart");
            claudeSol = Content.Load<Texture2D>("Images\\ClaudeSol");
            claudeFa = Content.Load<Texture2D>("Images\\ClaudeFa");
            soGlassBreak = Content.Load<SoundEffect>("Sound\\GlassBreak");
            soApplause = Content.Load<SoundEffect>("Sound\\Applause");
            CrearPantalles();
            customMessageBox = new CustomMessageBox(spFontPetita);
        }
  
        /// <summary>
        /// Loads a song from the JSON asset that shares the file's base name; for example,
        /// "Canon.mxl" reads "Canon.pms". It sets the song's file, title and clef, counts its notes
        /// and clears the answer lists. If any step throws, the rest is skipped, but the busy flag
        /// is still cleared and the file name recorded. Speed, lives and cursor are reset on every
        /// load. It returns true on every path, including when a load is already running and
        /// nothing is done.
        /// </summary>
        async Task<bool> carregaFitxer(string filename, bool OnlyOneStaff){
            
            string jsonfile = filename.Replace(".mxl",".pms");
            
            if (!carregantSong)
            {
                carregantSong = true;
                try
                {
                using (Stream stream = Activity.Assets.Open(jsonfile))
                using (StreamReader reader = new StreamReader(stream))
                {
                    string json = reader.ReadToEnd();

                    song = JsonConvert.DeserializeObject<MySong>(json);
                    
                }

                song.file = filename;
                song.Titol = filename;
                claudesol = song.claudesol;
                totalnotes = song.ObtenirNotes(true).Count();
                notesok.Clear();
                notesko.Clear();
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    carregantSong = false;
                    currentfile =  filename;
                }
                velocitat = 2;
                lives = 5;
                cursor = 0;
            }
            
            return true;
        }
        protected override void UnloadContent()
        {

        }
        /// <summary>
        /// Converts a virtual coordinate to real pixels when `scaling` is true; the scaled value is
        /// compared with raw touch or mouse positions.
        /// </summary>
        float xscale(float valor, bool scaling)
        {
            if (scaling)
                return valor * ScalingFactor.X;
            return valor;
        }
        float yscale(float valor, bool scaling)
        {
            if (scaling)
                return valor * ScalingFactor.Y;
            return valor;
        }
        /// <summary>
        /// Handles the platform back button. On the start and info screens it hands control to the
        /// host through `actgamepag`; during level practice it clears the song's notes first, and
        /// every other screen returns to the start screen.
        /// </summary>
        public void GameBackButtonPressed()
        {
            if(fase== Fase.inici || fase== Fase.info)
            {
                actgamepag();
                return;
            }
            else if(fase==Fase.joc){

            song.Clear();
            }
            accioTornaInici(true);

        }
        /// <summary>
        /// Runs once per frame. It refreshes shared input state, handles Back or Escape, advances
        /// the animation tick and particles, then dispatches to the current screen's update. Escape
        /// and Back act only on the frame they go down, because `keyEscPressed` and
        /// `gamePadButtonBackReleased` hold the previous frame's state.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Static frame counter shared by every `ButtonGroup`.
            ButtonGroup.Frame++;
            // Outside the practice screens, the press flags are refreshed from the states read on
            // the previous frame; `mouseState` and `gamepadState` are only re-read further down.
            if (fase != Fase.joc && fase != Fase.practicarsong)
            {
                mousepressed = mouseState.LeftButton == ButtonState.Pressed;
                isButtonAPressed = gamepadState.Buttons.A == ButtonState.Pressed;

            }
            gamepadState = GamePad.GetState(PlayerIndex.One);
            if (fase == Fase.info && gamepadState.IsButtonDown(Buttons.A))
            {
                desactgamepag();
            }

            // Back acts only if it was released last frame, and Escape only if it was up last
            // frame. On the start or info screen this quits; elsewhere it returns to the start
            // screen, clearing the song's notes first during level practice.
            if ((gamePadButtonBackReleased && gamepadState.Buttons.Back == ButtonState.Pressed) || (Keyboard.GetState().IsKeyDown(Keys.Escape) && keyEscPressed==false ))
            {
                if (fase == Fase.inici || fase == Fase.info)
                {
                    EndGame();
                }
                else
                {
                    if(fase==Fase.joc){

            song.Clear();
            }
                    accioTornaInici(true);
                }
                    
            }
            // Stores this frame's Escape and Back states for next frame's edge test.
            keyEscPressed = Keyboard.GetState().IsKeyDown(Keys.Escape);
            gamePadButtonBackReleased = gamepadState.Buttons.Back == ButtonState.Released;

            tick += 2;
            tick %= 180;
            // Particles are updated first and removed afterwards, because a list cannot be changed
            // while `foreach` walks it.
            foreach (Punt p in punts)
            {
                p.Update(spriteBatch);
            }

            punts.RemoveAll(o => !o.actiu);
            mouseState = Mouse.GetState();
            switch (fase)
            {
                
                case Fase.inici:
                    UpdateInici(gameTime);break;
                case Fase.ajudaNotes: UpdateButtonGroup(AjudaNotesButtons, gameTime); break;
                case Fase.joc:
                case Fase.practicarsong:
                    // `tick` grows by 2 per frame, so `tick % 4 == 0` holds on every other frame
                    // and practice scrolls and checks answers at half the frame rate.
                    if (tick % 4 == 0)
                        UpdatePracticarSong(); 
                    break;
                case Fase.freeplay:
                    GestioGamePad2();
                    // The piano screen returns the next screen itself, which is how it leaves free
                    // play.
                    fase = piano.Update(ScalingFactor, gamepadState, isButtonAPressed, joystickPosition); break;
                case Fase.credits:
                    UpdateCredits(gameTime); 
                    break;
                
                case Fase.triaNivell:
                    UpdateTriaNivell(gameTime); break;
                case Fase.guanya:
                case Fase.perd:
                    UpdateFi();break;
                case Fase.stadistiques: 
                case Fase.stadis2:
                    // The statistics screen also returns the next screen (it toggles between the
                    // two statistics pages) and updates `mousepressed` by reference.
                    fase = estadistiques.Update(fase, ref mousepressed, mouseState, gamepadState, isButtonAPressed);
                    reproduir(gameTime); 
                    break;
                case Fase.play: UpdatePlay(gameTime);break;
                case Fase.song: UpdateSong(SongButons, gameTime); break;
                case Fase.song2: UpdateSong(MoreSongButons, gameTime); break;    
                case Fase.song3: UpdateSong(ChristmasSongs, gameTime); break;    
                case Fase.selectSongPack: UpdateButtonGroup(SelectSongPackButtons, gameTime); break;
                case Fase.selectTone: UpdateSelectTone(gameTime); break;
                case Fase.selectCleff: UpdateButtonGroup(SelectCleffButtons, gameTime); break;
                case Fase.escales: UpdateEscales(); break;
                case Fase.selectEscales: UpdateButtonGroup(SelectTipusEscala, gameTime); break;
                case Fase.messageBox:
                    reproduir(gameTime);
                    customMessageBox.Update(ScalingFactor, mousepressed, mouseState, gamepadState, isButtonAPressed);
                    break;

                case Fase.guanyaEscales:
                case Fase.perdEscales:
                   UpdateFiEscales(gameTime);break;
                case Fase.info: UpdateInfo(); break;
            }
	    base.Update(gameTime);
        }

        /// <summary>
        /// Leaves the info screen on any key, new click or new touch.
        /// </summary>
        void UpdateInfo()
        {
            if (TapScreenOrKey())
            {
                fase = Fase.inici;
            }
        }

        /// <summary>
        /// Steps one scale round. The leftmost active note on the main staff is the one to answer;
        /// any answer, right or wrong, removes every note sharing its id. When notes run out or
        /// lives reach zero, the answered notes are added back to the song and the round is judged
        /// against `requisits`. The cursor is parked at -300 and `carregantSong` is set until the
        /// result screen is dismissed.
        /// </summary>
        void UpdateEscales()
        {
            IList<Nota> notes = song.ObtenirNotes(false);
            GestioGamePad();
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                song.Clear();
            }
            if (notes.Count > 0 && lives > 0)
            {
                var notavermella = notes.Where(o => o.staff == mainstaff && o.activa).OrderBy(o => o.posicio).FirstOrDefault();
                if (ComprobarResposta(notavermella))
                {
                    foreach (Nota notapareix in notes.Where(o => o.id == notavermella.id).ToList())
                             notes.Remove(notapareix);
                }
            }
            else
            {
                tick = 0;

                cursor = -300;
                carregantSong = true;
                song.AfegirNotes(notesok);
                song.AfegirNotes(notesko);
                if (stars >= requisits)
                {
                    soApplause.Play(0.6f, 0, 0);

                    fase = Fase.guanyaEscales;
                }
                else
                {
                    fase = Fase.perdEscales;
                }
            }
        }
        /// <summary>
        /// Runs a menu button group and plays background music. When the group's `Update` returns
        /// true, control goes to the start screen. A is re-read on both paths so a held A does not
        /// also press a button on the next screen.
        /// </summary>
        async void UpdateButtonGroup(ButtonGroup buttonGroup, GameTime gametime)
        {
            if (await buttonGroup.Update(ScalingFactor, mousepressed, mouseState, gamepadState, isButtonAPressed))
            {
                isButtonAPressed = gamepadState.IsButtonDown(Buttons.A);
                fase = Fase.inici;
            }
            isButtonAPressed = gamepadState.IsButtonDown(Buttons.A);
            reproduir(gametime);
        }
        /// <summary>
        /// Same as `UpdateButtonGroup` for the song lists, except that returning true goes back to
        /// the song pack screen.
        /// </summary>
        async void UpdateSong(ButtonGroup buttonGroup, GameTime gameTime)
        {
            if (await buttonGroup.Update(ScalingFactor, mousepressed, mouseState, gamepadState, isButtonAPressed))
            {
                fase = Fase.selectSongPack;
            }

            reproduir(gameTime);
        }
        /// <summary>
        /// Acts on the level list's result. A positive value chooses that level, opens tone
        /// selection and starts a new session number. -1 returns to clef selection;
        /// `accioTornaInici` is called only for its side effect of resuming playback, since `fase`
        /// is overwritten right after. -2 shows a one-button message about locked levels that
        /// returns here. `mousepressed` is set so the choosing click does not also hit the tone
        /// screen.
        /// </summary>
        private void UpdateTriaNivell(GameTime gameTime)
        {
            int lvl = selectLevel.Update(maxlevel, ScalingFactor,ref mousepressed, mouseState, gamepadState, isButtonAPressed);
            if (lvl>0)
            {
                mousepressed = true;
                fase = Fase.selectTone;
                level = lvl;
                numPartida = getNumPartida() + 1;
            }else if (lvl==-1)
            {
                accioTornaInici(true);
                fase = Fase.selectCleff;
            }else if (lvl == -2)
            {
                ButtonGroup BG = new ButtonGroup(Color.Yellow, Color.YellowGreen, 1);
                BG.Add(new TextButton(275, 370, 250, 80, Utils.GetString("Yes"), spFont, Keys.D1, LevellockedOk_Click));
                customMessageBox.Title = Utils.GetString("LEVEL");
                customMessageBox.Message = Utils.GetString("DesbloquejarNivells");
                fase = Fase.messageBox;
                customMessageBox.MessageButtons = BG;

            }
            reproduir(gameTime);
        }
        /// <summary>
        /// Yes button of the locked-level message: goes back to the level list.
        /// </summary>
        async Task LevellockedOk_Click(Object sender)
        {
        fase = Fase.triaNivell;
        }
        /// <summary>
        /// Returns true if any key is held (every frame it stays held), the left button has just
        /// gone down, or the last touch point has just been pressed. It also updates `mousepressed`
        /// for the next call.
        /// </summary>
        bool TapScreenOrKey()
        {
            int numkeys = Keyboard.GetState().GetPressedKeys().Length;

            if (mouseState.LeftButton == ButtonState.Pressed && !mousepressed)
            {
                mousepressed = true;
                numkeys = 1;
            }
            mousepressed = mouseState.LeftButton == ButtonState.Pressed;
            TouchCollection touchCollection = TouchPanel.GetState();

            if (touchCollection.Count > 0)
            {
                TouchLocation tl = touchCollection.Last();
                if (tl.State == TouchLocationState.Pressed)
                {
                    return true;
                }
            }
            return numkeys > 0;
        }
        /// <summary>
        /// Waits on the scale result screen for a tap, then saves the result as a record titled
        /// with the localized scales label. A loss opens statistics. A win raises `level` and
        /// generates a fresh scale of the same type. The cursor keeps moving from -300 so
        /// background playback resumes after a pause: 6 units per frame here (2 added plus 4 in
        /// `reproduir`) takes about 50 frames to reach 0.
        /// </summary>
        async Task UpdateFiEscales(GameTime gameTime)
        {
            if (TapScreenOrKey())
            {
                Marca marca = new Marca(numPartida,level, claudesol, score,stars, fallos, tipusDePractica,song.To.GetFifths(),Utils.GetString("Scales") + " " + song.Titol,totalnotes);
                datasource.addMarca(marca);
                if (fase == Fase.perdEscales)
                {
                    estadistiques.RefreshData(datasource, claudesol, tipusDePractica);
                    estadistiques.RefreshDataPartida(datasource,numPartida);
                    fase = Fase.stadistiques;
                    carregantSong = false;
                }
                if (fase == Fase.guanyaEscales)
                {
                    level++;
                    novaEscala(escalaSeleccionada);
                    fase = Fase.escales;
                    carregantSong = false;
                }
            }
            cursor = cursor + 2;
            reproduir(gameTime);
        }
        /// <summary>
        /// Waits on the level or song result screen for a tap, then saves the run as a record. A
        /// loss opens statistics and loads background music. A win goes back to the level list at
        /// the last level, returns to the start screen after a song, and otherwise advances. With
        /// both clefs, treble is followed by bass of the same level and then treble of the next, so
        /// level 3 treble goes to 3 bass, then 4 treble.
        /// </summary>
        void UpdateFi()
        {
            if (TapScreenOrKey())
            {
                Marca marca = new Marca(numPartida,level,claudesol,score,stars,fallos,tipusDePractica,song.To.GetFifths(),song.Titol,totalnotes);
                datasource.addMarca(marca);
                if (fase == Fase.perd)
                {
                    estadistiques.RefreshData(datasource,claudesol,tipusDePractica);
                    estadistiques.RefreshDataPartida(datasource, numPartida);
                    fase = Fase.stadistiques;
                    carregaMusicaFons();
                }
                
                if (fase == Fase.guanya){
                if (level == totalnivells)
                {
                    mousepressed = false;
                    
                    fase = Fase.triaNivell;
                }else
                    if (level != constants.LEVELSONGS)
                    {
                        if (bothCleffs)
                        {
                            if (claudesol == true)
                                claudesol = false;
                            else
                            {
                                level++;
                                claudesol = true;
                            }
                        }
                        else
                        {
                            level++;
                        }

                        // Reaching a level above the highest unlocked one shows an unlock message
                        // instead of starting directly. Its Yes button carries the clef and tone,
                        // because `claudesol` may have changed by the time it is clicked.
                        // `maxlevel` is raised here.
                        if (level > maxlevel)
                        {
                            
                            ButtonGroup BG = new ButtonGroup(Color.Yellow, Color.YellowGreen, 1);

                            BG.Add(new TextButton(275, 370, 250, 80, Utils.GetString("Yes"), spFont, Keys.D1, LevelUnlockedOk_Click,new ClauTo(){Claudesol=claudesol, To=song.To}));
                            customMessageBox.Title = Utils.GetString("welldone");
                            customMessageBox.Message = Utils.GetString("UnlockedLevel") + " " + level;
                            fase = Fase.messageBox;
                            
                            customMessageBox.MessageButtons = BG;
                            

                            maxlevel = level;
                        }
                        else
                        {
                            IniciaJoc(song.To);
                        }
                    }
                    else
                        accioTornaInici(true);
                }
            }
        }

        /// <summary>
        /// Starts the next level with the clef and tone stored on the pressed button.
        /// </summary>
        async Task LevelUnlockedOk_Click(Object sender)
        {
            ClauTo tag = (ClauTo)(sender as TextButton).Tag;
            claudesol = tag.Claudesol;
            IniciaJoc(tag.To);
        }
        /// <summary>
        /// Returns to whatever screen is recorded in `FaseAnterior`.
        /// </summary>
        async Task StoreNo_Click(Object sender)
        {
            fase = FaseAnterior;
        }

        /// <summary>
        /// Background and preview playback. It advances `cursor` unless paused, then sounds the
        /// song's notes in a window starting `centre` units ahead of the cursor and one step plus
        /// one unit wide. For example, cursor 1000 with step 4 covers 1200..1205. Once the cursor
        /// passes the song's final position, it loads new background music and, unless a message
        /// box is open, returns to the start screen.
        /// </summary>
        private void reproduir(GameTime gameTime)
        {

            long increment = velocitat * factorvelocitat;
            if (playing)
                cursor += increment;

            if (cursor < song.posicioFinal())
            {
                // Mira si pot sonar la nota
                long tempsatocar = cursor + centre;
                foreach (Nota nota in song.ObtenirNotes(tempsatocar, tempsatocar + increment + 1))
                {
                    if (!notesEnCurs.Contains(nota) )
                    {
                        notesEnCurs.Add(nota);
                            if (nota != null)
                            {
                                musictools.InterpretarNota(nota);
                                notesEnCurs.Remove(nota);
                            }
                    }
                }
            }else
            {
                if (!carregantSong){
                    carregaMusicaFons();
                if (fase != Fase.messageBox)
                    accioTornaInici(true);
                }
            }
        }
        /// <summary>
        /// Score viewer for a chosen song. Escape returns to the previous screen, Space toggles
        /// pause once per press, and Shift scrolls by 10 units per frame. A new mouse press below
        /// virtual y 340 goes to the buttons, and above it toggles pause. For touch, a press
        /// followed by a release without horizontal movement toggles pause, and dragging scrolls.
        /// </summary>
        async void UpdatePlay(GameTime gameTime)
        {
            var delta = new Vector2(0,0);

            float px = 0;
            float py = 0;

            await PlayButons.Update(ScalingFactor,mousepressed, mouseState, gamepadState, isButtonAPressed);
            if (Keyboard.GetState().GetPressedKeys().Count() > 0)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.Escape))
                {
                    fase = FaseAnterior;
                }
                if (Keyboard.GetState().IsKeyDown(Keys.Space) && !keySpacePressed)
                {
                    playing = !playing;
                    
                }
                if (Keyboard.GetState().IsKeyDown(Keys.LeftShift))
                {
                    delta = new Vector2(-10, 0);
                }
                if (Keyboard.GetState().IsKeyDown(Keys.RightShift))
                {
                    delta = new Vector2(10, 0);
                }
            }
            keySpacePressed = Keyboard.GetState().IsKeyDown(Keys.Space);
            bool mousedown = (!mousepressed && mouseState.LeftButton == ButtonState.Pressed);
            mousepressed = mouseState.LeftButton == ButtonState.Pressed;

            Vector2 touchPosition = new Vector2(mouseState.Position.X, mouseState.Position.Y);
            px = touchPosition.X/ScalingFactor.X;
            py = touchPosition.Y/ScalingFactor.Y;
            if (mousedown)
            {
                // The mouse delta is taken only on a fresh press, as the distance from the
                // position recorded on the previous frame.
                delta = touchPosition - mousePrevPosition;
                if (py > 340)
                {
                    foreach (TextButton b in PlayButons.Buttons)
                        await b.Update(px, py);
                }
                else
                    playing = !playing;
            }
            mousePrevPosition = touchPosition;

            TouchCollection touchCollection = TouchPanel.GetState();
            foreach (TouchLocation touch in touchCollection)
            {
                py = touch.Position.Y/ScalingFactor.Y;
                px = touch.Position.X/ScalingFactor.X;
                if (touch.State == TouchLocationState.Pressed)
                {
                    if (py > 340)
                    {
                        foreach(TextButton b in PlayButons.Buttons)
                             await b.Update(px, py);                        
                    }
                    pressed = true;
                }
                if (touch.State == TouchLocationState.Moved || touch.State == TouchLocationState.Released)
                {
                    TouchLocation prevLocation;
                    // The touch delta is the movement since the previous sample; `pressed` from
                    // the press frame turns a plain lift into a pause toggle.
                    if (touch.TryGetPreviousLocation(out prevLocation))
                    {
                        if (pressed && (touch.State == TouchLocationState.Released))
                        {
                            playing = !playing;                           
                        }
                        delta = touch.Position - prevLocation.Position;
                    }
                }
            }
            // Any horizontal movement cancels the pending tap toggle. Above the button area it
            // scrolls the score opposite to the drag, in raw pixels. For example, dragging 30
            // pixels to the right moves the cursor back 30 units, clamped to 0..final position
            // plus `centre`.
            if (delta.X != 0)
            {
                pressed = false;
                if (py < 340)
                {
                    cursor -= (int)delta.X;
                    if (cursor < 0) cursor = 0;
                    if (cursor > song.posicioFinal() + centre) cursor = song.posicioFinal() + centre;
                }
            }
            reproduir(gameTime);
        }
        /// <summary>
        /// One step of level or song practice. While active notes and lives remain, it scrolls
        /// notes and checks the answer for the red note, which is the leftmost active note on the
        /// main staff. When nothing active remains and every answered note has scrolled off, it
        /// decides the result. It then scrolls the answered notes and polls the gamepad.
        /// </summary>
        void UpdatePracticarSong()
        {

            IList<Nota> notes = song.ObtenirNotes(false);
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                song.Clear();
            }
            if (notes.Where(o => o.activa).ToList().Count > 0 && lives > 0)
            {
                Nota notavermella = notes.Where(o => o.staff == mainstaff && o.activa).OrderBy(o => o.posicio).FirstOrDefault();
                // In levels below 8 and in songs, the staff stops when the red note reaches x 100
                // and waits for an answer; from level 8 up it keeps scrolling. Scrolling also
                // continues whenever there is no red note.
                bool plusnotes = (level < 8 || level == constants.LEVELSONGS);
                
                if ( (notavermella != null && notavermella.posicio>100) || (!plusnotes || notavermella == null))
                {
                    for (int i = 0; i < notes.Count; i++)
                    {
                        // Notes on other staves play themselves at x 100 with their `velocitat`
                        // value halved, and are removed. They count as correct unless no red note
                        // exists. `i--` re-examines the slot the removal shifted into.
                        if (notes[i].posicio < 100 && notes[i].staff != mainstaff)
                        {
                            notes[i].velocitat = notes[i].velocitat / 2;
                            musictools.InterpretarNota(notes[i]);
                            if(notavermella!=null && notes[i] != notavermella)
                                notesok.Add(notes[i]);

                            notes.Remove(notes[i--]);
                            continue;
                        }
                        notes[i].posicio -= velocitat * factorvelocitat;
                    }
                }
                // An answer is only checked once the red note is left of x 500. After any answer,
                // every main-staff note less than 10 units beyond it (which includes any behind
                // it) is removed. The red note itself was already filed by `ComprobarResposta`;
                // the others are played and counted as correct, so chords need a single press.
                if (notavermella != null)
                {
                    if (notavermella.posicio < 500 && ComprobarResposta(notavermella))
                    {
                        foreach(Nota nV in notes.Where(o=>o.posicio-notavermella.posicio < 10 && o.staff==mainstaff).ToList()){
                            if(nV!=notavermella){
                                musictools.InterpretarNota(nV);
                                notesok.Add(nV);
                            }
                            notes.Remove(nV);
                        }
                    }
                }
            }
            else if((notesok.Count()+notesko.Count())==0)
            {
                tick = 0;
                if (stars >= requisits)
                {
                    soApplause.Play(0.6f, 0, 0);

                    bonus = 1000 * level;
                    fase = Fase.guanya;
                }
                else
                {
                    bonus = 0;
                    fase = Fase.perd;
                }
                score += bonus;
            }
            
            for (int i = 0; i < notesok.Count; i++)
            {
                if (notesok[i].posicio > 0)
                {
                    notesok[i].posicio -= velocitat * factorvelocitat;
                }
                else
                    notesok.RemoveAt(i--);
            }
            
            // Wrong notes scroll at normal speed during play. Once notes run out or lives reach
            // zero they move 20 units per step (40 with the multiplier), so the end is not
            // delayed.
            for (int i = 0; i < notesko.Count; i++)
            {
                int increment = 0;
                if (notes.Count() > 0 && lives > 0)
                {
                    increment = velocitat;
                }
                else
                {
                    increment = 20;
                }
                if (notesko[i].posicio > 0)
                {
                    notesko[i].posicio -= increment * factorvelocitat;
                }
                else
                    notesko.RemoveAt(i--);
            }
            GestioGamePad();
        }
        /// <summary>
        /// Moves the gamepad key selection and places the marker. In the lower row, left and right
        /// skip upper-only numbers, stepping 2 except between 5 and 6, so it walks 1, 3, 5, 6, 8,
        /// 10, 12; the upper row steps by 1. The selection wraps past 1 and 12. Moving down onto an
        /// upper-only number drops it by one (7 becomes 6), and moving up onto a lower-row number
        /// raises it by one (6 becomes 7). X is computed before the row change, so after a row
        /// change the marker takes its new X on the next call.
        /// </summary>
        void GestioGamePad()
        {
            if (gamepadState.IsConnected)
            {
                gamePadIsConnected = true;

                if(!isthumbstickleftselected && gamepadState.ThumbSticks.Left.X<-0.5 
                    || (!isdpadleftselected && gamepadState.DPad.Left == ButtonState.Pressed)
                        || (!istriggerleftselected && gamepadState.Triggers.Left>0.3))
                {
                    if (joystickPosition.Y == 440)
                    {
                        if (gamepadnote == 6)
                        {
                            gamepadnote--;
                        }
                        else
                        {
                            gamepadnote = gamepadnote-2;
                        }
                    }else
                    {
                        gamepadnote--;
                    }
                }
                if (!isthumbstickrightselected && gamepadState.ThumbSticks.Left.X > 0.5
                      || (!isdpadrightselected && gamepadState.DPad.Right == ButtonState.Pressed)
                        || (!istriggerrightselected && gamepadState.Triggers.Right > 0.3))
                {
                    if (joystickPosition.Y == 440)
                    {
                        if (gamepadnote == 5)
                        {
                            gamepadnote++;
                        }
                        else
                        {
                            gamepadnote = gamepadnote+2;
                        }
                    }
                    else
                    {
                        gamepadnote++;
                    }
                }
                if (gamepadnote < 1) gamepadnote = 12;
                if (gamepadnote > 12) gamepadnote = 1;
                

                isthumbstickrightselected = gamepadState.ThumbSticks.Left.X > 0.5;
                isdpadrightselected= gamepadState.DPad.Right == ButtonState.Pressed;
                isthumbstickleftselected = gamepadState.ThumbSticks.Left.X < -0.5;
                isdpadleftselected=gamepadState.DPad.Left == ButtonState.Pressed;
                istriggerrightselected = gamepadState.Triggers.Right >0.3;
                istriggerleftselected = gamepadState.Triggers.Left >0.3;

                if (joystickPosition.Y == 440)
                {
                    // Centres the marker in the chosen band; for example, key 6 in the lower row
                    // gives 346 + (444-346)/2 = 395.
                    joystickPosition.X = teclesbaix[gamepadnote - 1] + (teclesbaix[gamepadnote] - teclesbaix[gamepadnote - 1]) / 2;
                }
                else
                {
                    joystickPosition.X = teclesdalt[gamepadnote - 1] + (teclesdalt[gamepadnote] - teclesdalt[gamepadnote - 1]) / 2;
                }
                if (gamepadState.ThumbSticks.Left.Y < -0.5 || gamepadState.DPad.Down == ButtonState.Pressed)
                {
                    joystickPosition.Y = 440;
                    if (notesalterades.Contains(gamepadnote))
                        gamepadnote--;
                }
                if (gamepadState.ThumbSticks.Left.Y > 0.5 || gamepadState.DPad.Up == ButtonState.Pressed)
                {
                    joystickPosition.Y = 320;
                    if (!notesalterades.Contains(gamepadnote))
                        gamepadnote++;
                }
            }
            else
            {
                gamePadIsConnected = false;
            }
        }
        /// <summary>
        /// Free gamepad movement for the piano screen. The stick moves the marker up to 32 virtual
        /// pixels per frame in proportion to deflection, past a 0.2 dead zone. Leaving one edge
        /// wraps to the other: past X 800 it goes to 32, below 0 to 800, and Y likewise. Stick up
        /// lowers Y because screen Y grows downward. Outside free play only the row snapping to 440
        /// or 320 applies.
        /// </summary>
        void GestioGamePad2()
        {
            if (gamepadState.IsConnected)
            {
                gamePadIsConnected = true;

                if (gamepadState.ThumbSticks.Left.X > 0.2)
                {
                    joystickPosition.X = joystickPosition.X + gamepadState.ThumbSticks.Left.X * 32;
                    if (joystickPosition.X > virtualScreen.X)
                        joystickPosition.X = 32;
                }

                if (gamepadState.ThumbSticks.Left.X < -0.2)
                {

                    joystickPosition.X = joystickPosition.X + gamepadState.ThumbSticks.Left.X * 32;
                    if (joystickPosition.X < 0)
                        joystickPosition.X = virtualScreen.X;
                }
                if (fase == Fase.freeplay)
                {

                    if (gamepadState.ThumbSticks.Left.Y > 0.2)
                    {
                        joystickPosition.Y = joystickPosition.Y - gamepadState.ThumbSticks.Left.Y * 32;
                        if (joystickPosition.Y < 0)
                            joystickPosition.Y = virtualScreen.Y;
                    }

                    if (gamepadState.ThumbSticks.Left.Y < -0.2)
                    {
                        joystickPosition.Y = joystickPosition.Y - gamepadState.ThumbSticks.Left.Y * 32;
                        if (joystickPosition.Y > virtualScreen.Y)
                            joystickPosition.Y = 32;

                    }
                }
                else
                {
                    if (gamepadState.ThumbSticks.Left.Y < -0.5)
                        joystickPosition.Y = 440;
                    if (gamepadState.ThumbSticks.Left.Y > 0.5)
                    {
                        joystickPosition.Y = 320;
                    }
                }
            }
            else
            {
                gamePadIsConnected = false;
            }
        }

        /// <summary>
        /// Credits screen; when its buttons' `Update` returns true, control goes to the start
        /// screen.
        /// </summary>
        async void UpdateCredits(GameTime gameTime)
        {
            if (await CreditsButons.Update(ScalingFactor,mousepressed, mouseState, gamepadState, isButtonAPressed))
            {
                fase = Fase.inici;
            }

            reproduir(gameTime);
        }

        /// <summary>
        /// Acts on the tone chosen. -2 returns to the level list. A tone is acted on only after the
        /// mouse button is released, so the choosing click cannot reach the next screen. A tone
        /// whose `armadura` has notes first shows a Yes/No box listing them; Yes starts the level
        /// in that tone and No returns to the level list. A tone with none starts immediately.
        /// </summary>
        async Task UpdateSelectTone(GameTime gameTime)
        {
            reproduir(gameTime);

            int selected = selectTone.Update(ScalingFactor,ref mousepressed, mouseState, gamepadState, isButtonAPressed);
                if (selected == -2)
                {
                    mousepressed = false;
                    fase = Fase.triaNivell;
                }

                if (selected > -1 && !mousepressed)
                {
                    Tone toSelected = new Tone(selected);
                    if (toSelected.armadura.Count() > 0)
                    {
                        ButtonGroup BG = new ButtonGroup(Color.Yellow, Color.YellowGreen, 1);

                        BG.Add(new TextButton(10, 370, 250, 80, Utils.GetString("Yes"), spFont, Keys.D1, ArmaduraYes_Click, toSelected));
                        BG.Add(new TextButton(540, 370, 250, 80, Utils.GetString("No"), spFont, Keys.D3, ArmaduraNo_Click));
                        string titol = Utils.GetString("SelectedTone") + " " + toSelected.nom + "/" + toSelected.menor;
                        string missatge = Utils.GetString("NotesAlteration") + " ";


                        foreach (Nota n in toSelected.armadura)
                        {
                            missatge += n.ToString() + " ";
                        }
                        customMessageBox.Title = titol;
                        customMessageBox.Message = missatge;
                        fase = Fase.messageBox;
                        customMessageBox.MessageButtons = BG;
                        
                    }else
                        IniciaJoc(toSelected);
                }
        }
        async Task ArmaduraNo_Click(Object sender)
        {
            fase = Fase.triaNivell;
        }
        async Task ArmaduraYes_Click(Object sender)
        {
            Tone toSelected= (sender as TextButton).Tag as Tone;
            IniciaJoc(toSelected);
        }

        /// <summary>
        /// Stops the game loop and then ends the Android process outright.
        /// </summary>
        void EndGame()
        {
            Exit();
            Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
        }

        /// <summary>
        /// Start menu; when its group's `Update` returns true, the game quits.
        /// </summary>
        async void UpdateInici(GameTime gameTime)
        {
            if (await IniciButons.Update(ScalingFactor, mousepressed, mouseState, gamepadState, isButtonAPressed))
            {
                EndGame();
            }
            reproduir(gameTime);
        }

        async Task accioTornaFaseAnterior(Object sender)
        {
            fase = FaseAnterior;
        }

        /// <summary>
        /// The sender is ignored and callers pass a bool; it also resumes playback, which
        /// `IniciaJoc` and `novaEscala` pause.
        /// </summary>
        async Task accioTornaInici(Object sender)
        {
            fase = Fase.inici;
            playing = true;
        }

        /// <summary>
        /// A song button's caption is the asset's base name, so "Jesu" loads "Jesu.mxl", whose data
        /// comes from "Jesu.pms". The title is set to the bare caption after loading, which is the
        /// title saved in records and matched by `getScoreSongName`.
        /// </summary>
        async Task AccioPlay(Object sender)
        {
            string nomfitxer = ((TextButton)sender).caption;
            string fitxer = nomfitxer + ".mxl";
            await LoadSong(fitxer, false);
            song.file = fitxer;
            song.Titol = nomfitxer;
            claudesol = song.claudesol;
            totalnotes = song.ObtenirNotes(true).Count();
            notesok.Clear();
            notesko.Clear();
            velocitat = 2;
            if (fase != Fase.play)
                FaseAnterior = fase;
            fase = Fase.play;
        }

        /// <summary>
        /// Opens this package's store page through the store URI scheme, and falls back to a web
        /// store page in a browser intent if that throws. A failure of the fallback is ignored as
        /// well.
        /// </summary>
        async Task Rate_Click(Object sender)
        {
            PackageInfo info = manager.GetPackageInfo(Game.Activity.PackageName, 0);
            
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse ("market://details?id=" + info.PackageName);
                               
                Intent launchBrowser = new Intent(Intent.ActionView, uri);
                
                    Game.Activity.StartActivity(launchBrowser);
                
                
            }catch 
            {
                string url = "http://play.google.com/store/apps/details?id=" + info.PackageName;
                try
                {

                    Android.Net.Uri uri = Android.Net.Uri.Parse(url);

                    Intent launchBrowser = new Intent(Intent.ActionView, uri);

                    Game.Activity.StartActivity(launchBrowser);
                    
                }catch{}
            }
                
                   
        }
        /// <summary>
        /// Opens a fixed web page in a browser intent and ignores any failure.
        /// </summary>
        async Task Facebook_Click(Object sender)
        {
            string url = "http://www.facebook.com/albemex.apps";
            try
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(url);

                Intent launchBrowser = new Intent(Intent.ActionView, uri);

                Activity.StartActivity(launchBrowser);
            }catch (Exception	)
            {

            }
        }

        

        async Task accioIniciSelectSong(Object sender)
        {
            fase=Fase.song;
        }

        async Task accioIniciSelectSong3(Object sender)
        {
            fase=Fase.song3;
        }
        async Task accioSelectSongPack(Object sender)
        {
            fase=Fase.selectSongPack;
        }

        /// <summary>
        /// The second song pack opens only when `isTrial` is false.
        /// </summary>
        async Task accioIniciSelectSong2(Object sender)
        {
            if (!isTrial)
            {
                fase = Fase.song2;
            }
        }
        /// <summary>
        /// Sets the highest selectable level: 18 when everything is unlocked, otherwise the stored
        /// maximum for the current clef, and in both cases no more than `totalnivells`. It reads
        /// `claudesol`, so callers set the clef first.
        /// </summary>
        void SetMaxLevel()
        {
            if (hasUnlockAllLevels == true)
            {
                maxlevel = 18;
            }
            else
            {
                maxlevel = datasource.getMaxLevel(claudesol);
            }
            maxlevel = Math.Min(maxlevel, totalnivells);

        }

        /// <summary>
        /// Treble-clef choice: sets the clef before `SetMaxLevel` and `refreshScores` read it, then
        /// opens the level list with the mouse flag cleared.
        /// </summary>
        async Task accioTrebbleCleff(Object sender)
        {
            claudesol = true;
            bothCleffs = false;
            SetMaxLevel();
            selectLevel.refreshScores(claudesol);
            fase = Fase.triaNivell;
            mousepressed = false;
        }
        /// <summary>
        /// Bass-clef counterpart of `accioTrebbleCleff`.
        /// </summary>
        async Task accioBassCleff(Object sender)
        {
            claudesol = false;
            bothCleffs = false;
            SetMaxLevel();
            selectLevel.refreshScores(claudesol);
            fase = Fase.triaNivell;
            mousepressed = false;

        }
        /// <summary>
        /// Starts in treble clef; `bothCleffs` makes `UpdateFi` alternate clefs after each win.
        /// </summary>
        async Task accioBothCleffs(Object sender)
        {
            claudesol = true;
            bothCleffs = true;
            SetMaxLevel();
            selectLevel.refreshScores(claudesol);
            fase = Fase.triaNivell;
            mousepressed = false;
        }
        public async Task<bool> LoadSong(string filename, bool OnlyOneStaff)
        {
            return await carregaFitxer(filename, OnlyOneStaff);
        }
        /// <summary>
        /// Leaves the note reference screen for level practice, restarting the animation phase.
        /// </summary>
        async Task accioAjudaNotesReady(Object sender)
        {
            fase=Fase.joc;
            tick = 0;
        }        
        /// <summary>
        /// Practise button of the score viewer. It reloads the current file so positions start
        /// fresh, keeps the title, and resets score, lives and speed for song practice. With
        /// several staves, the main staff is the lowest non-negative staff number; otherwise it is
        /// the staff of the first note. Only main-staff notes count toward the total, and winning
        /// needs half of them, e.g. 41 notes need 20.
        /// </summary>
        async Task accioReady(Object sender)
        {
            if (currentfile != null)
            {
                string titol = song.Titol;
                string fitxer = song.file;
                await carregaFitxer(currentfile, !acompanyament);
                song.Titol = titol;
                totalnotes = song.ObtenirNotes(true).Count();
                score = 0;
                fallos = 0;
                stars = 0;
                tick = 0;
                level = constants.LEVELSONGS;
                lives = 5;
                velocitat = 2;
                maxVelocitat = 2;
                numPartida = getNumPartida() + 1;
                notesok.Clear();
                notesko.Clear();
                fase = Fase.practicarsong;
                tipusDePractica = TipusDePractica.song;
                IList<Nota> notes = song.ObtenirNotes(true);

                if (notes.Select(o => o.staff).Distinct().GroupBy(o => o).Count() > 1)
                    mainstaff = notes.Where(o => o.staff >= 0).Select(o => o.staff).Min();
                else
                    mainstaff = notes[0].staff;

                totalnotes = song.ObtenirNotes(true).Where(o=>o.staff==mainstaff).Count();
                requisits = totalnotes / 2;
            }
        }

        async Task accioIniciPiano(Object sender)
        {
            fase = Fase.freeplay;
            tick = 0;
        }


        /// <summary>
        /// Start-menu Practise: opens a new session number, resets the tone to index 0 and goes to
        /// clef selection, with the gamepad marker centred on the lower key row.
        /// </summary>
        async Task accioIniciJugar(Object sender)
        {
            numPartida = getNumPartida() + 1;
            song.SetTone(new Tone(0));
            mousepressed = false;
            fase = Fase.selectCleff;
            velocitat = 2;
            SelectCleffButtons.ResetKeys();
            joystickPosition.X = virtualScreen.X / 2;
            joystickPosition.Y = 440;
        }

        /// <summary>
        /// Resets the run and generates a scale of the given type in treble clef. Winning needs
        /// three quarters of its notes with integer division, so 8 notes need 6 and 7 need 5.
        /// `playing` is cleared so background playback stops. The "+100" shown lasts only until the
        /// first answer, because `ComprobarResposta` resets the increment to 10 outside level
        /// practice.
        /// </summary>
        void novaEscala(TipusEscala tipusEscala)
        {
            playing = false;
            cursor = 0;
            fallos = 0;
            stars = 0;
            score = 0;
            song.SetTone(new Tone(0));
            mousepressed = false;
            fase = Fase.escales;
            song.Clear();
            song.GeneraEscala(tipusEscala);
            mainstaff = song.ObtenirNotes(true).Min(o => o.staff);
            claudesol = true;
            incrementpuntuacio = 100;
            totalnotes = song.ObtenirNotes(true).Count();
            requisits = totalnotes * 3 / 4;
            notesok.Clear();
            notesko.Clear();
            velocitat = 2;

        }

        async Task accioSelectEscales (Object sender)
        {
            fase = Fase.selectEscales;
        }
        /// <summary>
        /// Scale button handler: the button's tag carries the scale type, which is kept so a win
        /// can generate the next scale of the same kind.
        /// </summary>
        async Task accioIniciEscales(Object sender)
        {
            escalaSeleccionada = (TipusEscala)(sender as TextButton).Tag;
            
            lives = 5;
            tick = 0;
            tipusDePractica = TipusDePractica.scales;
            level = 0;
            numPartida = getNumPartida() + 1;

            novaEscala(escalaSeleccionada);
            joystickPosition.X = virtualScreen.X / 2;
            joystickPosition.Y = 440;
        }
        async Task accioIniciCredits(Object sender)
        {
            fase = Fase.credits;
        }

        /// <summary>
        /// Refreshes the statistics with the latest session and the current clef and practice type
        /// before showing them.
        /// </summary>
        async Task accioIniciEstadistiques(Object sender)
        {
            estadistiques.RefreshDataPartida(datasource,getNumPartida());
            estadistiques.RefreshData(datasource, claudesol, tipusDePractica);
            fase = Fase.stadistiques; 
        }

        async Task accioIniciClau(Object sender)
        {
            claudesol = !claudesol;
        }

        /// <summary>
        /// Builds a practice level in the given tone and clef, titled with the level and clef,
        /// resets the run, and needs half the notes to win. Speed can climb to 2 below level 14, 3
        /// at levels 14–15, and 4 from 16 up. It goes to the note reference screen first. Both
        /// press flags are set so the click or A press that started the level does not also hit
        /// that screen's button, and playback is paused.
        /// </summary>
        void IniciaJoc(Tone tone)
        {
            song.Clear();
            song.SetTone(tone);
            song.GeneraSong(level, claudesol);
            mainstaff = song.ObtenirNotes(true).Min(o => o.staff);
            song.Titol = Utils.GetString("LEVEL") + " " + level;
            if (claudesol)
                song.Titol += " Sol";
            else
                song.Titol += " Fa";
            totalnotes = song.ObtenirNotes(true).Count();
            requisits = totalnotes / 2;
            lives = 5;
            score = 0;
            fallos = 0;
            stars = 0;
            tick = 0;
            notesok.Clear();
            notesko.Clear();
            if (level < 14)
            {
                maxVelocitat = 2;
            }
            else
            {
                if (level < 16)
                    maxVelocitat = 3;
                else
                    maxVelocitat = 4;
            }
            
            tipusDePractica = TipusDePractica.reading;
            fase=Fase.ajudaNotes;
            
            isButtonAPressed = true;
            mousepressed = true;
            
            playing = false;
            cursor = 0;
        }

        /// <summary>
        /// Clears each answer key's latch once that key is up. Z drives the `teclaC` latch,
        /// matching `pressKey`.
        /// </summary>
        void releaseKey()
        {
            if (Keyboard.GetState().IsKeyUp(Keys.Z))
                teclaC = false;
            if (Keyboard.GetState().IsKeyUp(Keys.D))
                teclaD = false;
            if (Keyboard.GetState().IsKeyUp(Keys.E))
                teclaE = false;
            if (Keyboard.GetState().IsKeyUp(Keys.F))
                teclaF = false;
            if (Keyboard.GetState().IsKeyUp(Keys.G))
                teclaG = false;
            if (Keyboard.GetState().IsKeyUp(Keys.A))
                teclaA = false;
            if (Keyboard.GetState().IsKeyUp(Keys.B))
                teclaB = false;
        }
        /// <summary>
        /// Turns a fresh key press into a key number 1..12, checking Z, D, E, F, G, A, B in that
        /// order and returning the first new one, or 0. Shift adds 1 and Ctrl subtracts 1 where a
        /// neighbouring number exists: D gives 3, Shift+D 4, Ctrl+D 2, both 3. E ignores Shift and
        /// B ignores Shift as well, so Shift+E gives 5 and Shift+B gives 12.
        /// </summary>
        int pressKey()
        {
            int shift = 0;
            if (Keyboard.GetState().IsKeyDown(Keys.LeftShift) || Keyboard.GetState().IsKeyDown(Keys.RightShift))
            {
                shift = 1;
            }
            int ctrl = 0;
            if (Keyboard.GetState().IsKeyDown(Keys.LeftControl) || Keyboard.GetState().IsKeyDown(Keys.RightControl))
            {
                ctrl = 1;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Z) && !teclaC)
            {
                teclaC = true;
                return 1+shift;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.D) && !teclaD)
            {
                teclaD = true;
                return 3+shift-ctrl;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.E) && !teclaE)
            {
                teclaE = true;
                return 5 - ctrl; 
            }
            if (Keyboard.GetState().IsKeyDown(Keys.F) && !teclaF)
            {
                teclaF = true;
                return 6+shift; 
            }
            if (Keyboard.GetState().IsKeyDown(Keys.G) && !teclaG)
            {
                teclaG = true;
                return 8 +shift - ctrl;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.A) && !teclaA)
            {
                teclaA = true;
                return 10+shift-ctrl; 
            }
            if (Keyboard.GetState().IsKeyDown(Keys.B) && !teclaB)
            {
                teclaB = true;
                return 12 -ctrl; 
            }

            return 0;
        }

        /// <summary>
        /// Maps a screen point to a key number: above scaled y 388 it uses the upper row, otherwise
        /// the lower. It counts the boundaries lying left of the point; for example, upper-row x
        /// 200 passes 32, 114 and 164, giving 3. It returns 0 left of the first boundary and 13
        /// right of the last.
        /// </summary>
        int teclaPulsada(Vector2 p,bool scaling)
        {
            int n = 0;
            float[] arraynotes;
            if (p.Y < yscale(388,scaling))
                arraynotes = teclesdalt;
            else
                arraynotes = teclesbaix;
            while (n < 13 && p.X > xscale(arraynotes[n],scaling))
            {
                n++;
            }
            return n;
        }

        /// <summary>
        /// Collects one answer and grades it against note `n`. Keyboard, a fresh mouse press, a
        /// touch press and a fresh gamepad A are checked in that order, each overriding the earlier
        /// ones. It returns false when no input arrived and true after any answer, right or wrong.
        /// </summary>
        bool ComprobarResposta (Nota n)
        {
            int force = 0;
            bool ret = false;

            if (fase == Fase.joc)
            {

                // In level practice, points scale with how far right the note still is: a note at
                // 420 earns 42. Everywhere else an answer is worth 10.
                incrementpuntuacio = (int)n.posicio / 10;
            }
            else
            {
                incrementpuntuacio = 10;
            }
            releaseKey();
            force = pressKey();

            mouseState = Mouse.GetState();

            // A fresh left click counts as a touch on the on-screen keys.
            if (mouseState.LeftButton == ButtonState.Pressed && !mousepressed)
            {
                mousepressed = false;
                force = teclaPulsada(mouseState.Position.ToVector2(),true);
            }
            mousepressed = mouseState.LeftButton == ButtonState.Pressed;

            TouchCollection touchCollection = TouchPanel.GetState();
            foreach (TouchLocation touch in touchCollection)
            {
                if (touch.State == TouchLocationState.Pressed)
                {
                    force = teclaPulsada(touch.Position,true);
                }
            }

            if (gamepadState.IsConnected)
            {
                if (!isButtonAPressed)
                {
                    if (gamepadState.IsButtonDown(Buttons.A))
                    {
                        force = gamepadnote;
                        isButtonAPressed = true;
                    }
                }
                if (gamepadState.IsButtonUp(Buttons.A))
                {
                    isButtonAPressed = false;
                }
            }

            // Avalua que la nota premuda coincideix amb la que esperàvem

            if (force > 0)
            {
                Nota nf = MusicTools.TeclaNota(force);
                // Right only if the pitch matches and the note is left of x 520. A right answer
                // plays the note, adds points and a star, and raises speed up to `maxVelocitat`.
                // Anything else, including the right pitch given too early, counts as a mistake:
                // 40 particles burst from the note's drawn position, speed drops but not below 1,
                // and a life is lost.
                if (n.EsIgual(nf) && n.posicio < 520)
                {
                    musictools.InterpretarNota(n);
                    notesok.Add(n);
                    score += incrementpuntuacio;
                    stars++;
                    if (velocitat < maxVelocitat)
                        velocitat ++;
                    ret = true;
                }
                else
                {
                        for (int x = 0; x < 40; x++)
                        {
                            punts.Add(new Punt(partitura.getPosicioNota(n, claudesol, 0, 0), r));

                        }
                        soGlassBreak.Play(0.5f, 0, 0);
                        notesko.Add(n);
                        if(velocitat>1)
                        velocitat--;
                    fallos++;
                    lives--;
                    ret = true;
                }

            }
            return ret;
        }

        /// <summary>
        /// Credits screen. The button colour pulses with alpha `sin(tick·π/180)·255`, so it is 0 at
        /// tick 0 and peaks at 255 at tick 90 within each 180-tick cycle.
        /// </summary>
        void DrawCredits()
        {
            Color pulsingColor = Color.ForestGreen;
            pulsingColor.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
            spriteBatch.Draw(PantallaCredits, new Vector2(1, 1), null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.9f);
            spriteBatch.DrawString(spFontPetita, "Ver. " + appVersion, new Vector2(500, 74), Color.LightGoldenrodYellow);

            CreditsButons.Draw(spriteBatch, pulsingColor, blank);
            spriteBatch.DrawString(spFontPetita, "Ver. " + appVersion, new Vector2(500, 74), Color.LightGoldenrodYellow);
            spriteBatch.Draw(back, new Rectangle(10, 10, 40, 40), Color.White);
            spriteBatch.End();
        }
        /// <summary>
        /// Result screen for levels and songs. Levels show correct answers against the requirement
        /// and either next level, top reached or game over; songs show only the game-over line. The
        /// running score and lives bar are drawn beneath.
        /// </summary>
        void DrawFi()
        {
            Color pulsingColor = Color.Chocolate;
            pulsingColor.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
            spriteBatch.Draw(PantallaPrincipal, new Vector2(1, 1), null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.9f);
            DrawUtils drawUtils = new DrawUtils (blank);
            drawUtils.rectangle(new Vector2(10, 10), new Vector2(789, 190), new Color(239, 237, 210),spriteBatch);
            if (level != constants.LEVELSONGS)
            {
                new DrawUtils().CenterText(Utils.GetString("CorrectAnswers") + " " + stars, 60, spriteBatch, spFont, Color.Red);
                new DrawUtils().CenterText(Utils.GetString("Required") + " " + requisits, 120, spriteBatch, spFont, Color.Red);

                if (fase == Fase.guanya)
                {
                    if (level < totalnivells)
                        new DrawUtils().CenterText(Utils.GetString("NextLevel"), 180, spriteBatch, spFont, pulsingColor);
                    else
                        new DrawUtils().CenterText(Utils.GetString("reachedTop"), 180, spriteBatch, spFont, pulsingColor);
                }
                else
                    new DrawUtils().CenterText(Utils.GetString("GameOver"), 180, spriteBatch, spFont, pulsingColor);
            }
            else
            {
                new DrawUtils().CenterText(Utils.GetString("GameOver"), 180, spriteBatch, spFont, pulsingColor);
            }
            DrawPuntuacions();
            spriteBatch.DrawString(spFontPetita, song.Titol, new Vector2(10, 8), Color.Gray);
            
            spriteBatch.End();
        }

        void DrawButtonGroup(ButtonGroup BG)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
            spriteBatch.Draw(Inici, new Vector2(1, 1), null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.9f);
            spriteBatch.Draw(back, new Rectangle(10, 10, 40, 40), Color.White);
            Color pulsingColor = Color.Chocolate;
            pulsingColor.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            BG.Draw(spriteBatch, pulsingColor, blank);
            spriteBatch.End();
        }

        /// <summary>
        /// Start screen. The clef picture rocks by `sin(tick·π/90)` radians, up to about ±1 radian
        /// and back over each 180-tick cycle, and shows whichever clef is selected.
        /// </summary>
        void DrawInici()
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
            spriteBatch.Draw(Inici, new Vector2(1, 1), null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.9f);
            Texture2D clau ;
            Color pulsingColor = Color.Chocolate;
            pulsingColor.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            if (claudesol == true)
            {
                clau = claudeSol;
            }
            else
            {
                clau = claudeFa;
            }
            spriteBatch.Draw(clau, new Vector2(700, 80), null, Color.Chocolate, (float)Math.Sin(tick * Math.PI / 90), new Vector2(clau.Width / 2, clau.Height / 2), 1f, SpriteEffects.None, 0f);
            
            
            IniciButons.Draw(spriteBatch,pulsingColor, blank);
            
            spriteBatch.Draw(back, new Rectangle(10, 10, 40, 40), Color.White);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws one heart per life, 30 pixels apart, and a progress bar that grows by `780 /
        /// totalnotes` pixels per answered note, using integer division. With 40 notes each answer
        /// adds 19 pixels, so the bar stops at x 770 rather than 790.
        /// </summary>
        void DrawLives()
        {
            int xnota = 30;
            for (int i = 0; i < lives; i++)
            {
                spriteBatch.Draw(heart, new Vector2(10 + xnota * i, 40), null, Color.White, 0, new Vector2(1, 1), 0.5f,SpriteEffects.None,0);
            }
            drawUtils.rectangle(new Vector2(10, 254), new Vector2(790, 268), Color.Orange, spriteBatch);
            float progresslife;


            if (totalnotes > 0)
            {
                progresslife = (stars + fallos) * (780 / totalnotes);
            }
            else
                progresslife = 0;
            drawUtils.rectangle(new Vector2(10, 254), new Vector2(10+ progresslife, 268), Color.OrangeRed, spriteBatch);

        }

        /// <summary>
        /// Shows the session total (this run plus stored records of the session) as six zero-padded
        /// digits, e.g. 1234 becomes "001234", with the last increment, the key name and the lives
        /// bar.
        /// </summary>
        void DrawPuntuacions()
        {
            int puntuacioTotal = score + getTotalScore(numPartida);
            spriteBatch.DrawString(spFontPetita, puntuacioTotal.ToString().PadLeft (6, '0'), new Vector2(630, 8), Color.Gray);
            spriteBatch.DrawString(spFontPetita, "+" + incrementpuntuacio.ToString(), new Vector2(500, 8), Color.ForestGreen);

            spriteBatch.DrawString(spFontPetita, song.To.tonica + "/" + song.To.menor, new Vector2(10, 220), Color.Gray);
            DrawLives();
        }

        /// <summary>
        /// Shows both clefs on the score viewer and the note reference screen, and only the
        /// selected clef elsewhere. When a gamepad is connected, the rotating marker is drawn at
        /// `joystickPosition`.
        /// </summary>
        void DrawClaus()
        {
            Vector2 centre = new Vector2(negra.Width / 2, negra.Height / 2);
            if (fase == Fase.play || fase == Fase.ajudaNotes)
            {
                spriteBatch.Draw(claudeSol, new Vector2(10, 90), null, Color.White, 0f, centre, 1.2f, SpriteEffects.None, 0);
                spriteBatch.Draw(claudeFa, new Vector2(10, 215), null, Color.White, 0f, centre, 1.2f, SpriteEffects.None, 0);
            }
            else
                if (claudesol)
                {
                    spriteBatch.Draw(claudeSol, new Vector2(10, 90), null, Color.White, 0f, centre, 1.2f, SpriteEffects.None, 0);
                }
                else
                {
                    spriteBatch.Draw(claudeFa, new Vector2(10, 95), null, Color.White, 0f, centre, 1.2f, SpriteEffects.None, 0);
                }
            if (gamePadIsConnected)
            {
                spriteBatch.Draw(star3, joystickPosition, null, Color.Red, (float)Math.Sin(tick * Math.PI / (360)), new Vector2(star3.Width / 2, star3.Height / 2), 1.2f, SpriteEffects.None, 0);
            }			

        }
        /// <summary>
        /// Draws the score viewer's notes in a 600-unit window ahead of the cursor. Notes left of
        /// the play line (`cursor + centre`) use the played texture. The first note past that line
        /// in the returned list is red, staff 1 is green, and other staves are blue.
        /// </summary>
        void DrawEdit()
        {
            if (song != null)
            {
                spriteBatch.DrawString(spFontPetita, song.Titol, new Vector2(10, 8), Color.Gray);
            }

            long increment = velocitat * factorvelocitat;
            long posicioCursor = cursor + increment;
            List<Nota> notesVisibles = song.ObtenirNotes(posicioCursor, posicioCursor + 600);
            foreach (Nota n in notesVisibles)
            {
                Color color;
                long seguent = notesVisibles.Where(o => o.posicio > posicioCursor + centre).Select(o => o.posicio).FirstOrDefault();
                if (n.posicio == seguent)
                    color = Color.Red;
                else if (n.staff == 1)
                    color = Color.ForestGreen;
                else
                    color = Color.DarkBlue;

                if (posicioCursor + centre > n.posicio)
                    partitura.DrawNotaSol(n, notaok, true, Color.Black, spriteBatch, false, drawUtils, song.To, true, 0, false, posicioCursor);
                else
                    partitura.DrawNotaSol(n, negra, false, color, spriteBatch, false, drawUtils, song.To, true, 0, false, posicioCursor);
            }
        }

        /// <summary>
        /// Draws the main-staff notes in position order, with the first one pulsing red: alpha `192
        /// + sin(tick·π/45)·64` ranges from about 128 to 255, cycling every 90 tick units (45
        /// frames). Right answers on the main staff are drawn with the played texture, and wrong
        /// answers in blue.
        /// </summary>
        void DrawNotesPracticarSong()
        {
            Nota vermella = null;
            if (song != null)
            {
                spriteBatch.DrawString(spFontPetita, song.Titol, new Vector2(10, 8), Color.Gray);
            }
            List<Nota> notesVermelles = song.ObtenirNotes(true).Where(o=>o.staff==mainstaff).OrderBy(o=>o.posicio).ToList();
            if (notesVermelles.Count > 0)
                vermella = notesVermelles.FirstOrDefault();

            foreach (Nota n in notesVermelles)
            {
                Color color;
                
                if (n == vermella)
                {
                    color = Color.Red;
                    color.A = (byte)(192 + (int)(Math.Sin(tick * Math.PI / 45) * 64));

                }
                else{
                    color = Color.Black;        
                }
                if(claudesol)
                    partitura.DrawNotaSol(n, negra, false, color, spriteBatch, false, drawUtils, song.To, true, 0, false, 0l);
                else
                    partitura.DrawNotaFa(n, negra, false, color, spriteBatch, false, drawUtils, song.To, true, 0, false, 1, 0l);
            }

            foreach (Nota n in notesok)
            {
                if (n.staff == mainstaff)
                {
                    if(claudesol)
                        partitura.DrawNotaSol(n, notaok, true, Color.Black, spriteBatch, false, drawUtils, song.To, true, 0, false, 0l);
                    else
                        partitura.DrawNotaFa(n, notaok, true, Color.Black, spriteBatch, false, drawUtils, song.To, true, 0, false, 1, 0l);
                }

            }
            foreach (Nota n in notesko)
            {
                if(claudesol)
                    partitura.DrawNotaSol(n, negra, true, Color.Blue, spriteBatch, true, drawUtils, song.To, true, 0, false, 0l);
                else
                    partitura.DrawNotaFa(n, negra, true, Color.Blue, spriteBatch, true, drawUtils, song.To, true, 0, false, 1, 0l);

            }
        }

        /// <summary>
        /// Score viewer screen: clefs, key signature, the scrolling notes, a pause label while
        /// stopped, and the Practise/Close buttons.
        /// </summary>
        private void DrawPartitura()
        {

            Color pulsingColor = Color.ForestGreen;
            pulsingColor.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
            spriteBatch.Draw(PantallaPartitura, new Vector2(1, 1), null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.9f);
            DrawClaus();
            
            partitura.DrawArmadura(spriteBatch,claudesol, drawUtils, song.ObtenirTo(),2);
            
            

            DrawEdit();
            if (!playing)
                spriteBatch.DrawString(spFontPetita, Utils.GetString("Pause"), new Vector2(10, 32), Color.Red);
            
            PlayButons.Draw(spriteBatch, pulsingColor, blank);
            spriteBatch.End();
        }

        /// <summary>
        /// Level and song practice screen. In song practice, a red vertical line at x 340 marks the
        /// play position; wrong-answer particles are drawn last, over the notes.
        /// </summary>
        void DrawJoc()
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null,Scale);
            spriteBatch.Draw(PantallaPrincipal, new Vector2(1,1), null, Color.White, 0f, new Vector2(1,1), 1f, SpriteEffects.None, 0.9f);
            DrawClaus();
            partitura.DrawArmadura(spriteBatch, claudesol, drawUtils, song.ObtenirTo(),1);
            DrawPuntuacions();
            if (fase == Fase.practicarsong)
            {
                drawUtils.line(new Vector2(340, 50), new Vector2(340, 250), 1, Color.Red, spriteBatch);
            }
            DrawNotesPracticarSong();
            foreach (Punt p in punts)
            {
                spriteBatch.Draw(blank, p.getPosition(), null, p.color, 0f, new Vector2(1, 1), 7, SpriteEffects.None, 0.9f);

            }
            spriteBatch.End();
        }

            void DrawInfo()
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
                spriteBatch.Draw(PantallaNivell, new Vector2(1, 1), null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.1f);
                drawUtils.CenterText(Utils.GetString("BienvenidoText")+ " Practise Music", 100, spriteBatch, spFont, Color.AntiqueWhite);
                drawUtils.CenterText(Utils.GetString("info1Text"), 300, spriteBatch, spFontPetita, Color.AntiqueWhite);
                spriteBatch.End();
            }

            /// <summary>
            /// Scale screen. It shows only answered notes plus the particles. A prompt with the
            /// scale name appears until the first right answer, and a result line replaces it once
            /// the round ends.
            /// </summary>
            void DrawEscales()
            {
                Color pulsingColor = Color.ForestGreen;
            pulsingColor.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null,Scale);
            spriteBatch.Draw(PantallaPrincipal, new Vector2(1,1), null, Color.White, 0f, new Vector2(1,1), 1f, SpriteEffects.None, 0.9f);
            DrawClaus();
            DrawLives();
            int puntuacioTotal = score + getTotalScore(numPartida);
            spriteBatch.DrawString(spFontPetita, puntuacioTotal.ToString().PadLeft(6, '0'), new Vector2(630, 8), Color.Gray);
            spriteBatch.DrawString(spFontPetita, "+" + incrementpuntuacio.ToString(), new Vector2(500, 8), Color.ForestGreen);

            if (song != null)
            {
                spriteBatch.DrawString(spFontPetita, song.Titol, new Vector2(10, 8), Color.Gray);
            }
            foreach (Nota n in notesok)
            {
                partitura.DrawNotaSol(n, notaok, true, Color.Black, spriteBatch, false, drawUtils, song.To, false, 0, false, 0l);

            }
            foreach (Nota n in notesko)
            {
                partitura.DrawNotaSol(n, negra, true, Color.Blue, spriteBatch, true, drawUtils, song.To, false, 0, false, 0l);

            }
            foreach (Punt p in punts)
            {
                spriteBatch.Draw(blank, p.getPosition(), null, p.color, 0f, new Vector2(1, 1), 7, SpriteEffects.None, 0.9f);

            }
            if (fase == Fase.guanyaEscales)
                new DrawUtils().CenterText(Utils.GetString("welldone"), 180, spriteBatch, spFont, pulsingColor);
            if (fase == Fase.perdEscales)
                new DrawUtils().CenterText(Utils.GetString("GameOver"), 180, spriteBatch, spFont, pulsingColor);
            if (fase == Fase.escales && notesok.Count == 0)
            {
                new DrawUtils().CenterText(Utils.GetString("PlayScale"), 40, spriteBatch, spFont, pulsingColor);
                new DrawUtils().CenterText(song.Titol, 180, spriteBatch, spFont, pulsingColor);
            }
            spriteBatch.End();
        }

        void DrawCustomMesssageBox()
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null,Scale);
            spriteBatch.Draw(PantallaNivell, new Vector2(1,1), null,Color.Gray, 0f, new Vector2(1,1), 1f, SpriteEffects.None, 0.9f);

            customMessageBox.Draw(spriteBatch, Color.White, blank);

            spriteBatch.End();
        }

        /// <summary>
        /// Note reference screen before a level: levels 1–6 have their own note sets and others use
        /// a general reference set. The notes are spread evenly across 600 units in ascending
        /// pitch; for example, 6 notes sit at 1, 101, 201, ..., 501. Their position and active flag
        /// are rewritten on every frame.
        /// </summary>
        void DrawAjudaNotes()
        {
            Color pulsingColor = Color.ForestGreen;
            pulsingColor.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            List<Nota> notesrandom = new List<Nota>();
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null,Scale);
            spriteBatch.Draw(PantallaPartitura, new Vector2(1,1), null, Color.White, 0f, new Vector2(1,1), 1f, SpriteEffects.None, 0.9f);
            DrawClaus();
            partitura.DrawArmadura(spriteBatch, claudesol, drawUtils, song.ObtenirTo(),2);
            if (song != null)
            {
                spriteBatch.DrawString(spFontPetita, song.Titol, new Vector2(10, 8), Color.Gray);
            }
            switch (level)
            {
                case 1: notesrandom = song.notaLevel1(claudesol); break;
                case 2: notesrandom = song.notaLevel2(claudesol); break;
                case 3: notesrandom = song.notaLevel3(claudesol); break;
                case 4: notesrandom = song.notaLevel4(claudesol); break;
                case 5: notesrandom = song.notaLevel5(claudesol); break;
                case 6: notesrandom = song.notaLevel6(claudesol); break;
                default: notesrandom = song.notesReference(claudesol); break;
            }
            long posicio = 1;
            long inc = 600 / notesrandom.Count();
            foreach (Nota nota in notesrandom.OrderBy(o=>o.ValorNumericAbsolut()))
            {
                nota.posicio = posicio;
                nota.activa = true;
                partitura.DrawNotaSol(nota, negra, false, Color.Red, spriteBatch, true, drawUtils, song.To, false, 0, false, 0l);
                posicio +=  inc;
            }

            new DrawUtils().CenterText(Utils.GetString("RememberNotes"), 330, spriteBatch, spFont, Color.Orange);
            
            AjudaNotesButtons.Draw(spriteBatch, pulsingColor, blank);
            spriteBatch.End();
        }

        /// <summary>
        /// Draws the screen for the current `fase`; each branch opens and closes its own sprite
        /// batch with the scaling matrix.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            base.GraphicsDevice.Clear(Color.Black);
            blank.SetData(new[] { Color.White });

            switch (fase)
            {
                case Fase.info: DrawInfo();break;
                case Fase.inici: DrawInici(); break;
                case Fase.ajudaNotes: DrawAjudaNotes();break;
                case Fase.joc:
                case Fase.practicarsong: DrawJoc(); break;
                case Fase.perd: DrawFi(); break;
                case Fase.guanya: DrawFi(); break;
                case Fase.credits: DrawCredits();break;
                case Fase.freeplay: piano.Draw(spriteBatch, Scale, gamePadIsConnected, joystickPosition, tick); break;
                case Fase.triaNivell: selectLevel.Draw(isTrial,maxlevel,numPartida, Scale,claudesol,bothCleffs); break;
                case Fase.stadistiques: estadistiques.DrawEstadistica(spriteBatch, PantallaNivell, spFontPetita, blank, Scale); break;
                case Fase.stadis2: estadistiques.DrawEstadistica2(spriteBatch, PantallaNivell, star, spFont, spFontPetita, blank, Scale); break;
                case Fase.play: DrawPartitura();break;
                case Fase.song: DrawButtonGroup(SongButons);break;
                case Fase.song2: DrawButtonGroup(MoreSongButons); break;
                case Fase.song3: DrawButtonGroup(ChristmasSongs); break;
                case Fase.selectSongPack: DrawButtonGroup(SelectSongPackButtons); break;
                case Fase.selectTone: selectTone.Draw(spriteBatch,blank, Scale,hasSelectTone); break;
                case Fase.selectCleff: DrawButtonGroup(SelectCleffButtons); break;
                case Fase.selectEscales: DrawButtonGroup(SelectTipusEscala); break;
                case Fase.messageBox: DrawCustomMesssageBox(); break;
                case Fase.escales:
                case Fase.guanyaEscales:
                case Fase.perdEscales: DrawEscales(); break;
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Each button is given position, size, caption, font, shortcut key and click handler, plus
        /// an optional tag that the handler reads back from the sender.
        /// </summary>
        private void CrearPantallaSelectKey()
        {
            SelectCleffButtons = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 1);
            SelectCleffButtons.Add(new TextButton(100, 160, 600, 70, Utils.GetString("TrebleClef"), spFont, Keys.D2, accioTrebbleCleff));
            SelectCleffButtons.Add(new TextButton(100, 250, 600, 70, Utils.GetString("BassClef"), spFont, Keys.D3, accioBassCleff));
            SelectCleffButtons.Add(new TextButton(100, 340, 600, 70, Utils.GetString("BothClefs"), spFont, Keys.D1, accioBothCleffs));

        }
        private void CrearPantallaInici()
        {
            IniciButons = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 3);
            IniciButons.Add(new TextButton(50, 180, 320, 70, Utils.GetString("Practise"), spFont, Keys.D1, accioIniciJugar));
            IniciButons.Add(new TextButton(50, 260, 320, 70, Utils.GetString("Songs"), spFont, Keys.D2, accioSelectSongPack));
            IniciButons.Add(new TextButton(50, 340, 320, 70, Utils.GetString("PlayPiano"), spFont, Keys.D5, accioIniciPiano));
            IniciButons.Add(new TextButton(420, 180, 320, 70, Utils.GetString("Scales"), spFont, Keys.D4, accioSelectEscales));
            IniciButons.Add(new TextButton(420, 260, 320, 70, Utils.GetString("Statistics"), spFont, Keys.D6, accioIniciEstadistiques));
            IniciButons.Add(new TextButton(420, 340, 320, 70, Utils.GetString("About"), spFont, Keys.D3, accioIniciCredits));

        }
        /// <summary>
        /// Captions double as asset names, since `AccioPlay` builds the file name from them. The
        /// star textures and the `getScoreSongName` callback let each button show the song's stored
        /// rating.
        /// </summary>
        private void CrearPantallaSongs()
        {
            SongButons = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 5);
            SongButons.Add(new TextButton(60, 40, 340, 70, "Twinkle", spFontPetita, Keys.Escape, AccioPlay));
            SongButons.Add(new TextButton(60, 130, 340, 70, "Ode_to_joy", spFontPetita, Keys.D1, AccioPlay));
            SongButons.Add(new TextButton(60, 220, 340, 70, "Yeux_Noirs", spFontPetita, Keys.D2, AccioPlay));
            SongButons.Add(new TextButton(60, 310, 340, 70, "Fur_Elise_Piano", spFontPetita, Keys.D3, AccioPlay));
            SongButons.Add(new TextButton(60, 400, 340, 70, "Barcarolle", spFontPetita, Keys.D7, AccioPlay));
            SongButons.Add(new TextButton(410, 40, 340, 70, "Prelude", spFontPetita, Keys.D1, AccioPlay));
            SongButons.Add(new TextButton(410, 130, 340, 70, "Jesu", spFontPetita, Keys.D4, AccioPlay));
            SongButons.Add(new TextButton(410, 220, 340, 70, "Badinerie", spFontPetita, Keys.D5, AccioPlay));
            SongButons.Add(new TextButton(410, 310, 340, 70, "Daphne", spFontPetita, Keys.D6, AccioPlay));
            SongButons.Add(new TextButton(410, 400, 340, 70, "Eine_Kleine", spFontPetita, Keys.D7, AccioPlay));
            foreach (TextButton to in SongButons.Buttons)
            {
                to.Star = star;
                to.Star2 = star2;
                to.getStars = getScoreSongName;
            }
            
        }
        /// <summary>
        /// Seasonal song list; unlike the other song lists, its buttons get no star rating.
        /// </summary>
        private void CrearPantallaChristmas()
        {
            ChristmasSongs = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 1);
            ChristmasSongs.Add(new TextButton(230, 40, 340, 70, "O_Christmas_Tree", spFontPetita, Keys.Escape, AccioPlay));
            ChristmasSongs.Add(new TextButton(230, 130, 340, 70, "Jingle_Bells", spFontPetita, Keys.D1, AccioPlay));
            ChristmasSongs.Add(new TextButton(230, 220, 340, 70, "Noche_de_Paz", spFontPetita, Keys.D2, AccioPlay));
            ChristmasSongs.Add(new TextButton(230, 310, 340, 70, "Santa_Claus", spFontPetita, Keys.D3, AccioPlay));
            ChristmasSongs.Add(new TextButton(230, 400, 340, 70, "White_Christmas", spFontPetita, Keys.D7, AccioPlay));

        }
        private void CrearPantallaMoreSongs()
        {
            MoreSongButons = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 5);
            MoreSongButons.Add(new TextButton(60, 40, 340, 70, "Allegro", spFontPetita, Keys.Escape,AccioPlay));
            MoreSongButons.Add(new TextButton(60, 130, 340, 70, "Die_Zauberflote", spFontPetita, Keys.D1,AccioPlay));
            MoreSongButons.Add(new TextButton(60, 220, 340, 70, "Symphony5", spFontPetita, Keys.D2,AccioPlay));
            MoreSongButons.Add(new TextButton(60, 310, 340, 70, "Alla_Turca", spFontPetita, Keys.D3,AccioPlay));
            MoreSongButons.Add(new TextButton(60, 400, 340, 70, "Papageno", spFontPetita, Keys.D7,AccioPlay));

            MoreSongButons.Add(new TextButton(410, 40, 340, 70, "Pathetique", spFontPetita, Keys.D1,AccioPlay));
            MoreSongButons.Add(new TextButton(410, 130, 340, 70, "Entertainer", spFontPetita, Keys.D4,AccioPlay));
            MoreSongButons.Add(new TextButton(410, 220, 340, 70, "Nocturne", spFontPetita, Keys.D5,AccioPlay));
            MoreSongButons.Add(new TextButton(410, 310, 340, 70, "Liebestraum", spFontPetita, Keys.D6,AccioPlay));
            MoreSongButons.Add(new TextButton(410, 400, 340, 70, "Minuet", spFontPetita, Keys.D7,AccioPlay));

            foreach (TextButton to in MoreSongButons.Buttons)
            {
                to.Star = star;
                to.Star2 = star2;
                to.getStars = getScoreSongName;
            }
        }

        private void crearPantallaAjudaNotes()
        {
            AjudaNotesButtons = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 1);
            AjudaNotesButtons.Add(new TextButton(275, 400, 250, 70, Utils.GetString("Practise"), spFont, Keys.D1, accioAjudaNotesReady));
        }
        
        /// <summary>
        /// Close returns to the screen that opened the viewer, through `FaseAnterior`.
        /// </summary>
        private void CrearPantallaPlay()
        {
            PlayButons = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 1);
            PlayButons.Add(new TextButton(60, 380, 300, 80, Utils.GetString("Practise"), spFont, Keys.D1, accioReady));
            PlayButons.Add(new TextButton(440, 380, 300, 80, Utils.GetString("Close"), spFont, Keys.D2, accioTornaFaseAnterior));
        }

        private void CrearPantallaCredits()
        {
            CreditsButons = new ButtonGroup(Color.Yellow, Color.YellowGreen, 1);
            CreditsButons.Add(new TextButton(10, 370, 250, 80, Utils.GetString("Close"), spFont, Keys.D2, accioTornaFaseAnterior));
            CreditsButons.Add(new TextButton(540, 370, 250, 80, Utils.GetString("Rate"), spFont, Keys.D3, Rate_Click));
        }

        /// <summary>
        /// Each button carries its scale type as the tag that `accioIniciEscales` reads.
        /// </summary>
        private void CrearPantallaTipusEscala()
        {
            SelectTipusEscala = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 1);
            SelectTipusEscala.Add(new TextButton(230, 40, 380, 70, Utils.GetString("Major"), spFontPetita, Keys.D1, accioIniciEscales, TipusEscala.Major));
            SelectTipusEscala.Add(new TextButton(230, 130, 380, 70, Utils.GetString("Minor"), spFontPetita, Keys.D2, accioIniciEscales, TipusEscala.Minor));
            SelectTipusEscala.Add(new TextButton(230, 220, 380, 70, Utils.GetString("PentatonicaMajor"), spFontPetita, Keys.D3, accioIniciEscales, TipusEscala.PentatonicaMajor));
            SelectTipusEscala.Add(new TextButton(230, 310, 380, 70, Utils.GetString("PentatonicaMenor"), spFontPetita, Keys.D4, accioIniciEscales, TipusEscala.PentatonicaMenor));
            SelectTipusEscala.Add(new TextButton(230, 400, 380, 70, Utils.GetString("Blues"), spFontPetita, Keys.D5, accioIniciEscales, TipusEscala.Blues));
        }

        /// <summary>
        /// The seasonal pack button is added only when the current month is 12.
        /// </summary>
        private void CrearPantallaSelectSongPack()
        {
            SelectSongPackButtons = new ButtonGroup(Color.DarkOliveGreen, Color.DarkOrange, 1);
            SelectSongPackButtons.Add(new TextButton(100, 150, 600, 70, Utils.GetString("SongPack")+" 1", spFont, Keys.D1, accioIniciSelectSong));
            SelectSongPackButtons.Add(new TextButton(100, 230, 600, 70, Utils.GetString("SongPack") +" 2", spFont, Keys.D2, accioIniciSelectSong2));
            if(DateTime.Now.Month==12)
                SelectSongPackButtons.Add(new TextButton(100, 310, 600, 70, "Christmas", spFont, Keys.D2, accioIniciSelectSong3));
        }

        /// <summary>
        /// Builds every menu's buttons once; this must run after fonts and textures are loaded,
        /// because each button keeps the font and textures it was given.
        /// </summary>
        private void CrearPantalles()
        {

            CrearPantallaInici();
            CrearPantallaTipusEscala();
            CrearPantallaPlay();
            CrearPantallaSongs();
            CrearPantallaMoreSongs();
            CrearPantallaCredits();
            CrearPantallaSelectSongPack();
            CrearPantallaChristmas();
            CrearPantallaSelectKey();
            crearPantallaAjudaNotes();

        }
    }
}
