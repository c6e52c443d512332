/*
 * Polls the mouse, the keyboard and four gamepads, and answers whether a named logical button is
 * held, up, just pressed or just released. Each device keeps a previous and a current snapshot.
 * setNewState must run before the queries of a frame and setOldState after them, so the pair spans
 * one frame. checkPad, checkKey and checkMouse read their snapshot pair for the named control and
 * pass the two booleans to check, which picks level or edge logic. Keyboard queries go through a
 * per-player table of 14 rebindable keys, indexed through getKeyValue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie {
    class UISlave {
        #region VAR

        private Game1       _G;
        private Data        _D;
        
        /// <summary>
        /// Maps player slots 0 to 3 onto PlayerIndex; every per-player array here is indexed by
        /// that same slot.
        /// </summary>
        public PlayerIndex[]        _Player;    
        public GamePadState[]       _PadOld;
        public GamePadState[]       _PadNew;

        private MouseState          _MouseOld;
        private MouseState          _MouseNew;
        private KeyboardState       _KeyOld;
        private KeyboardState       _KeyNew;

        /// <summary>
        /// _Key[player, action] holds the keyboard key bound to each logical button. The action
        /// index must follow the order used by getKeyValue and setCustom, or checkKey reads the
        /// wrong key.
        /// </summary>
        private Keys[,]             _Key;

        #endregion

        #region CREATION


        public UISlave(Game1 G, Data D) {
            _G = G;
            _D = D;
            _Player = new PlayerIndex[4];
            _Player[0] = PlayerIndex.One;
            _Player[1] = PlayerIndex.Two;
            _Player[2] = PlayerIndex.Three;
            _Player[3] = PlayerIndex.Four;

            _PadOld = new GamePadState[4];
            _PadNew = new GamePadState[4];

            // Filling old and new from the same reading for every device means edge queries see no
            // change until the first setNewState.
            for (int i = 0; i < 4; i++) {
                _PadOld[i] = GamePad.GetState(_Player[i]);
                _PadNew[i] = GamePad.GetState(_Player[i]);
            }

            _MouseOld = Mouse.GetState();
            _MouseNew = Mouse.GetState();

            _KeyOld = Keyboard.GetState();
            _KeyNew = Keyboard.GetState();

            _Key = new Keys[4, 14];

            setCustom();
        }

        /// <summary>
        /// Gives all four players the same default bindings, which setKey can later overwrite per
        /// player and slot.
        /// </summary>
        private void setCustom() {

            for (int i = 0; i < 4; i++) {
                _Key[i, 0] = Keys.Enter;    //Start
                _Key[i, 1] = Keys.Escape;    // Back
                _Key[i, 2] = Keys.Up;       //Up
                _Key[i, 3] = Keys.Left;     //Left
                _Key[i, 4] = Keys.Right;    //Right
                _Key[i, 5] = Keys.Down;     //Down
                _Key[i, 6] = Keys.B;       //Y
                _Key[i, 7] = Keys.F;       //B
                _Key[i, 8] = Keys.S;       //X
                _Key[i, 9] = Keys.D;       //A
                _Key[i, 10] = Keys.RightControl; //LB
                _Key[i, 11] = Keys.LeftControl;//RB
                _Key[i, 12] = Keys.RightAlt; //LT
                _Key[i, 13] = Keys.LeftAlt;   //RT
            }
        }

        #endregion

        #region FONCTION



        internal Point getMousePos() {
            return new Point(_MouseNew.X, _MouseNew.Y);
        }

        /// <summary>
        /// Reads the current state of each device into the new snapshot; the old snapshot is
        /// untouched until setOldState copies it.
        /// </summary>
        public void setNewState() {
            _MouseNew = Mouse.GetState();
            _KeyNew = Keyboard.GetState();

            for (int i = 0; i < 4; i++) {
                _PadNew[i] = GamePad.GetState(_Player[i]);
            }
        }

        /// <summary>
        /// Calling this before a frame's queries would make old equal new, and every newAction
        /// query would then return false.
        /// </summary>
        public void setOldState() {
            _MouseOld = _MouseNew;
            _KeyOld = _KeyNew;

            for (int i = 0; i < 4; i++) {
                _PadOld[i] = _PadNew[i];
            }
        }

        /// <summary>
        /// Evaluates one named pad control for a player. Direction names test both the D-pad and
        /// the left thumb stick, with a 0.2 threshold on the stick axis, and the two results are
        /// ORed. For example, with press and newAction true, Left fires when the stick goes from X
        /// = -0.1 to X = -0.5 even with the D-pad untouched. Because of the OR, a release query on
        /// a direction succeeds when either source qualifies. LT and RT read the LeftStick and
        /// RightStick buttons. Unknown names return false.
        /// </summary>
        internal bool checkPad(int player, string s, bool press, bool newAction) {
            bool New, Old;
            bool eventButton = false, eventStick = false;

            if (s.CompareTo("Start") == 0) { New = _PadNew[player].Buttons.Start == ButtonState.Pressed; 
                                            Old = _PadOld[player].Buttons.Start == ButtonState.Pressed;
                                            eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("Back") == 0) { New = _PadNew[player].Buttons.Back == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.Back == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("Left") == 0) { New = _PadNew[player].DPad.Left == ButtonState.Pressed;
                                              Old = _PadOld[player].DPad.Left == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("Right") == 0) { New = _PadNew[player].DPad.Right == ButtonState.Pressed;
                                              Old = _PadOld[player].DPad.Right == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("Up") == 0) { New = _PadNew[player].DPad.Up == ButtonState.Pressed;
                                              Old = _PadOld[player].DPad.Up == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("Down") == 0) { New = _PadNew[player].DPad.Down == ButtonState.Pressed;
                                              Old = _PadOld[player].DPad.Down == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("A") == 0) { New = _PadNew[player].Buttons.A == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.A == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("B") == 0) { New = _PadNew[player].Buttons.B == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.B == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("X") == 0) { New = _PadNew[player].Buttons.X == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.X == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("Y") == 0) { New = _PadNew[player].Buttons.Y == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.Y == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("LB") == 0) { New = _PadNew[player].Buttons.LeftShoulder == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.LeftShoulder == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("RB") == 0) { New = _PadNew[player].Buttons.RightShoulder == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.RightShoulder == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("LT") == 0) { New = _PadNew[player].Buttons.LeftStick == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.LeftStick == ButtonState.Pressed;
                                            eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("RT") == 0) { New = _PadNew[player].Buttons.RightStick == ButtonState.Pressed;
                                              Old = _PadOld[player].Buttons.RightStick == ButtonState.Pressed;
                                              eventButton = check(press, newAction, New, Old);}
            if (s.CompareTo("Left") == 0) { New = _PadNew[player].ThumbSticks.Left.X <= -0.2f;
                                              Old = _PadOld[player].ThumbSticks.Left.X <= -0.2f;
                                              eventStick = check(press, newAction, New, Old);}
            if (s.CompareTo("Right") == 0) { New = _PadNew[player].ThumbSticks.Left.X >= 0.2f;
                                              Old = _PadOld[player].ThumbSticks.Left.X >= 0.2f;
                                              eventStick = check(press, newAction, New, Old);}
            if (s.CompareTo("Up") == 0) { New = _PadNew[player].ThumbSticks.Left.Y >= 0.2f;
                                              Old = _PadOld[player].ThumbSticks.Left.Y >= 0.2f;
                                              eventStick = check(press, newAction, New, Old);}
            if (s.CompareTo("Down") == 0) { New = _PadNew[player].ThumbSticks.Left.Y <= -0.2f;
                                              Old = _PadOld[player].ThumbSticks.Left.Y <= -0.2f;
                                              eventStick = check(press, newAction, New, Old);}

            if (eventButton) return true;
            if (eventStick) return true;

            return false;
        }
        /// <summary>
        /// Looks up the player's bound key for the named button and applies the same rules as the
        /// pad. For the _Key lookup to stay in range, the name must be one of the 14 that
        /// getKeyValue knows, and player must be 0 to 3.
        /// </summary>
        public bool checkKey(int player, string s, bool press, bool newAction) {
            int key = getKeyValue(s);
            bool New = _KeyNew.IsKeyDown(_Key[player, key]);
            bool Old = _KeyOld.IsKeyDown(_Key[player, key]);
            return (check(press, newAction, New, Old));
        }
        /// <summary>
        /// Accepts Left, Middle or Right and returns false for any other name; there is one mouse
        /// for all players, so there is no player argument.
        /// </summary>
        public bool checkMouse(string s, bool press, bool newAction) {
            bool New, Old;

            if (s.CompareTo("Left") == 0) { New = _MouseNew.LeftButton == ButtonState.Pressed; Old = _MouseOld.LeftButton == ButtonState.Pressed; return (check(press, newAction, New, Old)); }
            if (s.CompareTo("Middle") == 0) { New = _MouseNew.MiddleButton == ButtonState.Pressed; Old = _MouseOld.MiddleButton == ButtonState.Pressed; return (check(press, newAction, New, Old)); }
            if (s.CompareTo("Right") == 0) { New = _MouseNew.RightButton == ButtonState.Pressed; Old = _MouseOld.RightButton == ButtonState.Pressed; return (check(press, newAction, New, Old)); }
            
            return false;
        }
        
        /// <summary>
        /// Truth table for one control. With newAction, press true needs New down and Old up (just
        /// pressed), and press false needs New up and Old down (just released); a control held in
        /// both frames gives false. Without newAction only New counts: press true means held now,
        /// and press false means up now. For example, New true and Old true return true for press
        /// with newAction false, but false with newAction true.
        /// </summary>
        private bool check(bool press, bool newAction, bool New, bool Old) {
            if (newAction) {
                if (press == true) {
                    if (New == true && New != Old) return true;
                }
                else {
                    if (New == false && New != Old) return true;
                }
            }
            else {
                if (press == true) {
                    if (New == true) return true;
                }
                else {
                    if (New == false) return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the bound key's enum name, except that Keys.Separator, the no-key value of
        /// getKeyPressed, is shown as an underscore.
        /// </summary>
        internal string getKey(int num, int key) {
            if (_Key[num, key].ToString().CompareTo("Separator") == 0)
                return "_";
            else return _Key[num, key].ToString();
        }

        /// <summary>
        /// num must be 0 to 3 and key 0 to 13. Storing Keys.Separator makes getKey show the slot as
        /// an underscore.
        /// </summary>
        internal void setKey(int num, int key, Keys val) {
            _Key[num, key] = val;
        }
        /// <summary>
        /// Returns the first entry of the current snapshot's pressed keys, or Keys.Separator when
        /// none is down, so Separator serves as the no-key marker that getKey also recognises.
        /// </summary>
        internal Keys getKeyPressed() {
            Keys[] keys = _KeyNew.GetPressedKeys();
            if (keys.Length > 0) return (keys[0]);
            return Keys.Separator;
        }
        /// <summary>
        /// The index order here matches setCustom's slots; a name outside the 14 gives -1.
        /// </summary>
        private int getKeyValue(string s) {
            if (s.CompareTo("Start") == 0) return 0;
            if (s.CompareTo("Back") == 0) return 1;
            if (s.CompareTo("Up") == 0) return 2;
            if (s.CompareTo("Left") == 0) return 3;
            if (s.CompareTo("Right") == 0) return 4;
            if (s.CompareTo("Down") == 0) return 5;
            if (s.CompareTo("Y") == 0) return 6;
            if (s.CompareTo("B") == 0) return 7;
            if (s.CompareTo("X") == 0) return 8;
            if (s.CompareTo("A") == 0) return 9;
            if (s.CompareTo("LB") == 0) return 10;
            if (s.CompareTo("RB") == 0) return 11;
            if (s.CompareTo("LT") == 0) return 12;
            if (s.CompareTo("RT") == 0) return 13;
            
            return -1;
        }
        /// <summary>
        /// Reads the new snapshot, so the answer is only as recent as the last setNewState.
        /// </summary>
        internal bool isConnected(int num) {
            return (_PadNew[num].IsConnected);
        }
        #endregion
    }
}
