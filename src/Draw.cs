/*
 * Renders every frame of the game and its menus. The public draw method opens the sprite batch
 * through a DrawSlave and paints the background. On the PC it first stores a scale taken from the
 * window height; on Xbox it switches between two viewports. It then draws either the current menu
 * page or the game world (through DrawGame) with the player panels and dialogue box, and closes
 * the batch. Every sprite passes through the one DrawSlave, which DrawGame shares. Each sprite
 * draw comes right after the call that picks its cell on a sheet, so those two calls must stay
 * paired and in order.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Diplomatie
{
    // Manages everything related to graphics displays on-screen.
    internal class Draw
    {
        // Fields
        private Game1 _G;
        /// <summary>
        /// Game data source: text strings, player stats, dungeon map, scores and timers all come
        /// from here.
        /// </summary>
        private Data _D;
        /// <summary>
        /// One drawing helper shared with DrawGame, so both render into the same batch that draw
        /// opens and closes.
        /// </summary>
        private DrawSlave _DrawSlave;
        private DrawGame _DrawGame;

        #region Initialization
        // Default Constructor
        public Draw(Game1 G, Data D)
        {
            // The DrawSlave is built before DrawGame because DrawGame's constructor takes it;
            // reversing the order would pass a null helper.
            this._G = G;
            this._D = D;

            // Create the DrawSlave using Game1 and Data as arguments.
            this._DrawSlave = new DrawSlave(G, D);

            // Create the DrawGame using Game1, Data and the DrawSlave as arguments.
            this._DrawGame = new DrawGame(G, D, this._DrawSlave);
        }

        // Loads any textures used by Draw from file.
        public void Load(ContentManager content)
        {
            // Every texture this class draws is a DrawSlave field, so loading is handed to it;
            // this has to run before the first call to draw.
            this._DrawSlave.Load(content);
        }
        #endregion

        #region Dialogue
        /// <summary>
        /// Draws the dialogue box for the message queued for player 0. getToRead returns -1 when
        /// there is nothing to show, and then only the extra checks below can draw anything.
        /// </summary>
        private void drawDialogue()
        {
            int dialogue = this._D.getText().getToRead(0);
            Vector2 textPos = new Vector2(70, 225);
            if (dialogue > -1)
            {
                // Selects one of two stacked cells on the dialogue panel sheet before drawing the
                // box at y 200.
                _DrawSlave.setRectangle(_DrawSlave._THUD[4], 0, 0, 1, 2);
                Color col = Color.White;
                _DrawSlave.draw(_DrawSlave._THUD[4], new Vector2(0, 200), col, 3.12f, 0f);
                string text;
                // Exactly six text lines are drawn, 22 pixels apart from y 225, so they land at
                // 225, 247, 269, 291, 313 and 335 whatever the dialogue length.
                for (int i = 0; i < 6; i++)
                {
                    text = this._D.getText().getDialogue(dialogue, i);
                    _DrawSlave.draw(text, new Vector2(textPos.X, textPos.Y + 22 * i), Color.Black, 0.5f);
                }
                // The continue prompt shows a Start button icon on Xbox or when player 0 uses
                // control type 2, and otherwise text entry 16. Both forms blink because they are
                // drawn only on even getTime values.
                if (this._G.getUI().getControl(0) == 2 || this._G.XBOX)
                {
                    _DrawSlave.setRectangle(_DrawSlave._TStart, 0, 2, 2, 3);
                    if (this._G.getTime() % 2 == 0) { _DrawSlave.draw(_DrawSlave._TStart, new Vector2(710, 350), Color.White, 1f, 0f); }
                }
                else
                {
                    text = this._D.getText().getText(16);
                    if (this._G.getTime() % 2 == 0) { _DrawSlave.draw(text, new Vector2(710, 350), Color.Black, 0.5f); }
                }
            }
            // Dialogue 3 also shows three input hints beside its text lines, as button icons for
            // control type 2 or as quoted key names for type 1.
            if (dialogue == 3)
            {
                if (this._G.getUI().getControl(0) == 2)
                {
                    // Three different cells of the four-cell button strip (2, then 0, then 1) are
                    // drawn 22 pixels apart. Each setRectangle must come right before its own
                    // draw.
                    _DrawSlave.setRectangle(_DrawSlave._TABXY, 2, 0, 4, 1);
                    _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(85, 271), Color.White, 0.4f, 0f);
                    _DrawSlave.setRectangle(_DrawSlave._TABXY, 0, 0, 4, 1);
                    _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(85, 293), Color.White, 0.4f, 0f);
                    _DrawSlave.setRectangle(_DrawSlave._TABXY, 1, 0, 4, 1);
                    _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(85, 315), Color.White, 0.4f, 0f);
                }
                else if (this._G.getUI().getControl(0) == 1)
                {
                    // Key slots 8, 9 and 7 are shown in that order to match the three rows of the
                    // gamepad branch above.
                    string text = this._G.getUI().getControlSlave().getKey(0, 8);
                    _DrawSlave.draw("'" + text + "'", new Vector2(85, 262), Color.Black, 0.7f);
                    text = this._G.getUI().getControlSlave().getKey(0, 9);
                    _DrawSlave.draw("'" + text + "'", new Vector2(85, 284), Color.Black, 0.7f);
                    text = this._G.getUI().getControlSlave().getKey(0, 7);
                    _DrawSlave.draw("'" + text + "'", new Vector2(85, 306), Color.Black, 0.7f);
                }
            }
            // Dialogues 12 to 15 get an icon from the decoration sheet at index (dialogue - 6) *
            // 16, so dialogue 12 uses 96 and dialogue 15 uses 144.
            if (dialogue > 11 && dialogue < 16)
            {
                _DrawSlave.setDecoRectangle((dialogue - 6) * 16);
                _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(60, 211), Color.White, 0.5f, 0f);
            }
        }
        #endregion

        #region Interface
        /// <summary>
        /// Draws up to four corner panels, one per player slot. A playing slot shows its damage,
        /// minimap or stats panel. The first slot with no player gets one shared minimap with the
        /// timer, and once that is drawn, full skips every later empty slot.
        /// </summary>
        private void drawInterface()
        {
            bool full = false;
            for (int i = 0; i < 4; i++)
            {
                // Example: if slots 0 and 2 play and 1 and 3 do not, slot 1 gets the shared
                // minimap and slot 3 draws nothing.
                if (this._G.getUI().isPlaying(i) || !full)
                {
                    Vector2 pos = getHUDPos(i);
                    // The panel is tinted with the team colour stored for this slot in Data.
                    int col = this._D.getInfo().getColor(i);
                    Color color = _DrawSlave.getTeamColor(col);
                    _DrawSlave.setRectangle(_DrawSlave._TStat);

                    // Damage mode takes priority over minimap mode, and the stats panel is the
                    // fallback when neither flag is set.
                    if (this._G.getUI().isPlaying(i))
                    {
                        if (this._G.getUI().getDamage(i))
                        {
                            _DrawSlave.draw(_DrawSlave._TDamage, pos, color, 0.5f, 0f); //mode degat
                            drawDamage(i, pos);
                        }
                        else if (this._G.getUI().getMini(i))
                        {
                            _DrawSlave.draw(_DrawSlave._TMini, pos, color, 0.5f, 0f); //mode mini
                            drawMiniMap(pos);
                            // The timer counts down from 300. A play time of 45 shows 255.
                            int time = 300 - this._D.getPlayTime();
                            _DrawSlave.draw("" + time, new Vector2(pos.X + 10, pos.Y + 90), Color.White, 0.5f);
                        }
                        else
                        {
                            _DrawSlave.draw(_DrawSlave._TStat, pos, color, 0.5f, 0f); //mode basique
                            drawStat(i, pos);
                        }
                    }
                    else if (!full)
                    {
                        _DrawSlave.draw(_DrawSlave._TMini, pos, color, 0.5f, 0f); //mode basique
                        drawMiniMap(pos);
                        full = true;
                        // The round time counts down from 300, as on a player's own minimap panel.
                        int time = 300 - this._D.getPlayTime();
                        _DrawSlave.draw("" + time, new Vector2(pos.X + 10, pos.Y + 90), Color.White, 0.5f);
                    }
                }
            }
        }

        /// <summary>
        /// Maps slot 0 to 3 to a screen corner: odd slots go right and slots 2 and 3 go down. On PC
        /// slot 3 lands at (648, 480). On Xbox everything starts at (30, 30) with smaller offsets,
        /// so slot 3 lands at (630, 450) and stays inside the Xbox viewport.
        /// </summary>
        private Vector2 getHUDPos(int i)
        {
            Vector2 pos = new Vector2();
            if (this._G.XBOX)
            {
                pos = new Vector2(30, 30);
                if (i % 2 == 1) { pos.X += 600; }
                if (i / 2 == 1) { pos.Y += 420; }
            }
            else
            {
                if (i % 2 == 1) { pos.X += 648; }
                if (i / 2 == 1) { pos.Y += 480; }
            }
            return pos;
        }

        /// <summary>
        /// Shows four rows, 25 pixels apart, laid out as boost * stat * power = result. The symbols
        /// on the left are display text only. The result on the right comes from Data.getDamage for
        /// the first three rows, and row 3 shows maximum health instead.
        /// </summary>
        private void drawDamage(int num, Vector2 pos)
        {
            string sym;
            int carac = -1;
            for (int i = 0; i < 4; i++)
            {
                Point eq = this._D.getNPC().getEquipement(num, i);
                // Equipment boost for this stat, drawn as a float at the start of the row.
                float carac2 = this._D.getInfo().getEquipBoost(i, eq, true);
                _DrawSlave.draw(carac2 + "", new Vector2(pos.X + 15, pos.Y + 10 + 25 * i), Color.Black, 0.5f);
                _DrawSlave.draw("*", new Vector2(pos.X + 35, pos.Y + 10 + 25 * i), Color.Black, 0.5f);
                carac = this._D.getNPC().getCarac(num, i);
                sym = "";
                // Rows 0 and 2 are labelled "/2" and row 3 "*5". These suffixes are only drawn,
                // not applied to the value here.
                if (i == 0 || i == 2) { sym = "/2"; }
                if (i == 3) { sym = "*5"; }
                _DrawSlave.draw(carac + sym, new Vector2(pos.X + 45, pos.Y + 10 + 25 * i), Color.Black, 0.5f);
                // Only the three damage rows have a skill-power factor; the health row goes
                // straight from stat to result.
                if (i < 3)
                {
                    _DrawSlave.draw("*", new Vector2(pos.X + 85, pos.Y + 10 + 25 * i), Color.Black, 0.5f);
                    int sk = this._D.getNPC().getSkill(num, 2);
                    int sp = this._D.getInfo().getSkillPower(sk);
                    _DrawSlave.draw(sp + "", new Vector2(pos.X + 95, pos.Y + 10 + 25 * i), Color.Black, 0.5f);
                }
                _DrawSlave.draw("=", new Vector2(pos.X + 115, pos.Y + 10 + 25 * i), Color.Black, 0.5f);
                if (i < 3) { carac = this._D.getDamage(num, i, false); }
                // Row 0's damage value is negated before it is shown.
                if (i == 0) { carac = -carac; }
                if (i == 3) { carac = this._D.getNPC().getMaxHealth(num); }
                _DrawSlave.draw(carac + "", new Vector2(pos.X + 125, pos.Y + 10 + 25 * i), Color.Black, 0.5f);

            }
        }

        /// <summary>
        /// Basic panel. For each of the four stats it draws the equipment icon and the stat value,
        /// plus a skill icon for the first three stats. It then draws the gold icon and amount, and
        /// a final score once the round has ended.
        /// </summary>
        private void drawStat(int num, Vector2 pos)
        {
            int carac = -1;
            for (int i = 0; i < 4; i++)
            {
                Point eq = this._D.getNPC().getEquipement(num, i);
                // Equipment icons come from decoration sheet row i + 6, with eq.X as the column.
                // Stat 1 with eq.X 2 uses index 2 + 7 * 16 = 114.
                _DrawSlave.setDecoRectangle(eq.X + (i + 6) * 16);
                _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(pos.X + 10, pos.Y + 10 + 25 * i), Color.White, 0.25f, 0f);
                // Skill icons are hidden once getEnd is 1, which leaves room for the score text
                // drawn below.
                if (i < 3 && this._D.getEnd() != 1)
                {
                    int sk = this._D.getNPC().getSkill(num, i);
                    // Skill 0 means an empty slot, so no icon is drawn. Other skills come from
                    // sheet row i + 10.
                    if (sk != 0)
                    {
                        _DrawSlave.setDecoRectangle(sk + (i + 10) * 16);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(pos.X + 90, pos.Y + 35 + 25 * i), Color.White, 0.25f, 0f);
                    }
                }
                carac = this._D.getNPC().getCarac(num, i);
                _DrawSlave.draw(carac + "", new Vector2(pos.X + 40, pos.Y + 10 + 25 * i), Color.Black, 0.5f);
            }
            // Decoration index 241 is the gold icon drawn at the top of the panel.
            _DrawSlave.setDecoRectangle(240 + 1);
            _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(pos.X + 70, pos.Y - 5), Color.White, 0.5f, 0f);
            carac = this._D.getNPC().getGold(num);
            _DrawSlave.draw(carac + "", new Vector2(pos.X + 115, pos.Y + 10), Color.Black, 0.5f);
            if (this._D.getEnd() == 1)
            {
                int timeLeft = 300 - this._D.getPlayTime();
                // The score rewards both gold and time left, using integer division. A play time
                // of 100 and 250 gold give (200 * 250) / 100 = 500.
                int score = (timeLeft * this._D.getNPC().getGold(num)) / 100;
                _DrawSlave.draw("Score: ", new Vector2(pos.X + 75, pos.Y + 30), Color.White, 0.5f);
                _DrawSlave.draw("" + score, new Vector2(pos.X + 75, pos.Y + 50), Color.White, 0.5f);
            }
        }

        /// <summary>
        /// Draws the dungeon map as staggered hex cells from the map's top-left, in two passes. The
        /// first pass draws corridors the player has seen. The second draws seen rooms after them,
        /// so rooms sit on top of corridor ends.
        /// </summary>
        private void drawMiniMap(Vector2 pos)
        {
            Point size = this._D.getDungeon().getMapSize();
            Point p = this._D.getDungeon().getMapPos();
            float coef = 0.5f;
            // The cell size swaps caseSize's X and Y and halves them. A caseSize of (40, 60) gives
            // cells 30 wide and 20 tall.
            Vector2 s = new Vector2(this._D.getCaseSize().Y * coef, this._D.getCaseSize().X * coef);
            //dessiner chemins
            for (int i = 0; i < size.X; i++)
            {
                for (int j = 0; j < size.Y; j++)
                {
                    // Only directions 1 to 3 are checked from each cell. A corridor in another
                    // direction is drawn from the neighbouring cell's side, if that cell has it.
                    for (int k = 1; k < 4; k++)
                    {
                        if (this._D.getDungeon().getWay(new Point(i, j), k) && this._D.getDungeon().getMapSaw(new Point(i, j), k))
                        {
                            Vector2 pp = new Vector2();
                            if (k == 1) //bas //bottom
                            {
                                // Each corridor piece is offset from the cell centre toward its
                                // direction. Cells sit 1 pixel apart, so column i starts at 50 +
                                // pos.X + i * (s.X + 1).
                                pp = new Vector2(50 + pos.X + (i * (s.X + 1)) - s.X / 2, 5 + pos.Y + (j * (s.Y + 1)) - s.Y / 3);
                            }
                            if (k == 2) //droite
                            {
                                pp = new Vector2(50 + pos.X + (i * (s.X + 1)), 5 + pos.Y + (j * (s.Y + 1)) - s.Y / 2);
                            }
                            if (k == 3)
                            {
                                pp = new Vector2(50 + pos.X + (i * (s.X + 1)) + s.X / 2, 5 + pos.Y + (j * (s.Y + 1)) - s.Y / 3);
                            }
                            // Odd columns are pushed down half a cell, which gives the hex grid
                            // its stagger. This must match the same shift in the room pass.
                            if (i % 2 == 1) { pp.Y += s.Y / 2; }
                            _DrawSlave.setHexRectangle(56 + k);
                            Point pos2 = this._D.getDungeon().getNeighbor(new Point(i, j), k, true);
                            // Corridor colour depends on both end cells, found through getNeighbor
                            // in direction k.
                            Color col = this._D.getDungeon().getWayColor(new Point(i, j), pos2);
                            // Corridor and room sprites are rotated a quarter turn and scaled to
                            // 0.15.
                            _DrawSlave.draw(_DrawSlave._THex, pp, col, coef * 0.3f, (float)(Math.PI / 2));
                        }
                    }
                }
            }
            //dessiner position
            for (int i = 0; i < size.X; i++)
            {
                for (int j = 0; j < size.Y; j++)
                {
                    if (this._D.getDungeon().getMap(new Point(i, j)) != null && this._D.getDungeon().getMapSaw(new Point(i, j)))
                    {
                        // Example with 30x20 cells: cell (1, 2) lands at (81 + pos.X, 47 + pos.Y),
                        // then moves to 57 + pos.Y because column 1 is odd.
                        Vector2 pp = new Vector2(50 + pos.X + (i * (s.X + 1)), 5 + pos.Y + (j * (s.Y + 1)));
                        if (i % 2 == 1) { pp.Y += s.Y / 2; }
                        _DrawSlave.setHexRectangle(40);
                        // Room colour is chosen against p, the current map position.
                        Color col = this._D.getDungeon().getPosColor(new Point(i, j), p);
                        _DrawSlave.draw(_DrawSlave._THex, pp, col, coef * 0.3f, (float)(Math.PI / 2));
                    }
                }
            }
        }
        #endregion

        #region Menu
        /// <summary>
        /// Draws the current menu page. Page 6 first gets four background panels, then the page's
        /// buttons are drawn for every page. The page-specific content goes on top of those. Pages
        /// other than 0, 1 and 10 also get a blinking quit prompt, and the pause page draws its
        /// own.
        /// </summary>
        internal void DrawMenu()
        {
            UI UI = this._G.getUI();
            int page = UI.getPage();
            if (page == 6)
            {
                for (int i = 0; i < 4; i++)
                {
                    _DrawSlave.setRectangle(_DrawSlave._TControl);
                    _DrawSlave.draw(_DrawSlave._TControl, new Vector2(20 + 200 * i, 40), Color.LightGray, 1.1f, 0f);
                }
            }

            drawButtons(); //dessine les btn du menu actuel
            if (page == 0) { DrawLogo(); }
            if (page == 2) { drawMenuHelp(); }
            if (page == 3) { drawOptions(); }
            if (page == 4) { drawCredits(); }
            if (page == 6) { drawController(); }
            if (page == 7) { drawQuest(); }
            if (page == 10) { drawPause(); }
            if (page != 0 && page != 1 && page != 10) { drawQuit(0); } 
            
        }

        /// <summary>
        /// The pause title is followed by a quit prompt with text offset 1.
        /// </summary>
        private void drawPause()
        {
            _DrawSlave.draw("Pause", new Vector2(375, 25), Color.Black, 1f);
            drawQuit(1);
        }

        /// <summary>
        /// Draws a blinking quit prompt at the bottom right of the screen. On Xbox outside the
        /// pause page it shows a button icon with text 37 + val. Players on control type 2 see the
        /// Start icon with text 37. Everyone else sees text 16 joined to text 37.
        /// </summary>
        private void drawQuit(int val)
        {
            string text;
            if (this._G.XBOX && this._G.getUI().getPage() != 10)
            {
                text = " : " + this._D.getText().getText(37 + val);
                _DrawSlave.setRectangle(_DrawSlave._TABXY, 1, 0, 4, 1);
                if (this._G.getTime() % 2 == 0)
                {
                    _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(625, 550), Color.White, 0.5f, 0f);
                    _DrawSlave.draw(text, new Vector2(650, 550), Color.Black, 0.5f);
                }
            }
            else if (this._G.getUI().getControl(0) == 2)
            {
                _DrawSlave.setRectangle(_DrawSlave._TStart, 0, 2, 2, 3);
                text = " : " + this._D.getText().getText(37);
                if (this._G.getTime() % 2 == 0)
                {
                    _DrawSlave.draw(text, new Vector2(675, 550), Color.Black, 0.5f);
                    _DrawSlave.draw(_DrawSlave._TStart, new Vector2(650, 555), Color.White, 1f, 0f);
                }
            }
            else
            {
                text = this._D.getText().getText(16) + " : " + this._D.getText().getText(37);
                if (this._G.getTime() % 2 == 0) { _DrawSlave.draw(text, new Vector2(650, 550), Color.Black, 0.5f); }
            }
        }

        /// <summary>
        /// Blinking "next" prompt placed at x 525, left of the quit prompt at 650. It shows button
        /// cell 0 on Xbox or control type 2, and otherwise text entry 59 joined to text 47.
        /// </summary>
        private void drawNext()
        {
            string text;
            if (this._G.XBOX || this._G.getUI().getControl(0) == 2)
            {
                text = " : " + this._D.getText().getText(47);
                _DrawSlave.setRectangle(_DrawSlave._TABXY, 0, 0, 4, 1);
                if (this._G.getTime() % 2 == 0)
                {
                    _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(525, 550), Color.White, 0.5f, 0f);
                    _DrawSlave.draw(text, new Vector2(550, 550), Color.Black, 0.5f);
                }
            }
            else
            {
                text = this._D.getText().getText(59) + " : " + this._D.getText().getText(47);
                if (this._G.getTime() % 2 == 0) { _DrawSlave.draw(text, new Vector2(525, 550), Color.Black, 0.5f); }
            }
        }

        /// <summary>
        /// Level select page. Each of three maps gets a thumbnail, eight level slots 75 pixels
        /// apart and a label from text 62 + j, with maps stacked 150 pixels apart.
        /// </summary>
        private void drawQuest()
        {
            string text = this._D.getText().getText(53);
            _DrawSlave.draw(text, new Vector2(350, 60), Color.Black, 1f);
            //cartes
            for (int j = 0; j < 3; j++)
            {
                // The thumbnail for map j is cell (0, j) of the hex sheet, read as an 8x8 grid.
                _DrawSlave.setRectangle(_DrawSlave._THex, 0, j, 8, 8);
                _DrawSlave.draw(_DrawSlave._THex, new Vector2(80, 145 + 150 * j), Color.White, 0.4f, 0f);
                //niveaux
                for (int i = 0; i < 8; i++)
                {
                    // Locked levels get a grey overlay. In trial mode every level from index 2 up
                    // is greyed as well, even when unlocked.
                    if (!this._G.getUI().isUnlocked(i, j) || (this._G.trial && i >= 2))
                    {
                        _DrawSlave.setRectangle(_DrawSlave._THUD[1], 0, 1, 1, 2);
                        _DrawSlave.draw(_DrawSlave._THUD[1], new Vector2(125 + 75 * i, 150 + 150 * j), Color.Gray, 0.5f, 0f);
                    }
                    // Slots 0 to 6 show their number and slot 7 is labelled Boss.
                    if (i != 7) { _DrawSlave.draw("" + i, new Vector2(140 + 75 * i, 155 + 150 * j), Color.Black, 0.5f); }
                    else { _DrawSlave.draw("Boss", new Vector2(140 + 75 * i, 155 + 150 * j), Color.Black, 0.5f); }
                    // Only unlocked levels show the icon at decoration index 198, the stored time
                    // and the score.
                    if (this._G.getUI().isUnlocked(i, j))
                    {
                        _DrawSlave.setDecoRectangle(12 * 16 + 6);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(128 + 75 * i, 127 + 150 * j), Color.White, 0.25f, 0f);
                        _DrawSlave.draw(":" + this._D.getTime(i, j), new Vector2(150 + 75 * i, 125 + 150 * j), Color.Black, 0.5f);
                        _DrawSlave.draw("" + this._D.getScore(i, j), new Vector2(130 + 75 * i, 182 + 150 * j), Color.Black, 0.5f);
                    }
                }
                text = this._D.getText().getText(62 + j);
                _DrawSlave.draw(text, new Vector2(10, 155 + 150 * j), Color.Black, 0.5f);
            }
        }

        /// <summary>
        /// The selected button's X picks the page. Column 0 lists the credit texts in heading and
        /// indented pairs. Column n of 1 or more shows image _TPub[n - 1] at the screen origin, so
        /// column 2 shows _TPub[1].
        /// </summary>
        private void drawCredits()
        {
            Point p = this._G.getUI().getButton().getActual();
            if (p.X == 0)
            {
                string text = this._D.getText().getText(32);
                _DrawSlave.draw(text, new Vector2(80, 70), Color.Black, 0.75f);
                text = this._D.getText().getText(33);
                _DrawSlave.draw(text, new Vector2(100, 100), Color.Black, 0.75f);
                text = this._D.getText().getText(50);
                _DrawSlave.draw(text, new Vector2(80, 140), Color.Black, 0.75f);
                text = this._D.getText().getText(51);
                _DrawSlave.draw(text, new Vector2(100, 170), Color.Black, 0.75f);
                text = this._D.getText().getText(48);
                _DrawSlave.draw(text, new Vector2(80, 210), Color.Black, 0.75f);
                text = this._D.getText().getText(49);
                _DrawSlave.draw(text, new Vector2(100, 240), Color.Black, 0.75f);
                text = this._D.getText().getText(60);
                _DrawSlave.draw(text, new Vector2(80, 280), Color.Black, 0.75f);
                text = this._D.getText().getText(61);
                _DrawSlave.draw(text, new Vector2(100, 310), Color.Black, 0.75f);
                text = this._D.getText().getText(65);
                _DrawSlave.draw(text, new Vector2(80, 350), Color.Black, 0.75f);
                text = this._D.getText().getText(66);
                _DrawSlave.draw(text, new Vector2(100, 380), Color.Black, 0.75f);
                text = this._D.getText().getText(34);
                _DrawSlave.draw(text, new Vector2(80, 450), Color.Black, 0.75f);
                text = this._D.getText().getText(35);
                _DrawSlave.draw(text, new Vector2(100, 480), Color.Black, 0.75f);
                text = this._D.getText().getText(36);
                _DrawSlave.draw(text, new Vector2(80, 510), Color.Black, 0.75f);
            }
            else
            {
                _DrawSlave.setRectangle(_DrawSlave._TPub[p.X - 1]);
                _DrawSlave.draw(_DrawSlave._TPub[p.X - 1], new Vector2());
            }
            drawNext();
        }

        /// <summary>
        /// Two five-step volume bars, music from x 270 and sound from x 570. Each step is drawn
        /// grey, then drawn again without a tint when it is reached.
        /// </summary>
        private void drawOptions()
        {
            for (int i = 0; i < 5; i++)
            {
                _DrawSlave.setRectangle(_DrawSlave._TLevel[i], 0, 0, 1, 2);
                Vector2 pos = new Vector2(270 + i * 16, 115);
                _DrawSlave.draw(_DrawSlave._TLevel[i], pos, Color.Gray, 1f, 0f);
                // A step i is lit when volume / 0.25 >= i. Volume 0.5 gives 2, which lights steps
                // 0 to 2. Step 0 stays lit even at volume 0.
                if (this._D.getSound().getMusicVolume() / 0.25f >= i) { _DrawSlave.draw(_DrawSlave._TLevel[i], pos); }
                pos = new Vector2(570 + i * 16, 115);
                _DrawSlave.draw(_DrawSlave._TLevel[i], pos, Color.Gray, 1f, 0f);
                if (this._D.getSound().getSoundVolume() / 0.25f >= i) { _DrawSlave.draw(_DrawSlave._TLevel[i], pos); }
            }
        }

        /// <summary>
        /// Controller setup page with four columns, 200 pixels apart. It stacks panels by control
        /// type and then shows either join instructions for empty slots or the controller picture
        /// and bindings for players.
        /// </summary>
        private void drawController()
        {
            bool paused = this._G.getUI().inPause();
            //dessine les zones des template
            if (paused)
            {
                for (int j = 0; j < 4; j++)
                {
                    _DrawSlave.setRectangle(_DrawSlave._TControl, 0, 0, 1, 3);
                    _DrawSlave.draw(_DrawSlave._TControl, new Vector2(20 + 200 * j, 40), Color.LightGray, 1.1f, 0f);

                }
            }
            for (int j = 0; j < 4; j++)
            {
                Vector2 pos = new Vector2(50 + 200 * j, 60);
                int val = this._G.getUI().getControl(j);
                // Control type 0 gets four extra panels 110 pixels apart. Type 2 gets a single
                // panel at y 220.
                if (val == 0)
                {
                    for (int i = 1; i < 5; i++)
                    {
                        _DrawSlave.setRectangle(_DrawSlave._TControl, 0, i, 1, 5);
                        _DrawSlave.draw(_DrawSlave._TControl, new Vector2(20 + 200 * j, 40 + i * 110), Color.LightGray, 1.1f, 0f);
                    }
                }
                if (val == 2)
                {
                    for (int i = 1; i < 2; i++)
                    {
                        _DrawSlave.setRectangle(_DrawSlave._TControl, 0, 1, 1, 4);
                        _DrawSlave.draw(_DrawSlave._TControl, new Vector2(20 + 200 * j, 220), Color.LightGray, 1.1f, 0f);
                    }
                }
                // An empty slot shows join texts 52, 25 and 27 with a Start icon. Text 26 is added
                // on PC only.
                if (!this._G.getUI().isPlaying(j))
                {
                    if (!paused)
                    {
                        _DrawSlave.draw(this._D.getText().getText(52), new Vector2(pos.X + 10, pos.Y + 15), Color.Black, 0.6f);
                        _DrawSlave.draw(this._D.getText().getText(25), new Vector2(pos.X + 10, pos.Y + 250), Color.Black, 0.4f);
                        _DrawSlave.setRectangle(_DrawSlave._TStart, 1, 2, 2, 3);
                        _DrawSlave.draw(_DrawSlave._TStart, new Vector2(pos.X + 30, pos.Y + 250), Color.White, 1f, 0f);
                        if (!this._G.XBOX) { _DrawSlave.draw(this._D.getText().getText(26), new Vector2(pos.X + 10, pos.Y + 280), Color.Black, 0.4f); }
                        _DrawSlave.draw(this._D.getText().getText(27), new Vector2(pos.X + 10, pos.Y + 310), Color.Black, 0.4f);
                    }
                }
                else
                {
                    if (!paused)
                    {
                        // The picture index is val - 1, so this branch relies on a playing slot
                        // having a control type of at least 1.
                        _DrawSlave.setRectangle(_DrawSlave._TController[val - 1]);
                        _DrawSlave.draw(_DrawSlave._TController[val - 1], new Vector2(pos.X + 30, pos.Y + 15), Color.White, 0.2f, 0f);
                    }
                    if (val == 1 ||  val == 2)
                    {
                        // Three action icons, decoration 98, 117 and 133, sit beside the binding
                        // rows at y 398, 432 and 468 for both keyboard and gamepad players.
                        _DrawSlave.setDecoRectangle(98);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(45 + 200 * j, 398), Color.White, 0.3f, 0f);
                        _DrawSlave.setDecoRectangle(117);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(45 + 200 * j, 432), Color.White, 0.3f, 0f);
                        _DrawSlave.setDecoRectangle(133);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(45 + 200 * j, 468), Color.White, 0.3f, 0f);
                        if (val == 1)
                        {
                            // Key slots 2 to 5 are laid out as a cross: 2 at the top, 3 and 4 to
                            // the left and right, 5 below. Slots 8, 9 and 7 follow in the action
                            // rows.
                            string text = this._G.getUI().getKey(j, 2);
                            _DrawSlave.draw(text, new Vector2(85 + 200 * j, 253), Color.Black, 0.5f);
                            text = this._G.getUI().getKey(j, 3);
                            _DrawSlave.draw(text, new Vector2(45 + 200 * j, 288), Color.Black, 0.5f);
                            text = this._G.getUI().getKey(j, 4);
                            _DrawSlave.draw(text, new Vector2(125 + 200 * j, 288), Color.Black, 0.5f);
                            text = this._G.getUI().getKey(j, 5);
                            _DrawSlave.draw(text, new Vector2(85 + 200 * j, 323), Color.Black, 0.5f);
                            text = this._G.getUI().getKey(j, 8);
                            _DrawSlave.draw(text, new Vector2(85 + 200 * j, 398), Color.Black, 0.5f);
                            text = this._G.getUI().getKey(j, 9);
                            _DrawSlave.draw(text, new Vector2(85 + 200 * j, 433), Color.Black, 0.5f);
                            text = this._G.getUI().getKey(j, 7);
                            _DrawSlave.draw(text, new Vector2(85 + 200 * j, 468), Color.Black, 0.5f);
                        }
                        if (val == 2)
                        {
                            // Gamepad players see button cells 2, 0 and 3 in the three action
                            // rows.
                            _DrawSlave.setRectangle(_DrawSlave._TABXY, 2, 0, 4, 1);
                            _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(85 + 200 * j, 402), Color.White, 0.4f, 0f);
                            _DrawSlave.setRectangle(_DrawSlave._TABXY, 0, 0, 4, 1);
                            _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(85 + 200 * j, 437), Color.White, 0.4f, 0f);
                            _DrawSlave.setRectangle(_DrawSlave._TABXY, 3, 0, 4, 1);
                            _DrawSlave.draw(_DrawSlave._TABXY, new Vector2(85 + 200 * j, 472), Color.White, 0.4f, 0f);
                        }
                    }
                }

            }
        }
        #endregion

        #region Draw Logo
        /// <summary>
        /// Draws the title panel and the game name, using an empty string when gameName is null.
        /// </summary>
        internal void DrawLogo()
        {
            _DrawSlave.setRectangle(_DrawSlave._THUD[0], 0, 1, 1, 2);
            _DrawSlave.draw(_DrawSlave._THUD[0], new Vector2(200, 400), Color.White, 1.5f, 0f);
            _DrawSlave.draw(this._G.gameName ?? "", new Vector2(245, 415), Color.Black, 1.25f);
        }
        #endregion

        #region Draw Menu Help
        /// <summary>
        /// Three help pages chosen by the selected button's X, each followed by the next prompt.
        /// </summary>
        private void drawMenuHelp()
        {
            string text = "";
            Point p = this._G.getUI().getButton().getActual();
            if (p.X == 0)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Page 0 shows four stat headings, texts 28 to 31. Each is followed by the six
                    // icons of decoration row 6 + j, the same rows drawStat uses for equipment.
                    text = this._D.getText().getText(28 + j);
                    _DrawSlave.draw(text, new Vector2(40, 60 + 125 * j), Color.Black, 0.75f);
                    for (int i = 0; i < 6; i++)
                    {
                        _DrawSlave.setDecoRectangle((6 + j) * 16 + i);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(110 + 50 * i, 100 + 125 * j), Color.White, 0.35f, 0f);
                    }
                }
            }
            if (p.X == 1)
            {
                for (int i = 0; i < 6; i++)
                {
                    for (int o = 0; o < 2; o++)
                    {
                        // Page 1 draws two skill icons from rows 10 and 11 on each side. Row i
                        // uses index i + 1 on the left and i + 7 on the right, so row 0 uses 161,
                        // 177, 167 and 183. Its description is text 19 + i.
                        _DrawSlave.setDecoRectangle((10 + o) * 16 + i + 1);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(30 + 50 * o, 100 + 75 * i), Color.White, 0.5f, 0f);
                        _DrawSlave.setDecoRectangle((10 + o) * 16 + i + 1 + 6);
                        _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(130 + 50 * o, 100 + 75 * i), Color.White, 0.5f, 0f);
                    }
                    text = this._D.getText().getText(19 + i);
                    _DrawSlave.draw(" : " + text, new Vector2(230, 100 + 75 * i), Color.Black, 0.75f);
                }
            }
            if (p.X == 2)
            {
                for (int i = 0; i < 5; i++)
                {
                    // Page 2 lists five items with icons 193 to 197, a title from text 9 + i and a
                    // description from text 54 + i.
                    _DrawSlave.setDecoRectangle(192 + i + 1);
                    _DrawSlave.draw(_DrawSlave._TDeco, new Vector2(80, 60 + 100 * i), Color.White, 0.5f, 0f);
                    text = this._D.getText().getText(9 + i);
                    _DrawSlave.draw(text, new Vector2(130, 60 + 100 * i), Color.Black, 0.75f);
                    text = this._D.getText().getText(54 + i);
                    _DrawSlave.draw(text, new Vector2(130, 90 + 100 * i), Color.Black, 0.75f);
                }
            }
            drawNext();
        }
        #endregion

        #region Draw Buttons
        /// <summary>
        /// Draws every button of the current menu grid. The grid is info.X columns by info.Y rows,
        /// and each button is looked up by its linear index.
        /// </summary>
        private void drawButtons()
        {
            Button b = this._G.getUI().getButton();
            Vector2 pos;
            float scale;
            Texture2D texture;
            string text;
            Point info = b.getInfo();
            for (int i = 0; i < info.X; i++)
            {
                for (int j = 0; j < info.Y; j++)
                {
                    // Linear index is column + row * columns. In a 3-column grid, column 1 of row
                    // 2 gives 7.
                    int val = i + j * info.X;
                    pos = b.getPos(val);
                    scale = b.getScale(val);
                    texture = _DrawSlave.getHUDPicture(b.getKind(val));

                    // The selected button and all other buttons pick different cells of their
                    // two-cell texture, which is how the selection is shown.
                    if (b.getActual() == new Point(i, j))
                    {
                        _DrawSlave.setRectangle(texture, 0, 0, 1, 2);
                    }
                    else
                    {
                        _DrawSlave.setRectangle(texture, 0, 1, 1, 2);
                    }
                    _DrawSlave.draw(texture, pos, Color.White, scale, 0f);
                    text = b.getText(val);
                    // The label offset grows with the button scale, so it stays in the same place
                    // on larger buttons.
                    _DrawSlave.draw(text, new Vector2(pos.X + 15 * scale, pos.Y + 5 * scale), Color.Black, scale);
                }
            }
        }
        #endregion

        // The main draw function, calls the appropriate helper draw function.
        internal void draw(SpriteBatch batch)
        {
            // All drawing in this frame happens between begin and end on the helper, so nothing
            // may be drawn after end.
            _DrawSlave.begin(batch);

            _DrawSlave.setRectangle(_DrawSlave._TBack[0]);
            // coef is always 0, so the background is always _TBack[0].
            int coef = 0; //deco //eau //sable
            if (!this._G.XBOX)
            {
                // The PC scale is stored on Game1 as the window height over 600 before anything
                // else is drawn. A 900-pixel-high window gives 1.5.
                this._G.setScale(batch.GraphicsDevice.Viewport.Height / 600f);
                _DrawSlave.draw(_DrawSlave._TBack[coef], new Vector2(), Color.LightGray, 0.5f, 0f);
            }
            else
            {
                // On Xbox the background is cleared and drawn in _ViewPort. The device is then
                // switched to _ViewPortXBOX, which the rest of the frame draws into.
                batch.GraphicsDevice.Viewport = this._G._ViewPort;
                batch.GraphicsDevice.Clear(Color.CornflowerBlue);
                _DrawSlave.draw(_DrawSlave._TBack[coef], new Vector2(), Color.LightGray, 0.575f, 0f);

                batch.GraphicsDevice.Viewport = this._G._ViewPortXBOX;
            }

            // Which type of drawing is being used?
            if (this._G.getUI().inMenu())
            {
                // Draw the main menu items.
                DrawMenu();
            }
            else
            {
                // Draw the overworld objects.
                this._DrawGame.draw();

                // Draws the heads-up display (player statistics) and dialogue boxes.
                this.DrawFullInterface();
            }

            // Closes the batch opened at the start of this method.
            _DrawSlave.end(batch);
        }

        /// <summary>
        /// Used only outside menus: the player panels are drawn first, then the dialogue box.
        /// </summary>
        private void DrawFullInterface()
        {
            this.drawInterface();
            this.drawDialogue();
        }
    }
}
