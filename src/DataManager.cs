using UnityEngine;

namespace WhatLib
{
    /// <summary>
    /// The coin balance, kept in PlayerPrefs.
    /// </summary>
    public class DataManager
    {
        public static readonly DataManager Instance = new DataManager();

        /// <summary>
        /// Adds n coins; a negative n spends them.
        /// </summary>
        public void IncomeExpensesMoney(int n) { PlayerPrefs.SetInt("Money", PlayerPrefs.GetInt("Money") + n); }
    }
}
