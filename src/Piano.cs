/*
 * Runs a free-play piano screen. It draws a two-keyboard image and a back button, plus a spinning
 * cursor when a gamepad is connected. Each Update turns new mouse clicks, touches, key presses and
 * gamepad A presses into notes played through MusicTools. Pointer positions go through
 * teclaPulsada, which finds the key under a point from two threshold tables, and
 * MusicTools.TeclaNota turns that index into a note whose octave is then raised by one. Flags
 * remembered between frames keep a held button or key from retriggering, and Update returns
 * Fase.inici on the back button or Escape, otherwise Fase.freeplay.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System;

namespace PractiseMusicAnd
{
    class Piano
    {
        private int y = 0;
        MySong song;
        int velocitat = 0;
        MusicTools musictools;
        private SpriteFont spFont;
        Texture2D DoubleKbd;
        Texture2D back;
        Texture2D star3;
        /// <summary>
        /// Screen-to-design scale, refreshed at the start of every Update before any hit test or
        /// key lookup reads it.
        /// </summary>
        private Vector3 ScalingFactor;
        /// <summary>
        /// Whether the left button was down on the previous Update, so a click plays one note when
        /// pressed rather than every frame it is held.
        /// </summary>
        bool mousepressed=false;
        /// <summary>
        /// Per-key flags meaning the key was up on the previous HandleKeyboard call; a key produces
        /// a note only on the frame it goes down.
        /// </summary>
        bool keyZUp = true;
        bool keySUp = true;
        bool keyXUp = true;
        bool keyDUp = true;
        bool keyCUp = true;
        bool keyVUp = true;
        bool keyGUp = true;
        bool keyBUp = true;
        bool keyHUp = true;
        bool keyNUp = true;
        bool keyJUp = true;
        bool keyMUp = true;
        bool keyOemCommaUp = true;
        bool keyQUp = true;
        bool keyD2Up = true;
        bool keyWUp = true;
        bool keyD3Up = true;
        bool keyEUp = true;
        bool keyRUp = true;
        bool keyD5Up = true;
        bool keyTUp = true;
        bool keyD6Up = true;
        bool keyYUp = true;
        bool keyD7Up = true;
        bool keyUUp = true;
        bool keyIUp = true;
        //del 0 al 13
        float[] teclesdalt = { 32, 114, 164, 218, 268, 346, 424, 470, 524, 572, 630, 678, 756};
        /// <summary>
        /// Right edges, in design pixels, of the keys in each zone; a point is key t when its X is
        /// past t thresholds. In the lower zone the thresholds come in pairs, so crossing one value
        /// skips two indices: X from just over 138 to 242 gives 3. That zone only yields 0, 1, 3,
        /// 5, 6, 8, 10, 12 or 13, leaving the other indices to the upper zone.
        /// </summary>
        float[] teclesbaix = { 32, 138, 138, 242, 242, 346, 444, 444, 548, 548, 648, 648, 756 };
        public Piano(int pvelocitat, ContentManager pContent)
        {
            song = new MySong("sense titol","C");
            velocitat = pvelocitat;
            y = 0;
            musictools = new MusicTools(pContent);
            DoubleKbd = pContent.Load<Texture2D>("Images/doublekbd");
            back = pContent.Load<Texture2D>("Images/back"); 
            star3 = pContent.Load<Texture2D>("Images/star3");
        }
        public MySong GetSong()
        {
            return song;
        }
        /// <summary>
        /// Turns a design-space coordinate into screen space when scaling is set. The joystick path
        /// passes false because its position is already in design space, matching how Draw places
        /// the cursor under the Scale matrix.
        /// </summary>
        private float xscale(float valor,bool scaling)
        {
            if (scaling)
            {
                return valor * ScalingFactor.X;
            }
            else
            {
                return valor;
            }
        }
        private float yscale(float valor, bool scaling)
        {
            if (scaling)
            {
                return valor * ScalingFactor.Y;
            }
            else
            {
                return valor;
            }
        }
        /// <summary>
        /// Returns 0..13 for the upper keyboard band and 100..113 for the lower one; the loop stops
        /// at 13, so the index never runs past either array. Example without scaling: (200, 100) is
        /// above the 174 split and uses teclesdalt. It passes 32, 114 and 164, stops at 218 and
        /// returns 3. At Y 300 the same X returns 103.
        /// </summary>
        private int teclaPulsada(Vector2 p,bool scaling)
        {
            int t = 0;
            float[] l;
            int multioctaba = 0;
            // Points outside both bands, including the gap between 250 and 270, keep multioctaba 0
            // and count as the upper keyboard.
            if (p.Y>yscale(56,scaling) && p.Y < yscale(250,scaling))
            {
                multioctaba = 0;
            }
            if (p.Y > yscale(270, scaling) && p.Y < yscale(464, scaling))
            {
                multioctaba = 100;
            }
            // Above the split each keyboard has its black keys: 174 on the upper keyboard, 388 on
            // the lower one, 118 below the top of each band.
            if (p.Y < yscale(multioctaba == 100 ? 388 : 174, scaling))
            {
                l= teclesdalt;
            }
            else
            {
                l = teclesbaix;
            }
            while (t<13 && p.X> xscale(l[t],scaling))
            {
                t++;
            }
            return t+ multioctaba;
        }
        /// <summary>
        /// Opens and closes its own batch with the Scale matrix, so every coordinate here is in
        /// design space. The keyboard image at (1, 1) with origin (1, 1) has its top-left corner at
        /// (0, 0). The back button covers 10..50 on both axes, the same square Update hit-tests.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Matrix Scale,bool gamePadIsConnected,Vector2 joystickPosition,int tick)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, Scale);

            spriteBatch.Draw(DoubleKbd,
                new Vector2(1f, 1f), null, Color.White, 0.0f,
                    new Vector2(1f, 1f), 1f, SpriteEffects.None, 0.9f);

            spriteBatch.Draw(back, new Rectangle(10, 10, 40, 40),Color.White);
            if (gamePadIsConnected)
            {
                // The star swings by sin(tick * pi / 360) radians, at most one radian either way,
                // repeating every 720 ticks; tick 180 gives a full radian.
                spriteBatch.Draw(star3, joystickPosition, null, Color.Red, (float)(Math.Sin(tick*Math.PI/360)), new Vector2(star3.Width / 2, star3.Height / 2), 1.2f , SpriteEffects.None, 0.0f);
            }
            spriteBatch.End();
        }
        /// <summary>
        /// Inputs are handled in a fixed order: mouse, Escape, touch, keyboard notes, then gamepad.
        /// A back-button hit or Escape returns at once, so later inputs that frame are not handled.
        /// Each of several sources can play its own note in the same frame.
        /// </summary>
        public Fase Update(Vector3 scalingfactor
            ,GamePadState gamepadState,bool isButtonAPressed,Vector2 joystickPosition)
        {

            y++;
            ScalingFactor = scalingfactor;
            float x, yy;
            MouseState mouse = Mouse.GetState();
            // Acts only on the transition into the pressed state. mousepressed is set before the
            // back-button test, so an early return still records the press.
            if (mouse.LeftButton == ButtonState.Pressed && !mousepressed)
            {
                mousepressed = true;
                Vector2 mousePos = mouse.Position.ToVector2();
                // Dividing by the scale tests the back button in design coordinates. teclaPulsada
                // below instead takes the raw screen position and scales its own thresholds.
                x = mousePos.X / ScalingFactor.X;
                yy = mousePos.Y / ScalingFactor.Y;
                if (x>10 && x<50 && yy>10 && yy<50)
                {
                    return Fase.inici;
                }
                Nota nPiano = MusicTools.TeclaNota(teclaPulsada(mousePos, true));
                nPiano.octava++;
                if (nPiano != null)
                {
                    musictools.InterpretarNota(nPiano);
                }
            }
            mousepressed = mouse.LeftButton == ButtonState.Pressed;
            KeyboardState state = Keyboard.GetState();
            if (state.IsKeyDown(Keys.Escape))
            {
                return Fase.inici;
            }
            TouchCollection tc = TouchPanel.GetState();
            foreach (TouchLocation tl in tc)
            {
                // Only touches that begin this frame play, so a held finger plays once, and each
                // new touch in the collection plays its own note.
                if (tl.State == TouchLocationState.Pressed)
                {
                    Vector2 touchPosition = tl.Position;
                    x = touchPosition.X / ScalingFactor.X;
                    yy = touchPosition.Y / ScalingFactor.Y;
                    if (x > 10 && x < 50 && yy > 10 && yy < 50)
                    {
                        // Limits gestures to taps before handing control back to the start screen.
                        TouchPanel.EnabledGestures = GestureType.Tap;
                        return Fase.inici;
                    }
                    Nota nPiano = MusicTools.TeclaNota(teclaPulsada(touchPosition, true));
                    nPiano.velocitat = 0.2f;
                    nPiano.octava++;
                    musictools.InterpretarNota(nPiano);
                } 
            }
            // At most one keyboard note comes back per frame, and it plays louder than touch and
            // gamepad notes (0.5 against 0.2).
            Nota n=HandleKeyboard();
            if (n!=null)
            {
                n.velocitat = 0.5f;
                n.duracio = 300;
                n.activa = true;
                musictools.InterpretarNota(n);
            }
            if (gamepadState.IsConnected)
            {
                if (!isButtonAPressed &&
                    gamepadState.IsButtonDown(Buttons.A))
                {
                    Nota nPiano = MusicTools.TeclaNota(teclaPulsada(joystickPosition, false));
                    nPiano.velocitat = 0.2f;
                    nPiano.octava++;
                    musictools.InterpretarNota(nPiano);
                    isButtonAPressed = true;
                }
                if (gamepadState.IsButtonUp(Buttons.A))
                {
                    isButtonAPressed = false;
                }

            }
            return Fase.freeplay;
        }
        private Nota HandleKeyboard()
        {
            Nota retorn = null;
            if (keyZUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.Z))
                {
                    retorn = new Nota(NotaAnglesa.C, 0, 4);
                }
            }
            if (keySUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.S))
                {
                    retorn = new Nota(NotaAnglesa.C, 1, 4);
                }
            }
            if (keyXUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.X))
                {
                    retorn = new Nota(NotaAnglesa.D, 0, 4);
                }
            }
            if (keyDUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.D))
                {
                    retorn = new Nota(NotaAnglesa.D, 1, 4);
                }
            }
            if (keyCUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.C))
                {
                    retorn = new Nota(NotaAnglesa.E, 0, 4);
                }
            }
            if (keyVUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.V))
                {
                    retorn = new Nota(NotaAnglesa.F, 0, 4);
                }
            }
            if (keyGUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.G))
                {
                    retorn = new Nota(NotaAnglesa.F, 1, 4);
                }
            }
            if (keyBUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.B))
                {
                    retorn = new Nota(NotaAnglesa.G, 0, 4);
                }
            }
            if (keyHUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.H))
                {
                    retorn = new Nota(NotaAnglesa.G, 1, 4);
                }
            }
            if (keyNUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.N))
                {
                    retorn = new Nota(NotaAnglesa.A, 0, 4);
                }
            }
            if (keyJUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.J))
                {
                    retorn = new Nota(NotaAnglesa.A, 1, 4);
                }
            }
            if (keyMUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.M))
                {
                    retorn = new Nota(NotaAnglesa.B, 0, 4);
                }
            }
            if (keyOemCommaUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.OemComma))
                {
                    retorn = new Nota(NotaAnglesa.C, 0, 5);
                }
            }
            if (keyQUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.Q))
                {
                    retorn = new Nota(NotaAnglesa.C, 0, 5);
                }
            }
            if (keyD2Up)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.D2))
                {
                    retorn = new Nota(NotaAnglesa.C, 1, 5);
                }
            }
            if (keyWUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.W))
                {
                    retorn = new Nota(NotaAnglesa.D, 0, 5);
                }
            }
            if (keyD3Up)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.D3))
                {
                    retorn = new Nota(NotaAnglesa.D, 1, 5);
                }
            }
            if (keyEUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.E))
                {
                    retorn = new Nota(NotaAnglesa.E, 0, 5);
                }
            }
            if (keyRUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.R))
                {
                    retorn = new Nota(NotaAnglesa.F, 0, 5);
                }
            }
            if (keyD5Up)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.D5))
                {
                    retorn = new Nota(NotaAnglesa.F, 1, 5);
                }
            }
            if (keyTUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.T))
                {
                    retorn = new Nota(NotaAnglesa.G, 0, 5);
                }
            }
            if (keyD6Up)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.D6))
                {
                    retorn = new Nota(NotaAnglesa.G, 1, 5);
                }
            }
            if (keyYUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.Y))
                {
                    retorn = new Nota(NotaAnglesa.A, 0, 5);
                }
            }
            if (keyD7Up)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.D7))
                {
                    retorn = new Nota(NotaAnglesa.A, 1, 5);
                }
            }
            if (keyUUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.U))
                {
                    retorn = new Nota(NotaAnglesa.B, 0, 5);
                }
            }
            if (keyIUp)
            {
                if (Keyboard.GetState().IsKeyDown(Keys.I))
                {
                    retorn = new Nota(NotaAnglesa.C, 0, 6);
                }
            }
            // Stores every key's current state for the next call, after all checks so this call
            // compared against the previous one; a held key keeps its flag false until released.
            keyZUp = Keyboard.GetState().IsKeyUp(Keys.Z);
            keySUp = !Keyboard.GetState().IsKeyDown(Keys.S);
            keyXUp = !Keyboard.GetState().IsKeyDown(Keys.X);
            keyDUp = !Keyboard.GetState().IsKeyDown(Keys.D);
            keyCUp = !Keyboard.GetState().IsKeyDown(Keys.C);
            keyVUp = !Keyboard.GetState().IsKeyDown(Keys.V);
            keyGUp = !Keyboard.GetState().IsKeyDown(Keys.G);
            keyBUp = !Keyboard.GetState().IsKeyDown(Keys.B);
            keyHUp = !Keyboard.GetState().IsKeyDown(Keys.H);
            keyNUp = !Keyboard.GetState().IsKeyDown(Keys.N);
            keyJUp = !Keyboard.GetState().IsKeyDown(Keys.J);
            keyMUp = !Keyboard.GetState().IsKeyDown(Keys.M);
            keyOemCommaUp = !Keyboard.GetState().IsKeyDown(Keys.OemComma);
            keyQUp = !Keyboard.GetState().IsKeyDown(Keys.Q);
            keyD2Up = !Keyboard.GetState().IsKeyDown(Keys.D2);
            keyWUp = !Keyboard.GetState().IsKeyDown(Keys.W);
            keyD3Up = !Keyboard.GetState().IsKeyDown(Keys.D3);
            keyEUp = !Keyboard.GetState().IsKeyDown(Keys.E);
            keyRUp = !Keyboard.GetState().IsKeyDown(Keys.R);
            keyD5Up = !Keyboard.GetState().IsKeyDown(Keys.D5);
            keyTUp = !Keyboard.GetState().IsKeyDown(Keys.T);
            keyD6Up = !Keyboard.GetState().IsKeyDown(Keys.D6);
            keyYUp = !Keyboard.GetState().IsKeyDown(Keys.Y);
            keyD7Up = !Keyboard.GetState().IsKeyDown(Keys.D7);
            keyUUp = !Keyboard.GetState().IsKeyDown(Keys.U);
            keyIUp = !Keyboard.GetState().IsKeyDown(Keys.I);
            return retorn;
        }
    }
}
