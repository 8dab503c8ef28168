/*
 * Builds and draws the score-statistics screens of the practice game. RefreshData or
 * RefreshDataPartida load the Marca records from a DataSource and fill the shared fields: clef
 * totals, the records of one partida, or per-partida score totals for a chosen clef and practice
 * type. DrawEstadistica renders the single-partida table from dadesPartida. DrawEstadistica2
 * renders the clef totals plus a line graph of totalsPartida. Update is polled each frame and
 * moves the phase from stadistiques to stadis2 to inici on a click, a fresh key press or a
 * released touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace PractiseMusicAnd
{
    class Estadistica
    {

        /// <summary>
        /// Records last loaded; after RefreshData it holds only those matching the requested clef
        /// and practice type.
        /// </summary>
        private List<Marca> marques;
        /// <summary>
        /// Covers all loaded records regardless of any filter. totalfa is total minus totalsol, so
        /// every record whose claudesol is false counts as bass clef.
        /// </summary>
        private int total;
        private int totalsol;
        private int totalfa;
        /// <summary>
        /// Records of one partida ordered by nivell, listed by DrawEstadistica; while it is empty
        /// the heading is skipped.
        /// </summary>
        private List <Marca> dadesPartida;
        /// <summary>
        /// Per-partida score sums in the order each partida first appears in the loaded records;
        /// these are the points of the graph in DrawEstadistica2.
        /// </summary>
        private List <totalPartida> totalsPartida;

        private GraphicsDevice graphicsDevice;
       
        /// <summary>
        /// Set only when a frame saw no key and no A button, so a key still held from the previous
        /// screen cannot advance this one.
        /// </summary>
        private bool allkeysreleased;

        public Estadistica(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
            marques = new List<Marca>();
            dadesPartida = new List <Marca>();
            totalsPartida = new List<totalPartida>();
        }

        /// <summary>
        /// As an async void method, the caller regains control at the await and cannot wait for it,
        /// so the fields keep their old values until GetMarques finishes. The totals are taken
        /// before the filter, so the clef totals cover all records.
        /// </summary>
        public async void RefreshData(DataSource ds, bool claudesol, TipusDePractica tipusDePractica)
        {
            allkeysreleased = false;
            marques = await ds.GetMarques();
            total = marques.Sum(o => o.puntuacio);
            totalsol = marques.Where(o => o.claudesol).Sum(o => o.puntuacio);
            totalfa = total - totalsol;
            marques = marques.Where(o => ((o.claudesol == claudesol) && (o.tipusDePractica == tipusDePractica))).ToList();
            // Only the keys are used; GroupBy yields them in order of first appearance, e.g.
            // records of partidas 3, 1, 3, 2 give keys 3, 1, 2.
            var GroupedByPartida = marques
               .GroupBy(p => p.partida,
                  p => marques,
                  (key, g) => new { Key = key });
            totalsPartida.Clear();      
            foreach(var grup in GroupedByPartida)
            {
                totalsPartida.Add(new totalPartida (grup.Key, marques.Where(o => o.partida == grup.Key).Sum(o => o.puntuacio)));
            } 
        }

        /// <summary>
        /// Same asynchronous pattern as RefreshData but with no clef or practice-type filter: the
        /// totals cover all records and dadesPartida keeps only the given partida, sorted by
        /// nivell.
        /// </summary>
        public async void RefreshDataPartida(DataSource ds, int partida)
        {
            allkeysreleased = false;
            marques = await ds.GetMarques();
            dadesPartida.Clear();
            dadesPartida = marques.Where(o => o.partida == partida).OrderBy(o => o.nivell).ToList();
            total = marques.Sum(o => o.puntuacio);
            totalsol = marques.Where(o => o.claudesol).Sum(o => o.puntuacio);
            totalfa = total - totalsol;
        }
        /// <summary>
        /// Screen order is stadistiques, then stadis2, then inici; any other phase is returned
        /// unchanged. Clearing allkeysreleased makes the next screen wait until every key is
        /// released.
        /// </summary>
        private Fase nextFase(Fase faseactual)
        {
            allkeysreleased = false;
            Fase nextfase = faseactual;
            if (faseactual == Fase.stadis2)
            {
                nextfase = Fase.inici;
            }
            else if (faseactual == Fase.stadistiques)
            {
                nextfase = Fase.stadis2;
            }
            return nextfase;
        }
        public Fase Update(Fase faseactual, ref bool mousepressed, MouseState mouseState, GamePadState gstate, bool buttonAPressed)
        {
            // A press while the caller's mousepressed flag is true is treated as already handled,
            // so only a new click advances.
            if (mouseState.LeftButton == ButtonState.Pressed && !mousepressed)
            {
                return nextFase(faseactual);
            }
            Keys[] teclesActuals = Keyboard.GetState().GetPressedKeys();
            // Uses the flag from the previous frame, so a press advances only after a frame with
            // nothing held.
            if ((allkeysreleased) && (teclesActuals.Count() > 0) && (buttonAPressed == false))
            {
             
                return nextFase(faseactual);
            }

            // Updated after the check, so the release seen in this frame takes effect from the
            // next frame on.
            allkeysreleased = (teclesActuals.Count() == 0) && ( buttonAPressed == false);

            TouchCollection touches = TouchPanel.GetState();
            if (touches.Count > 0)
            {
                // Only the most recent touch is checked, and the screen changes when the finger
                // lifts, not when it lands.
                var t = touches.Last();
                if (t.State == TouchLocationState.Released)
                {
                    return nextFase(faseactual);
                }
            }
            return faseactual;
        }
        public void DrawEstadistica(SpriteBatch spriteBatch, Texture2D pantalla, SpriteFont spFontPetita, Texture2D blank, Matrix Scale)
        {
            string strline;
            int i = 0;
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
            spriteBatch.Draw(pantalla, Vector2.Zero, null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.9f);

            // s'ha afegit en versió 3.4
            if (dadesPartida.Count > 0)
            {
                // All records in dadesPartida share one partida, so the first gives the number and
                // date for the heading.
                strline = Utils.GetString("PracticeSummary") + " " + dadesPartida[0].partida.ToString();
                spriteBatch.DrawString(spFontPetita, strline, new Vector2(30, 10), Color.LightYellow);
                strline = dadesPartida[0].data.ToString(); 

                spriteBatch.DrawString(spFontPetita, strline, new Vector2(30, 40), Color.LightYellow);
            }
            // A 16-character left-aligned level column followed by right-aligned columns 6, 6 and
            // 8 wide; song names are cut to 16 characters below to fit.
            strline = string.Format("{0,-16} {1,6} {2,6} {3,8}", Utils.GetString("LEVEL"), Utils.GetString("OK"), Utils.GetString("KO"), Utils.GetString("SCORE"));
            spriteBatch.DrawString(spFontPetita, strline, new Vector2(30, 100), Color.LightYellow);

            DrawUtils drawUtils = new DrawUtils(blank);
            drawUtils.line(new Vector2(30, 130), new Vector2(780, 130), 2, Color.LightYellow, spriteBatch);
            int ptstotal = 0;
            // At most ten rows, 30 pixels apart from y 140. ptstotal sums only the rows shown, so
            // records past the tenth are left out of the printed total.
            foreach (var marca in dadesPartida.Take(10))
            {
                strline = string.Format("{0,-16} {1,6} {2,6} {3,8}",
                    marca.songname.Substring(0, Math.Min(marca.songname.Length, 16)),
                    marca.notesok, marca.notesko, marca.puntuacio);
                spriteBatch.DrawString(spFontPetita, strline, new Vector2(30, (i * 30) + 140), Color.LightYellow);
                i++;
                ptstotal += marca.puntuacio;
            }

            drawUtils.line(new Vector2(30, 400), new Vector2(780, 400), 2, Color.LightYellow, spriteBatch);
            strline = string.Format("{0,29} {1,8}", Utils.GetString("TOTALSCORE"), ptstotal);
            spriteBatch.DrawString(spFontPetita, strline, new Vector2(40, 400), Color.LightYellow);
           
            spriteBatch.End();
        }

        public void DrawEstadistica2(SpriteBatch spriteBatch, Texture2D pantalla, Texture2D BtnCheck, SpriteFont spFont, SpriteFont spFontPetita, Texture2D blank, Matrix Scale)
        {
            
            string strline;
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, Scale);
            spriteBatch.Draw(pantalla, Vector2.Zero, null, Color.White, 0f, new Vector2(1, 1), 1f, SpriteEffects.None, 0.9f);

            strline = string.Format("{0,20} : {1,8}", Utils.GetString("TrebleClef"), totalsol);
            spriteBatch.DrawString(spFontPetita, strline, new Vector2(40, 5), Color.LightYellow);

            strline = string.Format("{0,20} : {1,8}", Utils.GetString("BassClef"), totalfa);
            spriteBatch.DrawString(spFontPetita, strline, new Vector2(40, 35), Color.LightYellow);

            strline = string.Format("{0,20} : {1,8}", Utils.GetString("TOTALSCORE"), total);
            spriteBatch.DrawString(spFontPetita, strline, new Vector2(40, 65), Color.LightYellow);

            // The check button is drawn at 1.5 scale in the lower right.
            spriteBatch.Draw(BtnCheck, new Vector2(680, 400), null, Color.White, 0f, new Vector2(0, 0), 1.5f, SpriteEffects.None, 0f);


            // A graph needs two points, so with fewer than two partidas only the totals and the
            // button are shown.
            if (totalsPartida.Count() > 1)
            {
                DrawUtils drawUtils = new DrawUtils(blank);
                drawUtils.line(new Vector2(70, 400), new Vector2(700, 400), 2, Color.LightYellow, spriteBatch);
                drawUtils.line(new Vector2(100, 400), new Vector2(100, 140), 2, Color.LightYellow, spriteBatch);
                // Max uses totalPartida's default comparison, and its puntuacio becomes the top of
                // the scale.
                totalPartida maxim = totalsPartida.Max();
                for (int i = 1; i < totalsPartida.Count(); i++)
                {
                    totalPartida actual = totalsPartida[i];
                    totalPartida anterior = totalsPartida[i - 1];
                    Vector2 t1 = new Vector2();
                    Vector2 t2 = new Vector2();
                    if (maxim.puntuacio != 0)
                    {
                       
                        // Scores map onto the 260-pixel axis from y 400 up to y 140 using integer
                        // arithmetic: a score of 50 with a maximum of 200 gives 400 - 13000/200 =
                        // 335. When the maximum is 0, both Y values stay 0.
                        t1.Y = 400 - (260 * anterior.puntuacio / maxim.puntuacio);
                        t2.Y = 400 - (260 * actual.puntuacio / maxim.puntuacio);
                    }
                    // Points are spaced 600/count apart starting at x 100; with four partidas they
                    // fall at 100, 250, 400 and 550.
                    t1.X = 100 + (i - 1) * 600 / totalsPartida.Count();
                    t2.X = 100 + i * 600 / totalsPartida.Count();
                    drawUtils.line(t1, t2, 2, Color.Wheat, spriteBatch);

                    // The score is labelled only where it rose, drawn rotated 0.5 radians at 0.75
                    // scale.
                    if (actual.puntuacio > anterior.puntuacio)
                    {
                        spriteBatch.DrawString(spFontPetita, actual.puntuacio.ToString(), t2, Color.AntiqueWhite, 0.5f, new Vector2(0, 0), 0.75f, SpriteEffects.None, 0f);
                    }
                }
                // The message compares the latest partida with the best and with the one before
                // it. Below the best but above the previous gives improving. Below the best and
                // not above the previous gives candobetter. Equal to the best gives welldone.
                if (totalsPartida[totalsPartida.Count() - 1].puntuacio < maxim.puntuacio)
                {
                    if (totalsPartida.Count() > 1)
                    {
                        if (totalsPartida[totalsPartida.Count() - 1].puntuacio > totalsPartida[totalsPartida.Count() - 2].puntuacio)
                        {
                            spriteBatch.DrawString(spFont,Utils.GetString("improving"), new Vector2(10, 400), Color.LightYellow);
                        }
                        else
                        {
                            spriteBatch.DrawString(spFont, Utils.GetString("candobetter"), new Vector2(10, 400), Color.LightYellow);
                        }
                    }
                    else
                    {
                        spriteBatch.DrawString(spFont, Utils.GetString("candobetter"), new Vector2(10, 400), Color.LightYellow);
                    }
                }
                else
                {
                    spriteBatch.DrawString(spFont, Utils.GetString("welldone"), new Vector2(10, 400), Color.LightYellow);
                }


            }
            spriteBatch.End();
        }
    }
}
