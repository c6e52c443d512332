/*
 * Builds and tracks a dungeon laid out on a hexagonal grid of maps. generate sizes the grid, then
 * a random walk creates a chain of maps, marks two-way passages, locks some cells and records up
 * to five quest cells, before each map's exits are rewritten from the final passage layout. As the
 * player moves, setMapPos and loadNPC record seen cells and fill each map with monsters bought
 * from a power budget on its first load. unlock clears the current lock and quest, and once no
 * quest slot remains checkVictory ends the game. The colour getters return colours for cells,
 * passages and exits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DataType;

namespace Diplomatie
{
    /// <summary>
    /// All grid state is held in parallel arrays indexed by cell column and row. generate must be
    /// called with a size before any position lookup, since the constructor's reset runs with a
    /// zero size and allocates empty arrays.
    /// </summary>
    class Dungeon
    {
        /**
        * //////////////////////////////////////////
        * Attributs
        */
        private Game1 _G;
        private Data _D;

        /// <summary>
        /// One Map per cell; null means the walk never reached that cell, and both getNeighbor and
        /// replaceExit treat null as no map there.
        /// </summary>
        private Map[,] _Map;
        private Point _MapPos;
        private Point _MapSize;
        /// <summary>
        /// Monster budget spent by generateNPC, set once when the map is created.
        /// </summary>
        private int[,] _MapPower;
        /// <summary>
        /// Set on every fourth and every tenth created map; a locked cell blocks getNeighbor when
        /// it is called with all false.
        /// </summary>
        private bool[,] _MapLocked;
        /// <summary>
        /// The third index is one of the six directions numbered in getNeighbor; an entry is true
        /// once the walk has crossed that side.
        /// </summary>
        private bool[,,] _MapWay;
        private bool[,] _MapSaw;

        /// <summary>
        /// Up to 50 NPC slots per map; _NPCNb holds how many are used, and the three arrays share
        /// the same slot index.
        /// </summary>
        private Point[,,] _NPCPos;
        private int[,,] _NPCClasse;
        private int[,,] _NPCTeam;
        private int[,] _NPCNb;
        /// <summary>
        /// Stays at (0,0), the cell where the walk starts and the HQ map is placed, so loadNPC
        /// never spawns monsters there.
        /// </summary>
        private Point _Market = new Point();

        /// <summary>
        /// Five quest cells; (-1,-1) marks a slot that is empty or already cleared by unlock.
        /// </summary>
        private Point[] _Quest;

        /**
         * //////////////////////////////////////////
         * Constructeurs
         */
        public Dungeon(Game1 G, Data D)
        {
            _G = G;
            _D = D;
            reset();
        }

        /// <summary>
        /// Reallocates every array at the current _MapSize and sends the player back to cell (0,0);
        /// earlier maps, locks and NPCs are dropped.
        /// </summary>
        public void reset()
        {
            _MapPos = new Point(0, 0);
            _Map = new Map[_MapSize.X, _MapSize.Y];
            _MapPower = new int[_MapSize.X, _MapSize.Y];
            _MapLocked = new bool[_MapSize.X, _MapSize.Y];
            _MapWay = new bool[_MapSize.X, _MapSize.Y, 6];
            _MapSaw = new bool[_MapSize.X, _MapSize.Y];

            _NPCPos = new Point[_MapSize.X, _MapSize.Y, 50];
            _NPCClasse = new int[_MapSize.X, _MapSize.Y, 50];
            _NPCTeam = new int[_MapSize.X, _MapSize.Y, 50];
            _NPCNb = new int[_MapSize.X, _MapSize.Y];
            _Quest = new Point[5];
            // Slots start cleared, so a walk shorter than ten maps fills none and checkVictory
            // finds nothing left.
            for (int i = 0; i < 5; i++) _Quest[i] = new Point(-1, -1);

        }

        internal void generate(Point size, int length)
        {
            // The size must be set before reset so the arrays are allocated at the new size.
            _MapSize = size;
            reset();
            generateDungeon(length);
        }

        /// <summary>
        /// Random walk: each pass creates a map if the current cell is empty, then steps in a
        /// random direction that stays on the grid. Steps onto existing maps are allowed, so the
        /// walk can loop back and open extra passages; only newly created maps count toward length.
        /// </summary>
        private void generateDungeon(int length)
        {
            Point pos = new Point(0, 0);
            int nb = 0;
            // Nb de directions d'une map
            int dirNb = _D.getMap().getDirNb();

            // The campaign X and Y choose monster tables and bosses and scale each map's power.
            Point level = _G.getUI().getCampaign();

            while (nb < length)
            {
                //// D'abord on génère une map
                if(_Map[pos.X, pos.Y] == null)
                {
                    // The first map of the walk, at (0,0), is the HQ; every later one is a random
                    // map.
                    if(nb == 0)
                        _Map[pos.X, pos.Y] = _D.getGenerator().generateHQ(_D.getMapSize(), level.Y);
                    else
                        _Map[pos.X, pos.Y] = _D.getGenerator().generateRandom(_D.getMapSize(), level.Y);
                    // nb is still the count before this map, so power grows along the walk. E.g.
                    // campaign (2,1) and nb 3: 64 + 8*5*2 + 16 = 160.
                    _MapPower[pos.X, pos.Y] =64 + 8 * (level.X+nb) * (level.Y + 1) + 16 * level.Y;
                    _MapLocked[pos.X, pos.Y] = false;
                    if(nb != 0)
                        _Map[pos.X, pos.Y].addChest();
                    nb++;

                    // On a le boss
                    if(nb % 10 == 0 && nb != 0)
                    {
                        // Every tenth created map gets a second chest, is locked and fills quest
                        // slot nb/10-1, so the 10th, 20th and so on up to the 50th maps become
                        // quests 0 to 4.
                        _Map[pos.X, pos.Y].addChest();
                        _MapLocked[pos.X, pos.Y] = true;
                        _Quest[nb / 10 - 1] = pos;
                    }
                    // Sinon un coffre à chaque quatre cases
                    else if(nb % 4 == 0)
                    {
                        // Other multiples of four also get a second chest and a lock; 20 and 40
                        // take the branch above instead.
                        _Map[pos.X, pos.Y].addChest();
                        _MapLocked[pos.X, pos.Y] = true;
                    }
                }

                // ////// Ensuite on choisit un lien menant vers une autre map non-visitée
                int dir = _D.getRandom().Next(dirNb);
                // With all true only the grid bounds matter; an off-grid pick returns X -1 and the
                // next pass retries from the same cell.
                Point neighbor = getNeighbor(pos, dir, true);
                // The nb < length check makes the loop end right after the last map is created,
                // without taking one more step.
                if (neighbor.X != -1 && nb < length)
                {
                    _MapWay[pos.X, pos.Y, dir] = true; // On marque l'accès
                    pos = neighbor;
                    // The reverse passage uses (dir+3) % dirNb, which pairs opposite sides only
                    // when there are six directions.
                    _MapWay[pos.X, pos.Y, (dir+3)%dirNb] = true; // On marque l'accès
                }
            }

            // Replace exits
            replaceExit();
        }

        /// <summary>
        /// Runs after the walk, once every passage is known. For each side of each map it picks
        /// type 0 when nothing lies beyond (grid edge or empty cell), 1 when a map lies beyond but
        /// no passage was opened on this side, and -1 when the passage is open, then stores the map
        /// the generator returns.
        /// </summary>
        private void replaceExit()
        {
            for (int x = 0; x < _MapSize.X; x++)
                for (int y = 0; y < _MapSize.Y; y++)
                {
                    Point pos = new Point(x, y);
                    if(_Map[pos.X, pos.Y] != null)
                    {
                        // Pour chaque direction d'une map
                        for (int dir = 0; dir < _D.getMap().getDirNb(); dir++ )
                        {
                            int type = -1;
                            Point neighbor = getNeighbor(pos, dir, true);
                            if (neighbor.X == -1 || _Map[neighbor.X, neighbor.Y] == null)
                                type = 0;
                            else if (!_MapWay[pos.X, pos.Y, dir])
                                type = 1;
                            _Map[pos.X, pos.Y] = _D.getGenerator().replaceExit(_Map[pos.X, pos.Y], dir, type);
                        }
                    }
                }
        }

        /// <summary>
        /// Matches against all five slots; a cleared slot holds (-1,-1), so cleared quests no
        /// longer match real cells.
        /// </summary>
        public bool isQuest(Point pos)
        {
            for (int i = 0; i < 5; i++) if (_Quest[i] == pos) return true;
            return false;
        }

        /**
         * Ajoute une position de PNJ dans une map 
         */
        private void addNPC(Point mapPos, int classe)
        {
            // Next free slot index; the caller must keep the count under 50.
            int num = _NPCNb[mapPos.X, mapPos.Y];
            // On génère la position du PNJ jusqu'à ce qu'il soit libre d'abord
            bool ok = false;
            Point pos = new Point();
            // Redraws until the position differs from every NPC already stored for this map; only
            // this map's stored NPCs are checked here.
            while(!ok)
            {
                pos = _D.getMap().getRandomPos();
                ok = isFree(mapPos, pos);
            }
            _NPCPos[mapPos.X, mapPos.Y, num] = pos;
            _NPCClasse[mapPos.X, mapPos.Y, num] = classe;
            // Every stored NPC gets team 1.
            _NPCTeam[mapPos.X, mapPos.Y, num] = 1;
            _NPCNb[mapPos.X, mapPos.Y]++;
        }


        private bool isFree(Point mapPos, Point pos)
        {
            // Scans only the used slots.
            for (int i = 0; i < _NPCNb[mapPos.X, mapPos.Y]; i++ )
                if(_NPCPos[mapPos.X, mapPos.Y, i] == pos)
                    return false;
            return true;
        }

        /// /////////////////////////////////////////////
        /// GETTER ///////////////////////////////////////
        
        internal Map getMap(Point pos)
        {
            return _Map[pos.X, pos.Y];
        }

        /**
         * GERE LE CALCUL DES DEPLACEMENTS
         * 
         * 0 (OE) -> 2 (N) <- 3 (NE)
         *   |
         * 1 (SO) -> 5 (S) <- 4 (SE)
         */
        internal Point getNeighbor(Point pos, int dir, bool all)
        {
            // With all false, a locked current map yields no neighbor in any direction.
            if (!all && _MapLocked[pos.X, pos.Y]) 
                return new Point(-1, -1);

            Point neighbor = new Point(-1, -1);
            // Columns are offset: odd columns sit half a row lower, so the diagonal directions
            // depend on column parity. E.g. dir 0 from (2,3) gives (1,3) but from (3,3) gives
            // (2,4). Opposite directions are 0 and 3, 1 and 4, 2 and 5.
            if (dir == 0)
            {
                if (pos.X % 2 == 0) neighbor = new Point(pos.X - 1, pos.Y);
                else neighbor = new Point(pos.X - 1, pos.Y + 1);
            }
            if (dir == 1)
            {
                if (pos.X % 2 == 0) neighbor = new Point(pos.X - 1, pos.Y - 1);
                else neighbor = new Point(pos.X - 1, pos.Y);
            }
            if (dir == 2) neighbor = new Point(pos.X, pos.Y - 1);
            if (dir == 3)
            {
                if (pos.X % 2 == 0) neighbor = new Point(pos.X + 1, pos.Y - 1);
                else neighbor = new Point(pos.X + 1, pos.Y);
            }
            if (dir == 4)
            {
                if (pos.X % 2 == 0) neighbor = new Point(pos.X + 1, pos.Y);
                else neighbor = new Point(pos.X + 1, pos.Y + 1);
            }
            if (dir == 5) neighbor = new Point(pos.X, pos.Y + 1);
            // Any off-grid neighbor is reported as (-1,-1); callers test only X.
            if (neighbor.X < 0 || neighbor.Y < 0 || neighbor.X >= _MapSize.X || neighbor.Y >= _MapSize.Y) 
                return new Point(-1, -1);
            // With all false an empty target cell also counts as no neighbor.
            if (!all && _Map[neighbor.X, neighbor.Y] == null) return new Point(-1, -1);
            return neighbor;
        }

        internal Point getMapPos()
        {
            return _MapPos;
        }

        /// /////////////////////////////////////////////
        /// SETTER ///////////////////////////////////////

        internal void setMapPos(Point pos)
        {
            _MapPos = pos;
            // The only place a cell is marked seen.
            _MapSaw[pos.X, pos.Y] = true;
            // A quest cell is also locked, so checking quests first gives it dialogue and music 6
            // instead of the locked dialogue 5.
            if(isQuest(pos))
            {
                _D.getText().setDialogue(6);
                _D.getSound().playMusic(6);
            }
            else if (_MapLocked[pos.X, pos.Y])
                _D.getText().setDialogue(5);
        }

        internal Point getMapSize()
        {
            return _MapSize;
        }

        internal int getNPCNb(Point pos)
        {
            return _NPCNb[pos.X, pos.Y];
        }

        private Point getNPCPos(Point pos, int num)
        {
            return _NPCPos[pos.X, pos.Y, num];
        }

        private int getNPCTeam(Point pos, int num)
        {
            return _NPCTeam[pos.X, pos.Y, num];
        }

        private int getNPCClasse(Point pos, int num)
        {
            return _NPCClasse[pos.X, pos.Y, num];
        }


        /// <summary>
        /// A map with no stored NPCs is generated here unless it is the market cell, so a map whose
        /// budget bought nothing is generated again on each load.
        /// </summary>
        internal void loadNPC(Point mapPos)
        {
            // Si on a pas de PNJ
            if (_NPCNb[mapPos.X, mapPos.Y] == 0 && mapPos != _Market) generateNPC(mapPos);

            for(int i=0; i < getNPCNb(mapPos); i++)
            {
                int classe = getNPCClasse(mapPos, i);
                int team = getNPCTeam(mapPos, i);
                Point pos = getNPCPos(mapPos, i);
                // Only NPCs whose stored tile is free in the active map are added, so a tile taken
                // since generation drops that NPC for this load.
                if(_D.getMap().isFree(pos))
                    _D.addNPC(classe, team, pos);
            }
        }

        /// <summary>
        /// The boss is added once per quest slot holding this cell. Regular monsters are then
        /// bought from the map power until it is no longer above the cost of the table's first
        /// entry or 50 have been bought; e.g. 160 points with every pick costing 40 buys three and
        /// stops at 40. The cell in quest slot 0 gets only its boss.
        /// </summary>
        private void generateNPC(Point mapPos)
        {
            Point level = _G.getUI().getCampaign();
            int boss = getBoss(level);

            // If NPC is a quest NPC
            for (int i = 0; i < 5; i++)
                if (_Quest[i] == mapPos)
                {
                    addNPC(mapPos, boss);
                }
            if (_Quest[0] != mapPos)
            {
                int[] monster = getMonster(level);
                int nb = monster.Length;
                int min = _D.getInfo().getTotal(monster[0]);
                int point = _MapPower[mapPos.X, mapPos.Y];
                int count = 0;
                // Unaffordable picks are redrawn without counting, and the loop still ends because
                // the first entry stays affordable while point exceeds min.
                while (point > min && count < 50)
                {
                    int num = _D.getRandom().Next(nb);

                    int cost = _D.getInfo().getTotal(monster[num]);

                    if (point >= cost)
                    {
                        point -= cost;
                        addNPC(mapPos, monster[num]);
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Tables indexed by campaign (X, Y); the index is drawn uniformly, so a repeated id is
        /// picked more often. A campaign outside the tables gets the single id 0.
        /// </summary>
        private int[] getMonster(Point quest)
        {
            if (quest.Y == 0)
            {
                if (quest.X == 0) return new int[] { 44, 44, 44, 45, 46 };
                if (quest.X == 1) return new int[] { 44, 45, 30, 49 };
                if (quest.X == 2) return new int[] { 45, 45, 46, 49, 31 };
                if (quest.X == 3) return new int[] { 33, 33, 34, 34, 46, 49 };
                if (quest.X == 4) return new int[] { 30, 45, 46, 47 };
                if (quest.X == 5) return new int[] { 49, 45, 32, 45, 34 };
                if (quest.X == 6) return new int[] { 47, 47, 48, 45, 45 };
                if (quest.X == 7) return new int[] { 49, 47, 48 };
            }
            if (quest.Y == 1)
            {
                if (quest.X == 0) return new int[] { 20, 21, 24, 49 };
                if (quest.X == 1) return new int[] { 20, 24, 26 };
                if (quest.X == 2) return new int[] { 20, 22, 28, 47, 24 };
                if (quest.X == 3) return new int[] { 21, 26, 28, 49, 12 };
                if (quest.X == 4) return new int[] { 10, 11, 12, 13, 14, 28 };
                if (quest.X == 5) return new int[] { 48, 28, 24, 10 };
                if (quest.X == 6) return new int[] { 22, 11, 13, 14, 26, 28 };
                if (quest.X == 7) return new int[] { 48, 48, 28, 24 };
            }
            if (quest.Y == 2)
            {
                if (quest.X == 0) return new int[] { 58, 59, 60, 17 };
                if (quest.X == 1) return new int[] { 47, 17, 18, 19, 28 };
                if (quest.X == 2) return new int[] { 58, 59, 60, 61, 62, 63, 64, 65 };
                if (quest.X == 3) return new int[] { 58, 59, 60, 18, 15, 48 };
                if (quest.X == 4) return new int[] { 67, 68, 69, 18, 19 };
                if (quest.X == 5) return new int[] { 71, 19, 51 };
                if (quest.X == 6) return new int[] { 67, 68, 69, 58, 59, 60, 46 };
                if (quest.X == 7) return new int[] { 48, 71, 40, 28, 16 };
            }
            return new int[1] { 0 };
        }

        /// <summary>
        /// Boss id per campaign; an unmatched X gives 0 when Y is 2 and -1 for any other Y.
        /// </summary>
        private int getBoss(Point quest)
        {
            if (quest.Y == 0)
            {
                if (quest.X == 0) return 50;
                if (quest.X == 1) return 51;
                if (quest.X == 2) return 52;
                if (quest.X == 3) return 35;
                if (quest.X == 4) return 53;
                if (quest.X == 5) return 54;
                if (quest.X == 6) return 55;
                if (quest.X == 7) return 56;
            }
            if (quest.Y == 1)
            {
                if (quest.X == 0) return 54;
                if (quest.X == 1) return 23;
                if (quest.X == 2) return 53;
                if (quest.X == 3) return 27;
                if (quest.X == 4) return 16;
                if (quest.X == 5) return 25;
                if (quest.X == 6) return 29;
                if (quest.X == 7) return 57;
            }
            if (quest.Y == 2)
            {
                if (quest.X == 0) return 40;
                if (quest.X == 1) return 29;
                if (quest.X == 2) return 66;
                if (quest.X == 3) return 55;
                if (quest.X == 4) return 70;
                if (quest.X == 5) return 56;
                if (quest.X == 6) return 57;
                if (quest.X == 7) return 72;
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Unlocks the current cell; if it was a quest cell its slot is cleared before the victory
        /// check.
        /// </summary>
        internal void unlock()
        {
            _MapLocked[_MapPos.X, _MapPos.Y] = false;
            
            // On vérifie si cette case était une quête
            for (int i = 0; i < 5; i++)
            {
                if (_Quest[i] == _MapPos)
                {
                    _Quest[i] = new Point(-1, -1);
                    checkVictory();
                }
            }
        }

        /// <summary>
        /// Counts slots still holding a quest cell; when all five are cleared the game ends with
        /// setEnd(1).
        /// </summary>
        public void checkVictory()
        {
            int left = 0;
            for (int i = 0; i < 5; i++) if (_Quest[i].X != -1) left++;
            if (left == 0)
                _D.setEnd(1);
        }

        internal bool isMapLocked()
        {
            return _MapLocked[_MapPos.X, _MapPos.Y];
        }

        internal bool getWay(Point pos, int exit)
        {
            return _MapWay[pos.X, pos.Y, exit];
        }

        internal bool getMapSaw(Point pos)
        {
            return _MapSaw[pos.X, pos.Y];        
        }

        internal bool getMapSaw(Point pos, int k)
        {
            // The two-argument form is also true when the cell across side k is seen; that lookup
            // ignores locks and empty cells.
            if (_MapSaw[pos.X, pos.Y]) return true;
            Point neighbor = getNeighbor(pos, k, true);
            if (neighbor.X != -1 && _MapSaw[neighbor.X, neighbor.Y]) return true;
            return false;
        }


        internal Color getPosColor(Point pos, Point dungeonPos)
        {
            // Checked first, so the current cell stays white even when it is the market.
            if (pos == dungeonPos) return Color.White;
            if (pos == _Market) return Color.LightGreen;
            return Color.Gray;
        }

        internal Color getWayColor(Point dungeonPos, Point neighbor)
        {
            // A quest at either end wins over locks; otherwise a locked end gives orange.
            for (int i = 0; i < 5; i++) if (_Quest[i] == dungeonPos || _Quest[i] == neighbor) return Color.Red;
            if (_MapLocked[dungeonPos.X, dungeonPos.Y] || _MapLocked[neighbor.X, neighbor.Y]) return Color.Orange;
            return Color.Yellow;
        }

        internal Color getExitColor(Point pos)
        {
            // Single-cell counterpart of getWayColor, with the same order of checks.
            if (isQuest(pos)) return Color.Red;
            if (_MapLocked[pos.X, pos.Y]) return Color.Orange;
            return Color.Yellow;
        }
    }
}
