/*
 * Shows a title and a message, each word-wrapped by DrawUtils, above a ButtonGroup whose input it
 * forwards. MessageButtons is not set by the constructor, so it must be assigned before Draw or
 * either update is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Threading.Tasks;

namespace PractiseMusicAnd
{
    class CustomMessageBox
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public ButtonGroup MessageButtons { get; set; }
        SpriteFont SpFont { get; set; }

        public CustomMessageBox(SpriteFont spFont)
        {
            Title = "";
            Message = "";
            SpFont = spFont;
        }

        public void Draw(SpriteBatch spritebatch, Color color, Texture2D blank)
        {
            DrawUtils du = new DrawUtils();
            // Title starts at y 20 and Message at a fixed y 200.
            du.TreuLinia(Title, 20, SpFont, spritebatch);
            du.TreuLinia(Message, 200, SpFont, spritebatch);
            MessageButtons.Draw(spritebatch, color,blank);
        }
        public async Task<Fase> UpdateAsync(Vector3 scalingFactor,
            bool mousepressed, MouseState mouseState,
            GamePadState gstate, bool isbuttonApressed)
        {
            // Returns Fase.messageBox whatever the group's Update reports.
            await MessageButtons.Update(scalingFactor, mousepressed, mouseState, gstate, isbuttonApressed);

            return Fase.messageBox;
        }

        /// <summary>
        /// Being async void, it gives the caller no task to wait on.
        /// </summary>
        public async void Update(Vector3 scalingFactor,bool mousepressed, MouseState mouseState,
            GamePadState gstate, bool isbuttonApressed)
        {
            await MessageButtons.Update(scalingFactor, mousepressed, mouseState, gstate, isbuttonApressed);

        }

    }
}
