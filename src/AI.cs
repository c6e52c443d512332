/*
 * Runs the computer-controlled NPCs once per step. launch visits every NPC that may act and reads
 * its temporary objective from the AIGoto helper. An X of -1 starts a search: it scans a square
 * around the NPC for targets, picked by the kind of its class's first action, and registers
 * candidate cells through AIGoto.setPath. An X above 0 hands movement to AIGoto.launch. An X of -2
 * runs doAction, which tries all three of the class's actions against adjacent or in-line targets
 * through Data.launchAction. Objective and path state lives in AIGoto, and the internal wrappers
 * here forward to it by NPC index.
 */
using Microsoft.Xna.Framework;
using System;

namespace Diplomatie
{
    /// <summary>
    /// Keeps no per-NPC state of its own: Game1 is only asked whether the UI is playing an NPC, and
    /// Data supplies NPCs, map, class info and randomness.
    /// </summary>
    class AI
    {
        private Game1 _G;
        private Data _D;

        /// <summary>
        /// Owns every NPC's objectives and paths; reset and the internal wrappers below pass
        /// straight through to it.
        /// </summary>
        private AIGoto _Goto;

        public AI(Game1 G, Data D)
        {
            _G = G;
            _D = D;
            _Goto = new AIGoto(G, D);
        }

        public void reset()
        {
            _Goto.reset();
        }

        internal Point getObjectifTemp(int num)
        {
            return _Goto.getObjectifTemp(num);
        }

        internal Point getObjectif(int num)
        {
            return _Goto.getObjectif(num);
        }

        internal void newStep(int num)
        {
            _Goto.newStep(num);
        }

        internal int getPath(int num, Point pos)
        {
            return _Goto.getPath(num, pos);
        }

        // A chaque étape, on fait une boucle pour savoir ce que l'ia doit faire des monstres
        public void launch()
        {
            // The count is read once, so NPCs added during this loop wait until the next step.
            int nb = _D.getNPC().getNb();
            for (int i = 0; i < nb; i++)
            {
                // Si le personnage et vivant et qu'il ne fait pas d'attaque et qu'il n'est pas épuisé
                if (_D.getNPC().isAlive(i)
                    && !_G.getUI().isPlaying(i)
                    && _D.getNPC().getExhaust(i) == -1)
                {
                    // A case equal to Point.Zero, the cell (0,0), is skipped, so an NPC reported
                    // there never acts in this loop.
                    Point pos = _D.getNPC().getCase(i);
                    if (pos != Point.Zero)
                    {
                        launch(i);
                    }
                }
            }
        }

        /// <summary>
        /// The objective is read a second time because searchObjectif may have just set one, which
        /// lets the NPC move or act in the same step it found a target. An X of 0, or a -1 left
        /// after a failed search, does nothing this step.
        /// </summary>
        private void launch(int NPC)
        {
            // On cherche un objectif Dans Goto
            Point obj = _Goto.getObjectifTemp(NPC);
            if (obj.X == -1)
            {
                searchObjectif(NPC);
            }
            // On lance le chemin vers la puissance sélectionné
            obj = _Goto.getObjectifTemp(NPC);
            if (obj.X > 0)
            {
                _Goto.launch(NPC);
            }

            if (obj.X == -2)
            {
                doAction(NPC);
            }
        }

        private void doAction(int NPC)
        {
            // On fait l'action correspondante
            bool flag = false;
            int classe = _D.getNPC().getClasse(NPC);
            // Each class has three action slots, 0 to 2, and every slot is tried in order, so one
            // step can launch several actions.
            for (int i = 0; i < 3; i++)
            {
                int kind = _D.getInfo().getKind(classe, i);
                // Tir
                if (kind == 2)
                {
                    tryShoot(NPC, i);
                    // Besides the aimed attempt, a shooting slot also fires with a 1 in 100 chance
                    // whether or not an enemy was found.
                    if (_D.getRandom().Next(100) == 0)
                    {
                        _D.launchAction(NPC, i);
                    }
                }
                // Attaque
                else if (kind == 1)
                {
                    tryAttack(NPC, i);
                }
                // Heal
                else if (kind == 0)
                {
                    tryHeal(NPC, i);
                }
            }

            if (flag)
            {
                _Goto.setSearch(NPC);
                _Goto.setObjectif(NPC, new Point(-1, -1));
            }
            else
            { 
                // When the stored objective's X differs from the X that caseToPos gives for
                // (-1,-1), newStep advances the NPC; otherwise setSearch puts it back into search.
                if (_Goto.getObjectif(NPC).X != _D.caseToPos(new Point(-1, -1)).X)
                { 
                    newStep(NPC);
                }
                else
                {
                    _Goto.setSearch(NPC);
                }
            }

        }

        /// <summary>
        /// Looks along every direction for an enemy within attack range, turning toward it and
        /// launching the action each time one is seen.
        /// </summary>
        private void tryShoot(int NPC, int num)
        {
            int team = _D.getNPC().getTeam(NPC);
            int vision = _D.getNPC().getAttackRange(NPC);

            // Pour toutes les directions
            for (int dir = 0; dir < _D.getMap().getDirNb(); dir++)
            {
                // The scan restarts from the NPC's own case for each direction.
                Point pos = _D.getNPC().getCase(NPC);
                bool flag = true;

                // Walks at most getAttackRange cells; with range 3 from (5,5) in direction 4 it
                // checks (6,5), (7,5) and (8,5). Once a neighbour is (-1,-1), the pos.X test stops
                // the walk. Every enemy cell reached launches the action again, so two enemies in
                // a line cause two launches.
                for (int i = 0; i < vision; i++)
                {
                    // Pour ajuster la portée de l'arc
                    if (pos.X != -1)
                    {
                        // On va dans la direction voulue
                        pos = _D.getMap().getNeighbor(pos, dir);

                        // Si c'est dans la map
                        if (_D.getMap().inBorder(pos))
                        {
                            // On vérifie si ce n'est pas bloqué
                            if (flag)
                            {
                                if (!_D.getMap().isFreeForBullet(pos))
                                {
                                    // Once a cell blocks, flag stays false for the rest of this
                                    // direction, so targets behind it are ignored; isFreeForBullet
                                    // as shown returns true for every cell.
                                    flag = false;
                                }

                                // On vérifie si il est atteignable
                                if (flag)
                                {
                                    // Quelqu'un est dans la case
                                    if (_D.isEnnemy(pos, team))
                                    {
                                        // On le vise 
                                        _D.getNPC().setDirection(NPC, dir);

                                        // On mets un tir dans cette direction
                                        _D.launchAction(NPC, num);
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first allied neighbour in direction order is examined. found is set before
        /// checking whether a wounded NPC stands there, so a healthy first ally hides a wounded one
        /// further round. Separately, the healer heals itself when it needs health, without
        /// turning, so one call can launch the action twice.
        /// </summary>
        private void tryHeal(int NPC, int num)
        {
            int team = _D.getNPC().getTeam(NPC);

            bool found = false;
            Point pos = _D.getNPC().getCase(NPC);

            for (int i = 0; i < _D.getMap().getDirNb(); i++)
            {
                Point voisin = _D.getMap().getNeighbor(pos, i);
                // Si la case existe
                if (voisin.X != -1)
                {
                    // Si c'est un allié
                    if (_D.isAllied(voisin, team) && !found)
                    {
                        // On cherche le NPC
                        found = true;
                        int NPCnum = _D.getMap().getNPC(voisin);
                        if (NPCnum != -1)
                        {
                            if (_D.getNPC().needHealth(NPCnum))
                            {
                                _D.getNPC().setDirection(NPC, i);
                                _D.launchAction(NPC, num);
                            }
                        }
                    }
                }
            }

            // Si l'entité a besoin d'un heal
            if (_D.getNPC().needHealth(NPC))
            {
                // On Heal
                _D.launchAction(NPC, num);
            }
        }

        /// <summary>
        /// Strikes only the first enemy neighbour in direction order 0 to 5; found keeps later
        /// enemies from getting the same action this step.
        /// </summary>
        private void tryAttack(int NPC, int num)
        {
            int team = _D.getNPC().getTeam(NPC);

            bool found = false;
            Point pos = _D.getNPC().getCase(NPC);

            for (int i = 0; i < _D.getMap().getDirNb(); i++)
            {
                Point voisin = _D.getMap().getNeighbor(pos, i);
                // Si la case existe
                if (voisin.X != -1)
                {
                    // Si c'est un ennemi
                    if (_D.isEnnemy(voisin, team) && !found)
                    {
                        // On attaque dans sa direction
                        found = true;
                        _D.getNPC().setDirection(NPC, i);
                        _D.launchAction(NPC, num);
                    }
                }
            }
        }

        /// <summary>
        /// Called when the NPC has no temporary objective: it clears the path where needed,
        /// registers candidate cells, then either starts following the path or takes a step.
        /// </summary>
        private void searchObjectif(int NPC)
        {
            Point pos = _D.getNPC().getCase(NPC);

            // Si on était sur une mauvaise voie
            if (_Goto.getPath(NPC, pos) != -1 || _D.getNPC().getTeam(NPC) != _D.getPlayer())
            {
                // A non-player team NPC always has its path cleared here, so its candidates are
                // rebuilt from scratch on every search.
                _Goto.resetPath(NPC);
            }

            bool flag = setObjectif(NPC);
            if (flag)
            {
                // Si on est pas au début du chemin on y va
                if (_Goto.getPath(NPC, pos) != 0)
                {
                    _Goto.setPath(NPC);
                }
                else
                {
                    _Goto.newStep(NPC);
                }
            }
        }

        /// <summary>
        /// Only the kind of slot 0 chooses what to search for, even when slots 1 and 2 hold other
        /// kinds. Returns true if at least one candidate cell was accepted by AIGoto.
        /// </summary>
        private bool setObjectif(int NPC)
        {
            bool flag = false;

            // On cherche un objectif dépendant de sa classe
            int classe = _D.getNPC().getClasse(NPC);
            int kind = _D.getInfo().getKind(classe, 0);

            // Tir
            if (kind == 2)
            {
                flag |= setObjectifShoot(NPC);
            }
            // Attaque
            else if (kind == 1)
            {
                flag |= setObjectifAttack(NPC);
            }
            else if (kind == 0)
            {
                // On cherche un héro à heal
                flag |= setObjectifHeal(NPC);
            }

            // Si les ennemis ne peuvent plus attaquer les héros
            if (!flag && _D.getNPC().getTeam(NPC) != _D.getPlayer())
            {
                // 1 Fois Sur 20
                if (_D.getRandom().Next(20) == 0)
                {
                    // Only NPCs outside the player's team wander, and only on a 1 in 20 draw when
                    // no target was found.
                    flag = setNoObjectif(NPC);
                }
            }
            return flag;

        }

        /// <summary>
        /// Clamps a corner 10 cells past pos to the last row and column; on a 40 by 60 map, pos
        /// (3,50) gives (13,59), because Y 60 is cut to 59.
        /// </summary>
        private Point getEndCase(Point pos)
        {
            Point size = _D.getMapSize();

            Point posEnd = new Point(pos.X + 10, pos.Y + 10);
            if (posEnd.X > size.X - 1)
            {
                posEnd.X = size.X - 1;
            }

            if (posEnd.Y > size.Y - 1)
            {
                posEnd.Y = size.Y - 1;
            }

            return posEnd;
        }

        /// <summary>
        /// Mirror of getEndCase toward the origin: pos (3,50) gives (0,40), since X -7 is raised to
        /// 0.
        /// </summary>
        private Point getStartCase(Point pos)
        {
            Point posStart = new Point(pos.X - 10, pos.Y - 10);

            if (posStart.X < 0)
            {
                posStart.X = 0;
            }

            if (posStart.Y < 0)
            {
                posStart.Y = 0;
            }

            return posStart;
        }

        /// <summary>
        /// Gives each free neighbour a separate 1 in 10 chance to become a target. With six free
        /// neighbours, the chance that none is picked is 0.9^6, about 0.53, so a wander attempt
        /// often returns false.
        /// </summary>
        private bool setNoObjectif(int NPC)
        {
            bool flag = false;
            Point pos = _D.getNPC().getCase(NPC);

            if (_D.getMap().inBorder(pos))
            {
                for (int i = 0; i < _D.getMap().getDirNb(); i++)
                {
                    // On cherche les voisins vide
                    Point posF = _D.getMap().getNeighbor(pos, i);
                    if (_D.getMap().isFree(posF))
                    {
                        if (_D.getRandom().Next(10) == 0)
                        {
                            flag |= _Goto.setPath(NPC, posF, 0);
                        }
                    }
                }
            }

            return flag;
        }


        /// <summary>
        /// Scans a square of radius Wisdom in array coordinates, not hex steps; Wisdom 2 gives 5 by
        /// 5 = 25 cells. For every other allied NPC that needs health, each neighbouring cell that
        /// is free for this NPC and not yet on its path is offered as a target.
        /// </summary>
        private bool setObjectifHeal(int NPC)
        {
            bool flag = false;
            int team = _D.getNPC().getTeam(NPC);

            // Zone de vision
            Point pos = _D.getNPC().getCase(NPC);
            int vision = _D.getNPC().getWisdom(NPC);

            // On cherche les NPC à heal dans un rayon de int vision
            for (int i = pos.X - vision; i <= pos.X + vision; i++)
            {
                for (int j = pos.Y - vision; j <= pos.Y + vision; j++)
                {
                    Point posF = new Point(i, j);
                    if (_D.getMap().inBorder(posF) && _D.isAllied(posF, team))
                    {
                        // On cherche le NPC
                        int NPCnum = _D.getMap().getNPC(posF);
                        // NPC != NPCnum stops a healer from targeting itself; self-healing is done
                        // in tryHeal instead.
                        if (NPCnum != -1 && _D.getNPC().needHealth(NPCnum) && NPC != NPCnum)
                        {
                            // Si il existe on vise = On trouve le chemin pour lui
                            for (int k = 0; k < _D.getMap().getDirNb(); k++)
                            {
                                Point adjust = _D.getMap().getNeighbor(posF, k);
                                if (adjust.X != -1)
                                {
                                    // Si la case est libre
                                    if (_D.getMap().isFree(adjust, NPC) && _Goto.getPath(NPC, adjust) == -1)
                                    {
                                        flag |= _Goto.setPath(NPC, adjust, 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Same square scan as setObjectifHeal, but any enemy cell qualifies, and its free
        /// neighbours not yet on the path become melee targets.
        /// </summary>
        private bool setObjectifAttack(int NPC)
        {
            bool flag = false;
            int team = _D.getNPC().getTeam(NPC);

            // Zone de vision
            Point pos = _D.getNPC().getCase(NPC);
            int vision = _D.getNPC().getWisdom(NPC);

            // On cherche les ennemis dans un rayon de int vision
            for (int i = pos.X - vision; i <= pos.X + vision; i++)
            {
                for (int j = pos.Y - vision; j <= pos.Y + vision; j++)
                {
                    Point posF = new Point(i, j);
                    if (_D.getMap().inBorder(posF) && _D.isEnnemy(posF, team))
                    {
                        // Si il existe on vise = On trouve le chemin pour lui
                        for (int k = 0; k < _D.getMap().getDirNb(); k++)
                        {
                            Point adjust = _D.getMap().getNeighbor(posF, k);
                            if (adjust.X != -1)
                            {
                                // Si la case est libre
                                if (_D.getMap().isFree(adjust, NPC) && _Goto.getPath(NPC, adjust) == -1)
                                {
                                    flag |= _Goto.setPath(NPC, adjust, 0);
                                }
                            }
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// For each enemy in the Wisdom square, starts a ray from every neighbour of the enemy and
        /// lets searchObjectifShoot walk outward along that direction to find a firing spot.
        /// </summary>
        private bool setObjectifShoot(int NPC)
        {
            bool flag = false;
            int team = _D.getNPC().getTeam(NPC);

            // Zone de vision
            Point pos = _D.getNPC().getCase(NPC);
            int vision = _D.getNPC().getWisdom(NPC);

            // On cherche les ennemis dans un rayon de int vision
            for (int i = pos.X - vision; i <= pos.X + vision; i++)
            {
                for (int j = pos.Y - vision; j <= pos.Y + vision; j++)
                {
                    Point posF = new Point(i, j);
                    if (_D.getMap().inBorder(posF) && _D.isEnnemy(posF, team))
                    {
                        // On cherche dans chaque direction
                        for (int k = 0; k < _D.getMap().getDirNb(); k++)
                        {
                            Point adjust = _D.getMap().getNeighbor(posF, k);
                            if (adjust.X != -1)
                            {
                                flag |= searchObjectifShoot(NPC, adjust, k);
                            }
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Recursively walks from pos along dir, away from the enemy, while pos stays within range
        /// of the NPC's current case.
        /// </summary>
        private bool searchObjectifShoot(int NPC, Point pos, int dir)
        {
            bool flag = false;

            Point posN = _D.getNPC().getCase(NPC);
            // Range is DEX/5 + 1 using integer division; DEX 12 gives 12/5 + 1 = 3.
            int dist = _D.getNPC().getDEX(NPC) / 5 + 1;

            // getDistance is the sum of the X and Y gaps, so range is measured in array steps, not
            // hex moves.
            int distN = _D.getMap().getDistance(pos, posN);

            if (distN <= dist)
            {
                // Because of ||, the walk stops at the first cell setPath accepts; further cells
                // are tried only while setPath keeps returning false.
                flag = flag || _Goto.setPath(NPC, pos, 0);
                Point next = _D.getMap().getNeighbor(pos, dir);
                if (next.X != -1)
                {
                    flag = flag || searchObjectifShoot(NPC, next, dir);
                }
            }

            return flag;
        }

        internal void setAction(int num)
        {
            _Goto.setAction(num);
        }
    }
}
