/*
 * Holds localized strings and a four-slot queue of dialogue numbers waiting to be shown.
 * Construction clears the queue, then loads both assets for language 0. setDialogue filters a
 * number by the current campaign, marks it seen and appends it to the queue. Callers read slot 0,
 * and checkDialogue pops it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DataType;

namespace Diplomatie {
    class Text {

        #region VAR
        Game1 _G;
        Data _D;

        string[] _Text;
        string[,] _Dialogue;
        /// <summary>
        /// _Event[n] turns true once dialogue n is queued, so each dialogue is queued at most once
        /// until reset clears the flags.
        /// </summary>
        bool[] _Event;
        int _EventNb;
        /// <summary>
        /// _ToRead is packed at the front, with -1 marking free slots, so checking slot 0 alone
        /// tells whether the queue is empty.
        /// </summary>
        int _ToReadNb = 4;
        int[] _ToRead;

        int _Language;

        #endregion

        #region Creation

        public Text(Game1 G, Data D) {
            _G = G;
            _D = D;
            reset();
            setLanguage(_Language);
        }
        /// <summary>
        /// In the constructor _EventNb is still 0, so the flag loop runs zero times before _Event
        /// exists.
        /// </summary>
        internal void reset() {
            _ToRead = new int[_ToReadNb];
            for (int i = 0; i < _ToReadNb; i++)
                _ToRead[i] = -1;

            for (int i = 0; i < _EventNb; i++)
                _Event[i] = false;
        }
        /// <summary>
        /// Reloading dialogue re-creates _Event, so a language switch clears every seen flag but
        /// keeps what is already queued.
        /// </summary>
        internal void setLanguage(int val) {
            _Language = val;
            loadText();
            loadDialogue();
        }

        #endregion

        public void loadText() {
            OText C = _G.Content.Load<OText>( "langage/text" + _Language);
            int nb = C.nb;
            _Text = new string[nb];
            for (int i = 0; i < nb; i++) {
                _Text[i] = C.text[i];
            }
        }
        public void loadDialogue() {
            OText C = _G.Content.Load<OText>("langage/Dial" + _Language);
            // The asset holds seven strings per dialogue and only six are kept. For example nb =
            // 21 gives three dialogues, with dialogue 1 taking entries 7 to 12; a partial trailing
            // record is dropped by the integer division.
            int nb = C.nb / 7;
            _EventNb = nb;
            _Event = new bool[_EventNb];
            _Dialogue = new string[_EventNb,6];
            for (int i = 0; i < _EventNb; i++) {
                for (int j = 0; j < 6; j++) {
                    _Dialogue[i, j] = C.text[i * 7 + j];
                }
            }
        }
        public string getText(int phrase) {
            return (_Text[phrase]);
        }
        public bool setDialogue(int val) {
            Point campaign = _G.getUI().getCampaign();

            // Numbers below 3 or from 16 up pass for any campaign. Of 3 to 15, campaign (0,0)
            // takes those outside 8 to 11, (1,0) takes 8 to 10, (2,0) takes only 11, and any other
            // campaign takes none.
            if (val < 3 || val >= 16
                || (campaign == new Point(0, 0) && (val < 8 || val > 11))
                || (campaign == new Point(1, 0) && (val == 8 || val == 9 || val == 10))
                || (campaign == new Point(2, 0) && val == 11)) {

                // A full queue takes no more; the dialogue stays unseen and can come again.
                if (_Event[val] == false && _ToRead[_ToReadNb - 1] == -1) {
                    _Event[val] = true;
                    // The last slot is known to be free, so the scan always stops: [5, -1, -1, -1]
                    // with val 2 becomes [5, 2, -1, -1].
                    int i = 0;
                    while (_ToRead[i] != -1) i++;
                    _ToRead[i] = val;

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Shifts left to drop the front entry, so [5, 2, -1, -1] becomes [2, -1, -1, -1]; an empty
        /// queue is left as it is.
        /// </summary>
        internal void checkDialogue() {
            if (_ToRead[0] != -1) {
                for (int i = 0; i < _ToReadNb - 1; i++) {
                    _ToRead[i] = _ToRead[i + 1];
                }
                _ToRead[_ToReadNb - 1] = -1;
            }
        }
        internal bool noDialogue() {
            if (_ToRead[0] == -1) return true;
            return false;
            
        }

        internal string getDialogue(int num, int ligne) {
            return _Dialogue[num, ligne];
        }
        internal int getToRead(int num) {
            return _ToRead[num];
        }

    }

    

}
