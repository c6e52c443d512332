/*
 * Keeps a pool of attacks in parallel arrays indexed by slot, covering both melee strikes that
 * stay put and bullets that travel. addAttack and addBullet claim a slot through getFree and fill
 * it. update then counts each slot's health down by one per call and moves bullets. A slot is
 * deleted when its health reaches 0, or when a bullet leaves the map or hits. As a bullet moves it
 * is re-registered in the map's per-cell attack lists, and every hit is resolved through attack.
 */
using Microsoft.Xna.Framework;

namespace Diplomatie
{
    class Attack
    {
        Game1 _G;
        Data _D;

        /// <summary>
        /// The number of slots in use, counting any gaps: loops and getFree never look at slots
        /// from _Nb upward.
        /// </summary>
        int _Nb = 0;

        Vector2[] _Pos;
        int[] _NPC;
        int[] _Damage;
        int[] _Picture;
        int[] _Dir;
        int[] _Health;
        int[] _Special;
        /// <summary>
        /// Pixels travelled per update along the direction: 0 marks a melee attack, and 4 marks a
        /// bullet.
        /// </summary>
        int[] _Move;

        int _Max = 1000;

        public Attack(Game1 G, Data D)
        {
            _G = G;
            _D = D;

            reset();
        }

        internal void reset()
        {
            _Pos = new Vector2[_Max];
            _NPC = new int[_Max];
            _Damage = new int[_Max];
            _Dir = new int[_Max];
            _Picture = new int[_Max];
            _Health = new int[_Max];
            _Special = new int[_Max];
            _Move = new int[_Max];

            // The arrays were just reallocated, so this writes -1 into the slots used before.
            // Later slots keep the default 0.
            for (int i = 0; i < _Nb; i++)
            {
                reset(i);
            }
            _Nb = 0;
        }

        private void reset(int num)
        {
            _Health[num] = -1;
            _NPC[num] = -1;
            _Damage[num] = -1;
            _Picture[num] = -1;
            _Dir[num] = -1;
            _Special[num] = -1;
            _Move[num] = -1;
        }

        public bool isAlive(int num)
        {
            if (_Health[num] > 0) return true;
            else return false;
        }

        internal int getNb()
        {
            return _Nb;
        }

        internal Vector2 getPos(int num)
        {
            return _Pos[num];
        }

        internal float getHealth(int num)
        {
            return _Health[num];
        }

        internal int getDirection(int num)
        {
            return _Dir[num];
        }

        
        public int getSpecial(int num)
        {
            return _Special[num];
        }

        public int getPicture(int num)
        {
            return _Picture[num];
        }

        /* Actions */
        public void update() // Fait bouger les attaques
        {
            for (int i = 0; i < _Nb; i++)
            {
                if (_Health[i] > 0)
                {
                    _Health[i]--;
                    if (_Move[i] != 0) move(i);
                }
                
                
                // delete sets health to -1, so a slot is deleted only once, and a slot already
                // deleted by move is skipped here. A melee attack spawned with 25 health is
                // removed on its 25th update.
                if (_Health[i] == 0) delete(i);
            }
            
        }

        private void delete(int num)
        {
            if (_NPC[num] == 0 && _Picture[num] == 5)
            {
                _D.getText().setDialogue(14);
            }

            Point Case = _D.posToCase(_Pos[num]);
            _D.getMap().deleteAttack(Case, num);
            reset(num);
        }

        private void move(int num)
        {
            Point Case = _D.posToCase(_Pos[num]);

            Vector2 Dir = _D.getMovement(_Dir[num]);

            // For example, with _Move 4 and a direction vector of (1, 0), the attack advances 4
            // pixels along X each update.
            Vector2 Next = new Vector2(_Pos[num].X + Dir.X * _Move[num], _Pos[num].Y + Dir.Y * _Move[num]);
            Point NextCase = _D.posToCase(Next);    
            if (_D.getMap().inBorder(NextCase))
            {
                if (isAlive(num))
                {
                    // The map keeps attacks per cell, so the slot leaves its old cell before
                    // joining the new one.
                    _D.getMap().deleteAttack(Case, num);
                    _Pos[num] = Next;
                    _D.getMap().addAttack(NextCase, num);
                    if (attack(num))
                    {
                        delete(num);
                        return;
                    }
                }
            }
            else
            {
                delete(num);
                return;
            }
            

        }

        /// <summary>
        /// Returns true only when an NPC in the cell was damaged or healed, which makes a bullet
        /// delete itself. With an owner, positive damage hits only the other team and negative
        /// damage only the owner's team. When neither case holds, the attack falls through to the
        /// decoration check.
        /// </summary>
        private bool attack(int num)
        {
            Point Case = _D.posToCase(_Pos[num]);
            int NPC = _D.getMap().getNPC(Case);

            if(NPC != -1)
            {
                if (_NPC[num] != -1)
                {
                    int Team = _D.getNPC().getTeam(_NPC[num]);
                    int OTeam = _D.getNPC().getTeam(NPC);

                    if ((Team == OTeam && _Damage[num] < 0) || (Team != OTeam && _Damage[num] > 0))
                    {

                        _D.getNPC().attacked(NPC, _Damage[num], _Special[num]);
                        
                        if (_NPC[num] != -1)
                        {
                            // The owner gains DEX for a bullet hit and STR for a damaging melee
                            // hit. For a melee heal it gains WIS, but only while the owner's own
                            // health is below its maximum.
                            if(_Move[num] != 0)
                            {
                                _D.getNPC().addDEX(_NPC[num]);
                            }
                            else if (_Damage[num] > 0)
                            {
                                _D.getNPC().addSTR(_NPC[num]);
                            }
                            else if (_D.getNPC().getHealth(_NPC[num]) < _D.getNPC().getMaxHealth(_NPC[num]) && Team == OTeam)
                            {
                                _D.getNPC().addWIS(_NPC[num]);
                            }
                            

                        }

                        return true;
                    }
                }
                else
                {
                    _D.getNPC().attacked(NPC, _Damage[num], _Special[num]);
                    return true;
                }
            }
            

            // Case Spécial

            int Deco = _D.getMap().getDeco(Case);

            // Only melee attacks hit decorations with codes 32 to 63. With decoration health 10
            // and damage 3, the stored health drops to 7; with damage of 10 or more, a delete
            // effect removes the decoration.
            if (Deco / 32 == 1 && _Move[num] == 0)
            {
                int Health = _D.getMap().getHealth(Case);

                if (Health > _Damage[num])
                {
                    _D.getMap().setDeco(Case, Deco, Health - _Damage[num]);
                }
                else
                {
                    _D.addDeleteEffect(Case ,Deco);
                }

            }

            return false;
        }

        /// <summary>
        /// A melee attack resolves its only hit here, since update never calls move or attack for
        /// it. The result is ignored, so the slot lives 25 updates either way.
        /// </summary>
        public int addAttack(Vector2 pos, int NPC, int picture, int damage, int special, int dir)
        {
            int Free = getFree();

            _Pos[Free] = pos;
            _Damage[Free] = damage;
            _Picture[Free] = picture;
            _Dir[Free] = dir;
            _Special[Free] = special;
            _Health[Free] = 25;
            _NPC[Free] = NPC;
            _Move[Free] = 0;
            attack(Free);
        

            return Free;
        }
        public int addBullet(Vector2 pos, int NPC, int picture, int damage, int special, int dir)
        {
            int Free = getFree();

            _Pos[Free] = pos;
            _Damage[Free] = damage;
            _Picture[Free] = picture;
            _Dir[Free] = dir;
            _Special[Free] = special;
            _Health[Free] = 150;
            _NPC[Free] = NPC;
            _Move[Free] = 4;

            return Free;
        }

        /// <summary>
        /// Returns the first slot below _Nb whose health is 0 or less, or else returns _Nb and
        /// grows it by one. With _Nb 3, slots 0 and 2 alive and slot 1 at -1, it returns 1; with
        /// all three alive, it returns 3 and _Nb becomes 4.
        /// </summary>
        private int getFree()
        {
            int a = 0;

            while (_Health[a] > 0 && a < _Nb) a++;

            if (a == _Nb) _Nb++;

            return a;
        }

        /// <summary>
        /// Turns remaining health into a frame from 0 to 4 that changes every 5 updates. Health 25
        /// gives 4, 24 to 20 give 0, and 4 to 1 give 4 again; a bullet's 150 repeats this cycle
        /// every 25 updates.
        /// </summary>
        internal int getAnimationPas(int num)
        {
            int reste = _Health[num] / 5;

            return 4 - reste % 5;
        }

        internal int getNPC(int num)
        {
            return _NPC[num];
        }
    }
}
