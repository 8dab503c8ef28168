/*
 * Draws a rectangular button with a centred caption and an optional star rating, and runs an async
 * callback when its keyboard key goes down or a point inside it is passed to Update. The first
 * constructor sizes the button from the measured caption; the second takes an explicit size.
 * Drawing and input handling are separate calls.
 */
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PractiseMusicAnd
{
    class TextButton
    {
        public string caption { get; set; }
        private float x { get; set; }
        private float y { get; set; }
        private float width{ get; set; }
        private float height { get; set; }
        public action act { get; set; }
        public GetStars getStars { get; set; }
        private SpriteFont spritefont { get; set; }
        private bool selected { get; set; }
        private Keys key { get; set; }
        public bool keyup { get; set; }

        /// <summary>
        /// Supplies the star count drawn under the caption, looked up by the caption text.
        /// </summary>
        public delegate int GetStars(string songname);
        public delegate Task action(object sender);
        public Texture2D Star { get; set; }
        public Texture2D Star2 { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// Width and height are the caption's measured size, so the background fits the text
        /// exactly.
        /// </summary>
        public TextButton(float x, float y, string caption, SpriteFont font, Keys key, action act, object tag=null)
        {
            this.x = x;
            this.y = y;
            this.caption = caption;
            this.spritefont = font;
            this.key = key;
            this.act = act;
            keyup = true;
            this.Tag = tag;
            Vector2 dimensio = font.MeasureString(caption);
            width = dimensio.X;
            height= dimensio.Y;
        }
        /// <summary>
        /// keyup is not set here and so starts false, so a key already held when this button is
        /// built fires only after it has been released.
        /// </summary>
        public TextButton(float x, float y, float width, float height, string caption, SpriteFont font, Keys key, action act, object tag = null)
        {
            this.x = x;
            this.y = y;
            this.caption = caption;
            this.spritefont = font;
            this.key = key;
            this.act = act;
            this.width = width;
            this.height = height;
            this.Tag = tag;
        }
        public void Draw(SpriteBatch spriteBatch, Color textColor, Color BackColor , Texture2D blank)
        {
            // BackColor is a struct copy, so forcing alpha 232 does not change the caller's
            // colour.
            BackColor.A = 232;
            Vector2 dims = spritefont.MeasureString(caption);
            DrawUtils du= new DrawUtils(blank);
            du.rectangle(new Vector2(x, y), new Vector2(x + width, y + height), BackColor, spriteBatch);
            // Centring example: a width of 200 and a caption 120 wide put the text 40 pixels in
            // from x.
            spriteBatch.DrawString(spritefont, caption, new Vector2(x + (width-dims.X )/ 2, y + (height - dims.Y) / 2), textColor);

            if (getStars != null)
            {
                DrawUtils starDrawer= new DrawUtils();
                int stars = getStars(caption);
                // Stars start at the caption's left edge, 26 pixels below its top.
                starDrawer.dibuixaEstrelles(stars, new Vector2(x + (width - dims.X) / 2, y + (height - dims.Y) / 2+26), spriteBatch,Star,Star2);
            }
        }

        public async Task Update(float px, float py)
        {
            await CheckKey();
            await CheckTap(px, py);
        }
        /// <summary>
        /// Fires act once per press: keyup is set while the key is up and cleared when the key is
        /// found down, so holding the key does not repeat.
        /// </summary>
        public async Task CheckKey()
        {
            if (Keyboard.GetState().IsKeyUp(key))
                keyup = true;
            if (keyup)
                if (Keyboard.GetState().IsKeyDown(key))
                {
                    keyup = false;
                    await act(this);
                }
        }
        public async Task CheckTap(float px, float py)
        {
            // The bounds are strict, so a point on the edge does not count; CheckKey and CheckTap
            // each await act on their own, so both can fire in one Update.
            if (py > y && py < y + height && px > x && px < x + width)
                await act(this);
        }
    }
}
