/*
 * Holds a list of text buttons, tracks which one is selected, and moves the selection with
 * keyboard, left thumbstick and d-pad input. Each frame, Update turns the newest touch press or a
 * fresh left-click into layout coordinates and hands them to every button. It then reads the keys
 * and the gamepad. Direction keys act only on the frame they go down: per-input flags remember the
 * state seen on the previous call. ResetKeys puts those flags back to their starting state
 * whenever a frame was skipped, which relies on the static Frame counter being advanced between
 * frames.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PractiseMusicAnd
{
    class ButtonGroup
    {
        /// <summary>
        /// Each of these key flags is true when that key was up at the end of the previous Update,
        /// so a held key acts only once, on the frame it goes down.
        /// </summary>
        bool iskeydownup;
        bool iskeyupup;
        bool iskeyleftup;
        bool iskeyrightup;
        bool iskeyenterup;
        bool iskeyescapeup;
        /// <summary>
        /// Each stick and d-pad flag records whether that direction was held on the previous
        /// Update; a move happens only when it changes from not held to held.
        /// </summary>
        bool isthumbstickupselected;
        bool isthumbstickdownselected;
        bool isthumbstickleftselected;
        bool isthumbstickrightselected;
        bool isdpadleftselected;
        bool isdpadrightselected;
        bool isdpadupselected;
        bool isdpaddownselected;
        public List<TextButton> Buttons { get; set; }
        /// <summary>
        /// Index into Buttons, starting at 0; every move checks the bounds first, so it stays
        /// between 0 and Count - 1 once buttons exist.
        /// </summary>
        int SelectedButton { get; set; }
        Color Color { get; set; }
        Color SelectedColor { get; set; }
        string Title { get; set; }
        int TitlePosition { get; set; }
        /// <summary>
        /// Step used by left and right moves, while up and down step by one.
        /// </summary>
        int Rows { get; set; }
        /// <summary>
        /// Counts the game's frames, so a group not updated on the frame before knows it has just
        /// appeared.
        /// </summary>
        public static long Frame;
        /// <summary>
        /// Frame of the last Update call, compared with Frame to tell whether the group was updated
        /// on the previous frame.
        /// </summary>
        long updatedFrame = -1;

        /// <summary>
        /// Clearing the key flags means a key must first be seen up before it can act. Clearing the
        /// stick and d-pad flags means a direction already held is read as a new push. Each
        /// button's keyup is cleared as well.
        /// </summary>
        public void ResetKeys()
        {
            iskeyenterup = false;
            iskeyescapeup = false;
            iskeydownup = false;
            iskeyupup = false;
            iskeyleftup = false;
            iskeyrightup = false;
            isthumbstickupselected = false;
            isthumbstickdownselected = false;
            isthumbstickleftselected = false;
            isthumbstickrightselected = false;
            isdpadleftselected = false;
            isdpadrightselected = false;
            isdpadupselected = false;
            isdpaddownselected = false;
            Buttons.ForEach(button => button.keyup = false);
        }
        public ButtonGroup(Color color, Color selectedColor,
            int rows)
        {
            Buttons = new List<TextButton>();
            SelectedButton = 0;
            Color = color;
            SelectedColor = selectedColor;
            Rows = rows;
            ResetKeys();
        }

        public void Add(TextButton bt)
        {
            Buttons.Add(bt);
        }


        /// <summary>
        /// c goes to every button unchanged; the second colour is SelectedColor only for the button
        /// at SelectedButton.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Color c, Texture2D blank)
        {
            for (int i = 0; i < Buttons.Count(); i++)
            {
                Color color;
                if (i == SelectedButton)
                    color = SelectedColor;
                else
                    color = Color;
                Buttons[i].Draw(spriteBatch, c, color, blank);
            }
        }

        /// <summary>
        /// Returns true when the back area is pressed or Escape goes down, false otherwise. On the
        /// way it awaits each button's Update and, on Enter or A, the selected button's act, which
        /// needs at least one button in the list.
        /// </summary>
        public async Task<bool> Update(Vector3 ScalingFactor,
                                  bool mousepressed,
                                  MouseState mouseState,
                                  GamePadState gstate,
                                  bool isButtonAPressed)
        {
            // Example: last updated at frame 10, now Frame is 12, and 10 < 11 resets the flags; at
            // Frame 11, 10 < 10 is false and the flags are kept.
            if (updatedFrame < Frame - 1)
                ResetKeys();
            updatedFrame = Frame;
            // With no new press both stay 0, and (0, 0) is what the buttons receive; it lies
            // outside the back area.
            float py = 0, px = 0;
            // True only on the call where the left button is down now and the caller's
            // mousepressed says it was not.
            bool mousedown = (!mousepressed && mouseState.LeftButton == ButtonState.Pressed);
            mousepressed = (mouseState.LeftButton == ButtonState.Pressed);

            TouchCollection touchCollection = TouchPanel.GetState();


            if (touchCollection.Count > 0)
            {
                // Only the newest touch is read, and only in its Pressed state. Dividing by
                // ScalingFactor maps screen pixels to layout units: with a factor of 2, a touch at
                // (60, 40) becomes (30, 20), inside the back area.
                TouchLocation touchLocation = touchCollection.Last();
                if (touchLocation.State == TouchLocationState.Pressed)
                {

                    Vector2 po = touchLocation.Position;
                    px = po.X / ScalingFactor.X;
                    py = po.Y / ScalingFactor.Y;
                }
            }
            // A fresh click overrides touch coordinates taken in the same call.
            if (mousedown)
            {
                Vector2 po = mouseState.Position.ToVector2();
                px = po.X / ScalingFactor.X;
                py = po.Y / ScalingFactor.Y;
            }

            // The area is the open square between 10 and 50 on both axes; returning here skips the
            // button, key and pad handling for this call.
            if (px > 10 && px < 50 && py > 10 && py < 50)
                return true; // in this case, button back has been tched
            foreach (TextButton button in Buttons)
            {
                await button.Update(px, py);
            }

            //ketboard handling
            if (Keyboard.GetState().IsKeyDown(Keys.Right) && iskeyrightup)
            {
                // A move past the last button is ignored: with 8 buttons and Rows 3, index 4 goes
                // to 7, and index 7 stays put.
                if (SelectedButton + Rows <= Buttons.Count() - 1)
                    SelectedButton += Rows;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Up) && iskeyupup)
            {
                // Up and Down stop at the ends rather than wrapping.
                if (SelectedButton > 0)
                    SelectedButton--;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Down) && iskeydownup)
            {
                if (SelectedButton < Buttons.Count() - 1)
                    SelectedButton++;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Left) && iskeyleftup)
            {
                // Index 1 with Rows 3 stays at 1, since 1 - 3 is below zero.
                if (SelectedButton - Rows >= 0)
                    SelectedButton -= Rows;
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Enter) && iskeyenterup)
            {
                // The selected button's act receives the button itself and is awaited before input
                // handling goes on.
                await Buttons[SelectedButton].act.Invoke(Buttons[SelectedButton]);
            }
            if (Keyboard.GetState().IsKeyDown(Keys.Escape) && iskeyescapeup)
            {
                return true;
                
            }
            // These are refreshed only after every key test above, so those tests compared against
            // the previous call's state.
            iskeyenterup = Keyboard.GetState().IsKeyUp(Keys.Enter);
            iskeydownup = Keyboard.GetState().IsKeyUp(Keys.Down);
            iskeyupup = Keyboard.GetState().IsKeyUp(Keys.Up);
            iskeyleftup = Keyboard.GetState().IsKeyUp(Keys.Left);
            iskeyrightup = Keyboard.GetState().IsKeyUp(Keys.Right);
            iskeyescapeup = Keyboard.GetState().IsKeyUp(Keys.Escape);

            //Joypad handling
            //button A
            if (gstate.IsConnected)
            {
                // A acts only when the caller reports it was not already down; isButtonAPressed is
                // a value parameter, so the state between frames comes from the caller.
                if (!isButtonAPressed && gstate.IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.A))
                {
                    await Buttons[SelectedButton].act.Invoke(Buttons[SelectedButton]);
                    isButtonAPressed = true;
                }
                if (gstate.IsButtonUp(Microsoft.Xna.Framework.Input.Buttons.A))
                    isButtonAPressed = false;

                //up left thumbstick

                if (!isthumbstickupselected)
                {
                    // The left stick counts as pushed beyond 0.5 in either direction; positive Y
                    // is up and moves toward a lower index.
                    if ((gstate.ThumbSticks.Left.Y) > 0.5f)
                        if (SelectedButton > 0)
                            SelectedButton--;
                }
                // Stored after the test, so keeping the stick pushed moves the selection once.
                isthumbstickupselected = (gstate.ThumbSticks.Left.Y > 0.5f);

                //down left thumbstick
                if (!isthumbstickdownselected)
                {
                    if ((gstate.ThumbSticks.Left.Y) < -0.5f)
                        if (SelectedButton < Buttons.Count() - 1)
                            SelectedButton++;
                }
                isthumbstickdownselected = (gstate.ThumbSticks.Left.Y < -0.5f);

                //left left thumbstick
                if (!isthumbstickleftselected)
                {
                    if ((gstate.ThumbSticks.Left.X) < -0.5f)
                        if (SelectedButton - Rows >= 0)
                            SelectedButton -= Rows;
                }
                isthumbstickleftselected = (gstate.ThumbSticks.Left.X < -0.5f);

                //right left thumbstick
                 if (!isthumbstickrightselected)
                {
                    if ((gstate.ThumbSticks.Left.X) > 0.5f)
                        if (SelectedButton + Rows <= Buttons.Count() - 1)
                            SelectedButton += Rows;
                }
                isthumbstickrightselected = (gstate.ThumbSticks.Left.X > 0.5f);

                //dpad up
                if (!isdpadupselected)
                {
                    // The d-pad repeats the stick's rules, so pushing both the same way in one
                    // call moves the selection twice.
                    if ((gstate.DPad.Up) == ButtonState.Pressed)
                        if (SelectedButton > 0)
                            SelectedButton--;
                }
                isdpadupselected = (gstate.DPad.Up == ButtonState.Pressed);

                //dpad down
                if (!isdpaddownselected)
                {
                    if ((gstate.DPad.Down) == ButtonState.Pressed)
                        if (SelectedButton < Buttons.Count() - 1)
                            SelectedButton++;
                }
                isdpaddownselected = (gstate.DPad.Down == ButtonState.Pressed);

                //dpad left
                if (!isdpadleftselected)
                {
                    if ((gstate.DPad.Left) == ButtonState.Pressed)
                        if (SelectedButton - Rows >= 0)
                            SelectedButton -= Rows;
                }
                isdpadleftselected = (gstate.DPad.Left == ButtonState.Pressed);

                //dpad right
                if (!isdpadrightselected)
                {
                    if ((gstate.DPad.Right) == ButtonState.Pressed)
                        if (SelectedButton + Rows <= Buttons.Count() - 1)
                            SelectedButton += Rows;
                }
                isdpadrightselected = (gstate.DPad.Right == ButtonState.Pressed);


            }
            return false;
        }
    }
}
