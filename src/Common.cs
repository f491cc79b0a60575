using System.Collections.Generic;
using UnityEngine;

namespace proBrain2048
{
    /// <summary>
    /// Box values: the score of type t is 2 to the power t + 1. The specials start at 19.
    /// </summary>
    public enum BoxType
    {
        num2, num4, num8, num16, num32, num64, num128, num256, num512, num1024, num2048, num4096,
        num8192, num16384, num32768, num65536, num131072, num262144,
        numDouble = 19,
        numBomb,
    }

    public enum boxState
    {
        Static,
        Free,
    }

    public class CommonHandle
    {
        /// <summary>
        /// The starting layout: a few low boxes inside the lane, well past the revive line at z 3.5.
        /// </summary>
        public static InitBoxData[] InitBoxList1 = new InitBoxData[]
        {
            new InitBoxData(new Vector3(-1.2f, 0.5f, 8f), Vector3.zero, BoxType.num2),
            new InitBoxData(new Vector3(0f, 0.5f, 8f), Vector3.zero, BoxType.num4),
            new InitBoxData(new Vector3(1.2f, 0.5f, 8f), Vector3.zero, BoxType.num2),
            new InitBoxData(new Vector3(-0.6f, 0.5f, 10f), Vector3.zero, BoxType.num8),
            new InitBoxData(new Vector3(0.6f, 0.5f, 10f), Vector3.zero, BoxType.num16),
        };
    }

    public class Const
    {
        /// <summary>
        /// 1: the interstitial on closing an unopened envelope; 2: the rewarded video.
        /// </summary>
        public string[] AdList = new string[] { "banner", "interstitial", "rewardVideo" };

        public Dictionary<int, string> TipList = new Dictionary<int, string>
        {
            { 9, "红包币不足，暂不能提现" },
        };
    }
}
