using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Diplomatie
{
    /// <summary>
    /// La classe Data rassemble les autres classes Window, Text, Attack, Sound.
    /// Elle sert de racine. Quand on veut accéder aux données, on passe par Data qui appellera le composant concerné.
    /// </summary>
    class Data
    {
        private Game1 _G;
        //Composants
        //fenêtre ur vue sur la map
        private Window _Window;
        private Sound _Sound;
        //générateur de nombres aléatoires
        private Random _R;
        //attaques sur la map
        private Attack _Attack;
        private Dungeon _Dungeon;
        //map sur laquelle erre notre courageux héros
        private Map _Map;
        private Generator _Generator;
        private Info _Info;
        //NPC
        private NPC _NPC;
        //Monstres
        private AI _AI;
        private Text _Text;
        private Save _Save;

        //nombre de secondes depuis le début de la mission
        public int _PlayTime;

        private int _RythmWater;
        //num du player à contrôler;
        private int _Player;

        //taille des cases en pixels
        private Point _SizeCase;
        //nombre de cases sur la map
        private Point _SizeMap;

        private int _End;
        private int _ResourceNb;

        //tableau des scores et du rythme auquel ils ont été établis;
        private int[,] _Score;
        private int[,] _Time;
        
        /// <summary>
        /// Constructeur de la classe Data
        /// </summary>
        public Data(Game1 G)
        {
            _G = G;
            _Window = new Window(G,this);
            _Sound = new Sound(G, this);
            _Save = new Save(G, this); 
            _R = new Random();
            _Info = new Info(G, this);
            _Map = new Map(G, this);
            _Generator = new Generator(G, this);
            _NPC = new NPC(G, this);
            _AI = new AI(G, this);
            _Text = new Text(G, this);
            _Attack = new Attack(G, this);
            _Dungeon = new Dungeon(G, this);

            //coordonnées de la map. Elle sera dans un état de carte 13x13, comme ça je suis sûr que ça rentre sur un écran normal.
            _SizeMap = new Point(13, 13);
            //taille des cases, en pixels.
            _SizeCase = new Point(54, 41);

            _Score = new int[8, 3];
            _Time = new int[8, 3];

            _ResourceNb = 5;
        }
        /// <summary>
        /// (Re)Met à l'état initiale la map, les NPC, les attaques, l'IA, le texte ...
        /// </summary>
        private void reset()
        {
            _Map.reset(_SizeMap);
            _NPC.reset();
            _Attack.reset();
            _AI.reset();
            _Text.reset();
            _Window.reset();
            _Dungeon.reset();
            _End = 0;
            _PlayTime = 0;
        }
        /// <summary>
        /// Chargement des ressources
        /// </summary>
        internal void load(ContentManager content)
        {
            _Sound.load(content);
        }
        /// <summary>
        /// Rappelle les fonctions de mise à jour en activant l'IA
        /// </summary>
        internal void update()
        {
            _NPC.update();
            _Attack.update();
            _AI.launch();
        }
        /// <summary>
        /// Rappelle les fonctions de mise à jour lente
        /// </summary>
        internal void updateSlow()
        {
            _NPC.updateSlow();
            _Map.UpdateSlow();
        }
        /// <summary>
        /// Renvoie une référence vers la Map.
        /// </summary>
        /// <returns></returns>
        internal Map getMap()
        {
            return _Map;
        }
        /// <summary>
        /// Renvoie une référence vers Window
        /// </summary>
        /// <returns></returns>
        internal Window getWindow()
        {
            return _Window;
        }
        /// <summary>
        /// Renvoie une référence vers Sound
        /// </summary>
        /// <returns></returns>
        internal Sound getSound()
        {
            return _Sound;
        }
        /// <summary>
        /// Renvoie une référence vers Random
        /// </summary>
        /// <returns></returns>
        internal Random getRandom()
        {
            return _R;
        }
        /// <summary>
        /// Renvoie une référence vers NPC
        /// </summary>
        /// <returns></returns>
        internal NPC getNPC()
        {
            return _NPC;
        }
        /// <summary>
        /// Renvoie une référence vers Generator
        /// </summary>
        /// <returns></returns>
        internal Generator getGenerator()
        {
            return _Generator;
        }
        /// <summary>
        /// Renvoie une référence vers Text
        /// </summary>
        /// <returns></returns>
        internal Text getText()
        {
            return _Text;
        }
        /// <summary>
        /// Renvoie une référence vers AI
        /// </summary>
        /// <returns></returns>
        internal AI getAI()
        {
            return _AI;
        }
        /// <summary>
        /// Compte le nombre de joueurs en activité.
        /// </summary>
        /// <returns></returns>
        internal int getPlayerNb()
        {
            int nb = 0;
            for (int i = 0; i < 4; i++)
            {
                if (_G.getUI().isPlaying(i)) nb++;
            }
            return nb;
        }
        /// <summary>
        /// Renvoie une référence vers Save
        /// </summary>
        internal Save getSave()
        {
            return _Save;
        }
        /// <summary>
        /// Rythme qui s'écoule
        /// </summary>
        /// <returns></returns>
        internal int getWaterRythm()
        {
            return _RythmWater;
        }
        /// <summary>
        /// Joueur en cours de contrôle.
        /// </summary>
        /// <returns></returns>
        internal int getPlayer()
        {
            return _Player;
        }
        /// <summary>
        /// Const qui renvoie les dimensions d'une case.
        /// </summary>
        /// <returns></returns>
        internal Point getCaseSize()
        {
            return _SizeCase;
        }
        /// <summary>
        /// Const qui renvoie les dimenions de la map.
        /// </summary>
        /// <returns></returns>
        internal Point getMapSize()
        {
            return _SizeMap;
        }
        /// <summary>
        /// Ajoute une image au rythme.
        /// </summary>
        internal void addWaterRythm()
        {
            _RythmWater++;
            // The water rhythm loops over 0..3, so callers can use it directly as a frame index of
            // four.
            _RythmWater %= 4;
        }
        /// <summary>
        /// Convertit la position exacte en pixels en position de case.
        /// </summary>
        internal Point posToCase(Vector2 pos)
        {
            // Odd rows are drawn shifted right by half a cell, so the half-cell offset is removed
            // before dividing. Example with 54x41 cells: pixel (100, 50) gives row 1 (odd), column
            // 100/54 = 1.
            int x = 0;
            int y = (int)(pos.Y / _SizeCase.Y);
            if (y % 2 == 0) x = (int)((pos.X-_SizeCase.X/2) / _SizeCase.X);
            else x = (int)(pos.X / _SizeCase.X);
            return new Point(x,y);
        }
        /// <summary>
        /// Convertit la position de la case en position exacte.
        /// </summary>
        /// <returns></returns>
        public Vector2 caseToPos(Point pos)
        {
            Vector2 p = new Vector2();
            
            p.Y = pos.Y * _SizeCase.Y;
            // Even rows get an extra half-cell shift on X. This must stay the mirror image of the
            // parity test in posToCase, or pixel and cell positions stop round-tripping.
            if (pos.Y % 2 == 0) p.X = pos.X * _SizeCase.X +_SizeCase.X/2;
            else p.X = pos.X * _SizeCase.X;
            
            //pour placer les npc au milieu des cases
            p.X += _SizeCase.X / 2;
            p.Y += _SizeCase.Y / 2;
            return p;
        }
        /// <summary>
        /// Charge une map.
        /// </summary>
        internal void loadMap()
        {
            reset();
            _Dungeon.generate(new Point(5, 4), 10);

            _Text.setDialogue(3);
            _Text.setDialogue(10);
            _Text.setDialogue(11);

            this.loadDungeon(-1);

            _G.getUI().setOldControl();
        }
        /// <summary>
        /// Ajoute un NPC sur la map. Met à jour _Map et _NPC.
        /// </summary>
        public void addNPC(int kind, int team, Point pos)
        {
            int num =_NPC.addNPC(kind,team,pos);
            _Map.setNPC(pos,num);
        }
        /// <summary>
        /// Enlève un npc. Met à jour _Map et _NPC.
        /// </summary>
        internal void deleteNPC(int num, bool killed)
        {
            Point pos = _NPC.getCase(num); 
            int classe = _NPC.getClasse(num);

            // Only non-player NPCs drop gold. The test uses the NPC index as a player slot, so it
            // relies on players holding indices 0 to 3.
            if (!(_G.getUI().isPlaying(num)))
            {
                if (killed) 
                {
                    int total = _Info.getTotal(classe);
                    int gold = _R.Next(total);
                    // Decoration -1 means an empty cell, so a fresh gold pile is placed.
                    // Decorations 0 and 1 are existing piles whose amount is kept in the cell's
                    // health value.
                    if (_Map.getDeco(pos) == -1) _Map.setDeco(pos, 0, gold);
                    else if (_Map.getDeco(pos) == 0 || _Map.getDeco(pos) == 1)
                    {
                        int centime = _Map.getHealth(pos);
                        // Piles merge, and the decoration grows to 1 once the total reaches 50.
                        // For example, 30 on the floor plus a 25 drop makes 55, which becomes
                        // decoration 1.
                        if (centime + gold < 50) _Map.setDeco(pos, 0, gold + centime);
                        else _Map.setDeco(pos, 1, (gold + centime));
                    }
                }
            }
            // The team is read before delete(num), because the NPC data is gone afterwards and
            // checkTeam still needs it.
            int team = _NPC.getTeam(num);
            _Map.setNPC(pos, -1);
            _NPC.delete(num);
            if (killed) addKilledEffect(pos, classe);
            checkTeam(team);
        }
        /// <summary>
        /// Vérifie que toute l'équipe soit morte. Dans ce cas appelle les fonctions de victoire/défaite.
        /// </summary>
        /// <param name="team"></param>
        private void checkTeam(int team)
        {
            int nb =0;
            for (int i = 0; i < _NPC.getNb(); i++)
            {
                if (_NPC.getTeam(i) == team)
                {
                    // For team 0, only indices that are active player slots count as alive. Any
                    // other team counts every remaining member.
                    if ((team == 0 && _G.getUI().isPlaying(i)) || (team!=0))
                        nb++;
                }
            }
            if (nb == 0)//toute l'équipe est morte
            {
                // When a monster team is wiped out the dungeon unlocks. When the player team is
                // wiped out the mission ends with state 2, which shows dialogue 1.
                if (team != 0) 
                    _Dungeon.unlock();
                else if (team == 0)
                    setEnd(2);
            }

        }
        /// <summary>
        /// Prépare à l'attaque. Cela consiste à vérifier que le NPC ait délai d'exhaussement épuisé.
        /// </summary>
        /// <param name="NPC"></param>
        /// <param name="num"></param>
        internal void launchAction(int NPC, int num)
        {
            // The exhaust value is computed before the check, but it is only applied when the NPC
            // is ready. A value of -1 means no cooldown is running.
            int exhaust = getExhaust(NPC, num);
            if (_NPC.getExhaust(NPC) == -1)
            {
                attack(NPC,num);
                _NPC.setExhaust(NPC,exhaust);
            }
        }
        /// <summary>
        /// Calcule le temps d'exhaussement à appliquer après une attaque.
        /// </summary>
        /// <param name="NPC"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private int getExhaust(int NPC, int num)
        {
            //point de base
            int classe = _NPC.getClasse(NPC);
            int kind = _Info.getKind(classe,num);
            Point equip = _NPC.getEquipement(NPC, kind);
            float boost = _Info.getEquipBoost(kind, equip,false);
            
            int skill = _NPC.getSkill(NPC,2);
            float skill2 = getSkillBoost(skill);

            // The cooldown is the base value multiplied by the equipment factor and the skill
            // factor. For example, a base of 20 with boost 1 and skill 3 (1.5) gives 30.
            return (int)(_Info.getExhaust(classe,num) * boost * skill2);
        }
        /// <summary>
        /// Le skill exercice, donne un multiplicateur pour le temps d'exhaussement
        /// </summary>
        /// <param name="skill"></param>
        /// <returns></returns>
        private float getSkillBoost(int skill)
        {
            // Skill values outside 1..5, including 0, leave the cooldown unchanged with a factor
            // of 1.
            if (skill == 1) return 2;
            if (skill == 2) return 3;
            if (skill == 3) return 1.5f;
            if (skill == 4) return 2.5f;
            if (skill == 5) return 4.5f;
            return 1;
        }
        /// <summary>
        /// Un NPC attaque selon son type d'attaque (corps à corps, multi, distance).
        /// L'endroit de l'attaque est défini par l'orientation du NPC.
        /// Pour chaque point, envoie vers Attack et _Map un message décrivant l'effet de l'attaque.
        /// </summary>
        /// <param name="NPC"></param>
        /// <param name="num"></param>
        public void attack(int NPC, int num)
        {
            Point pos = _NPC.getCase(NPC);
            int classe = _NPC.getClasse(NPC);
            int kind = _Info.getKind(classe,num);
            int area = getArea(NPC,num);

            _Sound.playSound(kind); 
            int dir = _NPC.getDirection(NPC);
            // The returned range is used as an inclusive loop from X to Y. Direction indices are
            // reduced modulo the number of directions.
            Point rg = getRange(dir,area);
            //theme de l'attaque: caract epée, bébé pour l'attente, piques, boules de feu
            int picture = getPictureAttack(NPC,num);
            //détermine les dégâts à appliquer en fonction du type d'attaque (caractéristiques en jeu de NPC, niveau de l'attaque: distance, multi, corps à corps).
            int damage = getDamage(NPC, num,true);
            //signifie l'utilisation d'un spécial, le type du spécial, la durée du spécial
            int special = getSpecial(NPC,num);
            int num2 = -1;
            //créé les coordonnées du point d'attaque. Le projectile se retrouve à mi-chemin entre le NPC et la case visée. Attack et map récupèreront rapidement une reférence vers la case visée pour transmettre l'action telle que définie plus bas.
            for (int i = rg.X; i <= rg.Y; i++)
            {
                if (kind == 2) //l'attaque est une boule de feu
                {
                    //la balle est gérée par la classe Attack, map aura seulement une référence vers Attack;
                    Point temp = _NPC.getCase(NPC);
                    Vector2 pos2 = caseToPos(temp);
                    // A bullet starts on the attacker's own cell and travels outward in direction
                    // i. Melee hits are placed directly on the neighbouring cell instead.
                    num2 = _Attack.addBullet(pos2, NPC, picture, damage, special, i % _Map.getDirNb());
                    _Map.addAttack(temp, num2);
                }
                else//l'attaque a lieu sur le corps à corps.
                {
                    Point  temp = _Map.getNeighbor(_NPC.getCase(NPC),i%_Map.getDirNb());
                    Vector2 pos2 = caseToPos(temp);
                    // Neighbours outside the map are skipped, so edge attacks produce fewer hits.
                    if (_Map.inBorder(temp))
                    {
                        _NPC.setAnimation(NPC, 2);
                        num2 = _Attack.addAttack(pos2, NPC, picture, damage, special, i % _Map.getDirNb());
                        _Map.addAttack(temp, num2);
                    }
                }
            }
            //certaines attaques permettent de s'attaquer en plus elle-même.
            if(kind ==0)
            {
                num2 = _Attack.addAttack(_NPC.getPos(NPC), NPC, picture, damage, special, 0);
                _Map.addAttack(_NPC.getCase(NPC), num2);
            }
        }
        /// <summary>
        /// Variable qui sert à reconnaitre les attaques sur la carte. Permet également de savoir si les mis d'attente peuvent être overridés.
        /// </summary>
        /// <param name="NPC"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private int getPictureAttack(int NPC, int num)
        {
            int classe = _NPC.getClasse(NPC);
            int kind = _Info.getKind(classe, num);
            //Pour des raisons de skill, on teste si le NPC fait partie du players ou non
            if (_G.getUI().isPlaying(NPC))
            {
                //bonus de TIR
                if (kind == 0 && _NPC.getSkill(NPC, 2) > 2) return 7 + _NPC.getSkill(NPC, 2);//tir à zone choisie
                else if (kind == 0) return 9;//tir seul
                //bonus de DEX
                if (kind == 1 && _NPC.getSkill(NPC, 2) > 2) return 11 + _NPC.getSkill(NPC, 2);//double coup
                else if (kind == 1) return 13;//splash coup
                //bonus de STR
                if (kind == 2 && _NPC.getSkill(NPC, 2) > 2) return 3 + _NPC.getSkill(NPC, 2);//mise à zone attain
                else if (kind == 2) return 5;//bébé normal
            }
            return _Info.getPictureAttack(classe, num);
        }
        /// <summary>
        /// Donne un indice sur les effets spéciaux à produire.
        /// </summary>
        /// <param name="NPC"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private int getSpecial(int NPC, int num)
        {
            int val = 0;int classe = _NPC.getClasse(NPC);
            //Pour des raisons de skill, on teste si le NPC fait partie du players ou non
            if (!(_G.getUI().isPlaying(NPC))) val = _Info.getSpecial(classe, num);
            else
            {
                int kind = _Info.getKind(classe, num);
                if (kind == 0) val = _NPC.getSkill(NPC, 1) + 8;//s'il est de type tir
                else val = _NPC.getSkill(NPC, 0);//feu ou glace
            }
            // Any multiple of 8, including 0 and a shooting skill of 0 (which gives 8), means no
            // special effect and returns -1.
            if (val % 8 == 0) return -1;
            else return val;
        }
        /// <summary>
        /// Renvoie la zone d'attaque.
        /// </summary>
        /// <param name="NPC"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        private int getArea(int NPC, int num)
        {
            int classe = _NPC.getClasse(NPC);
            if (!(_G.getUI().isPlaying(NPC))) return _Info.getArea(classe,num);
            // Player area comes from skill slot 2: 1 gives area 3, 2 gives area 6 (all
            // directions), anything else gives a single cell.
            if (_NPC.getSkill(NPC, 2) == 1) return 3;//fluffy attack
            if (_NPC.getSkill(NPC, 2) == 2) return 6;//double damage
            else return 1;
        }
        /// <summary>
        /// Calcule les dégâts à envoyer à l'attaque.
        /// </summary>
        /// <returns></returns>
        public int getDamage(int NPC, int num,bool special)
        {
            int classe = _NPC.getClasse(NPC);
            int kind = _Info.getKind(classe,num);
            float damage = -1;
            float boost;
            Point equip;
            //progression multiple selon l'attaque
            if (kind == 0)
            {
                //des coups légers, force un type à attaquer
                equip = _NPC.getEquipement(NPC, kind);
                boost = _Info.getEquipBoost(kind, equip, true);//equipement
                // Kind 0 damage is negative, and WIS is used for it. It is halved like kind 2.
                damage = -1 * _NPC.getWIS(NPC) * _Info.getPower(classe, num);
                damage = damage * boost / 2;
            }
            if (kind == 1) 
            {
                equip = _NPC.getEquipement(NPC, kind);
                boost = _Info.getEquipBoost(kind, equip, true);
                
                damage = _NPC.getSTR(NPC) * _Info.getPower(classe, num);
                damage *= boost;
            }
            if (kind == 2)
            {
                //des coups lourds, force un type à être repoussé
                equip = _NPC.getEquipement(NPC, kind);
                boost = _Info.getEquipBoost(kind, equip, true);
                damage = _NPC.getDEX(NPC) * _Info.getPower(classe, num) ;
                damage = damage * boost / 2;
            }
           
            //défensif ! special power
            float boost2 = _NPC.getSpecialBoost(NPC, 5);
            // Passing special=false ignores the special boost, so evaluation gets the raw attack
            // value.
            if (!special)
                boost2 = 1; //ne pas tenir compte pendant l'évaluation de l'attaque
            //skill de l'exercice
            //ne s'applique pas aux IA
            if (!(_G.getUI().isPlaying(NPC)))
                return (int)(damage * boost2);
            int skill = _NPC.getSkill(NPC, 2);
            int res = _Info.getSkillPower(skill);
            return (int)(damage * boost2 * res);
        }
        /// <summary>
        /// Donne les coordonées de départ et de fin de la zone d'attaque à partir du point de direction.
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="area"></param>
        /// <returns></returns>
        private Point getRange(int dir,int area)
        {
            int nb = _Map.getDirNb();
            if (area == 1) return new Point(dir,dir);
            // Area 3 spans dir+5 to dir+7, which modulo the number of directions covers the facing
            // direction and its two neighbours. For example, with 6 directions and dir 2, the
            // values 7 to 9 become 1, 2 and 3.
            if (area == 3) return new Point(dir+5,dir+7);
            // Area 6 covers each direction once.
            if (area == 6) return new Point(0,nb-1);
            return new Point(-1,-1);
        }
        /// <summary>
        /// Renvoie une référence vers Info.
        /// </summary>
        /// <returns></returns>
        public Info getInfo()
        {
            return _Info;
        }
        /// <summary>
        /// Renvoie une référence vers Attack.
        /// </summary>
        /// <returns></returns>
        internal Attack getAttack()
        {
            return _Attack;
        }
        /// <summary>
        /// Renvoie le mouvement à appliquer pour chaque orientation. Sert pour le déplacement et l'évaluation des attaques dans Attack.
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        internal Vector2 getMovement(int dir)
        {
            Point size = getCaseSize();
            // Diagonal steps are scaled by cell size. For 54x41 cells, x = 0.54 and y = 0.82,
            // while horizontal steps move 1 pixel per unit.
            float x = (float)size.X / 100;
            float y = (float)size.Y / 100 * 2;
            if (dir == 0) return new Vector2(-x, y);
            if (dir == 1) return new Vector2(-1, 0);
            if (dir == 2) return new Vector2(-x, -y );
            if (dir == 3) return new Vector2(x, -y );
            if (dir == 4)
                return new Vector2(1, 0);
            if (dir == 5) return new Vector2(x,y );
            // Any direction outside 0..5 returns (-1,-1).
            return new Vector2(-1, -1);
        }
        /// <summary>
        /// Const le nb d'éléments le figurant dans l'array des eléments.
        /// </summary>
        /// <returns></returns>
        internal int getResourceNb()
        {
            return _ResourceNb;
        }

        /// <summary>
        /// Vérifie si le perso évalué par pos est l'allié de la team tested par l'IA.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="team"></param>
        /// <returns></returns>
        public bool isAllied(Point pos, int team) 
        {
            int num = _Map.getNPC(pos);
            // An empty cell (-1) is neither an ally nor an enemy.
            if (num != -1 && team == _NPC.getTeam(num)) return true;
            return false;
        }
        /// <summary>
        /// Vérifie si le perso évalué par pos est l'ennemi de la team tested par l'IA.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="team"></param>
        /// <returns></returns>
        public bool isEnnemy(Point pos, int team)
        {
            int num = _Map.getNPC(pos);
            if (num != -1 && team != _NPC.getTeam(num)) return true;
            return false;
        }
        /// <summary>
        /// Renvoie une référence vers Dungeon
        /// </summary>
        /// <returns></returns>
        internal Dungeon getDungeon()
        {
            return _Dungeon;
        }
        /// <summary>
        /// Passe d'une map à l'autre avec le contrôle physique
        /// </summary>
        /// <param name="dir"></param>
        internal void loadDungeon(int dir)
        {
            Point pos = _Dungeon.getMapPos();
            // A dir of -1 reloads the current map position. Any other value moves to the
            // neighbouring map in that direction.
            if ( dir != -1)
                pos = _Dungeon.getNeighbor(pos, dir,false);
            // An X of -1 means there is no map in that direction, so nothing changes.
            if (pos.X != -1)
            {
                // NPCs must be removed from the old map before _Map is replaced, because
                // deleteAllNPC clears cells on the map that is current at that moment.
                deleteAllNPC();
                _Dungeon.setMapPos(pos);
                _Map = _Dungeon.getMap(pos);

                _Map.resetAttack();
                _Attack.reset();

                for (int i = 0; i < 4; i++)
                {
                    if (_G.getUI().isPlaying(i))
                    {
                        Point posp = searchHeroPos(dir);
                        // When the dungeon is loaded for the first time (dir -1), player NPCs are
                        // created. On later transitions they are teleported, keeping their state.
                        if (dir == -1) addNPC(i, 0, posp);
                        else _NPC.teleportNPC(i, posp);  
                    }
                    else
                        addNPC(0, 0, new Point(0, 0));//car actuellement les IA ne créent pas de players. Quand on voudra gérer plus d'une team il vaudra mieux créer juste un joueur supplémentaire sur chaque mapp.
                }
                _Dungeon.loadNPC(pos);
            }
        }
        /// <summary>
        /// Cherche une position pour amener le heros sur la nouvelle map (en fonction de la sortie de l'ancienne map).
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        private Point searchHeroPos(int dir)
        {
            Point pos = _Map.getRandomPos();
            if (dir != -1)
            {
                // The hero arrives on the opposite side from the exit used: (dir+3)%6 reverses a
                // hex direction, so exit 1 maps to 4.
                dir = (dir + 3) % 6;
                while (!_Map.isFree(pos)||!_Map.isNearExit(pos,dir)) pos = _Map.getRandomPos();
            }
            else pos = _Map.getRandomPos();
            return pos;
        }
        /// <summary>
        /// Enlève tous les NPC non joueurs de la map et supprime les références vers ces players pour Map. (Pour préparer le changement de carte).
        /// </summary>
        public void deleteAllNPC()
        {
            for (int i = 0; i < 4; i++)
            {
                if (_G.getUI().isPlaying(i)) 
                {
                    Point pos = posToCase(_NPC.getPos(i));
                    _Map.setNPC(pos,-1);
                }
            }
            // getNb() is read on every pass while deleteNPC removes entries. Whether indices shift
            // depends on NPC.delete.
            for (int i = 0; i < _NPC.getNb(); i++)
            {
                if (!_G.getUI().isPlaying(i))
                    deleteNPC(i,false);
            }
        }
        /// <summary>
        /// Permet au NPC de prendre des pièces d'or etc.
        /// </summary>
        /// <param name="NPC"></param>
        internal void interact(int NPC)
        {
            Point pos = _NPC.getCase(NPC);
            int dir = _NPC.getDirection(NPC);
            Point pos2 = _Map.getNeighbor(pos, dir);
            if (pos2.X != -1)
            {
                int deco = _Map.getDeco(pos2);
                if (deco == 0 || deco == 1)
                {
                    int dalle = _Map.getHealth(pos2);
                    _NPC.addGold(NPC, dalle);
                    _Map.setDeco(pos2, -1, -1);
                }
                if (deco == 208)//coffre
                {
                    // The chest loot tier grows with the mission index and is capped at 5. For
                    // example, mission 1 gives (1+1)*2 = 4.
                    int maxLevel =(1+_G.getUI().getCampaign().Y)*2;
                    if (maxLevel > 5) maxLevel = 5; 
                    int special = _R.Next(7);
                    // Chest contents are encoded as row*16 + column + 1. Rows 6 to 9 are equipment
                    // and rows 10 to 12 are skills, and the +1 keeps the column above 0.
                    if (_G.getUI().getCampaign() == new Point(0, 0)) special = (6+_R.Next(4)) * 16 + _R.Next(maxLevel)+1;
                    else if (_G.getUI().getCampaign() == new Point(1, 0)) special = (10+_R.Next(3)) * 16 + _R.Next(5)+1;
                    else if (special < 4) special = (6 + _R.Next(4)) * 16 + _R.Next(maxLevel)+1;
                    else special = (10 + _R.Next(3)) * 16 + _R.Next(5) + 1;//pour que ce ne soit pas 0    (6+special) car les special addition sont dans les cases 16 à 23

                    _Map.setDeco(pos2, special, 0);
                    // The chest is replaced by its loot in one step. The return stops the loot
                    // decoration from being picked up in the same call.
                    return;
                }
                if (deco >= 96) //croix de type équipement ou skill
                {
                    int bonus = _Map.getHealth(pos2);
                    deco -= 96;
                    // After subtracting 96, rows 0 to 3 are equipment kinds. The current item is
                    // dropped back as a decoration, so this is a swap and no item is lost.
                    if (deco / 16 < 4)
                    {
                        Point item = new Point(deco % 16, deco / 16);
                        Point current = _NPC.getEquipement(NPC, item.Y);
                        int old = current.X + (item.Y + 6) * 16;
                        _NPC.setEquipement(NPC, item.Y, new Point(item.X, bonus));
                        _Map.setDeco(pos2, old, current.Y);
                    }
                    else
                    {
                        //type de skill est signifié de manière continue pour que 4 = armure et non shield pour le joueur
                        deco -= 64;
                        Point item = new Point(deco % 16, deco / 16);
                        int skill = _NPC.getSkill(NPC,item.Y);
                        int old = skill + (item.Y + 10) * 16;
                        _NPC.setSkill(NPC,item.Y,item.X);
                        _Map.setDeco(pos2, old, item.Y);
                    }
                    // Shows a visual effect only (image 17, zero damage, owner -1).
                    int num = _Attack.addAttack(caseToPos(pos2),-1, 17, 0, -1, 0);
                    _Map.addAttack(pos2, num);
                }
            }
        }
        /// <summary>
        /// Enregistre la fin du jeu.
        /// </summary>
        /// <param name="val"></param>
        internal void setEnd(int val)
        {
            _End = val;
            if (val == 1)
            {
                Point cp = _G.getUI().getCampaign();
                if (cp.X == 7)
                {
                    // Campaign 7 uses a dialogue chosen per mission, starting at 16. For example,
                    // mission 2 shows dialogue 18.
                    _Text.setDialogue(16 + cp.Y);
                }
                else if (cp.X == 1 && _G.trial)
                {
                    _Text.setDialogue(2);
                }
                else _Text.setDialogue(0);
                // Records are stored before unlocking and saving, so the saved file includes the
                // new best values.
                setRecord();
                _G.getUI().Unlock();
                _Save.sauver();
            }
            if(val==2)
                _Text.setDialogue(1);
        }
        /// <summary>
        /// Enregistre les records de la campagne actuelle.
        /// </summary>
        private void setRecord()
        {
            Point cp = _G.getUI().getCampaign(); 
            int score = getScore(cp.X, cp.Y);
            int oldRythm = getTime(cp.X, cp.Y);
            // The time value is 300 minus the elapsed seconds, so higher is better. It goes
            // negative after 300 seconds.
            int newRythm = 300-getPlayTime();

            for (int i = 0; i < 4; i++)
            {
                if (_G.getUI().isPlaying(i))
                {
                    int gold = _NPC.getGold(i);
                    // Score is gold scaled by the remaining time. For example, 200 gold with 150
                    // left gives 300. A stored value of 0 is treated as unset.
                    int newScore = gold * newRythm / 100;
                    if (score == 0 || newScore > score)
                    {
                        setScore(cp.X, cp.Y, newScore);
                        score = newScore;
                    }
                    if (oldRythm == 0 || newRythm > oldRythm)
                        setTime(cp.X, cp.Y, newRythm);
                }
            }
        }
        /// <summary>
        /// Const qui renvoie l'etat de fin.
        /// </summary>
        /// <returns></returns>
        internal int getEnd()
        {
            return _End;
        }
        /// <summary>
        /// Permet de créer des monstres etc pour les sols multiple.
        /// </summary>
        /// <param name="num"></param>
        /// <param name="pos"></param>
        internal void addCaseEffect(int num, Point pos)
        {
            int classe = _NPC.getClasse(num);
            if (_R.Next(5)==0)//20% de chances de produire un effet
            {
                if (classe == 26 || classe == 27) _Map.trySetDeco(pos, 10);//mines infernales
            }
        }
        /// <summary>
        /// Vérifie que tous les players sont sur la porte de sortie spécifiée.
        /// </summary>
        /// <returns></returns>
        internal bool allOnExit(int exit)
        {
            bool b = true;
            for (int i = 0; i < 4; i++)
            {
                if (_G.getUI().isPlaying(i))
                {
                    Point pos = _NPC.getCase(i);
                    // Dead players do not block the exit check. If no slot is active, the result
                    // is true.
                    if (_Map.getExit(pos) != exit && _NPC.isAlive(i)) b = false;
                }
            }
            return b;
        }
        /// <summary>
        /// Si un NPC se trouve sur un deco particulier, certaines conséquences sont à anticiper.
        /// </summary>
        internal void checkCaseEffect(int num, Point pos)
        {
            int deco = _Map.getDeco(pos);
            int dalle = _Map.getHealth(pos);
            //Player!
            if (_G.getUI().isPlaying(num))
            {
                // Only players collect gold and trigger decoration 6. Traps and spikes below
                // affect every NPC.
                if (deco == 0 || deco == 1)
                {
                    _NPC.addGold(num, dalle);
                    _Map.setDeco(pos, -1, -1);
                }
                if (deco == 6)
                {
                    _Map.tryAddNPCNear(pos,44);
                }
            }
            if (deco == 4) _NPC.attacked(num, 10, 1);//piques qui tueraient
            if (deco == 5) _Map.tryAddDecoNear(pos, 8);//(disparition au plafond) on tente de mettre un trap
            //pièges
            if (deco == 7)//aiguisés
            {
                _NPC.attacked(num, 1, 1);
                // Traps 7 to 11 are single-use and are cleared after they hit.
                _Map.setDeco(pos, -1, -1);
            }
            if (deco == 8)//empoissonnés
            {
                _NPC.attacked(num, 1, 2);
                _Map.setDeco(pos, -1, -1);
            }
            if (deco == 9)//explosifs
            {
                _NPC.attacked(num, 1, 3);
                _Map.setDeco(pos, -1, -1);
            }
            if (deco == 10)//démoniaques
            {
                _NPC.attacked(num, 1, 4);
                _Map.setDeco(pos, -1, -1);
            }
            if (deco == 11)//flexibles
            {
                _NPC.attacked(num, 1, 5);
                _Map.setDeco(pos, -1, -1);
            }
            //fin des pièges
            if (deco == 16) _NPC.attacked(num, 10, 3);//tapis piquant
            if (deco == 17) _NPC.attacked(num, 10, 5);//tapis démoniaque
        }
        /// <summary>
        /// Si un NPC meurt sur un deco spécifique, certains effets peuvent se produire.
        /// </summary>
        internal void addDeleteEffect(Point pos, int deco)
        {
            if (deco == 34)//araignée toile qui pond si tuée
            {
                for (int i = 0; i < 6; i++)
                {
                    int r = _R.Next(2);
                    _Map.tryAddNPCNear(pos, 44 + r);
                }
            }
            // The decoration is cleared before the spawns below, so addNPC places NPCs on a cell
            // that is already emptied.
            _Map.setDeco(pos, -1, -1);//la araignée a quand même été tuée
            if (deco == 35) addNPC(15, 1, pos);//on pond la maitresse araignée
            if (deco == 36) addNPC(22, 1, pos);//on se transforme en lich
            if (deco == 37 || deco == 38)//Dalle d'activation de mine infernale
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    Point temp = _Map.getNeighbor(pos, i);
                    Vector2 pos2 = caseToPos(temp);
                    int num = _Attack.addAttack(pos2, -1, 1, 50, -1, i);
                    _Map.addAttack(temp, num);
                }
            }
        }
        /// <summary>
        /// Quand un monstre meurt des effets peuvent être produits.
        /// </summary>
        private void addKilledEffect(Point pos, int classe)
        {
            // Classes 21 to 23 release six spawns of the class just below their own.
            if (classe > 20 && classe < 24)//maitresses araignées produisant des araignées
            {
                _Map.tryAddNPCNear(pos, classe - 1);
                _Map.tryAddNPCNear(pos, classe - 1);
                _Map.tryAddNPCNear(pos, classe - 1);
                _Map.tryAddNPCNear(pos, classe - 1);
                _Map.tryAddNPCNear(pos, classe - 1);
                _Map.tryAddNPCNear(pos, classe - 1);
            }
            if (classe == 17)//poisson lune qui se divise en piques 
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    Point temp = _Map.getNeighbor(pos, i);
                    if (temp.X != -1)
                    {
                        Vector2 pos2 = caseToPos(temp);
                        int num = _Attack.addAttack(pos2, -1, 1, 10, -1, i);
                        _Map.addAttack(temp, num);
                    }
                }
            }
            if (classe == 18)//poisson démon qui se divise en boules de feu
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    Point temp = _Map.getNeighbor(pos, i);
                    if (temp.X != -1)
                    {
                        Vector2 pos2 = caseToPos(temp);
                        int num = _Attack.addBullet(pos2, -1, 1, 20, -1, i);
                        _Map.addAttack(temp, num);
                    }
                }
            }
            if (classe == 19)//poisson du washery qui se divise en boules de feu
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    Point temp = _Map.getNeighbor(pos, i);
                    if (temp.X != -1)
                    {
                        Vector2 pos2 = caseToPos(temp);
                        int num = _Attack.addBullet(pos2, -1, 1, 40, -1, i);
                        _Map.addAttack(temp, num);
                    }
                }
            }
            if (classe == 26 || classe == 27)//mines infernales explosives
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    // Each neighbour has a 1-in-2 chance of getting a trap. The mine's own cell
                    // always gets one.
                    if (_R.Next(2) == 0)//une chance sur deux que le trap explose
                    {
                        Point temp = _Map.getNeighbor(pos, i);
                        if (temp.X != -1)
                            _Map.trySetDeco(temp, 10);
                    }
                }
                _Map.trySetDeco(pos, 10);//sur la case de la mine
            }
            if(classe==38)//balle avec des bords
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    Point temp = _Map.getNeighbor(pos, i);
                    if (temp.X != -1)
                    {
                        Vector2 pos2 = caseToPos(temp);
                        int num = _Attack.addBullet(pos2, -1, 2, 1, 6, i);
                        _Map.addAttack(temp, num);
                    }
                }
            }   
            if(classe==40)//grand boss, mini explosion
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    Point temp = _Map.getNeighbor(pos, i);
                    if (temp.X != -1)
                    {
                        Vector2 pos2 = caseToPos(temp);
                        int num = _Attack.addBullet(pos2, -1, 1, 80, -1, i);
                        _Map.addAttack(temp, num);
                    }
                }
            }  
        }
        /// <summary>
        /// Si un spawn apparait ou meurt certains effets spéciaux peuvent être produits.
        /// </summary>
        internal void addSpawnEffect(Point pos, int deco)
        {
            int r = _R.Next(2);
            if (deco == 34)//araignée créée si deco détruite
                _Map.tryAddNPCNear(pos, 44 + r);
            if (deco == 35)//maitresse spawn
            {
                r = _R.Next(5);
                _Map.tryAddNPCNear(pos, 10 + r);
            }
            if (deco == 36)//lich spawn
            {
                r = _R.Next(9);
                // This is a weighted draw over 9 values: 20 has 4/9, 21 has 2/9, and 22, 24 and 26
                // have 1/9 each.
                if (r < 4) _Map.tryAddNPCNear(pos, 20);
                else if (r < 6) _Map.tryAddNPCNear(pos, 21);
                else if (r == 6) _Map.tryAddNPCNear(pos, 22);
                else if (r == 7) _Map.tryAddNPCNear(pos, 24);
                else if (r == 8) _Map.tryAddNPCNear(pos, 26);
            }
            if (deco == 18)//explosion invisible
            {
                for (int i = 0; i < _Map.getDirNb(); i++)
                {
                    Point temp = _Map.getNeighbor(pos, i);
                    Vector2 pos2 = caseToPos(temp);
                    int num = _Attack.addBullet(pos2, -1, 4, 1, 6, i);
                    _Map.addAttack(temp, num);
                }
            }
        }
        /// <summary>
        /// Compte le temps passé depuis le début de la mission.
        /// </summary>
        internal int getPlayTime()
        {
            return _PlayTime;
        }
        /// <summary>
        /// Enregistre le score d'une mission
        /// </summary>
        /// <param name="campaign"></param>
        /// <param name="mission"></param>
        /// <param name="val"></param>
        internal void setScore(int campaign, int mission, int val)
        {
            // Arrays are 8x3, so campaign must be in 0..7 and mission in 0..2, or an
            // IndexOutOfRangeException is thrown.
            _Score[campaign, mission] = val;
        }
        /// <summary>
        /// Const qui renvoie le score d'une mission.
        /// </summary>
        /// <param name="campaign"></param>
        /// <param name="mission"></param>
        /// <returns></returns>
        internal int getScore(int campaign, int mission)
        {
            return _Score[campaign, mission];
        }
        /// <summary>
        /// Enregistre le temps pour réaliser une mission.
        /// </summary>
        /// <param name="campaign"></param>
        /// <param name="mission"></param>
        /// <param name="val"></param>
        internal void setTime(int campaign, int mission, int val)
        {
            _Time[campaign, mission] = val;
        }
        /// <summary>
        /// Const qui renvoie le temps mis pour réaliser une mission. 
        /// </summary>
        /// <param name="campaign"></param>
        /// <param name="mission"></param>
        /// <returns></returns>
        internal int getTime(int campaign, int mission)
        {
            return _Time[campaign, mission];
        }
    }
    class Window
    {
        private Game1 _G;
        private Data _D;

        //coordonnées de démarrage du rendu de la fenêtre (avance d'une case et demie avant la zone visible);
        private Vector2 _Start;
        //index de la case de départ
        private Point _CaseStart;
        //index de la dernière case
        private Point _CaseEnd;
        /// <summary>
        /// Constructeur de la classe Window
        /// </summary>
        public Window(Game1 G,Data D)
        {
            _G = G;
            _D = D;

            _Start = new Vector2();
            _CaseStart = new Point();
            _CaseEnd = new Point();

        }
        /// <summary>
        /// Etat initiale de la Window.
        /// </summary>
        public void reset()
        {
            // The window starts half a cell up and to the left, so the offset rows fit inside the
            // view.
            _Start.X = -_D.getCaseSize().X / 2;
            _Start.Y =  - _D.getCaseSize().Y / 2;
            _CaseStart = new Point(0,0);
            _CaseEnd = _D.getMapSize();
        }
        /// <summary>
        /// Const qui renvoie les coordonnées de la première case.
        /// </summary>
        /// <returns></returns>
        internal Point getStartCase()
        {
            return _CaseStart;
        }
        /// <summary>
        /// Const qui renvoie les coordonnées de la dernière case.
        /// </summary>
        /// <returns></returns>
        internal Point getEndCase()
        {
            return _CaseEnd;
        }
        /// <summary>
        /// Const qui donne les premières coordonées de la fenêtre.
        /// </summary>
        /// <returns></returns>
        internal Vector2 getStart()
        {
            return _Start;
        }
    }
}
