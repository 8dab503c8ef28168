/*
 * A coloured point that moves a fixed random step on each Update and switches itself off for good
 * once it is outside the viewport.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PractiseMusicAnd
{
    public class Punt
    {
        public bool actiu { get; set; }

        private Vector2 posicio;
        private Vector2 direccio;
        public Color color { get; set; }


        public Punt(Vector2 posicio, System.Random r)
        {
            actiu = true;
            this.posicio = posicio;
            // Zero is rerolled so both axes move; r.Next(-10, 10) yields -10..9, giving steps of
            // -10..-1 or 1..9.
            while (direccio.X == 0)
            {
                direccio.X = r.Next(-10, 10);
            }

            while (direccio.Y == 0)
            {
                direccio.Y = r.Next(-10, 10);
            }

            // Next(255) yields 0..254 for each channel.
            color = new Color(r.Next(255), r.Next(255), r.Next(255));
        }

        public Vector2 getPosition()
        {
            return posicio;
        }

        public void Update(SpriteBatch sp)
        {
            if (actiu)
            {
                posicio.X += direccio.X;
                posicio.Y += direccio.Y;
            }

            // The bounds are checked even when the point is inactive, and nothing sets actiu back
            // to true.
            if (posicio.X < 0 || posicio.X > sp.GraphicsDevice.Viewport.Width)
            {
                actiu = false;
            }

            if (posicio.Y < 0 || posicio.Y > sp.GraphicsDevice.Viewport.Height)
            {
                actiu = false;
            }
        }
    }
}
