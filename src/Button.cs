/*
 * Holds the buttons of each menu page in parallel per-page arrays of 50 slots each, and lays out
 * the fixed menus. reset sizes the arrays for a page count and must run before init. init fills
 * the pages through add, which writes the next free slot of a page and raises its count, so the
 * order of add calls sets each button's index. The getters read the page the UI currently shows,
 * so callers pass only a button index. On every page init fills, the X times Y of _Info equals the
 * number of buttons added there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Diplomatie
{
    //Use to make button
    class Button
    {
        private Game1 _G;
        private Data _D;
        /// <summary>
        /// Stored by setActual and handed back by getActual; this class does nothing else with it.
        /// </summary>
        private Point _Actual;

        /// <summary>
        /// Count of buttons added per page, which is also the next free slot index; a page still at
        /// 0 has had no button added.
        /// </summary>
        private int[] _Nb;//button number

        private int[,] _Kind;//different kind of button


        /// <summary>
        /// Stays false for every slot unless the add overload with an inactif flag set it, since
        /// reset allocates fresh arrays.
        /// </summary>
        bool[,] _Inactif; //inactive button

        Vector2[,] _Pos; //button pos
        Vector2[,] _Size; //button size

        float[,] _Scale; //button scale
        string[,] _Text; //button text

        //for XNA arrow
        Point[] _Info; //info for XNA

        public Button(Game1 G, Data D) //constructeur
        {
            _G = G;
            _D = D;
        }

        /// <summary>
        /// Allocates 50 slots for each of pageNb pages and zeroes every count. pageNb must be at
        /// least 11 because init writes page 10; a smaller value makes init throw
        /// IndexOutOfRangeException.
        /// </summary>
        internal void reset(int pageNb)
        {
            _Nb = new int[pageNb];
            _Kind = new int[pageNb, 50];

            _Inactif = new bool[pageNb, 50];
            _Pos = new Vector2[pageNb, 50];
            _Size = new Vector2[pageNb, 50];
            _Scale = new float[pageNb, 50];
            _Text = new string[pageNb, 50];

            _Info = new Point[pageNb];

        }

        /// <summary>
        /// Appends to pages 0, 1, 2, 3, 4, 6, 7 and 10, while pages 5, 8 and 9 keep no buttons and
        /// an _Info of (0,0). Because add only appends, calling init again without reset adds a
        /// second copy of every button after the first.
        /// </summary>
        public void init() //initialisation des pages
        {
            //page 0
            Text T = _D.getText(); //button labels

            if (!_G.XBOX) //PC
            {
                // X times Y matches the buttons added below, here 2 by 1.
                _Info[0] = new Point(2, 1); //the page have 2 button

                add(0, new Vector2(150, 200), 5, 1.5f, ""); //Profil
                add(0, new Vector2(425, 200), 6, 1.5f, ""); //Bouton2
            }
            else //Xbox
            {
                _Info[0] = new Point(1, 1); //the page have 1 button

                add(0, new Vector2(275, 200), 5, 1.5f, ""); //Profil

            }

            //page 1
            _Info[1] = new Point(1, 5); //the page have 5 button
            add(1, new Vector2(250, 50), 0, 1.25f, T.getText(17)); //mode1
            add(1, new Vector2(250, 150), 0, 1.25f, T.getText(1)); //campaign
            add(1, new Vector2(250, 250), 0, 1.25f, T.getText(2));// online
            add(1, new Vector2(250, 350), 0, 1.25f, T.getText(3));//option
            add(1, new Vector2(250, 450), 0, 1.25f, T.getText(5));//quit

            //Page 2
            _Info[2] = new Point(3, 1); //free button
            add(2, new Vector2(1000, 600), 0, 1f, "");
            add(2, new Vector2(1000, 600), 0, 1f, "");
            add(2, new Vector2(1000, 600), 0, 1f, "");


            //Page 3
            if (!_G.XBOX) //PC
            {
                // On PC the two portrait buttons added below make four, laid out 2 by 2; on Xbox
                // only the scenario and history buttons are added.
                _Info[3] = new Point(2, 2); //the page have 4 button
            }
            else //Xbox
            {
                _Info[3] = new Point(2, 1); //the page have 2 button
            }

            add(3, new Vector2(125, 100), 0, 1f, T.getText(6));//scenario
            add(3, new Vector2(425, 100), 0, 1f, T.getText(7));//history

            if (!_G.XBOX)
            {
                add(3, new Vector2(150, 300), 5, 1.5f, ""); //Profil
                add(3, new Vector2(450, 300), 6, 1.5f, ""); //Bouton2
            }


            //page 4
            _Info[4] = new Point(4, 1); //free button
            add(4, new Vector2(1000, 600), 0, 1f, "");
            add(4, new Vector2(1000, 600), 0, 1f, "");
            add(4, new Vector2(1000, 600), 0, 1f, "");
            add(4, new Vector2(1000, 600), 0, 1f, "");

            //Page 6: choose title
            _Info[6] = new Point(4, 9); //the page have 36 button
            // Each loop adds one row of four buttons 200 pixels apart, so the nine loops give the
            // 4 by 9 grid; column i of row r is index 4 * r + i, so the last ok button is 35.
            for (int i = 0; i < 4; i++)//title
                add(6, new Vector2(40 + 200 * i, 60), 1, 1f, "");
            for (int i = 0; i < 4; i++)//title
                add(6, new Vector2(40 + 200 * i, 150), 1, 1f, T.getText(0));
            for (int i = 0; i < 4; i++)//plus
                add(6, new Vector2(75 + 200 * i, 250), 1, 0.5f, "");
            for (int i = 0; i < 4; i++)//num
                add(6, new Vector2(35 + 200 * i, 285), 1, 0.5f, "");
            for (int i = 0; i < 4; i++)//num
                add(6, new Vector2(115 + 200 * i, 285), 1, 0.5f, "");
            for (int i = 0; i < 4; i++)//virg
                add(6, new Vector2(75 + 200 * i, 320), 1, 0.5f, "");
            for (int i = 0; i < 4; i++)//plus
                add(6, new Vector2(75 + 200 * i, 395), 1, 0.5f, "");
            for (int i = 0; i < 4; i++)//num
                add(6, new Vector2(75 + 200 * i, 430), 1, 0.5f, "");
            for (int i = 0; i < 4; i++)//ok
                add(6, new Vector2(75 + 200 * i, 465), 1, 0.5f, "");


            //Page 7: Print all game scenario
            _Info[7] = new Point(8, 3); //the page have 24 button
            // Adds row by row with index 8 * j + i, so column 3 of row 2 is index 19 at (350,
            // 450).
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 8; i++)
                    add(7, new Vector2(125 + 75 * i, 150 + 150 * j), 1, 0.5f, "");
            }


            //page 10 end button
            _Info[10] = new Point(1, 3); //the page have 3 button
            add(10, new Vector2(275, 175), 0, 1f, T.getText(14));//retry
            add(10, new Vector2(275, 250), 0, 1f, T.getText(1));//scenar
            add(10, new Vector2(275, 450), 0, 1f, T.getText(0));//menu

        }

        /// <summary>
        /// This and the other getters index with the UI's current page, so they return values for
        /// whatever page is shown at call time.
        /// </summary>
        public int getNb() //give the number of button in the current page
        {
            return _Nb[_G.getUI().getPage()];
        }

        internal int getKind(int num)
        {
            return _Kind[_G.getUI().getPage(), num];
        }
        internal float getScale(int num)
        {
            return _Scale[_G.getUI().getPage(), num];
        }
        internal string getText(int num)
        {
            return _Text[_G.getUI().getPage(), num];
        }

        internal Point getActual()
        {
            return _Actual;
        }

        internal bool isInactif(int num)
        {
            return _Inactif[_G.getUI().getPage(), num];
        }

        /// <summary>
        /// Picks a base size for the kind and multiplies it by scale: kind 0 at 1.25 gives 320 by
        /// 80, and a portrait (kind 5 or 6) at 1.5 gives 225 by 135. Kinds 7 to 12, and any
        /// negative kind, get 16 by 32; kind 13 and up return (-1,-1) without scaling.
        /// </summary>
        private Vector2 computeSize(int kind, float scale)
        {
            Vector2 value = new Vector2();

            if (kind == 0)//bouton
            {
                value = new Vector2(256,64);
            }
            else if (kind == 1)//bouton
            {
                value = new Vector2(128,64);
            }
            else if (kind == 2)//bouton
            {
                value = new Vector2(64,64);
            }
            else if (kind == 3)//bouton haut
            {
                value = new Vector2(64,128);
            }
            else if (kind == 4)//bouton joystick
            {
                value = new Vector2(64,256);
            }
            else if ((kind == 5) || (kind == 6))//portrait
            {
                value = new Vector2(150,90);
            }
            else if (kind <13)//clavier
            {
                value = new Vector2(16,32);
            }
            else
            {
                return new Vector2(-1,-1);
            }
            return new Vector2(value.X * scale, value.Y * scale);
        }

        public Vector2 getSize(int num)
        {
            return _Size[_G.getUI().getPage(),num];
        }
        public Vector2 getPos(int num)
        {
            return _Pos[_G.getUI().getPage(), num];
        }

        /// <summary>
        /// Sets the flag on the slot that the next add fills, so it must run before delegating,
        /// because the delegated add raises the count. A page already holding 50 buttons throws
        /// IndexOutOfRangeException here.
        /// </summary>
        private void add(int page, Vector2 pos, int type, float scale, string text, bool inactif)
        {
            _Inactif[page, _Nb[page]] = inactif;
            add(page, pos, type, scale, text);
          
        }

        /// <summary>
        /// Writes every field at the page's current count, then raises that count.
        /// </summary>
        private void add(int page, Vector2 pos, int kind, float scale, string text)//add button
        {
            int nb = _Nb[page];
            _Pos[page, nb] = pos;
            _Kind[page, nb] = kind;
            _Size[page, nb] = computeSize(kind, scale);

                       

            _Scale[page, nb] = scale;
            _Text[page, nb] = text;
            _Nb[page]++;
        }

        internal Point getInfo()
        {
            int page = _G.getUI().getPage();
            return _Info[page];
        }

        internal void setActual(Point actual)
        {
            _Actual = actual;
        }
    }
}
