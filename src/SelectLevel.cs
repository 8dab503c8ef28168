/*
 * Runs a level-selection screen: a grid of level buttons laid out in files rows and columnes
 * columns, scrolled sideways by deltax. setTotalNivells must run before Update or Draw, since
 * columnes is a divisor in the column arithmetic and stays zero until it is set. refreshScores
 * loads marks from the DataSource asynchronously, picks the starting level and fills scores with a
 * 0 to 5 star count per level. On each frame Update eases the scroll, then polls keyboard, mouse,
 * gamepad and touch, returning a level to start, -1 to go back, -2 for a locked level or 0 for
 * nothing; Draw renders from the same state.
 */
using PractiseMusicAnd;
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;


namespace PractiseMusicAnd
{
    class SelectLevel
    {
        bool pressed;
        SpriteFont spFontPetita;
        SpriteFont spFont;
        int tick = 0;

        int totalnivells;
        /// <summary>
        /// deltax is the horizontal scroll offset added to every button's x. deltadeltax is the
        /// scroll velocity from a mouse or touch drag, which Update adds to deltax and decays each
        /// frame.
        /// </summary>
        float deltax = 0, deltadeltax = 0;
        /// <summary>
        /// files is the fixed row count and columnes is derived in setTotalNivells. Levels are
        /// numbered row by row, so level n sits in row (n-1)/columnes and column (n-1)%columnes.
        /// </summary>
        int files = 3;
        int columnes;
        /// <summary>
        /// Row pitch in layout units. Update also uses it to bound deltax, while the column pitch
        /// is the literal 260 repeated through the file.
        /// </summary>
        readonly float Vertical_Space = 135;

        Texture2D PantallaNivell;
        Texture2D levellock, lbutton, buttonbuy, Star, Star2;
        ContentManager Content;
        SpriteBatch spriteBatch;
        /// <summary>
        /// 1-based index of the highlighted level. The mouse and touch handlers set it to 0 when a
        /// click hits no button.
        /// </summary>
        int selectedLevel;
        /// <summary>
        /// Previous-frame key states, so each arrow press moves the selection once rather than on
        /// every frame the key is held.
        /// </summary>
        bool keyrightpressed = false;
        bool keyleftpressed = false;
        bool keyUppressed = false;
        bool keyDownpressed = false;
        /// <summary>
        /// These become true only after a GestioTeclat call sees the key up. refreshScores clears
        /// both, so a key still held from the previous screen does nothing until it is released and
        /// pressed again.
        /// </summary>
        bool keyEnterUp = false;
        bool keyEscUp = false;

        /// <summary>
        /// Previous-frame gamepad direction states used for edge detection, one for each stick
        /// direction and each d-pad direction.
        /// </summary>
        bool isthumbstickupselected = false;
        bool isthumbstickdownselected = false;
        bool isthumbstickleftselected = false;
        bool isthumbstickrightselected = false;
        bool isButtonAPressed = false;
        bool isdpadleftselected = false;
        bool isdpadrightselected = false;
        bool isdpadupselected = false;
        bool isdpaddownselected = false;


        /// <summary>
        /// Star count per level at index level-1; it stays empty until the first refreshScores
        /// completes.
        /// </summary>
        List<int> scores;
        DataSource ds;
        Texture2D back;


        /// <summary>
        /// Mouse position at the last frame of a press, used to measure drag movement.
        /// </summary>
        Vector2 mouseinipoint;

        /// <summary>
        /// Sets the level count and makes columnes the ceiling of totalnivells / files.
        /// </summary>
        public void setTotalNivells(int pTotalNivells)
        {
            totalnivells = pTotalNivells;
            columnes = totalnivells / files;
            // IEEERemainder is nonzero exactly when totalnivells is not a multiple of files: 20
            // levels gives 20/3 = 6 with remainder -1, so 7 columns; 18 levels gives 6.
            if (Math.IEEERemainder(totalnivells, files) != 0)
            {
                columnes++;
            }
        }


        public SelectLevel(ContentManager pContent, SpriteBatch pSpriteBatch, Vector3 ScalingFactor, DataSource ds)
        {

            Content = pContent;
            spriteBatch = pSpriteBatch;
            PantallaNivell = Content.Load<Texture2D>("Images/Level");
            lbutton = Content.Load<Texture2D>("Images/lbutton");
            buttonbuy = Content.Load<Texture2D>("Images/buttonbuy");
            levellock = Content.Load<Texture2D>("Images/lock");
            Star = Content.Load<Texture2D>("Images/star");
            Star2 = Content.Load<Texture2D>("Images/star2");
            back = Content.Load<Texture2D>("Images/back");
            spFont = Content.Load<SpriteFont>("Fonts/LLetraNormal");
            spFontPetita = Content.Load<SpriteFont>("Fonts/LLetraPetita");
            scores = new List<int>();
            this.ds = ds;
            pressed = false;
        }


        /// <summary>
        /// async void, so callers cannot await it. selectedLevel, deltax and scores change only
        /// when GetMarques completes, and until then Draw shows zero stars.
        /// </summary>
        public async void refreshScores(bool claudesol)
        {
            keyEnterUp = false;
            keyEscUp = false;
            List<Marca> marks = await ds.GetMarques();
            // The screen starts on the level of the most recent mark for this clef (ordered by
            // data, descending), counting only levels above 0 and below constants.LEVELSONGS;
            // otherwise it starts on level 1.
            if ((from t in marks where t.claudesol == claudesol & t.nivell < constants.LEVELSONGS & t.nivell > 0 select (t)).Count() > 0)
            {
                selectedLevel = (from t in marks where t.claudesol == claudesol & t.nivell < constants.LEVELSONGS & t.nivell > 0 orderby t.data descending select t).First().nivell;
            }
            else
            {
                selectedLevel = 1;
            }

            // Scrolls so the selected level's column sits near the left edge; level 9 with 7
            // columns gives column 1, so deltax is -260, one column pitch.
            deltax = (((selectedLevel - 1) % (columnes)) * -260);

            scores.Clear();
            // Builds one entry for each level 1..totalnivells, so Draw's scores.ElementAt(i - 1)
            // finds an entry for every level it shows.
            for (int i = 0; i < totalnivells; i++)
            {
                IEnumerable<Marca> marquesnivell = from t in marks where t.nivell == (i + 1) & t.claudesol == claudesol select t;
                if (marquesnivell.Count() == 0)
                {
                    scores.Add(0);
                }
                else
                {
                    int millorresultatnivell = marquesnivell.Max(t => t.puntuacio);
                    // Ties on the best puntuacio are settled by taking notesko and notesok from
                    // the first matching mark.
                    float kos = (from t in marquesnivell where t.puntuacio == millorresultatnivell select t.notesko).FirstOrDefault();
                    float oks = (from t in marquesnivell where t.puntuacio == millorresultatnivell select t.notesok).FirstOrDefault();
                    if ((kos + oks) > 0)
                    {
                        // Stars are the hit ratio times 5, truncated: 7 ok and 3 ko give 0.7 * 5 =
                        // 3.5, so 3 stars; all ok gives 5.
                        float Rati = (oks / (oks + kos));
                        scores.Add((int)(5 * Rati));
                    }
                    else
                    {
                        // A best mark with no notes counted scores 0, which avoids a 0/0 ratio.
                        scores.Add(0);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one frame of gamepad input. A new press of A returns the selected level, or -2
        /// for a locked level, as GestioTeclat does; otherwise the selection moves and the method
        /// returns 0. Nothing happens while the pad is disconnected.
        /// </summary>
        int GestioGamePad(int maxlevel, GamePadState gState, bool isButtonAPressed)
        {
            if (gState.IsConnected)
            {
                // A press counts only when the caller's isButtonAPressed is false. The return
                // skips the direction handling for that frame.
                if (!isButtonAPressed && gState.IsButtonDown(Buttons.A))
                {
                    isButtonAPressed = true;
                    if (selectedLevel <= maxlevel)
                    {
                        return selectedLevel;
                    }
                    else
                        if (selectedLevel <= totalnivells)
                    {
                        return -2;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    isButtonAPressed = gState.IsButtonDown(Buttons.A);
                }



                // Each direction fires once per push past the 0.5 threshold; the flag assigned
                // after the block must return to false before it can fire again.
                if (!isthumbstickupselected)
                {
                    if (gState.ThumbSticks.Left.Y > 0.5)
                    {
                        // Up moves back one row (columnes levels) only if the result stays at 1 or
                        // above.
                        if ((selectedLevel - columnes) > 0)
                        {
                            selectedLevel -= columnes;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isthumbstickupselected = gState.ThumbSticks.Left.Y > 0.5;


                if (!isthumbstickdownselected)
                {
                    if (gState.ThumbSticks.Left.Y < -0.5)
                    {
                        // Down moves one row forward only if the result stays within totalnivells:
                        // with 7 columns and 20 levels, level 16 stays put because 23 > 20.
                        if ((selectedLevel + columnes) <= totalnivells)
                        {
                            selectedLevel += columnes;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isthumbstickdownselected = gState.ThumbSticks.Left.Y < -0.5;



                // Left and right step one level and wrap across rows, because numbering runs row
                // by row: with 7 columns, right from level 7 goes to level 8 at the start of row
                // two, and deltax is reset to 0.
                if (!isthumbstickleftselected)
                {
                    if (gState.ThumbSticks.Left.X < -0.5)
                    {
                        if ((selectedLevel > 1))
                        {
                            selectedLevel -= 1;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isthumbstickleftselected = (gState.ThumbSticks.Left.X < -0.5);


                if (!isthumbstickrightselected)
                {
                    if (gState.ThumbSticks.Left.X > 0.5)
                    {
                        if (selectedLevel < totalnivells)
                        {
                            selectedLevel += 1;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isthumbstickrightselected = (gState.ThumbSticks.Left.X > 0.5);






                // The d-pad repeats the thumbstick moves with its own edge flags, so pushing both
                // in the same frame moves twice.
                if (!isdpadupselected)
                {
                    if (gState.DPad.Up == ButtonState.Pressed)
                    {
                        if ((selectedLevel - columnes) > 0)
                        {
                            selectedLevel -= columnes;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isdpadupselected = (gState.DPad.Up == ButtonState.Pressed);

                if (!isdpaddownselected)
                {
                    if (gState.DPad.Down == ButtonState.Pressed)
                    {
                        if ((selectedLevel + columnes) <= totalnivells)
                        {
                            selectedLevel += columnes;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isdpaddownselected = (gState.DPad.Down == ButtonState.Pressed);


                if (!isdpadleftselected)
                {
                    if (gState.DPad.Left == ButtonState.Pressed)
                    {
                        if ((selectedLevel > 1))
                        {
                            selectedLevel -= 1;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isdpadleftselected = (gState.DPad.Left == ButtonState.Pressed);


                if (!isdpadrightselected)
                {
                    if (gState.DPad.Right == ButtonState.Pressed)
                    {
                        if (selectedLevel < totalnivells)
                        {
                            selectedLevel += 1;
                        }
                        deltax = (((selectedLevel - 1) % (columnes)) * -260);
                    }
                }
                isdpadrightselected = (gState.DPad.Right == ButtonState.Pressed);




            }
            return 0;
        }


        /// <summary>
        /// Handles one frame of keyboard input. Enter returns selectedLevel when it is at most
        /// maxlevel, -2 when it is above maxlevel but still a real level, and 0 otherwise; Escape
        /// returns -1; the arrows move the selection.
        /// </summary>
        int GestioTeclat(int maxlevel)
        {
            if (Keyboard.GetState().IsKeyDown(Keys.Enter) && keyEnterUp)
            {
                keyEnterUp = false;

                if (selectedLevel <= maxlevel)
                {
                    return selectedLevel;
                }
                else
                    if (selectedLevel <= totalnivells)
                {
                    return -2;
                }
                else
                {
                    return 0;
                }
            }


            // Escape needs keyEscUp, so it fires only after a frame in which Escape was up.
            if (Keyboard.GetState().IsKeyDown(Keys.Escape) && keyEscUp)
            {
                return -1;
            }


            // The arrow handling mirrors GestioGamePad: right and left step one level, up and down
            // step a whole row, and each fires once per key press.
            if (Keyboard.GetState().IsKeyDown(Keys.Right) && !keyrightpressed)
            {
                if (selectedLevel < totalnivells)
                {
                    selectedLevel += 1;
                }
                deltax = (((selectedLevel - 1) % (columnes)) * -260);
                keyrightpressed = true;
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Left) && !keyleftpressed)
            {
                if ((selectedLevel > 1))
                {
                    selectedLevel -= 1;
                }
                deltax = (((selectedLevel - 1) % (columnes)) * -260);
                keyleftpressed = true;
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Up) && !keyUppressed)
            {
                if ((selectedLevel - columnes) > 0)
                {
                    selectedLevel -= columnes;
                }

                deltax = (((selectedLevel - 1) % (columnes)) * -260);
                keyUppressed = true;
            }

            if (Keyboard.GetState().IsKeyDown(Keys.Down) && !keyDownpressed)
            {
                if ((selectedLevel + columnes) <= totalnivells)
                {
                    selectedLevel += columnes;
                }
                deltax = (((selectedLevel - 1) % (columnes)) * -260);
                keyDownpressed = true;
            }


            // The flags are refreshed only when no earlier branch returned, so on a frame that
            // returns on Enter or Escape they keep their previous values.
            keyrightpressed = !Keyboard.GetState().IsKeyUp(Keys.Right);
            keyleftpressed = !Keyboard.GetState().IsKeyUp(Keys.Left);
            keyUppressed = !Keyboard.GetState().IsKeyUp(Keys.Up);
            keyDownpressed = !Keyboard.GetState().IsKeyUp(Keys.Down);
            keyEnterUp = Keyboard.GetState().IsKeyUp(Keys.Enter);
            keyEscUp = Keyboard.GetState().IsKeyUp(Keys.Escape);
            return 0;
        }


        /// <summary>
        /// Tracks a left-button press in window pixels. Movement while the button is held becomes
        /// scroll velocity, and a release with no velocity left counts as a click. mousepressed
        /// belongs to the caller and marks a press in progress; this method only ever clears it.
        /// </summary>
        int GestioMouse(int maxlevel, Vector3 ScalingFactor, ref bool mousepressed, MouseState mouseState)
        {
            Vector2 pos;
            pos = mouseState.Position.ToVector2();
            // At the start of a press, remember where it began and cancel any remaining scroll
            // momentum.
            if (!mousepressed && mouseState.LeftButton == ButtonState.Pressed)
            {
                mouseinipoint = pos;
                deltadeltax = 0;
            }

            if (mousepressed)
            {
                if (mouseState.LeftButton != ButtonState.Released)
                {
                    // Only the latest nonzero frame-to-frame X movement is kept; Update adds it to
                    // deltax and decays it.
                    Vector2 delta = (pos - mouseinipoint);
                    mouseinipoint = pos;
                    if (delta.X != 0)
                    {
                        deltadeltax = delta.X;

                    }
                }
                else
                {
                    // A release while deltadeltax is still nonzero does nothing and leaves
                    // mousepressed set, so this branch is checked again on later frames until
                    // Update has decayed deltadeltax to zero.
                    if (deltadeltax == 0)
                    {
                        mousepressed = false;
                        mouseinipoint = pos;
                        // Dividing by ScalingFactor gives coordinates that are compared against
                        // the layout Draw uses before its Scale transform. The 10..50 square is
                        // where the back icon is drawn, at Rectangle(10, 10, 40, 40).
                        float ScreenX = pos.X / ScalingFactor.X;
                        float ScreenY = pos.Y / ScalingFactor.Y;
                        if (ScreenX > 10 && ScreenX < 50 && ScreenY > 10 && ScreenY < 50)
                        {
                            return -1;
                        }
                        else
                        {
                            int nivellseleccionat = calculaNivell(ScreenX, ScreenY);
                            // The click moves the highlight even when it hits a locked level, and
                            // a miss sets selectedLevel to 0.
                            selectedLevel = nivellseleccionat;
                            if ((nivellseleccionat > 0) && (nivellseleccionat <= maxlevel))
                            {
                                return nivellseleccionat;
                            }
                            else
                                if (nivellseleccionat > 0)
                                {
                                    // calculaNivell can return a number above totalnivells for an
                                    // empty slot in a short last row; that case returns 0.
                                    if (nivellseleccionat <= totalnivells)
                                    {
                                        return -2;
                                    }
                                    else
                                    {
                                        return 0;
                                    }
                                }
                                else
                                {
                                    return 0;
                                }
                        }
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Touch version of the click-and-drag handling, with the pressed field as the tap flag.
        /// Only locations that have a previous location are used. A release while pressed is still
        /// set counts as a tap, and any nonzero horizontal move becomes scroll velocity and cancels
        /// the tap.
        /// </summary>
        int GestioTouch(int maxlevel, Vector3 ScalingFactor)
        {
            foreach (TouchLocation touchLocation in TouchPanel.GetState())
            {
                if (touchLocation.State == TouchLocationState.Pressed)
                {
                    pressed = true;
                }
                if (touchLocation.State == TouchLocationState.Moved || touchLocation.State == TouchLocationState.Released)
                {
                    TouchLocation prevLocation;
                    if (touchLocation.TryGetPreviousLocation(out prevLocation))
                    {
                        // A tap clears momentum and is hit-tested the same way as a mouse click,
                        // with the same return codes.
                        if (pressed && touchLocation.State == TouchLocationState.Released)
                        {
                            deltadeltax = 0;
                            pressed = false;

                            float ScreenY = touchLocation.Position.Y / ScalingFactor.Y;
                            float ScreenX = touchLocation.Position.X / ScalingFactor.X;
                            if (ScreenX > 10 && ScreenX < 50 && ScreenY > 10 && ScreenY < 50)
                            {
                                return -1;
                            }
                            else
                            {
                                int nivellseleccionat = calculaNivell(ScreenX, ScreenY);
                                selectedLevel = nivellseleccionat;
                                if ((nivellseleccionat > 0) && (nivellseleccionat <= maxlevel))
                                {
                                    return nivellseleccionat;
                                }
                                else
                                    if (nivellseleccionat > 0)
                                    {
                                        if (nivellseleccionat <= totalnivells)
                                        {
                                            return -2;
                                        }
                                        else
                                        {
                                            return 0;
                                        }
                                    }
                                    else
                                    {
                                        return 0;
                                    }
                            }
                        }


                        Vector2 delta = (touchLocation.Position - prevLocation.Position);
                        if (delta.X != 0)
                        {
                            // Unlike the mouse path, the touch delta is multiplied by
                            // ScalingFactor.X. Clearing pressed means a finger that has moved
                            // sideways will not select anything on release.
                            deltadeltax = delta.X * ScalingFactor.X;
                            pressed = false;

                        }
                    }
                }
            }

            return 0;
        }


        /// <summary>
        /// Per-frame entry point. It returns the first nonzero result of the four input handlers,
        /// polled in the order keyboard, mouse, gamepad, touch. Handlers after that one are not
        /// called on that frame, so their edge flags keep their earlier values.
        /// </summary>
        public int Update(int maxlevel, Vector3 ScalingFactor, ref bool mousepressed, MouseState mouseState, GamePadState gState, bool isButtonAPressed)
        {
            // tick is a 0..180 degree phase used by Draw to pulse the label alpha.
            tick += 4;
            if (tick > 180)
            {
                tick = 0;
            }


            // Momentum is divided by 1.1 on each frame and snaps to 0 below 0.01. A single
            // 20-pixel drag step adds about 200 of scroll in total (18.2 + 16.5 + ...).
            if (Math.Abs(deltadeltax) > 0.01)
            {
                deltadeltax = deltadeltax / 1.1f;
            }
            else
            {
                deltadeltax = 0;
            }
            deltax = deltax + deltadeltax;

            // Clamps the scroll to the range -columnes * 135 to (columnes - 2) * 135; with 7
            // columns that is -945 to 675.
            if (deltax > ((columnes - 2) * Vertical_Space))
            {
                deltax = ((columnes - 2) * Vertical_Space);
            }
            if (deltax < (-columnes * Vertical_Space))
            {
                deltax = (-columnes * Vertical_Space);
            }



            int retorn = GestioTeclat(maxlevel);
            if (retorn != 0)
            {
                return retorn;
            }

            retorn = GestioMouse(maxlevel, ScalingFactor, ref mousepressed, mouseState);
            if (retorn != 0)
            {
                return retorn;
            }

            retorn = GestioGamePad(maxlevel, gState, isButtonAPressed);
            if (retorn != 0)
            {
                return retorn;
            }

            retorn = GestioTouch(maxlevel, ScalingFactor);

            return retorn;

        }

        /// <summary>
        /// Hit-tests a point in layout coordinates against the 200 by 100 button boxes that Draw
        /// places at x = 40 + deltax + column * 260 and y = 60 + row * 135. It returns the 1-based
        /// level, or 0 for no hit; the bounds are strict, so the box edges miss.
        /// </summary>
        int calculaNivell(float x, float y)
        {
            for (int i = 0; i < columnes; i++)
            {
                for (int j = 0; j < files; j++)
                {
                    if (x > (40 + deltax + i * 260) && x < (240 + deltax + i * 260) && y > (60 + (j * Vertical_Space)) && y < (160 + (j * Vertical_Space)))
                    {
                        // Numbering is row-major as in Draw: with 7 columns, row index 1 and
                        // column index 2 give level 1 + 7 + 2 = 10.
                        return 1 + j * (columnes) + i;
                    }
                }
            }
            return 0;
        }




        public void Draw(bool trial, int maxlevel, int partida, Matrix Scale, bool claudesol, bool bothClefs)
        {

            // With BackToFront, sprites with a larger layerDepth are drawn first; calls that give
            // no depth use 0 and land on top.
            spriteBatch.Begin(SpriteSortMode.BackToFront, null, null, null, null, null, Scale);

            Color c = Color.Chocolate;
            // Alpha follows the sine of tick in degrees: 0 at tick 0, 255 at 90 and back near 0 at
            // 180, so the labels fade in and out over a 46-frame cycle.
            c.A = (byte)(Math.Sin(tick * Math.PI / 180) * 255);
            spriteBatch.Draw(PantallaNivell, new Vector2(1, 1), null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.90f);

            spriteBatch.Draw(back, new Rectangle(10, 10, 40, 40), Color.White);
            String cad = "";
            if (bothClefs)
            {
                cad = Utils.GetString("BothClefs");
            }
            else
                if (claudesol)
            {
                cad = Utils.GetString("TrebleClef");
            }
            else
            {
                cad = Utils.GetString("BassClef");
            }
            Vector2 m = spFontPetita.MeasureString(cad);
            // Centres the title on a layout 800 units wide.
            spriteBatch.DrawString(spFontPetita, cad, new Vector2((800 - m.X) / 2, 14), Color.White);

            for (int i = 1; i <= totalnivells; i++)
            {
                float possprite = 1;
                // Uses the same row-major mapping as calculaNivell.
                int rcolumna = (i - 1) % columnes;
                int rfila = (i - 1) / columnes;

                if (selectedLevel == i)
                {
                    // The selected button uses the buttonbuy texture at depth 0.5, so it is drawn
                    // after the unselected buttons at depth 1.
                    spriteBatch.Draw(buttonbuy, new Vector2(deltax + 40 + rcolumna * 260, 60 + rfila * Vertical_Space), null, Color.White, 0f, new Vector2(1, 1), possprite, SpriteEffects.None, 0.50f);

                }
                else
                {
                    spriteBatch.Draw(lbutton, new Vector2(deltax + 40 + rcolumna * 260, 60 + rfila * Vertical_Space), null, Color.White, 0f, new Vector2(1, 1), possprite, SpriteEffects.None, 1f);
                }
                spriteBatch.DrawString(spFontPetita, Utils.GetString("LEVEL") + " " + i.ToString(), new Vector2(deltax + 50 + rcolumna * 260, 80 + rfila * Vertical_Space), c);

                // This check covers the window before refreshScores has filled the list.
                if (scores.Count > 0)
                    new DrawUtils().dibuixaEstrelles((scores.ElementAt(i - 1)), new Vector2(deltax + 50 + rcolumna * 260, 120 + rfila * Vertical_Space), spriteBatch, Star, Star2);
                else
                    new DrawUtils().dibuixaEstrelles(0, new Vector2(deltax + 50 + rcolumna * 260, 120 + rfila * Vertical_Space), spriteBatch, Star, Star2);


                // Levels above maxlevel show a lock, matching the -2 result that the input
                // handlers return for them.
                if (i > maxlevel)
                {
                    spriteBatch.Draw(levellock, new Vector2(deltax + 180 + rcolumna * 260, 110 + rfila * Vertical_Space), null, Color.White, 0f, new Vector2(1, 1), 0.7f, SpriteEffects.None, 0.9f);
                }
            }

            // In trial mode the MoreLevels note is added at the bottom left.
            if (trial)
            {
                spriteBatch.DrawString(spFontPetita, Utils.GetString("MoreLevels"), new Vector2(10, 440), Color.White);
            }

            spriteBatch.End();


        }





    }


}
