/*
 * Turns keyboard and gamepad input into menu navigation and gameplay actions for up to four
 * players. Each slot in _Control records whether a player is absent, on keyboard or on a gamepad,
 * and the check methods route a named input to the matching reader in UISlave. checkControl is the
 * per-frame entry: it refreshes the input state, runs either the menu handler or each joined
 * player's game handler, then stores the old state. Menu pages are numbered and share one cursor
 * held in Button, and campaign progress is kept in _Unlock.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace Diplomatie
{
    class UI
    {
        Game1 _G;
        Data _D;
        UISlave _UISlave;
        Button _Button;

        /// <summary>
        /// Number of the current menu page; setPage resets the cursor to (0, 0) whenever it
        /// changes.
        /// </summary>
        int _Page;
        /// <summary>
        /// For each campaign, the highest advance index that can be chosen; 0 leaves only the first
        /// one open.
        /// </summary>
        int[] _Unlock;
        /// <summary>
        /// Chosen level, with X as the advance and Y as the campaign, copied from the cursor on
        /// page 7.
        /// </summary>
        Point _Campaign;

        bool[] _MiniMap;
        bool[] _Damage;

        int[] _Control; // 0 = no one; 1 = keyboard; 2 = gamepad
        int[] _OldControl;//Save To Use it after
        int _PageMax = 20;
        /// <summary>
        /// 0 while playing, 1 in the main menu and 2 in the pause menu; inMenu and inPause read it.
        /// </summary>
        int _Menu = 1;

        //Constructeur
        public UI(Game1 G, Data D)
        {
            _G = G;
            _D = D;
            _UISlave = new UISlave(G, D);
            _Button = new Button(G, D);
            // Needs _Button to exist already, since setPage resets its cursor.
            setPage(0);
            _Campaign = new Point();
            _Unlock = new int[3];
            _Unlock[0] = 0;
            _Unlock[1] = 0;
            _Unlock[2] = 0;
            _Control = new int[4];
            _OldControl = new int[4];
            _MiniMap = new bool[4];
            _Damage = new bool[4];
        }
        /*
         * Get
         */
        internal Button getButton()
        {
            return _Button;
        }
        internal UISlave getControlSlave()
        {
            return _UISlave;
        }
        /*
         * Set
         */
        public void setPage(int page)
        {
            _Page = page;
            _Button.setActual(new Point());
        }
        public int getPage()
        {
            return _Page;
        }
        internal void resetButton()
        {
            // Resets the button data for all _PageMax pages, then reinitialises it; setLangage
            // calls this after switching language.
            _Button.reset(_PageMax);
            _Button.init();
        }
        internal Point getCampaign()
        {

            return _Campaign;
        }
        /*
         * Get
         */
        public Point getCursorCase()
        {
            // The mouse position is relative to the window, so adding the window start gives world
            // coordinates before conversion to a map cell.
            Point pos = getControlSlave().getMousePos();
            Vector2 start = _D.getWindow().getStart();
            Vector2 mouse = new Vector2(start.X + pos.X, start.Y + pos.Y);
            return _D.posToCase(mouse);
        }
        internal bool inPause()
        {
            if (_Menu == 2)
                return true;
            return false;
        }
        internal bool inMenu()
        {
            if (_Menu == 1 || _Menu == 2)
                return true;
            return false;
        }
        public void setMenu(int val)
        {
            _Menu = val;
        }

        internal void checkControl()
        {
            // Every check made this frame runs between setNewState and setOldState, so both calls
            // must stay around the dispatch.
            getControlSlave().setNewState();
            if (inMenu())
            {
                checkMenuPress();
            }
            else
            {
                for (int a = 0; a < 4; a++)
                {
                    if (isPlaying(a))
                    {
                        // A gamepad player whose pad is no longer connected opens the pause menu,
                        // but that player's game input is still processed this frame.
                        if (!_UISlave._PadNew[a].IsConnected && getControl(a) == 2)
                        {
                            setPage(10);
                            _Menu = 2;
                        }
                        checkGamePress(a);
                    }
                }
            }
            getControlSlave().setOldState();
        }
        private void checkGamePress(int player)
        {
            // Holding X and A together shows damage, and A and B together shows the minimap. The
            // flags are rewritten every frame, so they last only while held.
            if (check(player, "X", true, false) && check(player, "A", true, false))
                _Damage[player] = true;
            else
                _Damage[player] = false;

            if (check(player, "A", true, false) && check(player, "B", true, false))
                _MiniMap[player] = true;
            else
                _MiniMap[player] = false;

            // Normal play runs only while no dialogue is open. Otherwise Back or Start either
            // leaves a finished game or advances the dialogue.
            if (_D.getText().noDialogue())
            {
                checkButton(player);
                if (check(player, "Back", true, true) || check(player, "Start", true, true))
                {
                    setMenu(2);
                    setPage(10);
                }
            }
            else if (_D.getEnd() == 1 || _D.getEnd() == 2)
            {
                // When the end value is 1 or 2, Back or Start returns to campaign selection on
                // page 7 with the menu music and restores the control layout saved by
                // setOldControl.
                if (check(player, "Back", true, true) || check(player, "Start", true, true))
                {
                    _Menu = 1;
                    setPage(7);
                    _D.getSound().playMusic(0);
                    UpdateControl();
                }
            }
            else if (check(player, "Back", true, true) || check(player, "Start", true, true))
            {
                _D.getText().checkDialogue();
            }
        }
        private void checkButton(int player)
        {
            // -1 means no direction is held, which resets the player to animation 0.
            int direction = checkDirection(player);
            if (direction != -1)
                _D.getNPC().setDirection(player, direction);
            else
                _D.getNPC().setAnimation(player, 0);

            if (check(player, "X", true, false))
                _D.launchAction(player, 0);
           
            // The newAction check is tried first, so when it matches, interact runs instead of
            // action 1; otherwise a held A fires action 1.
            if (check(player, "A", true, true))
                _D.interact(player);
            else if (check(player, "A", true, false))
                _D.launchAction(player, 1);

			if (check(player, "B", true, false))
                _D.launchAction(player, 2);
        }

        /// <summary>
        /// True when any joined player reports the input on their own device; slots with no control
        /// are skipped.
        /// </summary>
        public bool check(string s, bool press, bool newAction)
        {
            bool t = false;
            for (int i = 0; i < 4; i++)
            {
                if (isPlaying(i))
                {
                    if (_Control[i] == 1)
                    {
                        t |= _UISlave.checkKey(i, s, press, newAction);
                    }
                    else if (_Control[i] == 2)
                    {
                        t |= _UISlave.checkPad(i, s, press, newAction);
                    }
                }
            }
            return t;
        }
        /// <summary>
        /// Joins a player: the first slot whose keyboard or pad mapping reports the input takes it.
        /// A keyboard only joins a free slot, while a pad also takes over a keyboard slot. Returns
        /// the slot, or -1 when nobody joined.
        /// </summary>
        public int checkPlayer(string s, bool press, bool newAction)
        {
            for (int i = 0; i < 4; i++)
            {
                if (_UISlave.checkKey(i, s, press, newAction))
                {
                    if (_Control[i] == 0)
                    {
                        _Control[i] = 1;//Keyboard
                        return i;
                    }
                }
                else if (_UISlave.checkPad(i, s, press, newAction))
                {
                    if (_Control[i] != 2)
                    {
                        if (_Control[i] == 1)
                        {
                            // Runs while this slot is still marked keyboard, so addKeyboard places
                            // the keyboard in another slot. If every slot is taken, the keyboard
                            // is dropped.
                            addKeyboard();
                        }
                        _Control[i] = 2;//Manette
                        return i;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Page 6 variant that also lets players leave. Keyboard input only counts for the slot
        /// under the cursor on row 0 and toggles it between none and keyboard. Pad input on any
        /// slot toggles between pad and none, except on row 1, where an existing pad is left alone.
        /// Returns a joined slot, or -1.
        /// </summary>
        public int checkPlayer(string s, bool press, bool newAction, Point button)
        {
            for (int i = 0; i < 4; i++)
            {
                if (_UISlave.checkKey(i, s, press, newAction))
                {
                    if (i == button.X && button.Y == 0)
                    {
                        if (_Control[i] == 0)
                        {
                            _Control[i] = 1;//Keyboard
                            return i;
                        }
                        else if (_Control[i] == 1)
                        {
                            _Control[i] = 0;
                        }
                    }
                }
				else if (_UISlave.checkPad(i, s, press, newAction) && !(button.Y == 1 && _Control[i] == 2))
				{
					if (_Control[i] != 2)
					{
						if (_Control[i] == 1)
						{
							addKeyboard();
						}
						_Control[i] = 2;//Manette
						return i;
					}
					else
					{
						_Control[i] = 0;
					}
				}
            }
            return -1;
        }
        private void addKeyboard()
        {
            bool find = false;
            for (int i = 0; i < 4; i++)
            {
                // The find flag limits the change to the first free slot.
                if (_Control[i] == 0 && !find)
                {
                    find = true;
                    _Control[i] = 1;
                }
            }
        }

        public bool check(int player, string s, bool press, bool newAction)
        {
            // A slot with no control yet accepts either device, which lets players who have not
            // joined drive the menu cursor.
            if (_Control[player] == 0)
            {
                bool t = _UISlave.checkKey(player, s, press, newAction);
                t |= _UISlave.checkPad(player, s, press, newAction);
                return t;
            }
            else if (_Control[player] == 1)
            {
                return _UISlave.checkKey(player, s, press, newAction);
            }
            else if (_Control[player] == 2)
            {
                return _UISlave.checkPad(player, s, press, newAction);
            }
            return false;
        }
        /// <summary>
        /// Left with Down gives 0, Left alone 1, Left with Up 2, Right with Up 3, Right alone 4,
        /// and Right with Down 5.
        /// </summary>
        private int checkDirection(int player)
        {
            bool right = false;
            int direction = _D.getNPC().getDirection(player);
            if (check(player, "Left", true, false) || check(player, "Right", true, false))
                right = true;
            if (!(check(player, "Left", true, false) || check(player, "Right", true, false) || check(player, "Up", true, false) || check(player, "Down", true, false)))
            {
                return -1;
            }
            // With only Up or Down held, the side is kept from the current facing: a player at 4
            // pressing Up gets 3, and one at 1 gets 2. Left wins when Left and Right are both
            // held.
            if (check(player, "Left", true, false) || (!right && direction < 3))
            {
                if (check(player, "Down", true, false))
                    return 0;
                if (check(player, "Up", true, false))
                    return 2;
                return 1;
            }
            else if (check(player, "Right", true, false) || (!right && direction >= 3))
            {
                if (check(player, "Down", true, false))
                    return 5;
                if (check(player, "Up", true, false))
                    return 3;
                return 4;
            }
            return -1;
        }

        internal void checkMenuPress()
        {
            Point button = _Button.getActual();
            if (getPage() == 0)
            {
                // On the title page, the first Start or A from any device joins that player and
                // applies the language under the cursor.
                int joined = checkPlayer("Start", true, true);
                if (joined == -1)
                    joined = checkPlayer("A", true, true);
                if (joined != -1)
                {
                    setLangage(button.X);
                    setPage(1);
					
					// On XBOX a storage device is searched for; elsewhere the save is loaded
					// straight away.
					if (_G.XBOX)
                        _G.searchDevice();
                    else
                        _D.getSave().charger();
                    _D.getSound().playMusic(0);
                }
            }
            else if (getPage() == 1)
            {
                if (check("Start", true, true) || check("A", true, true))
                {
                    // Main menu rows 0 to 4 lead to pages 6, 2, 3 and 4, and to exit.
                    if (button.Y == 0)
                        setPage(6);
                    if (button.Y == 1)
                        setPage(2);
                    if (button.Y == 2)
                        setPage(3);
                    if (button.Y == 3)
                        setPage(4);
                    if (button.Y == 4)
                        _G.Exit();
                }
            }
            else if (getPage() == 2)
            {
                if (check("Start", true, true) || check("A", true, true))
                {
                    // Page 2 steps the cursor through columns 0 to 2, then returns to the menu it
                    // was opened from, either the main menu or the pause page.
                    if (button.X < 2)
                        _Button.setActual(new Point(button.X + 1, button.Y));
                    else
                    {
                        if (_Menu == 1)
                            setPage(1);
                        if (_Menu == 2)
                            setPage(10);
                    }
                }
            }
            else if (getPage() == 3)
            {
                if (check("Start", true, true) || check("A", true, true))
                {
                    if (button == new Point(0, 0))
                    {
                        _D.getSound().changeMusicVolume();
                    }
                    else if (button == new Point(1, 0))
                    {
                        _D.getSound().changeSoundVolume();
                        // Plays sound 3 right after the change, so the new sound volume is heard
                        // at once.
                        _D.getSound().playSound(3);
                    }
                    else if (button.Y == 1)
                    {
                        setLangage(button.X);
                    }
                }
                if (check("Back", true, true) || check("B", true, true))
                {
                    // Back or B saves the settings; the shared back handling at the end of this
                    // method is what leaves the page.
                    _D.getSave().sauver();
                }
            }
            else if (getPage() == 4)
            {
                if (check("Start", true, true) || check("A", true, true))
                {
                    // Page 4 steps through columns 0 to 3, then returns to the main menu.
                    if (button.X < 3)
                        _Button.setActual(new Point(button.X + 1, button.Y));
                    else
                    {
                        setPage(1);
                    }
                }
            }
            else if (getPage() == 5)
            {
                if ((check("Start", true, true) || check("A", true, true)) && button.X == 0)
                {
                    setPage(1);
                }
            }
            else if (getPage() == 6 && _Menu != 2)
            {
                // The rest of page 6 only runs when neither Start nor A returned a joined slot
                // this frame.
                if (checkPlayer("Start", true, true, button) == -1 && checkPlayer("A", true, true, button) == -1)
                {
                    if (button.Y == 1)
                    {
                        // Row 1 opens campaign selection, but only once at least one player has
                        // joined.
                        if ((check("A", true, true) || check("Start", true, true)) && isPlaying())
                        {
                            setPage(7);
                        }
                    }
                    else
                    {
                        if (!_G.XBOX && getControl(button.X) == 1)
                        {
                            // Other rows edit the keyboard binding of the player in the cursor
                            // column, on PC only. Rows above 5 are shifted: row 6 edits key 8, row
                            // 7 key 9, and row 8 gives 10, which wraps to key 7.
                            int key = button.Y;
                            if (button.Y > 5)
                            {
                                key += 2;
                                if (key > 9) key -= 3;
                            }
                            // Start sets the binding to Keys.Separator. While the binding reads
                            // "_", the next key pressed other than Separator or Enter is stored.
                            if (check("Start", true, true))
                            {
                                _UISlave.setKey(button.X, key, Keys.Separator);
                            }
                            else if (_UISlave.getKey(button.X, key) == "_")
                            {
                                Keys s = _UISlave.getKeyPressed();
                                if (s != Keys.Separator && s != Keys.Enter)
                                    _UISlave.setKey(button.X, key, s);
                            }
                        }
                    }
                }
            }
            else if (getPage() == 7)
            {
                if (check("Start", true, true) || check("A", true, true))
                {
                    // The cursor position becomes the chosen advance and campaign, and the music
                    // track follows the campaign, so campaign 0 plays track 1.
                    _Campaign = button;
                    _D.loadMap();
                    setMenu(0);
                    _D.getSound().playMusic(1 + _Campaign.Y);
                }
            }
            else if (getPage() == 10)
            {
                if (check("Start", true, true) || check("A", true, true))
                {
                    // Pause rows open the controls page, open the page 2 screens, or resume play.
                    if (button.Y == 0)
                        setPage(6);
                    if (button.Y == 1)
                        setPage(2);
                    if (button.Y == 2)
                        setMenu(0);
                }
            }
            // Back on the pause page quits to the main menu with its music.
            if (check("Back", true, true) && getPage() == 10)
            {
                setMenu(1);
                setPage(1);
                _D.getSound().playMusic(0);
            }
            // Going back uses B on XBOX and Back elsewhere. It leads from the pause menu to page
            // 10, from campaign selection to page 6, and from any other main-menu page to page 1.
            if ((_G.XBOX && check("B", true, true)) || (!_G.XBOX && check("Back", true, true)))
            {
                if (_Menu == 2)
                {
                    setPage(10);
                }
                else if (_Menu == 1)
                {
                    if (getPage() == 7)
                    {
                        setPage(6);
                    }
                    else
                    {
                        setPage(1);
                    }
                }
            }
            moveButton();
        }
        /// <summary>
        /// Any of the four slots can move the cursor, joined or not. Each axis is clamped to the
        /// page size from getInfo, and the target is then accepted only if allowed: on page 6 row
        /// 0, a keyboard column, or row 1 of a joined column. On page 7 it must be an unlocked
        /// level in columns 0 and 1 during the trial. With _Unlock[1] at 2, moving to (3, 1) is
        /// refused.
        /// </summary>
        private Point moveButton()
        {
            Point direction = new Point();
            for (int i = 0; i < 4; i++)
            {
                if (check(i, "Right", true, true))
                    direction.X = 1;
                if (check(i, "Left", true, true))
                    direction.X = -1;
                if (check(i, "Up", true, true))
                    direction.Y = -1;
                if (check(i, "Down", true, true))
                    direction.Y = 1;
            }
            Point button = _Button.getActual();
            Point info = _Button.getInfo();
            if (button.X + direction.X >= 0 && button.X + direction.X < info.X)
                button.X = button.X + direction.X;
            if (button.Y + direction.Y >= 0 && button.Y + direction.Y < info.Y)
                button.Y = button.Y + direction.Y;
            if (_Page != 6 && _Page != 7 || (_Page == 6 && (button.Y == 0 || getControl(button.X) == 1 || (button.Y == 1 && getControl(button.X) != 0))) || (_Page == 7 && isUnlocked(button.X, button.Y) && (!_G.trial || button.X < 2))) // if campaign is still locked you can't just go on it !
            {
                _Button.setActual(button);
                return button;
            }
            return _Button.getActual();
        }
        private bool isPlaying()
        {
            for (int i = 0; i < 4; i++)
            {
                if (isPlaying(i))
                    return true;
            }
            return false;
        }
        /*
         * Set
         */
        internal void setLangage(int val)
        {
            _D.getText().setLanguage(val);
            resetButton();
        }
        internal bool isPlaying(int num)
        {
            // Slot numbers outside 0 to 3 count as not playing instead of throwing.
            if (num > -1 && num < 4)
            {
                if (_Control[num] > 0)
                    return true;
            }
            return false;
        }
        /*
         * Get
         */
        internal string getKey(int num, int key)
        {
            return _UISlave.getKey(num, key);
        }
        internal int getControl(int num)
        {
            return _Control[num];
        }
        internal void Unlock()
        {
            // Only finishing the furthest open level of the current campaign opens the next one.
            // With _Unlock[0] at 2, completing (2, 0) raises it to 3, while replaying (1, 0)
            // changes nothing.
            if (_Campaign.X == _Unlock[_Campaign.Y])
                _Unlock[_Campaign.Y]++;
        }
        internal void setControl(int num, int p)
        {
            _Control[num] = p;
        }
        internal bool getDamage(int num)
        {
            return _Damage[num];
        }
        internal bool getMini(int num)
        {
            return _MiniMap[num];
        }
        internal int getUnlock(int num)
        {
            return _Unlock[num];
        }

        public bool isUnlocked(int advance, int campaign)
        {
            // Advances up to and including the stored value are open.
            if (_Unlock[campaign] >= advance)
                return true;
            return false;
        }

        internal void setUnlock(int campaign, int advance)
        {
            _Unlock[campaign] = advance;
        }

        /// <summary>
        /// Snapshot of the control layout, which UpdateControl restores when a finished game
        /// returns to the menu.
        /// </summary>
        internal void setOldControl()
        {
            for (int i = 0; i < 4; i++)
            {
                _OldControl[i] = _Control[i];
            }
        }

        private void UpdateControl()
        {
            for (int i = 0; i < 4; i++)
            {
                _Control[i] = _OldControl[i];
            }
        }
    }
}
