/*
 * Provides drawing helpers on a SpriteBatch: difficulty stars, lines, outlined and filled
 * rectangles, horizontally centred text and word-wrapped text. Lines and rectangles stretch and
 * rotate the blank texture, so they need the constructor that sets it. TreuLinia calls retallatext
 * repeatedly; each call draws one wrapped line and hands back the rest until nothing is left.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace PractiseMusicAnd
{
    class DrawUtils
    {
        public Texture2D blank;
        ContentManager Content;
        public DrawUtils()
        {

        }
        public DrawUtils(Texture2D blank)
        {
            this.blank = blank;
        }
        /// <summary>
        /// Dibuixa les estrelles que indiquen la dificultat de la peça
        /// </summary>
        /// <param name="cuantes">Quantes estrelles s'han de pintar amb color +</param>
        /// <param name="posicio">Posicio de la primera estrella</param>
        /// <param name="spriteBatch"></param>
        public void dibuixaEstrelles(int cuantes, Vector2 posicio,
   
            SpriteBatch spriteBatch, Texture2D Star, Texture2D Star2)
        {


            // There are always five positions 20 pixels apart: the first cuantes use Star and the
            // rest Star2. So cuantes 3 gives three Star then two Star2, and 5 or more fills all
            // five with Star.
            for (int i = 0; i < 5; i++)
            {
                if (i < cuantes)
                    spriteBatch.Draw(Star,
                        new Vector2(posicio.X + i * 20, posicio.Y), null, Color.White, 0, new Vector2(1, 1), .5f, SpriteEffects.None, .9f);

                else
                    spriteBatch.Draw(Star2,
                        new Vector2(posicio.X + i * 20, posicio.Y), null, Color.White, 0, new Vector2(1, 1), .5f, SpriteEffects.None, .9f);
            }
        }
        /// <summary>
        /// Scales blank to length by width and rotates it about point1 by the segment's angle, so
        /// the thickness lies on one side of the line. A one-pixel blank gives a bar of exactly
        /// that size.
        /// </summary>
        public void line(Vector2 point1, Vector2 point2, float width, Color color, SpriteBatch spriteBatch)
        {
            var angle = (float)Math.Atan2(point2.Y - point1.Y, point2.X - point1.X);
            var length = Vector2.Distance(point1, point2);

            spriteBatch.Draw(blank, point1, null, color,
                       angle, Vector2.Zero, new Vector2(length, width),
                       SpriteEffects.None, 0);
        }
        //Centra el text horitzontalment
        public void CenterText(string message, int y, SpriteBatch spritebatch, SpriteFont spFont, Color color)
        {
            //Text centrat
            int xsize = 800;
            int messagelength;

            Vector2 messagemida;
            messagemida = spFont.MeasureString(message);
            messagelength = (int)messagemida.X;

            // Centres within 800 pixels using integer division: text 200 pixels wide starts at x
            // 300.
            spritebatch.DrawString(spFont, message,
                new Vector2((xsize - messagelength) / 2, y), color);

        }

        public void rectangleBorder(Vector2 topLeft, Vector2 botomRight, Color color, SpriteBatch spritebatch)
        {
            // Each edge is a 4-pixel line drawn between corners, so its thickness sits on one side
            // of the edge rather than centred on it.
            int width = 4;
            Vector2 topRight = new Vector2(botomRight.X, topLeft.Y);
            Vector2 botomLeft = new Vector2(topLeft.X, botomRight.Y);
            line(topLeft, topRight, width, color, spritebatch);
            line(botomLeft, botomRight, width, color, spritebatch);

            line(topLeft, botomLeft, width, color, spritebatch);
            line(topRight, botomRight, width, color, spritebatch);

        }
        /// <summary>
        /// Wraps greedily, adding words while the written part plus the next word measures under
        /// 780 pixels. The taken words are drawn at x 20. Returns the remaining words, each
        /// followed by a space, or an empty string once everything fits.
        /// </summary>
        string retallatext(string text, int y, SpriteFont spFont, SpriteBatch spriteBatch)
        {
            //retornará el text restant; i el pintara directament el text dibuixat
            string escrit = "";
            string[] paraulas = text.Split(' ');
            int i = 0;
            int amplitud = 0;
            // Fills up to 780 px wide; a single word wider than that gets a line of its own.
            while (i < paraulas.Count() && amplitud < 780)
            {
                amplitud = (int)spFont.MeasureString(escrit + paraulas[i]).X;
                if (amplitud < 780 || escrit == "")
                {
                    escrit = escrit + paraulas[i] + " ";
                    i++;
                }

            }
            string retall = "";
            for (; i < paraulas.Count(); i++)
            {
                retall = retall + paraulas[i] + " ";
            }
            spriteBatch.DrawString(spFont, escrit, new Vector2(20, y), Color.LightYellow);
            return retall;
        }

        public int TreuLinia(string text, int y, SpriteFont spFont, SpriteBatch spriteBatch)
        {
            // The step is the height of "A" plus 10. With a step of 40, y 200 and a text that
            // wraps into three lines, lines are drawn at 200, 240 and 280, and 320 is returned,
            // the y below the last line.
            int pasVertical = (int)(spFont.MeasureString("A").Y + 10);
            text = retallatext(text, y, spFont, spriteBatch);
            while (text != "")
            {
                y = y + pasVertical;
                text = retallatext(text, y, spFont, spriteBatch);
            }
            return y + pasVertical;

        }


        public void rectangle(Vector2 topLeft, Vector2 botomRight, Color color, SpriteBatch spritebatch)
        {

            Vector2 topRight = new Vector2(botomRight.X, topLeft.Y);
            // The filled rectangle is a single horizontal line whose thickness is the rectangle's
            // height, drawn downward from the top edge.
            int height = (int)(botomRight.Y - topLeft.Y);
            line(topLeft, topRight, height, color, spritebatch);

        }

    }
}
