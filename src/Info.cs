/*
 * Holds a fixed table of combatant stats and attacks, plus equipment boost percentages. All of it
 * is filled once in the constructor and read afterwards through index-based getters. Each of 100
 * entries has four stats, a picture, a color, a scale and three attack slots. Each slot stores a
 * kind, power, area, special effect, picture and a derived exhaust cost. setNPC fills entries by
 * index and calls setAttack, which computes exhaust from power, area and special. setEquipement
 * fills a 4 by 6 boost grid that getEquipBoost turns into multipliers.
 */
using Microsoft.Xna.Framework;
using DataType;

namespace Diplomatie
{
    class Info
    {
        Game1 _G; Data _D;
        /// <summary>
        /// Per-entry arrays indexed by entry number 0 to 99. _Color holds eColor values cast to int
        /// or raw integers, _Scale a float factor and _NPCPicture a picture index.
        /// </summary>
        int[] _STR, _DEX, _DEF, _WIS, _Color; float[] _Scale; int[] _NPCPicture;
        /// <summary>
        /// Per-entry, per-slot tables indexed [entry, slot] with slot 0 to 2. setAttack writes one
        /// cell of all six at once, so the tables stay aligned for a given entry and slot.
        /// </summary>
        int[, ] _Kind, _Power, _Area, _Special, _Exhaust, _AttackPicture;
        /// <summary>
        /// Boost grid indexed [kind 0 to 3, level 0 to 5]. X is the base percentage for the bonus
        /// case and Y the percentage used when bonus is false.
        /// </summary>
        Point[,] _EquipBoost;
        
        /// <summary>
        /// Base exhaust unit: setAttack starts every cost at twice this value, 300, and
        /// getExhaustMin hands it to callers.
        /// </summary>
        int _ExhaustMin = 150;
        /// <summary>
        /// Entry count that sizes every per-entry array, so valid entry numbers run 0 to 99.
        /// </summary>
        int _Nb = 100;
        /// <summary>
        /// Allocates every table before filling them, since setNPC and setAttack index into them.
        /// The field initializers for _Nb and _ExhaustMin have already run by then, so sizes and
        /// the exhaust base are set.
        /// </summary>
        public Info(Game1 G, Data D)
        {
            _G = G; _D = D;
            _STR = new int[_Nb]; _DEX = new int[_Nb]; _DEF = new int[_Nb]; _WIS = new int[_Nb];
            _Color = new int[_Nb]; _Scale = new float[_Nb]; _NPCPicture = new int[_Nb];
            _Kind = new int[_Nb, 3]; _Power = new int[_Nb, 3]; _Area = new int[_Nb, 3];
            _Special = new int[_Nb, 3]; _Exhaust = new int[_Nb, 3];
            _AttackPicture = new int[_Nb, 3];
            // Fixed 4 by 6 grid independent of _Nb; the loop bound of 6 in setEquipement must
            // match its second dimension.
            _EquipBoost = new Point[4, 6];
            setNPC();
            setEquipement();
        }
        /// <summary>
        /// Applies defaults to every entry, then overwrites the ones with hand-written blocks.
        /// Entries without a block, such as 4 to 9, 37 to 39, 41 to 43 and 73 to 99, keep only the
        /// defaults. That means zero stats, picture 0, scale 1 and color 0. Slot 0 has kind, power,
        /// area, special and exhaust all 0, and slots 1 and 2 have kind -1.
        /// </summary>
        void setNPC()
        {
            for (int I = 0; I < _Nb; I++)
            {
                // Marks slots 1 and 2 empty with kind -1. Slot 0 gets no marker, so an entry with
                // no setAttack call still reports kind 0 in slot 0.
                _Kind[I, 1] = -1; _Kind[I, 2] = -1;
                // Defaults for entries whose block leaves color or scale unset; every block below
                // assigns both explicitly.
                _Color[I] = 0; _Scale[I] = 1;
                //PLAYER:
                if (I == 0)
                {
                    // Entries 0 to 3 share stats and the same three attacks: kinds 0, 1 and 2 at
                    // power 1 and area 1 with no special. They differ only in color, and each
                    // attack's exhaust is 300 * 1 * 1 = 300.
                    _NPCPicture[I] = 0; _STR[I] = 10; _DEX[I] = 10; _DEF[I] = 10; _WIS[I] = 10;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    setAttack(I, 1, 1, 1, 1, -1, 1);
                    setAttack(I, 2, 2, 1, 1, -1, 2);
                    _Scale[I] = 0.4f; _Color[I] = (int)eColor.Blue;
                }
                if (I == 1)
                {
                    _NPCPicture[I] = 0; _STR[I] = 10; _DEX[I] = 10; _DEF[I] = 10; _WIS[I] = 10;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    setAttack(I, 1, 1, 1, 1, -1, 1);
                    setAttack(I, 2, 2, 1, 1, -1, 2);
                    _Scale[I] = 0.4f; _Color[I] = (int)eColor.Purple;
                }
                if (I == 2)
                {
                    _NPCPicture[I] = 0; _STR[I] = 10; _DEX[I] = 10; _DEF[I] = 10; _WIS[I] = 10;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    setAttack(I, 1, 1, 1, 1, -1, 1);
                    setAttack(I, 2, 2, 1, 1, -1, 2);
                    _Scale[I] = 0.4f; _Color[I] = (int)eColor.Green;
                }
                if (I == 3)
                {
                    _NPCPicture[I] = 0; _STR[I] = 10; _DEX[I] = 10; _DEF[I] = 10; _WIS[I] = 10;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    setAttack(I, 1, 1, 1, 1, -1, 1);
                    setAttack(I, 2, 2, 1, 1, -1, 2);
                    _Scale[I] = 0.4f; _Color[I] = (int)eColor.Silver;
                }

                //FRIEND:
                if(I == 10)
                {
                    // Entries 10 to 15 differ in picture, color and the special value 1 to 6 in
                    // slot 0. Their exhaust is 300 * 1 * 1 = 300, doubled to 600 because special
                    // is not -1. It doubles again to 1200 for whichever special equals
                    // eEffect.Silence.
                    _NPCPicture[I] = 24; _STR[I] = 5; _DEX[I] = 10; _DEF[I] = 3; _WIS[I] = 25;
                    setAttack(I, 0, 2, 1, 1, 1, 2);
                    _Color[I] = (int)eColor.Orange; _Scale[I] = 0.35f;
                }
                if (I == 11)
                {
                    _NPCPicture[I] = 20; _STR[I] = 5; _DEX[I] = 10; _DEF[I] = 3; _WIS[I] = 25;
                    setAttack(I, 0, 2, 1, 1, 2, 2);
                    _Color[I] = (int)eColor.Yellow; _Scale[I] = 0.35f;
                }
                if (I == 12)
                {
                    _NPCPicture[I] = 22; _STR[I] = 5; _DEX[I] = 10; _DEF[I] = 3; _WIS[I] = 25;
                    setAttack(I, 0, 2, 1, 1, 3, 2);
                    _Color[I] = (int)eColor.LightGreen; _Scale[I] = 0.35f;
                }
                if (I == 13)
                {
                    _NPCPicture[I] = 21; _STR[I] = 5; _DEX[I] = 10; _DEF[I] = 3; _WIS[I] = 25;
                    setAttack(I, 0, 2, 1, 1, 4, 2);
                    _Color[I] = (int)eColor.LightBlue; _Scale[I] = 0.35f;
                }
                if (I == 14)
                {
                    _NPCPicture[I] = 23; _STR[I] = 5; _DEX[I] = 10; _DEF[I] = 3; _WIS[I] = 25;
                    setAttack(I, 0, 2, 1, 1, 5, 2);
                    _Color[I] = (int)eColor.Pink; _Scale[I] = 0.35f;
                }
                if (I == 15)
                {
                    _NPCPicture[I] = 4; _STR[I] = 5; _DEX[I] = 10; _DEF[I] = 3; _WIS[I] = 25;
                    setAttack(I, 0, 2, 1, 1, 6, 2);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.35f;
                }
                if (I == 16)
                {
                    // Area 6 gives exhaust 300 * 1 * 6 = 1800, doubled to 3600 for special 6, and
                    // doubled once more if 6 is eEffect.Silence.
                    _NPCPicture[I] = 4; _STR[I] = 10; _DEX[I] = 10; _DEF[I] = 10; _WIS[I] = 25;
                    setAttack(I, 0, 2, 1, 6, 6, 2);
                    _Color[I] = (int)eColor.Gold; _Scale[I] = 0.6f;
                }

                //ACHTUNG:
                if (I == 17)
                {
                    _NPCPicture[I] = 19; _STR[I] = 1; _DEX[I] = 8; _DEF[I] = 1; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = (int)eColor.Gold; _Scale[I] = 0.25f;
                }
                if (I == 18)
                {
                    _NPCPicture[I] = 19; _STR[I] = 1; _DEX[I] = 4; _DEF[I] = 2; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = (int)eColor.Gold; _Scale[I] = 0.35f;
                }
                if (I == 19)
                {
                    _NPCPicture[I] = 19; _STR[I] = 1; _DEX[I] = 2; _DEF[I] = 4; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = (int)eColor.Gold; _Scale[I] = 0.5f;
                }
                if (I == 20)
                {
                    _NPCPicture[I] = 15; _STR[I] = 2; _DEX[I] = 11; _DEF[I] = 2; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    _Color[I] = (int)eColor.Yellow; _Scale[I] = 0.3f;
                }
                if (I == 21)
                {
                    _NPCPicture[I] = 15; _STR[I] = 5; _DEX[I] = 8; _DEF[I] = 5; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    _Color[I] = (int)eColor.Lime; _Scale[I] = 0.4f;
                }
                if (I == 22)
                {
                    _NPCPicture[I] = 15; _STR[I] = 8; _DEX[I] = 5; _DEF[I] = 8; _WIS[I] = 6;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    // Color here and in some later entries is a raw integer rather than an eColor
                    // member; getColor returns it unchanged.
                    _Color[I] = 13; _Scale[I] = 0.55f;
                }
                if (I == 23)
                {
                    _NPCPicture[I] = 15; _STR[I] = 5; _DEX[I] = 8; _DEF[I] = 30; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    _Color[I] = (int)eColor.Green; _Scale[I] = 0.7f;
                }
                if (I == 24)
                {
                    _NPCPicture[I] = 17; _STR[I] = 5; _DEX[I] = 8; _DEF[I] = 5; _WIS[I] = 15;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    // Writes color 0 explicitly, the same value the default step already set.
                    _Color[I] = 0; _Scale[I] = 0.4f;
                }
                if (I == 25)
                {
                    _NPCPicture[I] = 17; _STR[I] = 8; _DEX[I] = 5; _DEF[I] = 30; _WIS[I] = 20;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    _Color[I] = 0; _Scale[I] = 0.6f;
                }
                if (I == 26)
                {
                    _NPCPicture[I] = 16; _STR[I] = 3; _DEX[I] = 8; _DEF[I] = 5; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, 4, 1);
                    _Color[I] = 0; _Scale[I] = 0.4f;
                }
                if (I == 27)
                {
                    _NPCPicture[I] = 16; _STR[I] = 8; _DEX[I] = 5; _DEF[I] = 30; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, 4, 1);
                    _Color[I] = 0; _Scale[I] = 0.6f;
                }
                if (I == 28)
                {
                    _NPCPicture[I] = 18; _STR[I] = 2; _DEX[I] = 5; _DEF[I] = 10; _WIS[I] = 20;
                    // Power 4, area 1 and no special give exhaust 300 * 4 * 1 = 1200; entry 29's
                    // power 8 gives 2400.
                    setAttack(I, 0, 2, 4, 1, -1, 2);
                    _Color[I] = 0; _Scale[I] = 0.4f;
                }
                if (I == 29)
                {
                    _NPCPicture[I] = 18; _STR[I] = 20; _DEX[I] = 10; _DEF[I] = 45; _WIS[I] = 20;
                    setAttack(I, 0, 2, 8, 1, -1, 2);
                    _Color[I] = 0; _Scale[I] = 0.6f;
                }
                if (I == 30)
                {
                    _NPCPicture[I] = 6; _STR[I] = 1; _DEX[I] = 9; _DEF[I] = 4; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, 1, 3);
                    _Color[I] = (int)eColor.Orange; _Scale[I] = 0.4f;
                }
                if (I == 31)
                {
                    _NPCPicture[I] = 6; _STR[I] = 1; _DEX[I] = 9; _DEF[I] = 4; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, 2, 3);
                    _Color[I] = (int)eColor.Yellow; _Scale[I] = 0.4f;
                }
                if (I == 32)
                {
                    _NPCPicture[I] = 6; _STR[I] = 1; _DEX[I] = 9; _DEF[I] = 4; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, 3, 3);
                    _Color[I] = (int)eColor.LightGreen; _Scale[I] = 0.4f;
                }
                if (I == 33)
                {
                    _NPCPicture[I] = 6; _STR[I] = 1; _DEX[I] = 9; _DEF[I] = 4; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, 4, 3);
                    _Color[I] = (int)eColor.LightBlue; _Scale[I] = 0.4f;
                }
                if (I == 34)
                {
                    _NPCPicture[I] = 6; _STR[I] = 1; _DEX[I] = 9; _DEF[I] = 4; _WIS[I] = 25;
                    setAttack(I, 0, 1, 1, 1, 5, 3);
                    _Color[I] = (int)eColor.Pink; _Scale[I] = 0.4f;
                }
                if (I == 35)
                {
                    _NPCPicture[I] = 6; _STR[I] = 3; _DEX[I] = 11; _DEF[I] = 18; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, 6, 3);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.6f;
                }
                if (I == 36)
                {
                    _NPCPicture[I] = 6; _STR[I] = 5; _DEX[I] = 13; _DEF[I] = 36; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, 6, 3);
                    _Color[I] = (int)eColor.Gold; _Scale[I] = 0.9f;
                }
                if (I == 40)
                {
                    _NPCPicture[I] = 19; _STR[I] = 1; _DEX[I] = 1; _DEF[I] = 10; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = (int)eColor.Gold; _Scale[I] = 0.75f;
                }

                //DUNGEON:
                if (I == 44)
                {
                    _NPCPicture[I] = 8; _STR[I] = 1; _DEX[I] = 8; _DEF[I] = 2; _WIS[I] = 5;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.35f;
                }
                if (I == 45)
                {
                    _NPCPicture[I] = 9; _STR[I] = 3; _DEX[I] = 6; _DEF[I] = 4; _WIS[I] = 5;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    _Color[I] = 12; _Scale[I] = 0.5f;
                }
                if (I == 46)
                {
                    _NPCPicture[I] = 13; _STR[I] = 6; _DEX[I] = 2; _DEF[I] = 9; _WIS[I] = 0;
                    setAttack(I, 0, 2, 1, 1, -1, 4);
                    _Color[I] = (int)eColor.LightGreen; _Scale[I] = 0.35f;
                }
                if (I == 47)
                {
                    _NPCPicture[I] = 11; _STR[I] = 8; _DEX[I] = 4; _DEF[I] = 8; _WIS[I] = 15;
                    setAttack(I, 0, 1, 2, 1, -1, 1);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.5f;
                }
                if (I == 48)
                {
                    _NPCPicture[I] = 12; _STR[I] = 8; _DEX[I] = 6; _DEF[I] = 5; _WIS[I] = 15;
                    setAttack(I, 0, 1, 4, 1, -1, 1);
                    _Color[I] = (int)eColor.Gold; _Scale[I] = 0.5f;
                }
                if (I == 49)
                {
                    _NPCPicture[I] = 10; _STR[I] = 8; _DEX[I] = 8; _DEF[I] = 6; _WIS[I] = 10;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.5f;
                }
                if (I == 50)
                {
                    _NPCPicture[I] = 8; _STR[I] = 5; _DEX[I] = 8; _DEF[I] = 30; _WIS[I] = 5;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.6f;
                }
                if (I == 51)
                {
                    _NPCPicture[I] = 13; _STR[I] = 2; _DEX[I] = 4; _DEF[I] = 30; _WIS[I] = 0;
                    setAttack(I, 0, 2, 1, 1, 6, 4);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.6f;
                }
                if (I == 52)
                {
                    _NPCPicture[I] = 9; _STR[I] = 8; _DEX[I] = 8; _DEF[I] = 40; _WIS[I] = 5;
                    setAttack(I, 0, 1, 1, 1, -1, 3);
                    _Color[I] = 12; _Scale[I] = 0.75f;
                }
                if (I == 53)
                {
                    _NPCPicture[I] = 11; _STR[I] = 10; _DEX[I] = 4; _DEF[I] = 36; _WIS[I] = 20;
                    setAttack(I, 0, 1, 2, 1, -1, 1);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.75f;
                }
                if (I == 54)
                {
                    _NPCPicture[I] = 10; _STR[I] = 10; _DEX[I] = 10; _DEF[I] = 30; _WIS[I] = 15;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.75f;
                }
                if (I == 55)
                {
                    _NPCPicture[I] = 12; _STR[I] = 10; _DEX[I] = 6; _DEF[I] = 25; _WIS[I] = 20;
                    setAttack(I, 0, 1, 4, 1, -1, 1);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.75f;
                }

                //DUNGEON BATTLE:
                if (I == 56)
                {
                    _NPCPicture[I] = 0; _STR[I] = 15; _DEX[I] = 15; _DEF[I] = 25; _WIS[I] = 30;
                    // Power 2 and area 3 give exhaust 300 * 2 * 3 = 1800.
                    setAttack(I, 0, 1, 2, 3, -1, 0);
                    _Scale[I] = 0.6f; _Color[I] = 0;
                }
                if (I == 57)
                {
                    _NPCPicture[I] = 0; _STR[I] = 15; _DEX[I] = 15; _DEF[I] = 25; _WIS[I] = 30;
                    setAttack(I, 0, 1, 4, 1, -1, 0);
                    _Scale[I] = 0.6f; _Color[I] = (int)eColor.Brown;
                }
                if (I == 58)
                {
                    _NPCPicture[I] = 12; _STR[I] = 6; _DEX[I] = 6; _DEF[I] = 6; _WIS[I] = 10;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    _Color[I] = (int)eColor.Purple; _Scale[I] = 0.35f;
                }
                if (I == 59)
                {
                    _NPCPicture[I] = 12; _STR[I] = 6; _DEX[I] = 6; _DEF[I] = 6; _WIS[I] = 10;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = (int)eColor.Purple; _Scale[I] = 0.35f;
                }
                if (I == 60)
                {
                    _NPCPicture[I] = 12; _STR[I] = 6; _DEX[I] = 6; _DEF[I] = 6; _WIS[I] = 10;
                    setAttack(I, 0, 2, 1, 1, -1, 2);
                    _Color[I] = (int)eColor.Purple; _Scale[I] = 0.35f;
                }
                if (I == 61)
                {
                    _NPCPicture[I] = 25; _STR[I] = 6; _DEX[I] = 3; _DEF[I] = 12; _WIS[I] = 0;
                    // Entries 61 to 66 pair area 6 with specials 1 to 6. Each exhaust starts at
                    // 300 * 1 * 6 = 1800 and is at least doubled to 3600.
                    setAttack(I, 0, 2, 1, 6, 1, 4);
                    _Color[I] = 12; _Scale[I] = 0.4f;
                }
                if (I == 62)
                {
                    _NPCPicture[I] = 26; _STR[I] = 6; _DEX[I] = 3; _DEF[I] = 12; _WIS[I] = 0;
                    setAttack(I, 0, 2, 1, 6, 2, 4);
                    _Color[I] = (int)eColor.Purple; _Scale[I] = 0.4f;
                }
                if (I == 63)
                {
                    _NPCPicture[I] = 28; _STR[I] = 6; _DEX[I] = 3; _DEF[I] = 12; _WIS[I] = 0;
                    setAttack(I, 0, 2, 1, 6, 3, 4);
                    _Color[I] = (int)eColor.Brown; _Scale[I] = 0.4f;
                }
                if (I == 64)
                {
                    _NPCPicture[I] = 27; _STR[I] = 6; _DEX[I] = 3; _DEF[I] = 12; _WIS[I] = 0;
                    setAttack(I, 0, 2, 1, 6, 4, 4);
                    _Color[I] = (int)eColor.Blue; _Scale[I] = 0.4f;
                }
                if (I == 65)
                {
                    _NPCPicture[I] = 29; _STR[I] = 6; _DEX[I] = 3; _DEF[I] = 12; _WIS[I] = 0;
                    setAttack(I, 0, 2, 1, 6, 5, 4);
                    _Color[I] = 13; _Scale[I] = 0.4f;
                }
                if (I == 66)
                {
                    _NPCPicture[I] = 27; _STR[I] = 6; _DEX[I] = 3; _DEF[I] = 30; _WIS[I] = 20;
                    setAttack(I, 0, 2, 1, 6, 6, 4);
                    _Color[I] = (int)eColor.Silver; _Scale[I] = 0.6f;
                }
                if (I == 67)
                {
                    _NPCPicture[I] = 12; _STR[I] = 7; _DEX[I] = 7; _DEF[I] = 7; _WIS[I] = 20;
                    setAttack(I, 0, 0, 2, 1, -1, 0);
                    _Color[I] = 13; _Scale[I] = 0.35f;
                }
                if (I == 68)
                {
                    _NPCPicture[I] = 12; _STR[I] = 7; _DEX[I] = 7; _DEF[I] = 14; _WIS[I] = 20;
                    setAttack(I, 0, 1, 1, 1, -1, 1);
                    _Color[I] = 13; _Scale[I] = 0.35f;
                }
                if (I == 69)
                {
                    _NPCPicture[I] = 12; _STR[I] = 7; _DEX[I] = 7; _DEF[I] = 7; _WIS[I] = 20;
                    setAttack(I, 0, 2, 2, 1, -1, 2);
                    _Color[I] = 13; _Scale[I] = 0.35f;
                }
                if (I == 70)
                {
                    _NPCPicture[I] = 12; _STR[I] = 7; _DEX[I] = 7; _DEF[I] = 30; _WIS[I] = 20;
                    // Entry 70 fills all three slots at power 2 and area 1, so each slot costs
                    // 600.
                    setAttack(I, 0, 0, 2, 1, -1, 0);
                    setAttack(I, 1, 1, 2, 1, -1, 1);
                    setAttack(I, 2, 2, 2, 1, -1, 2);
                    _Color[I] = 13; _Scale[I] = 0.5f;
                }
                if (I == 71)
                {
                    _NPCPicture[I] = 0; _STR[I] = 7; _DEX[I] = 7; _DEF[I] = 7; _WIS[I] = 20;
                    setAttack(I, 0, 0, 1, 1, -1, 0);
                    setAttack(I, 1, 1, 1, 1, -1, 1);
                    setAttack(I, 2, 2, 1, 1, -1, 2);
                    _Scale[I] = 0.35f; _Color[I] = (int)eColor.Brown;
                }
                if (I == 72)
                {
                    _NPCPicture[I] = 0; _STR[I] = 5; _DEX[I] = 10; _DEF[I] = 30; _WIS[I] = 20;
                    // Entry 72 fills only slot 2, so slot 0 keeps the default zeros and slot 1
                    // keeps kind -1. Exhaust is 300 * 8 * 6 = 14400, doubled to 28800 because
                    // special 6 is not -1. It doubles again if 6 is eEffect.Silence.
                    setAttack(I, 2, 2, 8, 6, 6, 2);
                    _Scale[I] = 0.6f; _Color[I] = (int)eColor.Red;
                }
            }
        }
        /// <summary>
        /// Writes one attack slot and derives its cost as 2 * _ExhaustMin * power * area. The cost
        /// doubles when any special is set and doubles again for Silence, so a Silence attack costs
        /// four times a plain one. A special of -1 means no effect. num must be 0 to 99 and att 0
        /// to 2, or the array writes throw.
        /// </summary>
        void setAttack(int num, int att, int kind, int power, int area, int special, int picture)
        {
            int value = _ExhaustMin * 2;
            _Kind[num, att] = kind;
            _Power[num, att] = power; _Area[num, att] = area;
            _Special[num, att] = special; _AttackPicture[num, att] = picture;
            // Largest cost the shown entries can reach is 300 * 8 * 6 * 4 = 57600, far inside int
            // range.
            _Exhaust[num, att] = value * power * area;
            if (special != -1) { _Exhaust[num, att] = _Exhaust[num, att] * 2; }
            // Runs after the general doubling, so the two multiply: 300 becomes 600, then 1200.
            if (special == (int)eEffect.Silence) { _Exhaust[num, att] = _Exhaust[num, att] * 2; }
        }
        /// <summary>
        /// Each stat getter reads the table directly. An entry with no block returns 0, and num
        /// outside 0 to 99 throws IndexOutOfRangeException.
        /// </summary>
        internal int getSTR(int num)
        {
            return _STR[num];
        }
        internal int getDEX(int num)
        {
            return _DEX[num];
        }
        internal int getDEF(int num)
        {
            return _DEF[num];
        }
        internal int getWIS(int num)
        {
            return _WIS[num];
        }
        /// <summary>
        /// Sum of the four stats. Entries 0 to 3 give 10 + 10 + 10 + 10 = 40, and entry 29 gives 20
        /// + 10 + 45 + 20 = 95.
        /// </summary>
        internal int getTotal(int num)
        {
            return _STR[num] + _DEX[num] + _DEF[num] + _WIS[num];
        }
        /// <summary>
        /// Slot getters take the entry as classe and the slot 0 to 2 as num. An unfilled slot 1 or
        /// 2 reports kind -1 but picture, power, area, special and exhaust 0.
        /// </summary>
        internal int getPictureAttack(int classe, int num)
        {
            return _AttackPicture[classe, num];
        }
        internal int getKind(int classe, int num)
        {
            return _Kind[classe, num];
        }
        /// <summary>
        /// Returns the cost precomputed by setAttack; nothing is recalculated at call time.
        /// </summary>
        internal int getExhaust(int classe, int num)
        {
            return _Exhaust[classe, num];
        }
        internal int getPower(int classe, int num)
        {
            return _Power[classe, num];
        }
        internal int getArea(int classe, int num)
        {
            return _Area[classe, num];
        }
        /// <summary>
        /// Returns -1 for no effect on slots filled by setAttack, but 0 on slots never filled,
        /// since only kind gets a -1 default.
        /// </summary>
        internal int getSpecial(int classe, int num)
        {
            return _Special[classe, num];
        }
        /// <summary>
        /// Base unit of which every stored exhaust is a multiple.
        /// </summary>
        internal int getExhaustMin()
        {
            return _ExhaustMin;
        }
        /// <summary>
        /// Unfilled entries return scale 1, picture 0 and color 0.
        /// </summary>
        internal float getScale(int classe)
        {
            return _Scale[classe];
        }
        internal int getPicture(int classe)
        {
            return _NPCPicture[classe];
        }
        internal int getColor(int classe)
        {
            return _Color[classe];
        }
        /// <summary>
        /// Turns a grid cell into a multiplier, with kind 0 to 3 and equip.X as the level 0 to 5.
        /// In the bonus case each point of equip.Y adds equip.X + 1 percent. Example: kind 0, equip
        /// (2, 3), bonus true gives 60 + 3 * 3 = 69, so 1.69. With bonus false it gives 1 + 30 /
        /// 100 = 1.30, while kind 3 at level 2 gives 0.70.
        /// </summary>
        internal float getEquipBoost(int kind, Point equip, bool bonus)
        {
            // Dividing by 100f keeps the percentage from truncating to an integer, which would lose
            // every boost below 100%.
            if (bonus) { return 1 + (_EquipBoost[kind, equip.X].X + (equip.X + 1) * equip.Y) / 100f; }
            else { return 1 + _EquipBoost[kind, equip.X].Y / 100f; }
        }
        /// <summary>
        /// Fills every cell. X is 30 percent per level for all four kinds, so level 0 gives no
        /// bonus anywhere. Y is 15 percent per level, positive for kinds 0 to 2 and negative for
        /// kind 3.
        /// </summary>
        void setEquipement()
        {
            for (int I = 0; I < 6; I++)
            {
                _EquipBoost[0, I] = new Point(I * 30, I * 15);
                _EquipBoost[1, I] = new Point(I * 30, I * 15);
                _EquipBoost[2, I] = new Point(I * 30, I * 15);
                // Negative Y pulls kind 3's non-bonus multiplier below 1, down to 1 - 75 / 100 =
                // 0.25 at level 5.
                _EquipBoost[3, I] = new Point(I * 30, I * -15);
            }
        }
        /// <summary>
        /// Maps an effect value to a multiplier: 2 for Poison, 4 for Stun, 8 for Silence. Any other
        /// value, including -1 for no effect, gives 1.
        /// </summary>
        internal int getSkillPower(int val)
        {
            if(val == (int)eEffect.Poison) { return 2; }
            if (val == (int)eEffect.Stun) { return 4; }
            if (val == (int)eEffect.Silence) { return 8; }
            return 1;
        }
    }
}
