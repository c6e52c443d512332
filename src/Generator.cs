/*
 * Builds hexagon-shaped maps. Each generate call starts a fresh Map, resets it to the requested
 * size and cuts the corners off the grid by setting their ground to -1. It then gives every
 * remaining cell a random ground variant of the chosen kind and marks exit cells along the top and
 * bottom rows, the right middle cell and the cut edges. generateRandom then scatters decoration
 * chosen by the same kind. replaceExit later reworks the exit cells of a map, looping over the
 * _Size kept from the last generate call.
 */
using System;
using Microsoft.Xna.Framework;

namespace Diplomatie
{
    class Generator
    {
        Game1 _G;
        Data _D;

        /// <summary>
        /// The map being built or edited. Each generate call replaces it with a new instance.
        /// </summary>
        Map _Map;
        int _Empty;

        Random _R;
        /// <summary>
        /// Kept between calls because replaceExit loops over it instead of reading the size of the
        /// map it is given.
        /// </summary>
        Point _Size;

        public Generator(Game1 G, Data D)
        {
            _G = G;
            _D = D;
            _R = new Random();

            // A map exists from construction on, and each generate method replaces it.
            _Map = new Map(G,D);
        }

        /// <summary>
        /// The value of empty picks both the ground kind and the deco set: 0 for forest, 1 for
        /// cavern, 2 for building. Any other value leaves the map without deco.
        /// </summary>
        internal Map generateRandom(Point size, int empty){
            _Map = new Map(_G, _D);
            _Size = size;
            _Empty = empty;
            _Map.reset(_Size);
            generateHexagon();
            generateEmpty(empty);
            generateRandomDeco(empty);

            return _Map;
        }

        /// <summary>
        /// Builds the same layout as generateRandom but adds no decoration.
        /// </summary>
        internal Map generateHQ(Point size, int empty)
        {
            _Map = new Map(_G, _D);
            _Size = size;
            _Empty = empty;
            _Map.reset(_Size);            
            generateHexagon();
            generateEmpty(empty);

            return _Map;
        }

        private void generateHexagon()
        {
            // demi counts rows away from the middle row. Row j below the middle loses (demi+1)/2
            // cells on the left and demi/2 on the right, and its mirror row Size.Y-j-1 loses the
            // same. With Size.Y 9: row 4 loses none, rows 3 and 5 lose one on the left, rows 2 and
            // 6 lose one on each side, and rows 1 and 7 lose two on the left and one on the right.
            int demi = 0;
            for (int j = _Size.Y / 2; j < _Size.Y; j++)
            {
                for (int k = 0; k < ((demi + 1) / 2); k++)
                {
                    _Map.setGround(new Point(k, j), -1);
                    
                }
                for (int k = _Size.X - (demi / 2); k < _Size.X; k++)
                {
                    _Map.setGround(new Point(k, j), -1);
                }
                for (int k = 0; k < ((demi + 1) / 2); k++)
                {
                    _Map.setGround(new Point(k, _Size.Y - j - 1), -1);
                }
                for (int k = _Size.X - (demi / 2); k < _Size.X; k++)
                {
                    _Map.setGround(new Point(k, _Size.Y - j - 1), -1);
                }
                demi += 1;
            }
        }

        private void generateEmpty(int kind)
        {
            _Empty = kind;
            for (int x = 0; x < _Size.X; x++)
                for (int y = 0; y < _Size.Y; y++)
                {
                    Point pos = new Point(x,y);

                    if (_Map.getGround(pos) != -1)
                    {
                        // Each kind owns eight ground ids, and one of the first four is picked at
                        // random. For example, kind 1 gives an id from 8 to 11.
                        int ground = _Empty * 8 + _R.Next(4);
                        _Map.setGround(pos, ground);
                        _Map.setDeco(pos, -1, 100);
                        // Ground cells in the first row get exit 2, and those in the last row get
                        // exit 5.
                        if(y==0){
                            _Map.setExit(pos, 2);
                        }
                        if(y==_Size.Y-1){
                            _Map.setExit(pos,5);
                        }
                    }
                    else
                    {
                        // For a removed cell, every neighbour inside the grid gets an exit set by
                        // the removed cell's quadrant. Small x with large y gives 0, small x with
                        // small y gives 1, large x with small y gives 3, and large x with large y
                        // gives 4. Cells exactly on the middle column or row match no quadrant.
                        // The neighbour may itself be a removed cell, and later writes replace
                        // earlier ones, so a cell's final exit follows the x-then-y scan order.
                        for (int d = 0; d < _Map.getDirNb(); d++)
                        {
                            Point neighbor = _Map.getNeighbor(pos, d);
                            if (neighbor.X != -1)
                            {
                                if(x<_Size.X/2 && y>_Size.Y/2){
                                    _Map.setExit(neighbor, 0);
                                }
                                if(x<_Size.X/2 && y<_Size.Y/2){
                                    _Map.setExit(neighbor, 1);
                                }
                                if(x>_Size.X/2 && y<_Size.Y/2){
                                    _Map.setExit(neighbor, 3);
                                }
                                if(x>_Size.X/2 && y>_Size.Y/2){
                                    _Map.setExit(neighbor, 4);
                                }
                            }
                        }
                    }

                }
            // Runs after the scan, so the rightmost cell of the middle row ends with exit 3
            // whatever the scan gave it.
            _Map.setExit(new Point(_Size.X - 1, _Size.Y / 2), 3);
        }

        private void generateRandomDeco(int world)
        {
            for (int x = 0; x < _Size.X; x++)
                for (int y = 0; y < _Size.Y; y++)
                {
                    Point pos = new Point(x, y);

                    // Removed cells get no deco.
                    if (_Map.getGround(pos) != -1)
                    {
                        if (world == 0)
                        {
                            generateForestDeco(pos);
                        }
                        if (world == 1)
                        {
                            generateCavernDeco(pos);
                        }
                        if (world == 2)
                        {
                            generateBuildingDeco(pos);
                        }                        
                    }
                }
        }

        private void generateBuildingDeco(Point pos)
        {
            // One cell in five is decorated. nbDeco 0, a third of those cases, picks from the
            // first table and otherwise the second table is used, each indexed by kindDeco from 0
            // to 4.
            if (_D.getRandom().Next(5) == 0)
            {
                int nbDeco = _D.getRandom().Next(3);
                int kindDeco = _D.getRandom().Next(5);
                if (nbDeco == 0)
                {
                    if (kindDeco == 0)
                    {
                        _Map.setDeco(pos, 18, 100);
                    }
                    if (kindDeco == 1)
                    {
                        _Map.setDeco(pos, 5, 15);
                    }
                    if (kindDeco == 2)
                    {
                        _Map.setDeco(pos, 7, 100);
                    }
                    if (kindDeco == 3)
                    {
                        _Map.setDeco(pos, 9, 18);
                    }
                    if (kindDeco == 4)
                    {
                        _Map.setDeco(pos, 11, 18);
                    }
                }
                else
                {
                    if (kindDeco == 0)
                    {
                        _Map.setDeco(pos, 38, 1);
                    }
                    if (kindDeco == 1)
                    {
                        _Map.setDeco(pos, 36, 50);
                    }
                    if (kindDeco == 2)
                    {
                        _Map.setDeco(pos, 64, 100);
                    }
                    if (kindDeco == 3)
                    {
                        _Map.setDeco(pos, 65, 100);
                    }
                    if (kindDeco == 4)
                    {
                        _Map.setDeco(pos, 33, 50);
                    }
                }
            }
            else
            {
                _Map.setDeco(pos, -1, 100);
            }
        }

        private void generateCavernDeco(Point pos)
        {
            // One cell in five is decorated. nbDeco below 2, two thirds of those cases, uses the
            // first table, where kinds 2 and 4 both give deco 0. In the second table, kind 4
            // places nothing and kind 2 places deco 35 only half the time.
            if (_D.getRandom().Next(5) == 0)
            {
                int nbDeco = _D.getRandom().Next(3);
                int kindDeco = _D.getRandom().Next(5);
                if (nbDeco < 2)
                {
                    if (kindDeco == 0)
                    {
                        _Map.setDeco(pos, 4, 100);
                    }
                    if (kindDeco == 1)
                    {
                        _Map.setDeco(pos, 5, 100);
                    }
                    if (kindDeco == 2)
                    {
                        _Map.setDeco(pos, 0, 15);
                    }
                    if (kindDeco == 3)
                    {
                        _Map.setDeco(pos, 17, 100);
                    }
                    if (kindDeco == 4)
                    {
                        _Map.setDeco(pos, 0, 15);
                    }
                }
                else
                {                    
                    if (kindDeco == 0)
                    {
                        _Map.setDeco(pos, 32, 50);
                    }
                    if (kindDeco == 1)
                    {
                        _Map.setDeco(pos, 37, 10);
                    }
                    if (kindDeco == 2)
                    {
                        if (_D.getRandom().Next(2) == 0)
                        {
                            _Map.setDeco(pos, 35, 50);
                        }
                    }
                    if (kindDeco == 3)
                    {
                        _Map.setDeco(pos, 66, 100);
                    }
                }
            }
            else
            {
                _Map.setDeco(pos, -1, 100);
            }
        }

        private void generateForestDeco(Point pos)
        {
            // One cell in three is decorated. nbDeco 0, one in five of those cases, places deco 0
            // for kinds 0 and 1 and nothing for kind 2.
            if (_D.getRandom().Next(3) == 0)
            {
                int nbDeco = _D.getRandom().Next(5);
                int kindDeco = _D.getRandom().Next(3);
                if (nbDeco == 0)
                {
                    if (kindDeco < 2)
                    {
                        _Map.setDeco(pos, 0, 15);
                    }
                }
                else
                {
                    // When the campaign X is not 0, nbDeco 1 gives decos 4 to 6. Otherwise, and
                    // for nbDeco 2 to 4, kinds 0 and 1 give deco 32 or 33, and kind 2 gives deco
                    // 34 only when the campaign X is above 1.
                    if (nbDeco == 1 && _G.getUI().getCampaign().X != 0)
                    {
                        _Map.setDeco(pos, 4+kindDeco, 100);
                    }
                    else
                    {
                        if (kindDeco == 2 && _G.getUI().getCampaign().X > 1)
                        {
                            _Map.setDeco(pos, 32 + kindDeco, 25);
                        }
                        else
                        {
                            if (kindDeco != 2)
                            {
                                _Map.setDeco(pos, 32 + kindDeco, 50);
                            }
                        }
                    }
                }
            }
            else
            {
                _Map.setDeco(pos, -1, 100);
            }
        }

        /// <summary>
        /// Reworks every cell whose exit equals dir. With val -1 the exit is cleared of deco. With
        /// val 0 it becomes ground 48. With val 1 it is filled with deco 66 on the ground copied
        /// from the centre cell. In every case the deco on neighbouring cells that have no exit is
        /// cleared. It uses _Size from the last generate call, so the map passed in must have that
        /// size.
        /// </summary>
        internal Map replaceExit(Map map, int dir, int val)
        {
            _Map = map;

            for (int x = 0; x < _Size.X; x++)
                for (int y = 0; y < _Size.Y; y++)
                {
                    Point pos = new Point(x, y);

                    int exit = _Map.getExit(pos);
                    int ground = _Map.getGround(pos);
                    // Removed cells are skipped, even if the generator set an exit on them.
                    if (ground != -1)
                    {
                        if (exit == dir)
                        {
                            if (val == -1)
                            {
                                _Map.setDeco(pos, -1, -1);
                            }
                            if (val == 0)
                            {
                                _Map.setGround(pos, 48);
                                _Map.setDeco(pos, -1, -1);
                            }
                            if (val == 1)
                            {
                                // The ground comes from the centre cell, for example (4,4) on a 9
                                // by 9 map.
                                ground = _Map.getGround(new Point(_Size.X / 2, _Size.Y / 2));
                                _Map.setGround(pos, ground);
                                _Map.setDeco(pos, 66, 100);
                            }
                            // Runs for every val: neighbours that are not exits lose their deco.
                            // The direction count is read from Data's map rather than from the map
                            // being edited.
                            for (int d = 0; d < _D.getMap().getDirNb(); d++)
                            {
                                Point neighbor = _Map.getNeighbor(pos, d);
                                if (neighbor.X != -1)
                                {
                                    if (_Map.getExit(neighbor) == -1)
                                    {
                                        _Map.setDeco(neighbor, -1, -1);
                                    }
                                }
                            }
                        }
                    }
                }
            return _Map;
        }
    }
}
