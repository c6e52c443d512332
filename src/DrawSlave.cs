/*
 * Loads the game's textures and fonts and draws sprites and text through a shared SpriteBatch,
 * multiplying every position and size by the game's scale factor. A caller runs Load once. Each
 * frame it then calls begin, which stores and opens the batch, picks a source region with one of
 * the set*Rectangle methods, makes any number of draw calls that reuse that region, and closes
 * with end. It also maps HUD kinds to textures and team numbers to colours.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Diplomatie
{
    class DrawSlave
    {
        //*variable
        Game1 _G;
        Data _D;
        SpriteBatch _Batch;
        SpriteFont _Font;
        SpriteFont _Font2;
        /// <summary>
        /// Source region used by every texture draw call. It keeps whatever the last set*Rectangle
        /// call chose, so a draw without a new set call reuses the previous region.
        /// </summary>
        Rectangle _Rect;
        public Texture2D[] _TBack;
        public Texture2D[] _TPub;
        public Texture2D[] _THUD;
        public Texture2D[] _TController;
        public Texture2D _TDeco;
        /// <summary>
        /// _TAttack and _TNPC hold two textures per index: column 0 is the plain asset and column 1
        /// is the asset whose name ends in "c".
        /// </summary>
        public Texture2D[,] _TAttack;
        public Texture2D _THealth;
        public Texture2D[] _TCountry;
        public Texture2D[] _TLevel;
        public Texture2D[,] _TNPC;
        int _NPCNb = 30;
        int _AttackNb = 18;
        public Texture2D _TSelect;
        public Texture2D _THex;
        public Texture2D _TStat;
        public Texture2D _TMini;
        public Texture2D _TDamage;
        public Texture2D _TControl;
        public Texture2D _TABXY;
        public Texture2D _TStart;

        /// <summary>
        /// Size of one cell in the deco sheet, which is treated as a 16 by 16 grid; it is only
        /// valid after Load.
        /// </summary>
        public Point _DecoRect;
        //*constructor
        public DrawSlave(Game1 G, Data D)
        {
            _G = G;
            _D = D;
            _TBack = new Texture2D[2];
            _TPub = new Texture2D[3];
            _THUD = new Texture2D[5];
            _TController = new Texture2D[2];
            _TNPC = new Texture2D[_NPCNb, 2];
            _TAttack = new Texture2D[_AttackNb, 2];
            _TCountry = new Texture2D[2];
            _TLevel = new Texture2D[6];
        }
        //*fun
        public void Load(ContentManager content)
        {
            // The XBOX flag picks different assets for slots 0 and 2, while slot 1 is the same on
            // both.
            if (_G.XBOX)
                _TPub[0] = content.Load<Texture2D>("HUD/back/Pioneerz");
            else
                _TPub[0] = content.Load<Texture2D>("HUD/back/LittleKingdomPC");
            _TPub[1] = content.Load<Texture2D>("HUD/back/FallOfTheGod");
            if (_G.XBOX)
                _TPub[2] = content.Load<Texture2D>("HUD/back/LittleKingdom");
            else
                _TPub[2] = content.Load<Texture2D>("HUD/back/DarkSeal");

            _TBack[0] = content.Load<Texture2D>("HUD/back/foret");
            _TBack[1] = content.Load<Texture2D>("HUD/back/menu");

            _THUD[0] = content.Load<Texture2D>("HUD/4x1");
            _THUD[1] = content.Load<Texture2D>("HUD/2x1");
            _THUD[2] = content.Load<Texture2D>("HUD/1x1");
            _THUD[3] = content.Load<Texture2D>("HUD/1x2");
            _THUD[4] = content.Load<Texture2D>("HUD/dial");

            _TController[0] = content.Load<Texture2D>("HUD/key");
            _TController[1] = content.Load<Texture2D>("HUD/pad");

            _THex = content.Load<Texture2D>("ground/Hex");
            _TStat = content.Load<Texture2D>("HUD/Stat");
            _TMini = content.Load<Texture2D>("HUD/Mini");
            _TControl = content.Load<Texture2D>("HUD/Control");
            _TDamage = content.Load<Texture2D>("HUD/Damage");

            _TABXY = content.Load<Texture2D>("HUD/ABXY");
            _TStart = content.Load<Texture2D>("HUD/Start");

            _Font = content.Load<SpriteFont>("Texture");
            _Font2 = content.Load<SpriteFont>("Damage");

            _TDeco = content.Load<Texture2D>("ground/deco");
            // Must come after the deco texture is loaded. Integer division drops leftover pixels,
            // so a 1000-pixel-wide sheet gives 62-pixel cells.
            _DecoRect = new Point(_TDeco.Width / 16, _TDeco.Height / 16);
            // Each index i loads two assets, "i" and "i" followed by "c". The loop counts must
            // match the assets present, or the content manager throws.
            for (int i = 0; i < _NPCNb; i++)
            {
                _TNPC[i, 0] = content.Load<Texture2D>("NPC/" + i);
                _TNPC[i, 1] = content.Load<Texture2D>("NPC/" + i + "c");
                
            }
            for (int i = 0; i < _AttackNb; i++)
            {
                _TAttack[i, 0] = content.Load<Texture2D>("attack/" + i);
                _TAttack[i, 1] = content.Load<Texture2D>("attack/" + i + "c");
            }


            _THealth = content.Load<Texture2D>("HUD/health");
            _TSelect = content.Load<Texture2D>("NPC/select");

            for (int i = 0; i < 2; i++)
            {
                _TCountry[i] = content.Load<Texture2D>("langage/country" + i);
            }
            for (int i = 0; i < 6; i++)
            {
                _TLevel[i] = content.Load<Texture2D>("HUD/level" + i);
            }
        }
        public void setRectangle(Texture2D image)
        {
            _Rect = new Rectangle(0, 0, image.Width, image.Height);
        }
        /// <summary>
        /// Cuts the image into a maxX by maxY grid and selects cell (x, y). A 512 by 256 image with
        /// maxX 8 and maxY 4 gives 64 by 64 cells, and x 3, y 1 then starts at (192, 64).
        /// </summary>
        public void setRectangle(Texture2D image, int x, int y, int maxX, int maxY)
        {
            int width = image.Width / maxX;
            int height = image.Height / maxY;
            _Rect = new Rectangle(x * width, y * height, width, height);
        }
        public void setDecoRectangle(int deco)
        {
            // Row-major index into the 16-wide grid: deco 37 gives column 5 and row 2.
            _Rect = new Rectangle(deco % 16 * _DecoRect.X, deco / 16 * _DecoRect.Y, _DecoRect.X, _DecoRect.Y);
        }
        internal void setHexRectangle(int ground)
        {
            // Ground tiles form an 8 by 8 grid in the hex texture; ground 19 selects column 3, row
            // 2.
            setRectangle(_THex, ground % 8, ground / 8, 8, 8);
        }

        //overload
        private void doDraw(Texture2D image, Vector2 pos, Rectangle rect, Color c, float rot, Vector2 origin, float scale)
        {
            // Both the position and the scale are multiplied by the game scale, so callers work in
            // unscaled coordinates. The origin is left alone because SpriteBatch measures it in
            // source pixels.
            pos = new Vector2(pos.X * _G.getScale(), pos.Y * _G.getScale());
            _Batch.Draw(image, pos, rect, c, rot, origin, scale * _G.getScale(), SpriteEffects.None, 0);
        }
        private void doDraw(String s, Vector2 pos, Color c, float scale)
        {
            pos = new Vector2(pos.X * _G.getScale(), pos.Y * _G.getScale());
            _Batch.DrawString(_Font, s, pos, c, 0, Vector2.Zero, scale * _G.getScale(), SpriteEffects.None, 0);
        }

        internal void draw(Texture2D image, Vector2 pos)
        {
            doDraw(image, pos, _Rect, Color.White, 0, Vector2.Zero, 1);
        }
        internal void draw(Texture2D image, Vector2 pos, Color c, float scale, float rot)
        {
            doDraw(image, pos, _Rect, c, rot, Vector2.Zero, scale);
        }
        internal void draw(Texture2D image, Vector2 pos, Color c, float scale, float rot, Vector2 origin)
        {
            doDraw(image, pos, _Rect, c, rot, origin, scale);
        }
        /*
         * draw() pour écrire 
         */
        public void draw(String s, Vector2 pos)
        {
            doDraw(s, pos, Color.White, 1);
        }
        public void draw(String s, Vector2 pos, Color c, float scale)
        {
            doDraw(s, pos, c, scale);
        }
        /// <summary>
        /// Same path as the text draw, but with the second font.
        /// </summary>
        public void draw2(String s, Vector2 pos, Color c, float scale)
        {
            pos = new Vector2(pos.X * _G.getScale(), pos.Y * _G.getScale());
            _Batch.DrawString(_Font2, s, pos, c, 0, Vector2.Zero, scale * _G.getScale(), SpriteEffects.None, 0);
        }
        /*
         * texture du HUD
         */
        internal Texture2D getHUDPicture(int kind)
        {
            // Kinds 0..4 are HUD frames, 5..6 language flags, 7..12 level icons; anything else
            // falls back to the first background.
            if (kind < 5)
                return _THUD[kind];
            if (kind < 7)
                return _TCountry[kind - 5];
            if (kind < 13)
                return _TLevel[kind - 7];
            return _TBack[0];
        }

        /*
         * Begin And Close blend
         */
        internal void begin(SpriteBatch batch)
        {
            // The batch is kept so that draw calls made between begin and end can use it; any draw
            // before the first begin finds _Batch null.
            _Batch = batch;
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
        }
        internal void end(SpriteBatch batch)
        {
            batch.End();
        }
        internal Color getTeamColor(int team)
        {
            // Teams 0 to 17 form three groups of six, and each group uses its own low and high
            // channel values from getMinMax.
            int type = team / 6;
            Point minMax = getMinMax(type);
            // Teams 18, 19 and 20 are fixed black, grey and white. They are tested after getMinMax
            // because their group index 3 has no range.
            if (team == 18)
                return new Color(0, 0, 0);
            if (team == 19)
                return new Color(128, 128, 128);
            if (team == 20)
                return new Color(255, 255, 255);
            // Turns the team into its position 1 to 6 within the group. The three bits of that
            // position pick which channels take the high value: bit 0 blue, bit 1 red, bit 2
            // green. Team 0 becomes 1, giving (0, 0, 128); team 7 is position 2 of group 1, giving
            // (255, 0, 0).
            team = team - type * 6 + 1;
            int r, g, b;
            r = minMax.X;
            g = minMax.X;
            b = minMax.X;
            if ((team % 2) == 1)
                b = minMax.Y;
            if ((team / 2) % 2 == 1)
                r = minMax.Y;
            if ((team / 4) % 2 == 1)
                g = minMax.Y;

            return new Color(r, g, b);
        }
        /// <summary>
        /// Low and high channel values per group: 0 and 128, 0 and 255, or 128 and 255.
        /// </summary>
        private Point getMinMax(int type)
        {
            if (type == 0)
                return new Point(0, 128);
            else if (type == 1)
                return new Point(0, 255);
            else if (type == 2)
                return new Point(128, 255);
            return new Point(-1, -1);
        }
    }
}
