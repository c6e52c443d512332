using Microsoft.Xna.Framework;

namespace Diplomatie
{
    /// <summary>
    /// Per-NPC pathfinding. Each NPC gets a cost grid counting steps back to its goal, filled from
    /// the goal outward and then walked downhill one cell at a time.
    /// </summary>
    class AIGoto
    {
        private Game1 _G;
        private Data _D;
        private int[, ,] _Path; //NPC,X,Y
        private int[] _ListDist;
        private int[] _ListVal;
        private Point[] _ListPos;
        private int _ListSize;

        private Point[] _Objectif; //use to know if an action is need
        private int _Max =1000;
        private Point[] _ObjectifTemp; //use to show where the player go
        
        public AIGoto(Game1 G, Data D)
        {
            _G = G;
            _D = D;

        }

        public void reset()//called when the game begin
        {
            Point mapSize = _D.getMapSize();

            // One cost layer per NPC slot, so memory is _Max times the map area. A 20x20 map gives
            // 1000*400 = 400,000 ints.
            _Path = new int[_Max, mapSize.X, mapSize.Y]; //initialise the path table
            for (int i = 0; i < _Max; i++)
            {
                resetPath(i);
            }


            _ListDist = new int[_Max];
            _ListPos = new Point[_Max];
            _ListVal = new int[_Max];
            for (int i = 0; i < _Max; i++)
            {
                for (int x = 0; x < mapSize.X; x++)
                {
                    for (int y = 0; y < mapSize.Y; y++)
                    {
                        _Path[i, x, y] = -1; //no path cost yet
                    }
                }
            }

            // No goal is the screen position of cell (-1,-1), as setObjectif stores it. Other code
            // compares against this value, so reset must restore it for every slot.
            _Objectif = new Point[_Max]; //initial objectif
            _ObjectifTemp = new Point[_Max];

            for (int i = 0; i < _Max; i++)
            {
                setObjectif(i, new Point(-1, -1)); //initial objectif
                _ObjectifTemp[i] = new Point(-1, -1); //initial objectif
            }

        }

        public void setAction(int num)
        {
            //NPC stop
            // A temporary target of (-2,-2) marks an NPC that has stopped. It stays different from
            // the (-1,-1) "searching" value.
            _ObjectifTemp[num] = new Point(-2, -2);
        }

        public void setSearch(int num)
        {
            //NPC search
            _ObjectifTemp[num] = new Point(-1, -1);
            // Clearing the grid also empties the shared open list, so a search for one NPC starts
            // with no leftovers from another.
            resetPath(num);
        }

        public void setObjectif(int num,Point obj)
        {
            Vector2 screenPos = _D.caseToPos(obj);
            _Objectif[num] = new Point((int)screenPos.X, (int)screenPos.Y);
        }

        internal Point getObjectif(int num)
        {
            return _Objectif[num];
        }

        internal void setObjectifTemp(int num, Point obj)
        {
            Vector2 screenPos = _D.caseToPos(obj);
            _ObjectifTemp[num] = new Point((int)screenPos.X, (int)screenPos.Y);
        }
        internal Point getObjectifTemp(int num)
        {
            return _ObjectifTemp[num];
        }

        public void resetPath(int num)
        {
            resetList();
            Point mapSize = _D.getMapSize();
            for (int x = 0; x < mapSize.X; x++)
            {
                for (int y = 0; y < mapSize.Y; y++)
                {
                    _Path[num, x, y] = -1; //no path cost yet
                }
            }

        }

        internal int getPath(int num, Point pos)
        {
            return _Path[num, pos.X, pos.Y];
        }

        public void setPath(int num)
        {
            int position = searchList();
            int compteur = 0;
            Point place = _D.getNPC().getCase(num);
            // The loop expands from the goal until the NPC's own cell gets a cost, the open list
            // runs dry, or 1000 expansions are done. The cap keeps a single call short on large or
            // blocked maps.
            while (_Path[num, place.X, place.Y] == -1 && position != -1 && compteur < 1000)
            {
                Point loca = _ListPos[position];
                for (int j = 0; j < _D.getMap().getDirNb(); j++)
                {
                    
                    Point neigh = _D.getMap().getNeighbor(loca, j);
                    if (neigh.X != -1)
                    {
                        // A neighbour is relaxed only if it is unset or reachable more cheaply
                        // from this cell.
                        if ((_Path[num, neigh.X, neigh.Y] == -1 || (_Path[num, loca.X, loca.Y] + 1 < _Path[num, neigh.X, neigh.Y])))
                        {
                            //if the case is free
                            if (_D.getMap().isFree(neigh,num))
                            {
                                setPath(num, neigh, _ListVal[position] + 1);
                            }
                            else if (_D.getMap().isDecoFree(neigh))
                            {
                                // A cell held by another character still gets a cost, but with a
                                // penalty of 10 on top of the step. Paths go through characters
                                // only when no clear route is close in length.
                                setPath(num, neigh, _ListVal[position] + 1+10);
                            }
                        }

                    }
                }
                deleteFromList(position);
                position = searchList();
                compteur++;
            }
            // A cost of 0 means the NPC is already on its goal, and -1 means no path was found. In
            // both cases the NPC stops instead of stepping.
            if (_Path[num, place.X, place.Y] != -1 && _Path[num, place.X, place.Y] != 0)
            {
                //next position; with no free step the NPC stops
                if (!setNextStep(num)) setAction(num);
            }
            else
            {
                //NPC stop
                setAction(num);
            }

        }
        /// <summary>
        /// Sets a cell's cost only when it lowers the current value. The goal is seeded with cost 0
        /// through this method.
        /// </summary>
        public bool setPath(int num,Point pos, int val)
        {
            //if the case is free and it is the best path
            if (_D.getMap().inBorder(pos))
            {
                if (_Path[num, pos.X, pos.Y] == -1 || _Path[num, pos.X, pos.Y] > val)
                {
                    _Path[num, pos.X, pos.Y] = val; //update the path cost
                    addList(pos, val, num); //update the list
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The open list shares its slots among all NPCs. A position already in the list is never
        /// added twice; when its cost has just dropped, its listed value drops with it.
        /// </summary>
        private void addList(Point pos, int val,int NPC)
        {
            //add in the list
            bool calculate = true;

            for (int i = 0; i < _ListSize; i++)
            {
                if ((_ListPos[i].X ==pos.X&&_ListPos[i].Y==pos.Y))
                {
                    calculate = false;
                    _ListVal[i] = val;
                }
            }

            if (calculate)
            {
                // Reuses the last freed slot (distance -1) if there is one, otherwise appends at
                // the end of the list.
                int mini = _ListSize;
                for (int i = 0; i < _ListSize; i++)
                {
                    if (_ListDist[i] == -1)
                    {
                        mini = i;
                    }
                }

                Point npcCase = _D.getNPC().getCase(NPC);

                // The heuristic is the distance from the cell to the NPC's current cell, because
                // the search runs from the goal back toward the NPC.
                _ListDist[mini] = _D.getMap().getDistance(pos, npcCase);
                _ListPos[mini] = pos;
                _ListVal[mini] = val;

                if (mini == _ListSize)
                {
                    _ListSize++;
                }
            }

        }
        private void deleteFromList(int position)
        {
            //delete in the list
            _ListPos[position] = new Point(-1, -1);
            _ListVal[position] = -1;
            _ListDist[position] = -1;

            // Trailing freed slots are trimmed so _ListSize stays just past the last live entry.
            while (_ListSize > 0 && _ListPos[_ListSize - 1].X == -1)
            {
                _ListSize--;
            }
        }

        private void resetList()
        {
            //reset the list
            for (int i = _ListSize - 1; i >= 0; i--)
            {
                deleteFromList(i);
            }
        }

        private int searchList()
        {
            //find the best
            int mini = 1000;
            int num = 1000;
            for (int i = 0; i < _ListSize; i++)
            {
                if (_ListDist[i] != -1 && mini > (_ListDist[i] + _ListVal[i]))
                {
                    mini = _ListDist[i] + _ListVal[i];
                    num = i;
                }
            }
            if (num != 1000)
                return num;
            return -1;
        }

        public void launch(int NPC)
        {
            //move NPC and if he can't move
            bool mv = _D.getNPC().moveNPC(NPC);

            if (!mv)
            {
                // When the move fails, the NPC turns around and heads back to the centre of its
                // current cell.
                gotoCaseCenter(NPC);

            }

        }

        private void gotoCaseCenter(int NPC)
        {

            int dir = _D.getNPC().getDirection(NPC);
            //go to case center
            Point caseN = _D.getNPC().getCase(NPC);


            setObjectifTemp(NPC, caseN);

            int dirNb = _D.getMap().getDirNb();
            // This turns the direction to its opposite. With 8 directions, direction 1 becomes
            // (1+4)%8 = 5.
            dir = (dir +  dirNb/2) % dirNb;

            _D.getNPC().setDirection(NPC, dir);

        }
        internal void newStep(int num)
        {
            // for the AI to set a new step
            Point position = _D.getNPC().getCase(num);
            // A cost of 0 means the NPC has reached its goal, so the goal is cleared instead of
            // taking another step.
            bool end = _Path[num, position.X, position.Y] == 0;
            bool newPath = false;
            if (!end)
            {
                newPath = setNextStep(num);
            }
            else
            {
                setObjectif(num, new Point(-1, -1));
            }


            if (!newPath)
            {
                //new deadend
                if (_Objectif[num].X != _D.caseToPos(new Point(-1, -1)).X)
                {
                    Point goal = _D.posToCase(new Vector2(_Objectif[num].X, _Objectif[num].Y));
                    // Seeds the goal with cost 0 before the search. The search only spreads out
                    // from cells that are already in the open list.
                    setPath(num, goal, 0);

                    setPath(num);
                }
                else
                {
                    setAction(num);
                }

            }


        }

        private bool setNextStep(int num)
        {
            int dirNum = _D.getMap().getDirNb();
            bool[] dir = new bool[dirNum];
            int compteur = 0;
            Point pos = _D.getNPC().getCase(num);
            int dist = _Path[num, pos.X, pos.Y];
            for (int j = 0; j < dirNum; j++)
            {
                Point neigh = _D.getMap().getNeighbor(pos, j);
                if (neigh.X != -1)
                {
                    // Only free neighbours exactly one cost lower are valid next steps. The walk
                    // then always moves closer to the goal.
                    if ((_Path[num, neigh.X, neigh.Y] == dist - 1)
                        && _D.getMap().isFree(neigh))
                    {
                        dir[j] = true;
                        compteur++;
                    }
                }
            }
            if (compteur != 0)
            {
                // When several neighbours tie, one is picked at random so NPCs do not all follow
                // the same line.
                int rand = _D.getRandom().Next(compteur);
                int compare = 0;
                for (int j = 0; j < dirNum; j++)
                {
                    if (dir[j])
                    {
                        if (rand == compare)
                        {
                            _D.getNPC().setDirection(num, j);
                            Point caseN = _D.getMap().getNeighbor(pos, j);
                            setObjectifTemp(num, caseN);
                            return true;
                        }
                        compare++;
                    }
                }
            }
            return false;
        }
    }
}
