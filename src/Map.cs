/*
 * Stores a hex-shaped tile map as parallel arrays indexed [x, y]: ground, decoration and its
 * health, occupying NPC index, team, exit markers, and up to ten attack ids per cell. It also
 * precomputes a table of six neighbours per cell. reset allocates these arrays and fills them with
 * empty values and the neighbour table; the other methods then read and write cells by Point. The
 * AI relies on getNeighbor, inBorder and the isFree variants to choose where NPCs and shots may
 * go. Neighbours that would fall off the grid are stored as (-1,-1), and callers test for them
 * through X != -1.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;

namespace Diplomatie
{
    class Map
    {
        private Game1 _G;
        private Data _D;

        /// <summary>
        /// Private generator used by getRandomPos and by retries in getCenteredPos; other random
        /// draws here come from Data's generator.
        /// </summary>
        private Random _R;

        // Carte représentant tous les décors
        // -1 = Pas de décors
        private int[,] _Deco;
        // -1 = Pas de NPC
        // >0 = Un NPC dessus
        private int[,] _NPC;
        // -1 = pas d'attaque
        private int[,,] _Attack;
        // Points de vie éventuels du décor
        private int[,] _Health;
        /// <summary>
        /// -1 after init; compared against an NPC's team by the caller's allied and enemy checks.
        /// </summary>
        private int[,] _Team;
        /// <summary>
        /// 0 after init; a value of -1 makes inBorder treat the cell as outside the map.
        /// </summary>
        private int[,] _Ground;

        // Voisines
        private Point[,,] _Neighbor;

        // Sortie
        private int[,] _Exit;


        // Nb de direction
        private int _DirNb = 6;

        public Map(Game1 G, Data D)
        {
            _G = G;
            _D = D;
            _R = new Random();
        }

        /// <summary>
        /// The arrays are sized from size, but init and setVoisin loop over _D.getMapSize(), so the
        /// two must agree or indexing goes out of range or leaves cells unset.
        /// </summary>
        internal void reset(Point size)
        {
            _Ground = new int[size.X, size.Y];
            _Deco = new int[size.X, size.Y];
            _NPC = new int[size.X, size.Y];
            _Attack = new int[size.X, size.Y, 10];
            _Health = new int[size.X, size.Y];
            _Team = new int[size.X, size.Y];
            _Neighbor = new Point[size.X, size.Y, _DirNb];
            _Exit = new int[size.X, size.Y];

            init();

        }

        /// <summary>
        /// Clears all ten attack slots of every cell to -1 without touching the rest of the map.
        /// </summary>
        internal void resetAttack()
        {
            Point size = _D.getMapSize();

            for (int i = 0; i < size.X; i++)
            {
                for (int j = 0; j < size.Y; j++)
                {
                    for (int k = 0; k < 10; k++)
                    {
                        _Attack[i, j, k] = -1;
                    }
                }
            }
        }


        /// <summary>
        /// Health is not set here and keeps the 0 of the newly allocated array.
        /// </summary>
        private void init()
        {
            Point size = _D.getMapSize();
            for (int i = 0; i < size.X; i++)
            {
                for (int j = 0; j < size.Y; j++)
                {
                    _NPC[i, j] = -1;

                    for (int k = 0; k < 10; k++)
                    {
                        _Attack[i, j, k] = -1;
                    }
                    _Deco[i, j] = -1;
                    _Ground[i, j] = 0;
                    _Team[i, j] = -1;
                    _Exit[i, j] = -1;

                    setVoisin(i, j);
                }
            }
        }

        /// <summary>
        /// Rows with even j sit half a cell to the right of odd rows. For even (3,2): direction 0
        /// is (3,3), 5 is (4,3), 2 is (3,1) and 3 is (4,1). For odd (3,3): direction 0 is (2,4) and
        /// 5 is (3,4). Directions 1 and 4 are the same-row left and right cells.
        /// </summary>
        private void setVoisin(int i, int j)
        {

            _Neighbor[i, j, 0] = new Point(-1, -1);
            _Neighbor[i, j, 1] = new Point(-1, -1);
            _Neighbor[i, j, 2] = new Point(-1, -1);
            _Neighbor[i, j, 3] = new Point(-1, -1);
            _Neighbor[i, j, 4] = new Point(-1, -1);
            _Neighbor[i, j, 5] = new Point(-1, -1);

            Point size = _D.getMapSize();

            for (int t = 0; t < _DirNb; t++)
            {
                // On enlève les point de non existence
                _Neighbor[i, j, t] = new Point(-1, -1);

                // haut gauche
                if (t == 0)
                {
                    // Direction 0 raises j and needs j below the last row; on odd rows it also
                    // needs i > 0, since the cell shifts left.
                    if (j < (size.Y - 1))
                    {
                        if (j % 2 == 0)
                        {
                            _Neighbor[i, j, t] = new Point(i, j + 1);
                        }
                        else if (j % 2 == 1 && i > 0)
                        {
                            _Neighbor[i, j, t] = new Point(i - 1, j + 1);
                        }
                    }
                }

                // Gauche
                if (t == 1)
                {
                    if (i > 0)
                    {
                        _Neighbor[i, j, t] = new Point(i - 1, j);
                    }
                }

                // Bas Gauche
                if (t == 2)
                {
                    if (j > 0)
                    {
                        if (j % 2 == 0)
                        {
                            _Neighbor[i, j, t] = new Point(i, j - 1);
                        }
                        else if (j % 2 == 1 && i > 0)
                        {
                            _Neighbor[i, j, t] = new Point(i - 1, j - 1);
                        }
                    }
                }

                // Bas Droite
                if (t == 3)
                {
                    if (j > 0)
                    {
                        // On even rows the lower-right cell shifts right, so it needs i below the
                        // last column; direction 5 uses the same rule.
                        if (j % 2 == 0 && i < (size.X - 1))
                        {
                            _Neighbor[i, j, t] = new Point(i + 1, j - 1);
                        }
                        else if (j % 2 == 1)
                        {
                            _Neighbor[i, j, t] = new Point(i, j - 1);
                        }
                    }
                }

                // Droite
                if (t == 4)
                {
                    if (i < (size.X - 1))
                    {
                        _Neighbor[i, j, t] = new Point(i + 1, j);
                    }
                }

                // Haut Droite
                if (t == 5)
                {
                    if (j < (size.Y - 1))
                    {
                        if (j % 2 == 0 && i < (size.X - 1))
                        {
                            _Neighbor[i, j, t] = new Point(i + 1, j + 1);
                        }
                        else if (j % 2 == 1)
                        {
                            _Neighbor[i, j, t] = new Point(i, j + 1);
                        }
                    }
                }
            }
        }

        internal int getDeco(Point pos)
        {
            return _Deco[pos.X, pos.Y];
        }

        internal int getGround(Point pos)
        {
            return _Ground[pos.X, pos.Y];
        }

        internal int getNPC(Point pos)
        {
            return _NPC[pos.X, pos.Y];
        }
        internal void setNPC(Point pos, int numP)
        {
            _NPC[pos.X, pos.Y] = numP;
        }

        internal int getTeam(Point pos)
        {
            return _Team[pos.X, pos.Y];
        }

        internal void setTeam(Point pos, int team)
        {
            _Team[pos.X, pos.Y] = team;
        }

        /// <summary>
        /// Returns (-1,-1) for a missing neighbour, and pos itself must lie inside the array.
        /// </summary>
        internal Point getNeighbor(Point pos, int dir)
        {
            return _Neighbor[pos.X, pos.Y, dir];
        }

        internal void setGround(Point pos, int val)
        {
            _Ground[pos.X, pos.Y] = val;
        }

        internal int getHealth(Point pos)
        {
            return _Health[pos.X, pos.Y];
        }

        internal void setDeco(Point pos, int type, int nb)
        {
            _Deco[pos.X, pos.Y] = type;
            _Health[pos.X, pos.Y] = nb;
        }

        /// <summary>
        /// Buckets decoration health: 10 or less gives 0, 11 to 100 gives 1, above 100 gives 2.
        /// </summary>
        internal int getHealthOrder(Point pos)
        {
            if (_Health[pos.X, pos.Y] <= 10)
            {
                return 0;
            }
            else if (_Health[pos.X, pos.Y] <= 100)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }


        /// <summary>
        /// A cell counts as outside the map when it lies beyond the array or its ground is -1.
        /// </summary>
        internal bool inBorder(Point pos)
        {
            Point size = _D.getMapSize();
            if (pos.X < 0 || pos.Y < 0 || pos.X > size.X - 1 || pos.Y > size.Y - 1)
            {
                return false;
            }

            int tile = _D.getMap().getGround(pos);
            if (tile == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Also false outside the map, so every isFree variant rejects off-map cells too.
        /// </summary>
        internal bool isDecoFree(Point pos)
        {
            if (!inBorder(pos))
                return false;

            // Arbre ou Pierre
            if (_Deco[pos.X, pos.Y] >= 32)
                return false;

            // Eau
            if (_Ground[pos.X, pos.Y] >= 48)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The NPC numbered numP counts its own cell as free, so path checks don't reject the cell
        /// it stands on.
        /// </summary>
        public bool isFree(Point pos, int numP)
        {
            if (!isDecoFree(pos))
                return false;

            // Monstre mais pas lui même
            if (_NPC[pos.X, pos.Y] != -1 && numP != _NPC[pos.X, pos.Y])
                return false;

            return true;
        }

        public bool isFree(Point pos)
        {
            if (!isDecoFree(pos))
                return false;

            if (_NPC[pos.X, pos.Y] != -1)
                return false;

            if (_Ground[pos.X, pos.Y] == -1)
                return false;

            return true;
        }

        /// <summary>
        /// Returns true for every cell.
        /// </summary>
        internal bool isFreeForBullet(Point pos)
        {
            return true;
        }

        /// <summary>
        /// Health may go below zero here, unlike useResource, which clamps it to 0.
        /// </summary>
        public void attacked(Point pos, int damage, int special)
        {
            _Health[pos.X, pos.Y] -= damage;
            // Un arbre tombe
            if (_Health[pos.X, pos.Y] <= 0)
            {
                _Deco[pos.X, pos.Y] = -1;
            }

        }

        /// <summary>
        /// Consumes one unit from only the first neighbour, in direction order, whose decoration
        /// equals ress, and returns true; it returns false when none matches.
        /// </summary>
        internal bool getNearbyRessource(Point pos, int ress)
        {
            // Si un arbre est dans l'entourage immédiat
            int i = 0;
            bool flag = false;
            while (i < _DirNb && !flag)
            {
                Point neighbor = getNeighbor(pos, i);
                if (neighbor.X != -1)
                {
                    int deco = getDeco(neighbor);
                    if (deco == ress)
                    {
                        useResource(neighbor);
                        flag = true;
                    }
                }

                i++;
            }

            return flag;
        }

        /// <summary>
        /// Per-axis absolute gap: (2,5) and (5,1) give (3,4).
        /// </summary>
        public Point getDecalage(Point last, Point actual)
        {
            Point decalage = new Point(last.X - actual.X, last.Y - actual.Y);
            if (decalage.X < 0)
            {
                decalage.X = -decalage.X;
            }

            if (decalage.Y < 0)
            {
                decalage.Y = -decalage.Y;
            }

            return decalage;
        }

        /// <summary>
        /// Larger of the two gaps: (3,4) gives 4.
        /// </summary>
        public int getMaxDecalage(Point last, Point actual)
        {
            Point dec = getDecalage(last, actual);
            if (dec.X > dec.Y)
            {
                return dec.X;
            }

            return dec.Y;
        }

        /// <summary>
        /// Sum of the gaps in array coordinates, not hex steps: (2,2) to (5,4) gives 3 + 2 = 5.
        /// </summary>
        public int getDistance(Point last, Point actual)
        {
            Point dec = getDecalage(last, actual);

            return dec.X + dec.Y;
        }

        /// <summary>
        /// Each use removes one health point; at zero the decoration disappears and health is held
        /// at 0.
        /// </summary>
        internal void useResource(Point pos)
        {
            _Health[pos.X, pos.Y] -= 1;
            if (_Health[pos.X, pos.Y] <= 0)
            {
                _Deco[pos.X, pos.Y] = -1;
                _Health[pos.X, pos.Y] = 0;
            }
        }

        /// <summary>
        /// Both edges are inclusive, so Rectangle(2,2,3,3) contains X and Y values 2 through 5.
        /// </summary>
        internal bool inArea(Point pos, Rectangle area)
        {
            if (area.X <= pos.X && area.X + area.Width >= pos.X)
            {
                if (area.Y <= pos.Y && area.Y + area.Height >= pos.Y)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Orders the two corners per axis; temp keeps end's old value before end is overwritten.
        /// With inArea's inclusive test, the result covers both corners.
        /// </summary>
        internal Rectangle getArea(Point start, Point end)
        {
            Point temp;
            if (start.X > end.X)
            {
                temp = end;
                end.X = start.X;
                start.X = temp.X;
            }

            if (start.Y > end.Y)
            {
                temp = end;
                end.Y = start.Y;
                start.Y = temp.Y;
            }

            return new Rectangle(start.X, start.Y, end.X - start.X, end.Y - start.Y);
        }

        /// <summary>
        /// Clears the old cell before writing the new one, so moving onto the same cell still
        /// leaves numP there. It does not check that pos2 is free.
        /// </summary>
        internal void moveNPC(int numP, Point pos, Point pos2)
        {
            _NPC[pos.X, pos.Y] = -1;
            _NPC[pos2.X, pos2.Y] = numP;
        }

        /// <summary>
        /// Paints ground and decoration over every cell within dist steps, by recursing into each
        /// in-border neighbour with dist - 1; dist 1 covers the centre and up to six neighbours. A
        /// value of -1 leaves that layer unchanged. Cells reached through several routes are simply
        /// written again.
        /// </summary>
        public void generateArea(Point pos, int ground, int deco, int dist)
        {
            // Génération du sol
            if (ground != -1)
            {
                _Ground[pos.X, pos.Y] = ground;
            }

            if (deco != -1)
            {
                _Deco[pos.X, pos.Y] = deco;
            }

            // Génération des côtés
            if (dist > 0)
            {
                for (int i = 0; i < _DirNb; i++)
                {
                    Point neighbor = getNeighbor(pos, i);
                    if (inBorder(neighbor))
                    {
                        generateArea(neighbor, ground, deco, dist - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Searches squares around cible of radius 1, then 2, for free cells. It returns the one
        /// with the smallest getDistance to NPC num's current case, and the first one found wins
        /// ties. It returns (-1,-1) when no free cell lies within radius 2.
        /// </summary>
        internal Point getNearestFreePos(Point cible, int num)
        {
            bool flag = false;
            int dist = 1;
            Point pos = _D.getNPC().getCase(num);
            while (!flag && dist < 3)
            {
                int[] distArray = new int[16];
                Point[] posArray = new Point[16];
                int nb = 0;
                for (int i = cible.X - dist; i <= cible.X + dist; i++)
                {
                    for (int j = cible.Y - dist; j <= cible.Y + dist; j++)
                    {
                        Point posAdjust = new Point(i, j);
                        if (inBorder(posAdjust) && isFree(posAdjust))
                        {
                            posArray[nb] = posAdjust;
                            distArray[nb] = getDistance(posAdjust, pos);
                            nb++;
                            flag = true;
                        }
                    }
                }

                // Si trouvé on anlyse les résultats
                if (flag)
                {
                    int min = 1000;
                    int from = -1;
                    for (int i = 0; i < nb; i++)
                    {
                        if (distArray[i] < min)
                        {
                            from = i;
                            min = distArray[i];
                        }
                    }

                    return posArray[from];
                }

                dist++;
            }

            return new Point(-1, -1);
        }

        /// <summary>
        /// True only if pos and every cell within val neighbour steps are free. A missing neighbour
        /// at any level returns false at once, so areas touching the grid edge fail.
        /// </summary>
        internal bool isFreeArea(Point pos, int val)
        {
            bool free = isFree(pos);

            if (val > 0)
            {
                for (int i = 0; i < _DirNb; i++)
                {
                    Point neighbor = getNeighbor(pos, i);
                    // Si coté pas en dehors de la carte
                    if (neighbor.X != -1)
                    {
                        free &= isFreeArea(neighbor, val - 1);
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return free;
        }

        internal int getDirNb()
        {
            return _DirNb;
        }

        /// <summary>
        /// Removes the first slot holding val and does nothing when no slot matches. Before
        /// clearing it, an attack whose getNPC is 0 and whose picture is 9 or 13 sets dialogue 12
        /// or 13.
        /// </summary>
        internal void deleteAttack(Point pos, int val)
        {
            bool flag = false;
            int i = 0;
            while (i < 10 && !flag)
            {
                if (_Attack[pos.X, pos.Y, i] == val)
                {
                    flag = true;
                }
                else
                {
                    i++;
                }
            }

            if (flag)
            {
                int v = _Attack[pos.X, pos.Y, i];
                if (_D.getAttack().getNPC(v) == 0)
                {
                    if (_D.getAttack().getPicture(v) == 9)
                    {
                        _D.getText().setDialogue(12);
                    }

                    if (_D.getAttack().getPicture(v) == 13)
                    {
                        _D.getText().setDialogue(13);
                    }
                }
                _Attack[pos.X, pos.Y, i] = -1;
            }
        }

        /// <summary>
        /// Writes into the first empty slot; when all ten slots are taken, the attack is not
        /// recorded on this cell.
        /// </summary>
        internal void addAttack(Point pos, int val)
        {
            bool flag = false;
            int i = 0;
            while (i < 10 && !flag)
            {
                if (_Attack[pos.X, pos.Y, i] == -1)
                {
                    flag = true;
                }
                else
                {
                    i++;
                }
            }

            if (flag)
            {
                _Attack[pos.X, pos.Y, i] = val;
            }
        }

        internal int getAttack(Point pos, int num)
        {
            return _Attack[pos.X, pos.Y, num];
        }

        internal void setHealth(Point pos, int val)
        {
            _Health[pos.X, pos.Y] = val;
        }

        /// <summary>
        /// Decoration becomes 24 + kind; only kind 1 also gets 500 health, and other kinds keep
        /// their previous health.
        /// </summary>
        internal void changeBuilding(Point pos, int kind)
        {
            _Deco[pos.X, pos.Y] = 24 + kind;
            if (kind == 1)
                _Health[pos.X, pos.Y] = 500;
        }

        internal void setExit(Point pos, int val)
        {
            _Exit[pos.X, pos.Y] = val;
        }
        internal int getExit(Point pos)
        {
            return _Exit[pos.X, pos.Y];
        }

        /// <summary>
        /// True when pos itself or any of its neighbours is marked as an exit.
        /// </summary>
        internal bool isNearExit(Point pos)
        {
            if (_Exit[pos.X, pos.Y] != -1)
            {
                return true;
            }

            for (int i = 0; i < _DirNb; i++)
            {
                Point voisin = getNeighbor(pos, i);
                if (voisin.X != -1)
                {
                    if (_Exit[voisin.X, voisin.Y] != -1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when pos is not an exit and some neighbour's exit value equals dir.
        /// </summary>
        internal bool isNearExit(Point pos, int dir)
        {
            for (int i = 0; i < _DirNb; i++)
            {
                Point voisin = getNeighbor(pos, i);
                if (voisin.X != -1)
                {
                    if (_Exit[voisin.X, voisin.Y] == dir && _Exit[pos.X, pos.Y] == -1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Places decoration 208 on a random free cell that is not next to an exit.
        /// </summary>
        internal void addChest()
        {
            Point pos = getCenteredPos();
            _Deco[pos.X, pos.Y] = 208;
        }

        /// <summary>
        /// The first draw uses Data's generator and retries use _R. At least one free cell not near
        /// an exit must exist, since the loop draws until it finds one.
        /// </summary>
        public Point getCenteredPos()
        {
            Point size = _D.getMapSize();

            Point pos = new Point(_D.getRandom().Next(size.X), _D.getRandom().Next(size.Y));
            while (!isFree(pos) || isNearExit(pos))
            {
                pos = new Point(_R.Next(size.X), _R.Next(size.Y));
            }

            return pos;
        }

        /// <summary>
        /// At least one free cell must exist, since the loop draws until it finds one.
        /// </summary>
        public Point getRandomPos()
        {
            Point size = _D.getMapSize();

            Point pos = new Point(_R.Next(size.X), _R.Next(size.Y));
            while (!isFree(pos))
            {
                pos = new Point(_R.Next(size.X), _R.Next(size.Y));
            }

            return pos;
        }

        /// <summary>
        /// Each cell with ground gets a 1 in 10 chance per call to spawn an effect keyed by its
        /// decoration, which may be -1.
        /// </summary>
        internal void UpdateSlow()
        {
            for (int i = 0; i < _D.getMapSize().X; i++)
            {
                for (int j = 0; j < _D.getMapSize().Y; j++)
                {
                    Point pos = new Point(i, j);
                    int temp = _D.getRandom().Next(10);
                    if (_Ground[i, j] != -1 && temp == 0)
                    {
                        _D.addSpawnEffect(pos, _Deco[i, j]);
                    }
                }
            }
        }

        /// <summary>
        /// Tries just one random direction with no retry. When that neighbour is free, it registers
        /// a new attack on the cell and then adds an NPC of this kind there.
        /// </summary>
        internal void tryAddNPCNear(Point pos, int kind)
        {
            int dir = _D.getRandom().Next(_DirNb);
            Point neighbor = getNeighbor(pos, dir);
            if (neighbor.X != -1)
            {
                if (isFree(neighbor))
                {
                    Vector2 posf = _D.caseToPos(neighbor);
                    int att = _D.getAttack().addAttack(posf, -1, 17, 0, -1, dir);
                    _D.getMap().addAttack(neighbor, att);
                    _D.addNPC(kind, 1, neighbor);
                }
            }
        }

        /// <summary>
        /// Picks one random neighbour and places the decoration only if that cell has none; health
        /// is left unchanged.
        /// </summary>
        internal void tryAddDecoNear(Point pos, int kind)
        {
            int dir = _D.getRandom().Next(_DirNb);

            Point neighbor = getNeighbor(pos, dir);
            if (neighbor.X != -1)
            {
                if (_Deco[neighbor.X, neighbor.Y] == -1)
                {
                    _Deco[neighbor.X, neighbor.Y] = kind;
                }
            }
        }

        /// <summary>
        /// Places the decoration only on a cell without one, leaving its health unchanged.
        /// </summary>
        internal void trySetDeco(Point pos, int kind)
        {
            if (_Deco[pos.X, pos.Y] == -1)
            {
                _Deco[pos.X, pos.Y] = kind;
            }
        }
    }
}
