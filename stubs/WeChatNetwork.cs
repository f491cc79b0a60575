// Stand-in for the client of the game's payout server (WeChatNetwork), which is not rebuilt: no
// server is here, so every call answers a non-zero code with data present.
using System;

namespace WeChatNetwork
{
    public class WeChatData { public int user_id; public int total_amount; }

    public class WeChatStruct
    {
        public int code;
        public string msg;
        public WeChatData data = new WeChatData();
    }

    public class WeChatSingleton
    {
        public static readonly WeChatSingleton Instance = new WeChatSingleton();
        public void WeChatLogin(string openId, Action<WeChatStruct> callback) { callback(__NoServer()); }
        public void WeChatTakeBonus(int userId, int money, bool isWeChat, Action<WeChatStruct> callback) { callback(__NoServer()); }
        private static WeChatStruct __NoServer() => new WeChatStruct { code = -1, msg = "no payout server here" };
    }
}
