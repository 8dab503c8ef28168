/*
 * Draws notes, letter labels, sharps and flats, key signatures and ledger lines onto treble and
 * bass staves with MonoGame sprites. The constructor loads every texture once, and the draw
 * methods share those textures and the vertical step size espai. DrawArmadura spaces the
 * key-signature notes and hands each one to DrawNotaSol or DrawNotaFa. Those two methods turn a
 * note's scroll position and pitch into screen coordinates, skip notes outside the visible window,
 * and leave off sharps and flats the key signature already supplies unless letter labels are on.
 * getPosicioNota repeats the same coordinate math without drawing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Linq;

namespace PractiseMusicAnd
{
    class Partitura
    {
        /// <summary>
        /// Besides being the fallback in getTexture, its width and height set the rotation origin
        /// for every sprite drawn in this class, whichever texture is actually drawn.
        /// </summary>
        private Texture2D negra;
        private Texture2D sostingut;
        private Texture2D bemol;
        private Texture2D notado;
        private Texture2D notare;
        private Texture2D notami;
        private Texture2D notafa;
        private Texture2D notasol;
        private Texture2D notala;
        private Texture2D notasi;

        /// <summary>
        /// Vertical pixels per diatonic step: one step higher is espai pixels up, an octave is 7 *
        /// espai = 70 pixels, and consecutive ledger lines are 2 * espai = 20 pixels apart.
        /// </summary>
        int espai = 10;
        readonly ContentManager Content;
        readonly GraphicsDevice graphicsDevice;
        public Partitura(GraphicsDevice graphicsDevice, ContentManager pContent)
        {
            this.graphicsDevice = graphicsDevice;
            Content = pContent;
            negra = Content.Load<Texture2D>("Images/negra");
            sostingut = Content.Load<Texture2D>("Images/sostingut");
            bemol = Content.Load<Texture2D>("Images/bemol");
            notado = Content.Load<Texture2D>("Images/do");
            notare = Content.Load<Texture2D>("Images/re");
            notami = Content.Load<Texture2D>("Images/Mi");
            notafa = Content.Load<Texture2D>("Images/Fa");
            notasol = Content.Load<Texture2D>("Images/Sol");
            notala = Content.Load<Texture2D>("Images/La");
            notasi = Content.Load<Texture2D>("Images/Si");
        }
        /// <summary>
        /// Picks the letter label for the note's step; a value matching none of the seven cases
        /// falls back to negra.
        /// </summary>
        public Texture2D getTexture(Nota nota)
        {
            switch (nota.valor)
            {
                case notaruixa.do_i:
                    return notado;
                case notaruixa.re:
                    return notare;
                case notaruixa.mi:
                    return notami;
                case notaruixa.fa:
                    return notafa;
                case notaruixa.sol:
                    return notasol;
                case notaruixa.la:
                    return notala;
                case notaruixa.si:
                    return notasi;
            }
            return negra;
        }
        /// <summary>
        /// Matches on step and alteration only, so the octave is ignored: a key-signature entry
        /// covers that note in every octave.
        /// </summary>
        private bool PertanyArmadura(Nota n, Tone to)
        {
            return to.armadura.Where(m => m.valor == n.valor && m.alteracio == n.alteracio).ToList().Count() > 0;
        }
        /// <summary>
        /// Mutates the Nota objects in to.armadura, setting posicio to 20, 40, 60 and so on and
        /// marking each one active. Each is drawn with the sharp texture when alteracio is 1 and
        /// the flat texture otherwise, in the signature column (armadura = true, cursor 0). With
        /// one staff, claudesol picks the clef. With more staves the note goes on both clefs, and
        /// the bass copy is lowered two octaves and placed on staff band staves.
        /// </summary>
        public void DrawArmadura(SpriteBatch spriteBatch, Boolean claudesol, DrawUtils drawUtils, Tone to,int staves)
        {
            int c = 1;
            Texture2D textura;
            foreach (Nota nota in to.armadura)
            {
                nota.posicio = 20*c++;//10 is space value, 20 is distance between notes
                nota.activa = true;
                if (nota.alteracio==1)
                {
                    textura=sostingut;
                }
                else
                {
                    textura=bemol;
                }
                if (staves==1)
                {
                    if (claudesol)
                        {
                            DrawNotaSol(nota, textura, false, Color.Black, spriteBatch, false, drawUtils, to, false, 0,true,0);
                        }
                        else
                        {
                            DrawNotaFa(nota, textura, false, Color.Black, spriteBatch, false, drawUtils, to, false,-2, true,1,0);
                        }                    
                }
                else
                {
                    DrawNotaSol(nota, textura, false, Color.Black, spriteBatch, false, drawUtils, to, false, 0, true, 0);
                    DrawNotaFa(nota, textura, false, Color.Black, spriteBatch, false, drawUtils, to, false, -2, true, staves,0);
                }
            }
        }
        /// <summary>
        /// Draws one note on a bass staff. Inactive notes draw nothing, and so do notes whose
        /// posicio minus cursor is not strictly between 0 and 520. X starts at 100 in the signature
        /// column and at 250 otherwise.
        /// </summary>
        public void DrawNotaFa(Nota nota,Texture2D textura, bool mantenircolor, Color color, SpriteBatch spriteBatch, bool lletra, DrawUtils drawUtils,Tone to,bool fade, int transpose = 0, bool armadura=false,long staves=1,long cursor=0)
        {
            if (!nota.activa)
                return;
            Vector2 position = new Vector2();
            if (nota.posicio - cursor > 0 && nota.posicio - cursor < 520)
            {
                if (armadura)
                {
                    position.X = 100 + nota.posicio - cursor;
                }
                else
                {
                    position.X = 250 + nota.posicio - cursor;
                }
                int offset = 136 + (int)(staves - 1) * 125;
                // Each staff band sits 125 pixels below the previous one, so staves 2 gives offset
                // 261. Octave 3, step 0, with no transpose lands exactly on offset, and transpose
                // -2 moves the note 140 pixels lower.
                position.Y = offset - (nota.valor) * espai - (nota.octava + transpose - 3) * 7 * espai;
                Vector2 origin = new Vector2(negra.Width / 2, negra.Height / 2);

                Color noteColor;
                if (mantenircolor)
                {
                    noteColor = new Color(239,237,210);//blancmarro
                }
                else
                {
                    noteColor = color;
                }
                // Notes in the first 100 units of posicio fade in: posicio 50 gives alpha 50 * 256
                // / 100 = 128. This uses posicio itself, not posicio - cursor.
                if (fade && nota.posicio<100)
                {
                    noteColor.A = (byte)(nota.posicio * 256 / 100);
                }
                if (lletra)
                {
                    spriteBatch.Draw(getTexture(nota), new Vector2(position.X - 30, position.Y + 35), null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                }
                // A sharp or flat the key signature already gives is left off. When letter labels
                // are on, the note's own accidental is drawn regardless, at the note's position.
                if (!PertanyArmadura(nota,to)|lletra)
                {
                    if (nota.alteracio == 1)
                    {
                        spriteBatch.Draw(sostingut, position, null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                    }
                    else if (nota.alteracio == -1)
                    {
                        spriteBatch.Draw(bemol, position, null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                    }
                }
                spriteBatch.Draw(textura, position, null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                int valor = (nota.octava + transpose) * 7 + nota.valor;

                // Integer division truncates toward zero. Below the staff, valor 18 gives no line,
                // 17 and 16 give one, and 15 gives two. Above it, 29 and 30 give one and 31 gives
                // two. The lines sit at fixed rows measured from offset, not from the note, each
                // 40 pixels wide and centred on the note's X.
                int ratlles = (19 - valor) / 2;
                int ratlles2 = (valor - 27) / 2;
                if (ratlles > 0)
                {
                    for (int i = 0; i < ratlles; i++)
                    {
                        drawUtils.line(new Vector2(position.X - 20, offset + 62 + i * espai * 2), new Vector2(position.X + 20, offset + 62 + i * espai * 2), 3.0f, Color.Black, spriteBatch);
                    }
                }
                if (ratlles2 > 0)
                {
                    for (int i = 0; i < ratlles2; i++)
                    {
                        drawUtils.line(new Vector2(position.X - 20, offset - 56 - i * espai * 2), new Vector2(position.X + 20, offset - 56 - i * espai * 2), 3.0f, Color.Black, spriteBatch);
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same formula as DrawNotaSol and single-staff DrawNotaFa, since bass offset 66
        /// with octave base 4 equals 136 with base 3, but shifted 20 pixels lower. It ignores
        /// activa, staves and the signature column, and it returns (0, 0) when the note is outside
        /// the visible window.
        /// </summary>
        public Vector2 getPosicioNota(Nota nota, bool claudesol, int transpose = 0, long cursor = 0)
        {
            Vector2 position = new Vector2();
            if (nota.posicio - cursor > 0 && nota.posicio - cursor < 520)
            {
                position.X = 250 + nota.posicio - cursor;
                int offset;

                if (claudesol)
                {
                    offset = 186;
                }
                else
                {
                    offset = 66;
                }

                // Example: treble, step 0, octave 4, no transpose gives 186 - 0 - 0 + 20 = 206.
                position.Y = offset - (nota.valor) * espai - (nota.octava + transpose - 4) * 7 * espai+20;
            }
            return position;
        }

        /// <summary>
        /// Treble-staff counterpart of DrawNotaFa, with the same window, colour, fade, label and
        /// accidental rules. It uses one fixed staff at offset 186 with octave base 4, and its
        /// ledger thresholds are 12 steps higher. Having no staves parameter, it always draws on
        /// the top band.
        /// </summary>
        public void DrawNotaSol(Nota nota, Texture2D textura, bool mantenircolor, Color color, SpriteBatch spriteBatch, bool lletra, DrawUtils drawUtils, Tone to, bool fade, int transpose = 0, bool armadura=false, long cursor = 0)
        {
            if (!nota.activa)
                return;
            Vector2 position = new Vector2(0, 0);
            if (nota.posicio - cursor > 0 && nota.posicio - cursor < 520)
            {
                if (armadura)
                {
                    position.X = 100 + nota.posicio - cursor;
                }
                else
                {
                    position.X = 250 + nota.posicio - cursor;
                }
                int offset = 186;
                position.Y = offset  - (nota.valor) * espai - (nota.octava + transpose - 4) * 7 * espai;
                Vector2 origin = new Vector2(negra.Width / 2, negra.Height / 2);
                Color noteColor;
                if (mantenircolor)
                {
                    noteColor = new Color(239, 237, 210);//blancmarro
                }
                else
                {
                    noteColor = color;
                }
                if (fade && nota.posicio < 100)
                {
                    noteColor.A = (byte)(nota.posicio * 256 / 100);
                }
                if (lletra)
                {
                    spriteBatch.Draw(getTexture(nota), new Vector2(position.X - 30, position.Y + 35), null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                }
                if (!PertanyArmadura(nota,to) | lletra)
                {
                    if (nota.alteracio == 1)
                    {
                        spriteBatch.Draw(sostingut, position, null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                    }
                    if (nota.alteracio == -1)
                    {
                        spriteBatch.Draw(bemol, position, null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                    }
                }
                spriteBatch.Draw(textura, position, null, noteColor, 0f, origin, 1.5f, SpriteEffects.None, 0f);
                int valor = (nota.octava + transpose) * 7 + nota.valor;

                // Same truncating count as the bass clef: valor 30 gives no lower line, 29 and 28
                // give one, and 27 gives two. Valor 41 and 42 give one upper line, and 43 gives
                // two.
                int ratlles = (31 - valor) / 2;
                int ratlles2 = (valor - 39) / 2;
                if (ratlles > 0)
                {
                    for (int i = 0; i < ratlles; i++)
                    {
                        drawUtils.line(new Vector2(position.X - 20, offset + 14 + i * espai * 2), new Vector2(position.X + 20, offset + 14 + i * espai * 2), 3.0f, Color.Black, spriteBatch);
                    }
                }
                if (ratlles2 > 0)
                {
                    for (int i = 0; i < ratlles2; i++)
                    {
                        drawUtils.line(new Vector2(position.X - 20, offset - 106 - i * espai * 2), new Vector2(position.X + 20, offset - 106 - i * espai * 2), 3.0f, Color.Black, spriteBatch);
                    }
                }

            }
        }
    }
}
