using LitJson;
using System.IO;
using UnityEngine;

namespace proBrain2048
{
    /// <summary>
    /// The red-envelope data: the balance in envelope coins (10000 to a yuan), the draw and withdraw
    /// progress, the withdrawal flags and the task counts.
    /// </summary>
    public class HD_JsonData
    {
        public int moneyQuan;
        public double chouJiangSld;
        public double[] txSld = new double[6];
        public bool isCanLing3_Disan = true;
        public bool isWithdraw3_2;
        public bool isWithdraw3_3;
        public bool isNewPlayerHD = true;
        public int[] taskCount = new int[9];
    }

    public class HD_DataManager
    {
        public HD_JsonData data;
        public int closeHDcount;//关闭未开红包次数
        private readonly string m_strPath = Path.Combine(Application.persistentDataPath, "HD_JsonData.json");

        public HD_DataManager() { data = File.Exists(m_strPath) ? JsonMapper.ToObject<HD_JsonData>(File.ReadAllText(m_strPath)) : new HD_JsonData(); }
        public void SaveByJson() { File.WriteAllText(m_strPath, JsonMapper.ToJson(data)); }

        /// <summary>
        /// Counts one more step of task id and saves.
        /// </summary>
        public void UpdateTask(int id)
        {
            data.taskCount[id]++;
            SaveByJson();
        }
    }
}
