/*
 * Runs a menu screen that shows a 4-by-3 grid of twelve items on a background image and lets the
 * player pick one by touch, mouse, keyboard or gamepad. The constructor loads the textures and
 * font, Draw paints the highlight and lock icons, and Update reads input and reports a result.
 * Update converts pointer positions to layout pixels and maps them to a cell with seleccionaItem,
 * then applies keyboard moves, then asks GestioGamePad. The selection persists in SelectedItem
 * between calls, and the key, stick and pad flags remember the previous call's state so a held
 * input acts only once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System.Linq;

namespace PractiseMusicAnd
{
    class SelectTone
    {
        /// <summary>
        /// Each of these is true when that key was up at the end of the previous Update, so a key
        /// held over several frames moves the selection only once.
        /// </summary>
        private bool iskeydownup;
        private bool iskeyupup;
        private bool iskeyleftup;
        private bool iskeyrightup;
        private bool iskeyenterup;
        /// <summary>
        /// Remember whether the left stick was past 0.5 in each direction on the last call, so the
        /// stick must come back before it steps again.
        /// </summary>
        bool isthumbstickupselected, isthumbstickdownselected, isthumbstickleftselected, isthumbstickrightselected;
        private bool isButtonAPressed;
        /// <summary>
        /// The same one-step-per-press memory for the D-pad directions.
        /// </summary>
        bool isdpadleftselected, isdpadrightselected, isdpadupselected, isdpaddownselected;

        private Texture2D PantallaSelectTone, levellock, back;
        private SpriteFont spFont;
        /// <summary>
        /// Index 0 to 11 of the highlighted cell, row-major: row = index / 4, column = index % 4.
        /// </summary>
        private int SelectedItem { get; set; }

        private Color color {get;set;}
        private Color selectedColor {get;set;}

        // Espai entre files i columnes en pixels
        private readonly int espai_fila = 140;
        /// <summary>
        /// With espai_fila this sets the grid shared by Draw, seleccionaItem and the lock icons: a
        /// cell's left edge is 20 + column * 190 and its top is 60 + row * 140.
        /// </summary>
        private readonly int espai_columna = 190;


        public SelectTone(ContentManager pContent)
        {
            SelectedItem = 0;
            iskeydownup = true;
            iskeyupup = true;
            iskeyleftup = true;
            iskeyrightup = true;
            // Enter starts as not released, so an Enter still held when the screen is created does
            // not select at once; it counts only after being seen up.
            iskeyenterup = false;
            isButtonAPressed = true;
            PantallaSelectTone = pContent.Load<Texture2D>("Images/SelectTone");
            levellock = pContent.Load<Texture2D>("Images/lock");
            spFont = pContent.Load<SpriteFont>("Fonts/LLetraPetita");
            back = pContent.Load<Texture2D>("Images/back");
        }

        public void Draw(SpriteBatch spriteBatch, Texture2D blank, Matrix Scale, bool hasSelectTone)
        {
            // All positions below are in the layout space that the Scale matrix maps onto the
            // screen.
            spriteBatch.Begin(SpriteSortMode.Immediate, null, null, null, null, null, Scale);
            // Origin (1,1) at position (1,1) puts the background's top-left corner at (0,0).
            spriteBatch.Draw(PantallaSelectTone, new Vector2(1, 1), null, Color.White, 0, new Vector2(1, 1), 1.0f, SpriteEffects.None, 0.1f);
            // The back icon covers 10 to 50 on both axes, the same square Update tests to return
            // -2.
            spriteBatch.Draw(back, new Rectangle(10, 10, 40, 40), Color.White);

            int row = SelectedItem / 4;
            int column = SelectedItem % 4;
            // Example: SelectedItem 6 gives row 1, column 2, so the highlight runs from (400,200)
            // to (590,330).
            Vector2 pos = new Vector2(20+column * espai_columna, 60 + row * espai_fila);
            Vector2 siz = pos + new Vector2(190, 130);

            Color c2 = Color.OrangeRed;
            // Alpha 128 makes the highlight half transparent so the cell beneath stays visible.
            c2.A = 128;
            DrawUtils du = new DrawUtils(blank);
            du.rectangle(pos, siz, c2, spriteBatch);

            new DrawUtils().CenterText(Utils.GetString("SelectTone"), 10, spriteBatch,spFont,Color.Brown);

            // Without hasSelectTone, items 2 to 11 get a lock icon at 0.7 scale and items 0 and 1
            // get none; item 2, for example, lands at (530,140).
            if (!hasSelectTone)
                for (int i = 2; i < 12; i++){
                row = i / 4;
                column = i % 4;
                spriteBatch.Draw(levellock, new Vector2(150+column * espai_columna, 140 + row * espai_fila), null, Color.White, 0, new Vector2(1, 1), 0.7f, SpriteEffects.None, 0.1f);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Maps a point in layout pixels to a cell by comparing it with the column edges 210, 400
        /// and 590 and the row edges 200 and 340. Points left of or above the grid fall into the
        /// first column or row and points beyond it into the last, so every point yields 0 to 11;
        /// for example (450,250) gives row 1, column 2, index 6.
        /// </summary>
        private int seleccionaItem(float px, float py)
        {
            if (py < 60 + espai_fila) 
            {
                if (px < 20 + espai_columna) return 0;
                if (px < 20 + espai_columna * 2) return 1;
                if (px < 20 + espai_columna * 3) return 2;
                return 3;
            }
            if( py < 60 + espai_fila *2) {
                if (px < 20 + espai_columna) return 4;
                if (px < 20 + espai_columna * 2) return 5;
                if (px < 20 + espai_columna * 3) return 6;
                return 7;
            }
            if (px < 20 + espai_columna) return 8;
                if (px < 20 + espai_columna * 2) return 9;
                if (px < 20 + espai_columna * 3) return 10;
            return 11;
        }

        /// <summary>
        /// Returns SelectedItem when A is down while the caller's isButtonAPressed is false,
        /// otherwise moves the selection with the left stick or D-pad and returns -1. Up and down
        /// step by 4 and stop at the top and bottom rows; left and right step by 1 across the whole
        /// 0 to 11 range, so right from 3 moves to 4. Nothing happens when no pad is connected.
        /// </summary>
        int GestioGamePad(GamePadState gState, bool isButtonAPressed)
        {
            if (gState.IsConnected)
            {
                // Returning here skips the direction handling below, so the stick and pad flags
                // keep their previous values on that call.
                if (!isButtonAPressed && gState.IsButtonDown(Buttons.A))
                {
                    return SelectedItem;
                }
                
                if (!isthumbstickupselected) {
                    if (gState.ThumbSticks.Left.Y > 0.5f && SelectedItem > 3) 
                        SelectedItem-=4;
                }
                isthumbstickupselected = gState.ThumbSticks.Left.Y > 0.5f;
                if (!isthumbstickdownselected) {
                    if (gState.ThumbSticks.Left.Y < -0.5f && SelectedItem < 8) 
                        SelectedItem+=4;
                }
                isthumbstickdownselected = gState.ThumbSticks.Left.Y < -0.5f;
                if (!isthumbstickleftselected) {
                    if (gState.ThumbSticks.Left.X < -0.5f && SelectedItem > 0) 
                        SelectedItem--;
                }
                isthumbstickleftselected = gState.ThumbSticks.Left.X < -0.5f;
                if (!isthumbstickrightselected) {
                    if (gState.ThumbSticks.Left.X > 0.5f && SelectedItem < 11) 
                        SelectedItem++;
                }
                isthumbstickrightselected = gState.ThumbSticks.Left.X > 0.5f;

                if (!isdpadupselected) {
                    if (gState.DPad.Up == ButtonState.Pressed && SelectedItem > 3) 
                        SelectedItem-=4;
                }
                isdpadupselected = gState.DPad.Up == ButtonState.Pressed;
                if (!isdpaddownselected) {
                    if (gState.DPad.Down == ButtonState.Pressed && SelectedItem < 8) 
                        SelectedItem+=4;
                }
                isdpaddownselected = gState.DPad.Down == ButtonState.Pressed;
                if (!isdpadleftselected) {
                    if (gState.DPad.Left == ButtonState.Pressed && SelectedItem > 0) 
                        SelectedItem--;
                }
                isdpadleftselected = gState.DPad.Left == ButtonState.Pressed;
                if (!isdpadrightselected) {
                    if (gState.DPad.Right == ButtonState.Pressed && SelectedItem < 11) SelectedItem++;
                }
                isdpadrightselected = gState.DPad.Right == ButtonState.Pressed;
            }
                
            return -1;
        }
        /// <summary>
        /// Returns -2 to go back, a cell index 0 to 11 when one is chosen, or -1 otherwise. A tap
        /// or mouse release picks a cell at once; keyboard and pad move the highlight and choose
        /// with Enter or A. mousepressed is passed by reference: a release counts only while it is
        /// true, and it is cleared here once the button is up or the back icon is hit.
        /// </summary>
        public int Update( Vector3 ScalingFactor, ref bool mousepressed, MouseState mouseState, GamePadState gstate, bool isButtonAPressed)
        {
            int select=-1;
            float y = 0;
            float x = 0;

            TouchCollection touchCollection = TouchPanel.GetState();
            if (touchCollection.Count > 0)
            {
                // Only the most recent touch is used, and only in its Pressed state, so a finger
                // held down does not repeat the choice.
                TouchLocation touchLocation = touchCollection.Last();
                if (touchLocation.State == TouchLocationState.Pressed)
                {
                    // Convert the position to virtual pixels
                    Vector2 vector = touchLocation.Position;

                    x = vector.X / ScalingFactor.X;
                    y = vector.Y / ScalingFactor.Y;
                }
            }

            // A click counts when the button is up while mousepressed is still true, so the
            // position read is where the button was released.
            if (mouseState.LeftButton == ButtonState.Released & mousepressed)
            {
                    Vector2 vector = mouseState.Position.ToVector2();

                    x = vector.X / ScalingFactor.X;
                    y = vector.Y / ScalingFactor.Y;
            }
            mousepressed = mousepressed && mouseState.LeftButton == ButtonState.Pressed;

            // x and y stay 0 when there was no tap or click, so a point lying exactly on the left
            // or top edge is ignored as well. Otherwise the cell is chosen and returned unless the
            // back test or the gamepad below replaces the result.
            if (x != 0 && y != 0){
                select = seleccionaItem(x, y);
                SelectedItem = select;
            }

            // The back icon lies inside cell 0, so a hit here has already set SelectedItem to 0
            // above before -2 is returned.
            if (x > 10 && x < 50 && y > 10 && y < 50) {
                mousepressed = false;
                return -2;
            }

            KeyboardState kb = Microsoft.Xna.Framework.Input.Keyboard.GetState();
            if (kb.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape))
            {
                return -2;
            }
            // Moves happen only on the frame a key goes down; Right and Left step through all
            // twelve indices, so Right from 3 lands on 4, while Up and Down stay within the rows.
            if (kb.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Right) && iskeyrightup && SelectedItem<11)
            {
                SelectedItem++;
            }
            if (kb.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Down) && iskeydownup && SelectedItem<8)
            {
                SelectedItem+=4;
            }
            if (kb.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Left) && iskeyleftup && SelectedItem > 0)
            {
                SelectedItem--;
            }
            if (kb.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Up) && iskeyupup && SelectedItem > 3)
            {
                SelectedItem-=4;
            }
            if (kb.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Enter) && iskeyenterup)
            {
                select = SelectedItem;
            }
            // Record this frame's key states for the edge tests on the next call; this has to come
            // after the checks above.
            iskeydownup = kb.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Down);
            iskeyupup = kb.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Up);
            iskeyleftup = kb.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Left);
            iskeyrightup = kb.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Right);
            iskeyenterup = kb.IsKeyUp(Microsoft.Xna.Framework.Input.Keys.Enter);

            // A pad choice takes priority over any pointer or Enter selection from this call.
            int padSelect = GestioGamePad(gstate, isButtonAPressed);
            if (padSelect != -1) return padSelect;

            return select;
        }
    }
}
