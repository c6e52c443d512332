/*
 * Keeps every NPC's state in parallel arrays indexed by a slot number, and a slot counts as alive
 * only while its HP is above zero. addNPC reuses the first dead slot below _Nb or else grows _Nb,
 * then fills stats from the class table in Info. Each frame, update moves player-controlled NPCs
 * that are in walking animation, counts down their effect, damage and message timers, and hands
 * dead NPCs to Data.deleteNPC. updateSlow regenerates health. Special effects are int codes: code
 * % 8 picks the stat kind (6 matches every kind), and code / 8 picks a 0.5 or 1.5 multiplier.
 */
namespace Diplomatie
{
	using Microsoft.Xna.Framework;

	internal class NPC
	{
		/// <summary>
		/// Fixes the length of every per-slot array allocated in reset, so slot numbers run from 0
		/// to _Max - 1.
		/// </summary>
		private int _Max = 1000; //max number of monster in a map

		private Game1 _G;
		private Data _D;

		/// <summary>
		/// High-water mark of used slots: update, updateAnimation and searchFreeNPC look only below
		/// it, while updateSlow scans all _Max slots.
		/// </summary>
		private int _Nb;
		private float[] _STR;
		private float[] _DEX;
		private float[] _DEF;
		private float[] _WIS;
		private int[] _Dir;
		private int[] _Team;
		private int[] _Classe;
		private int[] _Gold;
		private Point[] _Animation;
		private int[] _HP;
		private Vector2[] _Pos;
		/// <summary>
		/// Up to five effect codes per NPC, with -1 marking an empty entry; the matching
		/// _SpecialTime entry counts frames down, and at zero the code reverts to -1.
		/// </summary>
		private int[,] _Special;
		private int[,] _SpecialTime;
		private float[] _Exhaust;
		private Point[,] _Damage; //val and time of DealDamage
		private Point[] _Message; //teaching value and time 
		private Point[,] _Equipement; //type and level of Equipement
		private int[,] _Skill;

		public NPC(Game1 G, Data D)
		{
			_G = G;
			_D = D;
			reset();
		}

		/// <summary>
		/// Reallocating every array wipes all slots at once; init then marks them dead and sets _Nb
		/// back to 0.
		/// </summary>
		internal void reset()
		{
			_STR = new float[_Max];
			_DEX = new float[_Max];
			_DEF = new float[_Max];
			_WIS = new float[_Max];
			_HP = new int[_Max];
			_Gold = new int[_Max];
			_Dir = new int[_Max];
			_Team = new int[_Max];
			_Classe = new int[_Max];
			_Animation = new Point[_Max];
			_Pos = new Vector2[_Max];
			_Message = new Point[_Max];
			_Damage = new Point[_Max, 8];
			_Special = new int[_Max, 5];
			_SpecialTime = new int[_Max, 5];
			_Equipement = new Point[_Max, 4];
			_Skill = new int[_Max, 3];
			_Exhaust = new float[_Max];
			init();
		}
		/// <summary>
		/// Clears only the per-slot timers, effects, equipment and skills before reuse; stats,
		/// class, team and position are set afterwards by addNPC.
		/// </summary>
		internal void reset(int num)
		{
			_Message[num] = new Point(0, 0);
			_HP[num] = -1;
			_Animation[num] = new Point(0, 0);
			for (int a = 0; a < 8; a++) _Damage[num, a] = new Point(0, 0);
			for (int a = 0; a < 5; a++) _Special[num, a] = -1;
			for (int a = 0; a < 4; a++) _Equipement[num, a] = new Point(0, 0);
			for (int a = 0; a < 3; a++) _Skill[num, a] = 0;
		}

		internal void init()
		{
			_Nb = 0;
			for (int a = 0; a < _Max; a++)
			{
				_HP[a] = -1;
			}
		}


		internal void update()
		{
			for (int a = 0; a < _Nb; a++)
			{
				if (isAlive(a) && _G.getUI().isPlaying(a) && getAnimation(a).Y == 1)
					moveNPC(a);//move pnj and IA

				if (isAlive(a) && !_G.getUI().inMenu())//update timer
				{
					if (_Exhaust[a] >= 0)
					{
						// The countdown speed is a quarter of the stat sum, e.g. stats 10/10/10/10
						// give 40 / 4 = 10 per frame; once it goes negative it is pinned at -1.
						_Exhaust[a] -= getCaracTotal(a) / 4;

					}
					else _Exhaust[a] = -1;
					for (int i = 0; i < 5; i++)
					{
						if (_SpecialTime[a, i] > 0)
						{
							_SpecialTime[a, i]--;
							if (_SpecialTime[a, i] == 0)
							{
								_Special[a, i] = -1;
							}
						}
					}
					for (int i = 0; i < 8; i++) if (_Damage[a, i].Y > 0) _Damage[a, i].Y--;
					if (_Message[a].Y > 0) _Message[a].Y--;
					// An NPC whose HP dropped to zero or below during this frame is removed here
					// rather than at the point of damage.
					if (_HP[a] <= 0)//enemy leave when dead
					{

						_D.deleteNPC(a, true);
					}
				}
			}
		}//timer and pnj move

		internal void updateSlow()
		{
			for (int a = 0; a < _Max; a++)
			{
				if (isAlive(a))
				{
					// speed is a fortieth of max health, and magic = (boost - 0.75) * 4 maps boost
					// 1 to 1, 1.5 to 3 and 0.5 to -1. With max 400 that gives +10, +30 or -10 HP
					// per call, so a weakening kind-4 effect drains health.
					int speed = getMaxHealth(a) / 40;//regen speed
					float magic = (getSpecialBoost(a, 4) - 0.75f) * 4;
					_HP[a] += (int)(speed * magic);//regen
					if (_HP[a] > getMaxHealth(a)) _HP[a] = getMaxHealth(a);
					if (_HP[a] <= 0)
					{
						_D.deleteNPC(a, true);
					}
				}
			}
		} //regen
		internal int getNb() { return _Nb; }//nb of NPC in map
		internal int getTeam(int num)//getters
		{ return _Team[num]; }
		internal float getHealth(int num)
		{ return _HP[num]; }
		/// <summary>
		/// A controlled NPC gets DEF * armour boost * kind-3 effect * 5; any other gets DEF * 8.
		/// For DEF 20 with no boosts, that is 100 versus 160.
		/// </summary>
		internal int getMaxHealth(int num)
		{
			if (_G.getUI().isPlaying(num))
			{
				Point equip = _Equipement[num, 3];
				float boost = _D.getInfo().getEquipBoost(3, equip, true);
				float magic = getSpecialBoost(num, 3);
				return (int)(getDEF(num) * boost * magic * 5);
			}
			return getDEF(num)*8;
		}
		internal int getDirection(int num)
		{ return _Dir[num]; }
		internal int getSTR(int num)
		{ return (int)_STR[num]; }
		internal int getDEX(int num)
		{ return (int)_DEX[num]; }
		internal int getDEF(int num)
		{ return (int)_DEF[num]; }
		internal int getWIS(int num)
		{ return (int)_WIS[num]; }
		internal float getExhaust(int num)
		{ return _Exhaust[num]; }
		/// <summary>
		/// magic = 2 - boost inverts the kind-2 effect: val 60 becomes 30 under a 1.5 boost and 90
		/// under a 0.5 boost.
		/// </summary>
		internal void setExhaust(int num, int val)
		{
			float magic = 2 - getSpecialBoost(num, 2);
			_Exhaust[num] = val * magic;
		}
		internal Vector2 getPos(int num)
		{ return _Pos[num]; }
		internal Point getCase(int num)
		{ return _D.posToCase(_Pos[num]); }
		internal bool isAlive(int num)
		{
			if (_HP[num] > 0) return true;
			return false;
		}
		internal Point getDamage(int num, int i)
		{
			return _Damage[num, i];
		}
		internal Point getMessage(int num)
		{
			return _Message[num];
		}

		/// <summary>
		/// Also requests walking animation 1, which update requires before it calls moveNPC.
		/// </summary>
		internal void setDirection(int num, int dir)//setters
		{
			setAnimation(num, 1);
			_Dir[num] = dir;
		}
		internal void setTeam(int num, int val)
		{
			_Team[num] = val;
		}

		/// <summary>
		/// Truncated to an int, e.g. WIS 12 gives 1 + 2.4, which is 3.
		/// </summary>
		public int getWisdom(int num) { return (int) (1 + _WIS[num] / 5f); }//getter
		public int getAttackRange(int num) { return 5; }

		public void setCarac(int num)
		{
			int classe = _Classe[num];
			Info I = _D.getInfo();
			_STR[num] = I.getSTR(classe);
			_DEX[num] = I.getDEX(classe);
			_DEF[num] = I.getDEF(classe);
			_WIS[num] = I.getWIS(classe);
			// Runs after the stats are loaded, so the max-health formula uses the new DEF.
			_HP[num] = getMaxHealth(num);
		}//set base Carac for a num

		/// <summary>
		/// Takes a free slot, clears it, picks a random direction, then places the NPC at the
		/// centre position of the given case with no equipment and full health.
		/// </summary>
		public int addNPC(int classe, int team, Point pos)//add new npc
		{
			int a = searchFreeNPC();
			reset(a);
			setDirection(a, _D.getRandom().Next(_D.getMap().getDirNb()));
			_Classe[a] = classe;
			_Team[a] = team;
			_Pos[a] = _D.caseToPos(pos);
			for (int kind = 0; kind < 4; kind++)
			{
				_Equipement[a, kind] = new Point(0, 0);
			}
			setCarac(a);
			return a;
		}

		/// <summary>
		/// Frees the map case only when the position maps to a real case (X != -1). It stores -1
		/// markers in the message, damage and team entries, and gives up UI control of a controlled
		/// NPC unless there is exactly one player.
		/// </summary>
		internal void delete(int num)
		{
			Point pos = _D.posToCase(_Pos[num]);
			if (pos.X != -1)
			{
				_D.getMap().setNPC(pos, -1);
			}
			_Pos[num] = Vector2.Zero;
			_HP[num] = -1;
			_Message[num] = new Point(-1, -1);
			_Team[num] = -1;
			for (int a = 0; a < 8; a++)
			{
				_Damage[num, a] = new Point(-1, -1);
			}

			if (_G.getUI().isPlaying(num) && _D.getPlayerNb() != 1) _G.getUI().setControl(num, 0);
		}

		/// <summary>
		/// A dead slot below _Nb is reused first; otherwise the slot at _Nb is claimed and _Nb
		/// grows by one.
		/// </summary>
		private int searchFreeNPC()
		{
			for (int a = 0; a < _Nb; a++)
			{
				if (!isAlive(a)) return a;
			}
			_Nb++;
			return _Nb - 1;
		}//search for free emplacement, else make a new one

		/// <summary>
		/// The candidate position is the current one plus the direction vector times speed. It is
		/// accepted only inside the map border, at positive coordinates, on a case free for this
		/// NPC. If the AI's temporary objective lies within speed of it on both axes, the NPC snaps
		/// onto the objective and the AI picks its next action.
		/// </summary>
		internal bool moveNPC(int num)//PNJ move
		{
			Vector2 movement = _D.getMovement(_Dir[num]);
			float vitesse = getSpeed(num);
			Point pos = getCase(num);
			Vector2 next = new Vector2(
				_Pos[num].X + movement.X * vitesse,
				_Pos[num].Y + movement.Y * vitesse);//get next position

			Point nextCase = _D.posToCase(next);
			if (_D.getMap().inBorder(nextCase)
					&& next.X > 0 && next.Y > 0 
					&& _D.getMap().isFree(nextCase, num))//get if it is possible
			{
				Point obj = _D.getAI().getObjectifTemp(num);
				if (obj.X <= next.X + vitesse
				&& obj.X >= next.X - vitesse
				&& obj.Y <= next.Y + vitesse
				&& obj.Y >= next.Y - vitesse)
				{
					_Pos[num] = new Vector2(obj.X, obj.Y);//take the obj after
					_D.getAI().setAction(num);
				}
				else _Pos[num] = next;//move

				nextCase = getCase(num);
				// Map occupancy, exits and case effects are only touched when the NPC actually
				// crosses into a new case.
				if (pos != nextCase)
				{
					_D.getMap().setNPC(pos, -1);//change which case is taken
					_D.getMap().setNPC(nextCase, num);
					int exit = _D.getMap().getExit(nextCase);//getExit
					if (exit != -1 && _D.allOnExit(exit))//if all on exit
						_D.loadDungeon(_D.getMap().getExit(nextCase));//change dungeon

					_D.checkCaseEffect(num, nextCase); //check where is the npc
					_D.addCaseEffect(num, nextCase);//tell if there is an effect following what it walk on
				}
				return true;
			}
			return false;
		}

		public float getSpeed(int num)//return speed of a npc
		{
			Point equip = _Equipement[num, 3];
			float boost = _D.getInfo().getEquipBoost(3, equip, false);
			float magic = getSpecialBoost(num, 1);
			// For example, DEX 10 with no boosts gives 2 * 10 / 10 = 2 units per frame.
			return 2 * getDEX(num) * boost * magic / 10f;
		}

		/// <summary>
		/// The first matching entry wins. Code 11 has kind 11 % 8 = 3 and level 11 / 8 = 1, so it
		/// boosts kind 3 by 1.5; code 3 would give 0.5. With no match the result is 1.
		/// </summary>
		public float getSpecialBoost(int num, int special)
		{
			for (int a = 0; a < 5; a++)
			{
				if (_Special[num, a] != -1
						&& (_Special[num, a] % 8 == special % 8
						|| _Special[num, a] % 8 == 6))
				{
					if (_Special[num, a] / 8 == 0) return 0.5f;
					return 1.5f;
				}
			}
			return 1;
		}

		internal bool attacked(int num, int val, int special)//call when attacked by somebody
		{
			// A negative val heals, capped at max health: HP 90, max 100 and val -30 become val
			// -10. If HP already exceeds max, val becomes 0.
			if (val<0    && getMaxHealth(num)- _HP[num] < -val)
			{
				val = _HP[num] - getMaxHealth(num);
				if (val > 0) val = 0;
			}
			_HP[num] -= val;
			if (_G.getUI().isPlaying(num) && val > 0) _D.getText().setDialogue(15);//tell that he is attacked
			addDamage(num, val);//show the damage taken
			// Only real damage raises DEF, and only for controlled NPCs, as addDEF checks.
			if (val > 0) addDEF(num);//increase def when attacked
			if (special > 0) setSpecial(num, special);//if special attack, give the side effect
			if (_HP[num] <= 0)
			{
				_D.deleteNPC(num, true);//delete if dead
				return true;
			}
			return false;
		}
		/// <summary>
		/// Uses the first empty entry unless an entry of the same kind or of kind 6 exists. A later
		/// match overrides the choice. An existing kind-6 entry blocks any non-6 effect. An
		/// incoming kind-6 effect that finds a match clears all five entries and goes into entry 0.
		/// </summary>
		private void setSpecial(int num, int special)
		{
			int nb = -1;
			bool find = false;
			for (int a = 0; a < 5; a++)
			{
				if (_Special[num, a] == -1 && nb == -1) nb = a;
				if (_Special[num, a] != -1 && (_Special[num, a] % 8 == special % 8 ||
				 _Special[num, a] % 8 == 6))
				{
					find = true;
					nb = a;
					if (_Special[num, a] % 8 == 6 && special % 8 != 6) nb = -1;
				}
			}
			if (find)
			{
				if (nb != -1)//renew effect
				{
					if (special%8 == 6)
					{
						for (int a = 0; a < 5; a++) setSpecial(num, a, -1);
						setSpecial(num, 0, special);
					}
					else setSpecial(num, nb, special);
				}
			}
			else //set in new case
			{
				if (nb != -1)
					setSpecial(num, nb, special);
			}
			if (_G.getUI().isPlaying(num))_D.getText().setDialogue(9);
		}
		/// <summary>
		/// Every stored effect lasts 10 * 30 = 300 update frames; clearing with -1 zeroes the
		/// timer.
		/// </summary>
		private void setSpecial(int num, int choose, int special)
		{
			_Special[num, choose] = special;
			if (special == -1) _SpecialTime[num, choose] = 0;
			else _SpecialTime[num, choose] = 10 * 30;
		}
		/// <summary>
		/// Uses the first of the eight entries whose timer is idle and shows it for 30 frames; with
		/// all eight busy, the value is not shown.
		/// </summary>
		private void addDamage(int num, int val)//fill the timer and value
		{
			bool set = false;
			for (int a = 0; a < 8 && set == false; a++)
			{
				if (_Damage[num, a].Y == 0)
				{
					_Damage[num, a].X = val;
					_Damage[num, a].Y = 30;
					set = true;
				}
			}
		}

		internal int getClasse(int num)
		{
			return _Classe[num];
		}

		internal void changeClasse(int num, int classe)
		{
			_Classe[num] = classe;
			setCarac(num);
		}

		/// <summary>
		/// Kind 2 cannot be interrupted, and the frame restarts at 0 only when the kind changes.
		/// </summary>
		internal void setAnimation(int num, int kind)
		{
			if (_Animation[num].Y != kind && _Animation[num].Y != 2)
			{
				_Animation[num] = new Point(0, kind);
			}
		}

		internal void teleportNPC(int num, Point pos)
		{
			_Pos[num] = _D.caseToPos(pos);
			_D.getMap().setNPC(pos, num);
		}
		/// <summary>
		/// The frame cycles from 0 to 3, and on wrap a kind-2 animation falls back to 0, so it
		/// plays once.
		/// </summary>
		internal void updateAnimation()
		{
			for (int a = 0; a < getNb(); a++)
			{
				_Animation[a].X++;
				if (_Animation[a].X == 4)
				{
					_Animation[a].X = 0;
					if (_Animation[a].Y == 2)
					{
						_Animation[a].Y = 0;
					}
				}
			}
		}
		internal Point getAnimation(int num)
		{
			return _Animation[num];
		}
		internal Point getEquipement(int num, int kind)
		{
			return _Equipement[num, kind];
		}
		internal void setEquipement(int num, int kind, Point equip)
		{
			_Equipement[num, kind] = equip;
		}

		internal float getCaracTotal(int num)
		{
			return _WIS[num] + _STR[num] + _DEX[num] + _DEF[num];
		}
		/// <summary>
		/// The order WIS, STR, DEX, DEF matches the message kinds 0 to 3 set by the add methods.
		/// </summary>
		internal int getCarac(int num, int kind)
		{
			if (kind == 0) return (int)_WIS[num];
			if (kind == 1) return (int)_STR[num];
			if (kind == 2) return (int)_DEX[num];
			if (kind == 3) return (int)_DEF[num];
			return -1;
		}

		internal int getMagic(int num)
		{
			Point equip = _Equipement[num, 0];
			float boost = _D.getInfo().getEquipBoost(0, equip, true);
			return (int)(_WIS[num] * boost);
		}

		private void setMessage(int num, Point val)
		{
			_D.getSound().playSound(4);
			_Message[num] = val;
		}
		internal void addSTR(int num)
		{
			if (_G.getUI().isPlaying(num))
			{
				float old = (int)_STR[num];
				// The growth is 1 / (old² / 10) using the integer part, so STR 10 gains 0.1 per
				// call and needs 10 calls to reach 11. The message then shows for 30 frames.
				_STR[num] += 1 / ((old * old) / 10);
				if ((int)old < (int)_STR[num])
					setMessage(num, new Point(1, 30));
			}
		}
		internal void addDEX(int num)
		{
			if (_G.getUI().isPlaying(num))
			{
				float old = (int)_DEX[num];
				_DEX[num] += 1 / ((old * old) / 10);
				if ((int)old < (int)_DEX[num])
					setMessage(num, new Point(2, 30));
			}

		}
		internal void addDEF(int num)
		{
			if (_G.getUI().isPlaying(num))
			{
				float old = (int)_DEF[num];
				_DEF[num] += 1 / ((old * old) / 10);
				if ((int)old < (int)_DEF[num])
					setMessage(num, new Point(3, 30));
			}

		}
		internal void addWIS(int num)
		{
			if (_G.getUI().isPlaying(num))
			{
				float old = (int)_WIS[num];
				_WIS[num] += 1 / ((old * old) / 10);
				if ((int)old < (int)_WIS[num])
					setMessage(num, new Point(0, 30));
			}
		}
		internal void addGold(int num, int val)
		{
			_Gold[num] += val;
		}
		internal int getSpecial(int num, int i)
		{
			return _Special[num, i];
		}

		internal int getSkill(int num, int kind)
		{
			return _Skill[num, kind];
		}

		internal void setSkill(int num, int kind, int val)
		{
			_D.getText().setDialogue(8);
			_Skill[num, kind] = val;
		}

		/// <summary>
		/// True while current HP is below the max from getMaxHealth, which depends on whether the
		/// NPC is controlled.
		/// </summary>
		internal bool needHealth(int num)
		{
			if (getHealth(num) < getMaxHealth(num)) return true;
			return false;
		}

		internal int getGold(int num)
		{
			return _Gold[num];
		}
	}
}
