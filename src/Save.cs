/*
 * Keeps player progress and audio volumes in a SaveInfo object that XmlSerializer writes and
 * reads. sauver first copies the live values into it with saveData, then serializes it; charger
 * deserializes it, then pushes the values back with loadData. On PC the file sits in a Content
 * folder beside the executable. On Xbox it lives in a storage container reached through the device
 * field, and both calls do nothing unless that field is set and connected. Failures are caught and
 * only written to the console.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace Diplomatie
{
    /// <summary>
    /// XmlSerializer needs this public type, its public fields and the parameterless constructor.
    /// Scores and times hold 3 campaigns of 8 entries flattened as campaign * 8 + entry, so
    /// campaign 2, entry 5 is index 21.
    /// </summary>
    public class SaveInfo
    {
        //Campaign
        public int[] _Campaign;
        public int[] _Score;
        public int[] _Time;

        /// <summary>
        /// These defaults stay in effect when no save file is found or deserialization fails.
        /// </summary>
        public float _Music = 0.5f;
        public float _Sound = 0.75f;

        public SaveInfo()
        {
            _Campaign = new int[3];
            _Score = new int[3 * 8];
            _Time = new int[3 * 8];
        }
    }

    class Save
    {
        private Game1 _G;
        private Data _D;
        private SaveInfo _SaveInfo;
        public StorageDevice device;
        public bool search;

        private string _Path;
        private string _Name = "5MinRPG";
        
        public Save(Game1 G, Data D)
        {
            _G = G;
            _D = D;

            _SaveInfo = new SaveInfo();

            // Only the PC build works out a file path; on Xbox a GamerServicesComponent is
            // registered with the game instead.
            if (!_G.XBOX)
            {
                getPath();
            }
            else
            {
                G.Components.Add(new GamerServicesComponent(_G));
            }
        }

        private void getPath()
        {

            _Path = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            _Path = Path.GetDirectoryName(_Path);
            _Path = _Path.Substring(6);
        }

        /// <summary>
        /// The PC file name uses _Name, while the Xbox file name uses the game's gameName.
        /// </summary>
        private string getFilename()
        {
            return _Path  + "\\Content\\" + _Name + ".sav";
        }

        //workaround from live channel
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            // Blocks the calling thread until the asynchronous open finishes, then closes the wait
            // handle. Any exception gives null, and calling OpenFile on that null container throws
            // into the caller's outer catch.
            try
            {
                IAsyncResult result = storageDevice.BeginOpenContainer(saveGameName, null, null);

                result.AsyncWaitHandle.WaitOne();

                StorageContainer container = storageDevice.EndOpenContainer(result);

                result.AsyncWaitHandle.Close();

                return container;
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// A missing PC file is skipped without a message. loadData runs inside the same try as
        /// deserialization, so an exception partway through it keeps the values already applied and
        /// prints can't load.
        /// </summary>
        public void charger()
        {
            if(!_G.XBOX)
            {
                string filename = getFilename();
                if (File.Exists(filename))
                {
                    using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read))
                    {
                        XmlSerializer xmlSer = new XmlSerializer(typeof(SaveInfo));

                        try
                        {
                            _SaveInfo = (SaveInfo)xmlSer.Deserialize(fs);

                            loadData();
                        }
                        catch (Exception)
                        {
                            Console.Write("can't load\n");
                        }
                    }
                }
            }
            else
            {
                if (device != null && device.IsConnected)
                {
                    // Open a storage container.


                    try
                    {
                        // A null container makes OpenFile throw, and the outer catch then reports
                        // "no saves". Disposing the container, also when the file fails to open,
                        // commits changes and releases it.
                        using (StorageContainer container = OpenContainer(device, _G.gameName))
                        using (Stream fileStream = container.OpenFile(_G.gameName + ".sav", FileMode.Open))
                        {
                            XmlSerializer xmlSer = new XmlSerializer(typeof(SaveInfo));

                            try
                            {
                                _SaveInfo = (SaveInfo)xmlSer.Deserialize(fileStream);
                                loadData();
                            }
                            catch (Exception)
                            {
                                Console.Write("can't load\n");
                            }
                        }
                    }
                    catch (Exception)
                    {
                        Console.Write("no saves\n");
                    }
                }
            }
        }

        /// <summary>
        /// saveData must run first so that the file holds the current volumes, unlocks, scores and
        /// times rather than the last loaded ones.
        /// </summary>
        public void sauver()
        {
            saveData();

            if (!_G.XBOX)
            {
                // File.Create empties any existing file before serialization starts.
                string filename = getFilename();

                //creation du fichier
                using (FileStream fs = File.Create(filename))
                {
                    XmlSerializer xmlSer = new XmlSerializer(typeof(SaveInfo));

                    try
                    {
                        xmlSer.Serialize(fs, _SaveInfo);
                        fs.Close();
                    }
                    catch (Exception)
                    {
                        Console.Write("can't save\n");
                    }
                }
            }
            else
            {
                try
                {
                    // Without a connected device nothing is written and no message is printed.
                    if (device != null && device.IsConnected)
                    {
                        // Open a storage container; disposing it commits changes.
                        using (StorageContainer container = OpenContainer(device, _G.gameName))
                        using (Stream fileStream = container.OpenFile(_G.gameName + ".sav", FileMode.Create))
                        {

                            XmlSerializer xmlSer = new XmlSerializer(typeof(SaveInfo));

                            try
                            {
                                xmlSer.Serialize(fileStream, _SaveInfo);
                            }
                            catch (Exception)
                            {
                                Console.Write("can't save\n");
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    Console.Write("can't save\n");
                }
            }
        }

        /// <summary>
        /// Entry j of campaign i comes from getScore(j, i) and getTime(j, i), entry first; loadData
        /// writes the values back with the same argument order.
        /// </summary>
        private void saveData()
        {
            _SaveInfo._Music = _D.getSound().getMusicVolume();
            _SaveInfo._Sound = _D.getSound().getSoundVolume();

            //save campaign progression
            for (int i = 0; i < 3; i++)
            {
                _SaveInfo._Campaign[i] = _G.getUI().getUnlock(i);

                for (int j = 0; j < 8; j++)
                {
                    _SaveInfo._Score[i*8+j] = _D.getScore(j, i);
                    _SaveInfo._Time[i * 8 + j] = _D.getTime(j, i);
                }
            }
        }

        /// <summary>
        /// Expects the deserialized arrays to hold at least 3 unlock values and 24 scores and
        /// times; shorter arrays throw, and charger catches that.
        /// </summary>
        private void loadData()
        {
            _D.getSound().setMusicVolume(_SaveInfo._Music);
            _D.getSound().setSoundVolume(_SaveInfo._Sound);

            //load campaign progression
            for (int i = 0; i < 3; i++)
            {
                _G.getUI().setUnlock(i,_SaveInfo._Campaign[i]);

                for (int j = 0; j < 8; j++)
                {
                    _D.setScore(j, i, _SaveInfo._Score[i * 8 + j]);
                    _D.setTime(j, i, _SaveInfo._Time[i * 8 + j]);
                }
            }
        }
    }
}
