/*
 * Keeps one SaveManager in memory and mirrors it to an XML file under the persistent data path. It
 * loads on Awake, on Start and on resume. It writes every 30 seconds, on quit, on pause and on any
 * focus change. Each write also makes SaveManager write the score to a JSON high-score file, and
 * each load makes it read that file.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine.SceneManagement;

namespace SolviTro.Save
{
    public class SaveLoad : MonoBehaviour
    {
        /// <summary>
        /// Seconds since the last timed save; only Update resets it, so saves from other events
        /// don't delay the next timed one.
        /// </summary>
        private float timeSinceSave;
        /// <summary>
        /// Put in front of the file name, so different prefixes give separate save files.
        /// </summary>
        private string prefix = string.Empty;
        /// <summary>
        /// The saved state: what LoadXML read, and what SaveXML writes.
        /// </summary>
        private SaveManager saveinfo = new SaveManager();
        
        void Start()
        {
            LoadXML();
        }

        void Awake()
        {
            LoadXML();
        }

        void Update()
        {
            timeSinceSave += Time.deltaTime;
            if (timeSinceSave >= 30)
            {
                timeSinceSave = 0;
                SaveXML();
            }
        }

        void OnApplicationQuit()
        {
            SaveXML();
        }

        void OnApplicationPause(bool hasPause)
        {
            if (hasPause == true)
            {
                SaveXML();
            }
            else
            {
                LoadXML();
            }
        }

        void OnApplicationPause()
        {
            SaveXML();
        }

        void OnApplicationFocus(bool hasFocus)
        {
            SaveXML();
        }

        /// <summary>
        /// localAppData
        /// </summary>
        public void SaveXML()
        {
            string file = Application.persistentDataPath + "/" + prefix + "BriveTra.gd";
            XmlSerializer serialize = new XmlSerializer(typeof(SaveManager));

            // Written to a temporary file first, so a failed write leaves the old save in place.
            using (FileStream stream = new FileStream(file + ".tmp", FileMode.Create))
            {
                serialize.Serialize(stream, saveinfo);
            }
            // The overwrite flag lets the finished temporary file replace an existing save.
            File.Move(file + ".tmp", file, true);
            saveinfo.Save();
        }

        public void LoadXML()
        {
            if (File.Exists(Application.persistentDataPath + "/" + prefix + "BriveTra.gd"))
            {
                string file = Application.persistentDataPath + "/" + prefix + "BriveTra.gd";
                XmlSerializer serialize = new XmlSerializer(typeof(SaveManager));
                using FileStream stream = new FileStream(file, FileMode.Open);
                XmlReaderSettings settings = new XmlReaderSettings();
                // Reading refuses DTDs and resolves no external references.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using XmlReader reader = XmlReader.Create(stream, settings);
                // The loaded state replaces the kept one; a file that fails to read leaves it as it was.
                saveinfo = serialize.Deserialize(reader) as SaveManager;
                // Runs on the newly loaded state, after it has replaced the old one.
                saveinfo.Load();
            }
        }
    }
}

namespace SolviTro.Save
{
    [System.Serializable]
    public class SaveManager
    {
        /// <summary>
        /// The only public field, so the XML save holds just the score.
        /// </summary>
        public int score;

        public void Save()
        {
            HighScore hs = new HighScore();
            hs.highscore = score;

            // Rewritten on every save with the current score, which becomes the float highscore
            // field.
            File.WriteAllText(Application.persistentDataPath + "/highScore.dat", JsonUtility.ToJson(hs));
        }

        public void Load()
        {
            if (File.Exists(Application.persistentDataPath + "/highScore.dat"))
            {
                string file = File.ReadAllText(Application.persistentDataPath + "/highScore.dat");

                HighScore hs = JsonUtility.FromJson<HighScore>(file);
            }
        }
    }

    [System.Serializable]
    class HighScore
    {
        public float highscore;
    }
}
