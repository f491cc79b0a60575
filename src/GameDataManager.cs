using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace proBrain2048
{
    /// <summary>
    /// Saved as JSON; LitJson has no float, so the layout is kept in double.
    /// </summary>
    public class GameData
    {
        public int lv = 1;
        public int bestScore;
        public double hdSld;//红包进度
        public List<double[]> ListPos = new List<double[]>();
        public List<double[]> ListRota = new List<double[]>();
        public List<int> ListType = new List<int>();

        /// <summary>
        /// Clears the saved layout; the level, best score and envelope bar stay.
        /// </summary>
        public void RemoveAtAll()
        {
            ListPos = new List<double[]>();
            ListRota = new List<double[]>();
            ListType = new List<int>();
        }
    }

    /// <summary>
    /// The saved game data, read from its file at start, and the score of the current game.
    /// </summary>
    public class GameDataManager : Singleton<GameDataManager>
    {
        public GameData data;
        public int score;
        private readonly string m_strPath = Path.Combine(Application.persistentDataPath, "GameData.json");

        public GameDataManager() { data = ReadJsonData() ?? new GameData(); }
        public void SaveByJson() { File.WriteAllText(m_strPath, JsonMapper.ToJson(data)); }
        public GameData ReadJsonData() { return File.Exists(m_strPath) ? JsonMapper.ToObject<GameData>(File.ReadAllText(m_strPath)) : null; }

        /// <summary>
        /// Each merge fills a tenth of the envelope bar; a full bar empties and opens a shared
        /// envelope. Rounded, so that ten tenths make a full bar.
        /// </summary>
        public void __AddHD_Sld()
        {
            data.hdSld = System.Math.Round(data.hdSld + 0.1, 1);
            if (data.hdSld >= 1)
            {
                data.hdSld = 0;
                UIManager.Instance.ShowPanel<PanelRedEnvelope>().ChooseHDType(1);
            }
            SaveByJson();
        }
    }
}
