using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace proBrain2048
{
    /// <summary>
    /// The coin that flies from an opened envelope to PanelMain's balance, which then shows the new
    /// balance.
    /// </summary>
    public class HD_FlyCtrl : MonoBehaviour
    {
        public void Fly(Vector3 from, Vector3 to) { __Fly(from, to); }

        private void __Fly(Vector3 from, Vector3 to)
        {
            transform.position = from;
            transform.DOMove(to, 0.5f).OnComplete(() =>
            {
                PoolManager.Pools["UIPool"].Despawn(transform);
                UIManager.Instance.ShowPanel<PanelMain>().txtMoney.text = Singleton<HD_DataManager>.Instance.data.moneyQuan + "";
            });
        }
    }

    /// <summary>
    /// Shows a tip's text for two seconds.
    /// </summary>
    public class UITipCol : MonoBehaviour
    {
        public void TxtId(int id) { __TxtId(id); }

        private void __TxtId(int id)
        {
            GetComponent<Text>().text = Singleton<Const>.Instance.TipList[id];
            ToolsManager.Instance.DelayCall(2f, () => PoolManager.Pools["UIPool"].Despawn(transform));
        }
    }
}
