/*
 * Renders the visible part of the hex map each frame. drawCase walks the window's visible cell
 * range three times, so every ground tile is issued before any decoration, and every decoration
 * before units, attacks and floating text. Cell positions come from Data. Units and attacks use
 * their own pixel positions instead. Both are shifted by the window origin into screen coordinates
 * and passed to DrawSlave, which holds the textures and picks sheet frames through its
 * set...Rectangle calls. Health bars share one texture, which is rewritten for each unit right
 * before that unit's bar is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DataType;

namespace Diplomatie
{
    class DrawGame
    {
        /// <summary>
        /// The game object is used here only through its UI, to ask whether a unit is being played.
        /// Data supplies the map, units, attacks, window and texts, and DrawSlave holds every
        /// texture and does the actual drawing.
        /// </summary>
        Game1 _G;
        Data _D;
        DrawSlave _DrawSlave;

        public DrawGame(Game1 G, Data D, DrawSlave drawSlave)
        {
            _G = G;
            _D = D;
            _DrawSlave = drawSlave;
        }

        internal void draw()
        {
            drawCase();
        }

        private void drawCase()        
        {
            Window win = _D.getWindow();
            Point start = win.getStartCase();
            Point end = win.getEndCase();
            Vector2 startPos = win.getStart();
            // The origin is the window start plus half a cell. Subtracting it from caseToPos gives
            // the screen position used for ground and deco. Units and attacks subtract only the
            // window start from their own positions.
            startPos = new Vector2(startPos.X + _D.getCaseSize().X / 2, startPos.Y + _D.getCaseSize().Y / 2);
            Vector2 caseScreenPos;
            Point pos;
            // k selects the layer: 0 for ground, 1 for deco, 2 for units and attacks. The whole
            // visible range is finished at one layer before the next layer begins.
            for (int k = 0; k < 3; k++)
            {
                for (int y = start.Y; y <= end.Y; y++)
                {
                    for (int x = start.X; x <= end.X; x++)
                    {

                        pos = new Point(x, y);
                        // Cells of the visible range that fall outside the map are skipped.
                        if (_D.getMap().inBorder(pos))
                        {
                            caseScreenPos = _D.caseToPos(pos);
                            caseScreenPos = new Vector2(caseScreenPos.X - startPos.X, caseScreenPos.Y - startPos.Y);
                            if (k == 0)
                            {
                                drawBackLayer(pos, caseScreenPos);
                            }
                            if (k == 1)
                            {
                                drawMiddlePicture(pos, caseScreenPos);
                            }
                            if (k == 2)
                            {
                                drawFrontPicture(pos, caseScreenPos);
                            }
                        }
                    }
                }
            }
        }

        private void drawFrontPicture(Point pos, Vector2 screenPos)
        {
            // -1 means no unit stands on the cell. Attacks are checked on every cell, whether or
            // not a unit is there.
            if (_D.getMap().getNPC(pos) != -1)
            {
                drawNPC(pos);
            }
            drawAttack(pos);
        }

        private void drawMiddlePicture(Point pos, Vector2 screenPos)
        {
            if (_D.getMap().getDeco(pos) != -1)
            {
                drawDeco(pos, screenPos);
            }
        }

        private void drawAttack(Point pos)
        {
            // Each cell holds up to ten attack slots, and -1 marks an empty one.
            for(int i = 0 ; i<10 ; i++){
                int att = _D.getMap().getAttack(pos, i);
                if(att!=-1){
                    int dir = _D.getAttack().getDirection(att); 
                    int kind = _D.getAttack().getPicture(att);
                    // An attack sheet holds five frames in a row, so one frame is a fifth of the
                    // texture width.
                    Point attSize = new Point(_DrawSlave._TAttack[kind, 0].Width / 5, _DrawSlave._TAttack[kind, 0].Height); //taille d'une image

                    Window win = _D.getWindow();
                    Vector2 start = win.getStart();

                    // The attack is placed by its own position rather than the cell centre, so it
                    // shows wherever it has moved to between cells.
                    Vector2 pos2 = _D.getAttack().getPos(att);
                    pos2 = new Vector2(pos2.X - start.X, pos2.Y - start.Y);
                    int attNPC = _D.getAttack().getNPC(att);
                    // Red is used for attacks from NPCs that are not being played.
                    int color = (int)eColor.Red;
                    if (_G.getUI().isPlaying(attNPC))
                    {
                        color = _D.getInfo().getColor(attNPC);
                    }
                    Color teamColor = _DrawSlave.getTeamColor(color);
                    int pas = _D.getAttack().getAnimationPas(att);
                    // Directions are sixty degrees apart, and direction 1 is unrotated. For
                    // example, direction 4 gives (4-1)*π/3 = π, a half turn. Picture kind 9 is
                    // never rotated.
                    float angle = (float)((dir - 1) * Math.PI / 3);
                    if (kind == 9)
                    {
                        angle = 0;
                    }
                    // Selects frame pas from a grid of 5 columns by 1 row, and both draws below
                    // use it. Index 0 is drawn untinted and index 1 is tinted with the team
                    // colour. Both are rotated about the frame centre.
                    _DrawSlave.setRectangle(_DrawSlave._TAttack[kind, 0], pas, 0, 5, 1);
                    _DrawSlave.draw(_DrawSlave._TAttack[kind, 0], pos2, Color.White, 0.5f, angle, new Vector2(attSize.X / 2, attSize.Y / 2));
                    _DrawSlave.draw(_DrawSlave._TAttack[kind, 1], pos2, teamColor, 0.5f, angle, new Vector2(attSize.X / 2, attSize.Y / 2));
                }
            }            
        }

        private void drawBackLayer(Point pos, Vector2 screenPos)
        {
            drawGround(pos, screenPos);
        }

        private void drawGround(Point pos, Vector2 screenPos)            
        {
            int ground = _D.getMap().getGround(pos);
            Color col = Color.White;
            // Cells that are not free and have no unit on them are dimmed to dark gray. A cell
            // blocked only by a unit keeps its normal colour.
            if (!_D.getMap().isFree(pos)  && _D.getMap().getNPC(pos) == -1)
            {
                col = Color.DarkGray;
            }
            _DrawSlave.setHexRectangle(ground);
            _DrawSlave.draw(_DrawSlave._THex, screenPos, col, 0.55f, 0);
            // An exit marker is drawn only when the dungeon has a neighbouring room in that
            // direction and getWay reports a path there.
            int exit = _D.getMap().getExit(pos);
            if (exit != -1)
            {
                Point dungeonPos = _D.getDungeon().getMapPos();
                bool path = _D.getDungeon().getWay(dungeonPos, exit);
                dungeonPos = _D.getDungeon().getNeighbor(dungeonPos, exit, false);
                if (dungeonPos.X != -1)
                {
                    if (path)
                    {
                        // Exit e is rotated by π/2 + (e+1)·π/3. For example, exit 2 gives π/2 + π
                        // = 3π/2.
                        float angle = (float)((Math.PI / 2) + (Math.PI / 3) * (exit + 1));
                        // The deco sheet is divided into a 32 by 32 grid of frames, so one frame
                        // is 1/32 of each dimension.
                        Vector2 exitSize = new Vector2(_DrawSlave._TDeco.Width / 32, _DrawSlave._TDeco.Height / 32); //taille d'une image
                        Vector2 pos2 = new Vector2(screenPos.X + exitSize.X / 2, screenPos.Y + exitSize.Y / 2);
                        col = _D.getDungeon().getExitColor(dungeonPos);
                        _DrawSlave.setDecoRectangle(224);
                        _DrawSlave.draw(_DrawSlave._TDeco, pos2, col, 0.6f, angle, exitSize);
                        int NPC = _D.getMap().getNPC(pos);
                        // A played unit standing on the exit gets a second, cyan copy of the
                        // marker, drawn after the room-coloured one.
                        if (NPC != -1 && _G.getUI().isPlaying(NPC))
                        {
                            _DrawSlave.setDecoRectangle(224);
                            _DrawSlave.draw(_DrawSlave._TDeco, pos2, Color.Cyan, 0.6f, angle, exitSize);
                        }
                    }
                }
            }
        }

        private void drawDeco(Point pos, Vector2 screenPos)
        {
            int deco = _D.getMap().getDeco(pos);
            _DrawSlave.setDecoRectangle(deco);
            Vector2 pos2 = new Vector2(screenPos.X + 3, screenPos.Y + 5);
            _DrawSlave.draw(_DrawSlave._TDeco, pos2, Color.White, 0.45f, 0);
        }

        private void drawNPC(Point pos)
        {
            Window win = _D.getWindow();
            Vector2 start = win.getStart();

            int numP = _D.getMap().getNPC(pos);
            // Units are placed by their own position, not the cell's. Messages are drawn even for
            // dead units, so pending numbers still show.
            Vector2 screenPos = _D.getNPC().getPos(numP);

            screenPos = new Vector2(screenPos.X - start.X, screenPos.Y - start.Y);

            if (_D.getNPC().isAlive(numP))
            {
                drawUnit(numP, screenPos);
            }
            
            drawNPCMessage(numP, screenPos);            
        }

        public void drawUnit(int num, Vector2 screenPos) 
        {
            NPC NPC = _D.getNPC();
            Info info = _D.getInfo();
            Vector2 NPCSize;
            int classe = NPC.getClasse(num);
            int direction = NPC.getDirection(num);
            float scale = info.getScale(classe);
            int kind = info.getPicture(classe);
            int color = info.getColor(classe);            
            // Unit sheets have 4 columns and 6 rows, and NPCSize is one frame after scaling.
            NPCSize.X =_DrawSlave._TNPC[kind, 0].Width * scale / 4; //taille d'une image
            NPCSize.Y = _DrawSlave._TNPC[kind, 0].Height * scale / 6;
            
            // Moves the frame left by half its width and up by three quarters of its height, so it
            // stands over the unit's position. Units that are not being played are lowered 10 more
            // pixels.
            screenPos = new Vector2(screenPos.X - NPCSize.X/2, screenPos.Y - 3 * NPCSize.Y/4);

            if (!_G.getUI().isPlaying(num))
            {
                screenPos = new Vector2(screenPos.X, screenPos.Y + 10);             
            }
            Point animation = _D.getNPC().getAnimation(num);
            // The column is the animation step. The row adds 3 for directions 3 and above through
            // integer division: direction 4 gives 3*(4/3) = 3, while direction 2 gives 0.
            _DrawSlave.setRectangle(_DrawSlave._TNPC[kind,0],animation.X,
                animation.Y + 3 * (direction/3), 4, 6); //endroit du carré dans la feuille

            _DrawSlave.draw(_DrawSlave._TNPC[kind, 0], screenPos, Color.White, scale, 0); //image

            Color teamColor = _DrawSlave.getTeamColor(color);
            _DrawSlave.draw(_DrawSlave._TNPC[kind,1], screenPos, teamColor, scale, 0); //couleur
            // The health bar and special icons are placed relative to the already shifted frame
            // position.
            drawNPCHealth(num, screenPos);
            drawNPCSpecial(num, screenPos);
        }

        private void drawNPCSpecial(int num, Vector2 screenPos)
        {            
            // Each unit has four special slots, with icons spaced 14 pixels apart above the frame.
            // Values of 0 or less show nothing.
            for (int i = 0; i < 4; i++ )
            {
                int special = _D.getNPC().getSpecial(num, i);
                if (special > 0)
                {
                    // Special value 8 has no icon. Other values map to sheet index (10 +
                    // special/8)*16 + special%8 + 6; for example special 3 gives 169.
                    if (special != 8)
                    {
                        Vector2 pos2 = new Vector2(screenPos.X - 7 + i * 14, screenPos.Y - 24);
                        _DrawSlave.setDecoRectangle(((10 + special / 8) * 16) + (special % 8) + 6);
                        _DrawSlave.draw(_DrawSlave._TDeco, pos2, Color.White, 0.3f, 0);
                    }
                }
            }
        }

        public void drawNPCHealth(int num, Vector2 screenPos)
        {
            int HPMax, HP;
            HP = (int)_D.getNPC().getHealth(num);
            HPMax = _D.getNPC().getMaxHealth(num);
            // Bars appear only on damaged units, except for team 0, whose bar is always shown,
            // drawn larger and further left.
            if (HP<HPMax || _D.getNPC().getTeam(num)==0)
            {
                // The bar texture is shared by all units, so it is regenerated for this unit
                // immediately before its draw.
                generateHealthBar(HP,HPMax);
                _DrawSlave.setRectangle(_DrawSlave._THealth);
                if (_D.getNPC().getTeam(num) == 0)
                {
                    Vector2 pos2 = new Vector2(screenPos.X + 2, screenPos.Y - 4);
                    _DrawSlave.draw(_DrawSlave._THealth, pos2, Color.White, 1.5f, 0);
                }
                else
                {
                    Vector2 pos2 = new Vector2(screenPos.X + 6, screenPos.Y - 4);
                    _DrawSlave.draw(_DrawSlave._THealth, pos2, Color.White, 1, 0);
                }
            }
        }

        public void drawBuildingHealth(Point pos, Vector2 screenPos)
        {
            int HPMax, HP;
            // Only deco 25 has a maximum of 500, and every other deco uses 100. No bar is drawn
            // while health equals the maximum.
            HP = _D.getMap().getHealth(pos);            
            int kind = _D.getMap().getDeco(pos);
            HPMax = 100;
            if (kind == 25)
            {
                HPMax = 500;
            }
            if (HP != HPMax)
            {
                generateHealthBar(HP, HPMax);
                _DrawSlave.setRectangle(_DrawSlave._THealth);                
                Vector2 pos2 = new Vector2(screenPos.X, screenPos.Y - 4);
                _DrawSlave.draw(_DrawSlave._THealth, pos2, Color.White, 1, 0);
            }
        }

        private void generateHealthBar(int HP, int HPMax)
        {            
            // Reads the current texels, then overwrites the first 50 as two copies of a 25-column
            // row.
            Color[] color = new Color[50];
            _DrawSlave._THealth.GetData(color);
            // Column i stays green while i*frac < HP, and the rest takes a colour set by the
            // health fraction. With HPMax 100, frac is 4, so HP 60 leaves columns 0 to 14 green
            // and paints columns 15 to 24 yellow, since 60 is at most 75 but above 50.
            float frac = HPMax / 25f;
            for (int i = 0; i < 25; i++)
            {
                Color col = Color.Green;
                if (i * frac >= HP)
                {
                    col = Color.LightGreen;
                    // The thresholds are checked from mildest to most severe, so the lowest
                    // quarter that matches wins. Above three quarters, the emptied part is light
                    // green.
                    if (HP <= HPMax * 3 / 4)
                    {
                        col = Color.Yellow;
                    }
                    if (HP <= HPMax / 2)
                    {
                        col = Color.Orange;
                    }
                    if (HP <= HPMax / 4)
                    {
                        col = Color.Red;
                    }
                }
                color[i] = col;
                color[i + 25] = col;
            }
            // The texture is changed in place, so any later draw of _THealth shows this bar until
            // the next regeneration.
            _DrawSlave._THealth.SetData(color);            
        }

        private void drawNPCMessage(int numP, Vector2 pos)
        {
            for (int i = 0; i < 8; i++)
            {
                // There are eight damage slots. X is the amount and Y a countdown, and a slot is
                // active while Y is positive.
                Point message = _D.getNPC().getDamage(numP, i);
                if (message.Y > 0)
                {
                    // The text rises as Y falls: at Y 40 it sits 13 pixels above the point, and at
                    // Y 10 it sits 43 pixels above.
                    Vector2 pos2 = new Vector2(pos.X - 6, pos.Y-13 - (40 - message.Y));
                    // Positive amounts are drawn red on played units and orange on others.
                    // Negative amounts are shown as their absolute value in light green.
                    if (message.X > 0)
                    {
                        if (_G.getUI().isPlaying(numP))
                        {
                            _DrawSlave.draw2("" + message.X, pos2, Color.Red, 0.45f);
                        }
                        else
                        {
                            _DrawSlave.draw2("" + message.X, pos2, Color.Orange, 0.45f);
                        }
                    }
                    else
                    {
                        _DrawSlave.draw2("" + (message.X * -1), pos2, Color.LightGreen, 0.45f);
                    }
                }
            }
            // Played units also show one timed message. Its X plus 39 indexes the text table, the
            // text is drawn with the suffix " up", and it rises the same way as the damage
            // numbers.
            if (_G.getUI().isPlaying(numP))
            {
                Point message = _D.getNPC().getMessage(numP);
                if (message.Y > 0)
                {
                    String txt = _D.getText().getText(message.X + 39);
                    Vector2 pos2 = new Vector2(pos.X - 20, pos.Y - 13 - (40 - message.Y));
                    _DrawSlave.draw2(txt + " up", pos2, Color.Orange, 0.45f);
                }
            }
        }
    }
}
