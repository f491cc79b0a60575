/*
 * UIManager keeps at most one open panel per type, keyed by the panel class. ShowPanel creates and
 * opens a panel only when none of its type is open; otherwise it returns the same instance.
 * HidePanel drops the entry and destroys the view, so the next ShowPanel builds a new panel with
 * fresh field values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace proBrain2048
{
    public enum panelLevel
    {
        Normal,
    }

    /// <summary>
    /// A panel's view is built from its path under the Canvas when it opens and destroyed when it
    /// hides.
    /// </summary>
    public abstract class BasePanel
    {
        protected Transform m_myTran;
        private string m_strPath;

        public void Open(Transform parent) { __Open(parent); }
        /// <summary>
        /// Derived cleanup runs before the view is destroyed.
        /// </summary>
        public void Close() { _RemoveAtAll(); ToolsManager.Instance.DestroyObj(m_myTran.gameObject); }
        protected void ABpath(string path) { m_strPath = path; }
        protected virtual void _OnInit() { }
        protected virtual void _AddEvent() { }
        protected virtual void _RemoveAtAll() { }

        private void __Open(Transform parent)
        {
            // The view comes from Resources at the path set by the derived constructor. _OnInit
            // runs before _AddEvent, so children are found before listeners are added.
            m_myTran = ToolsManager.Instance.ResourcesLoad(m_strPath, Vector3.zero, Quaternion.identity, parent).transform;
            _OnInit();
            _AddEvent();
        }
    }

    /// <summary>
    /// Opens each panel once and hands back the open one.
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        private readonly Dictionary<System.Type, BasePanel> m_dicPanel = new Dictionary<System.Type, BasePanel>();

        public T ShowPanel<T>() where T : BasePanel, new() { return __ShowPanel<T>(); }
        public T ShowPanel<T>(panelLevel level) where T : BasePanel, new() { return __ShowPanel<T>(); }
        public void HidePanel<T>() where T : BasePanel { __HidePanel(typeof(T)); }
        public void Minus(int n) { ShowPanel<PanelMain>().Minus(n); }

        private T __ShowPanel<T>() where T : BasePanel, new()
        {
            if (!m_dicPanel.TryGetValue(typeof(T), out BasePanel panel))
            {
                panel = new T();
                panel.Open(GameObject.Find("Canvas").transform);
                // The panel is registered only after Open returns.
                m_dicPanel.Add(typeof(T), panel);
            }
            return (T)panel;
        }

        private void __HidePanel(System.Type type)
        {
            if (m_dicPanel.TryGetValue(type, out BasePanel panel))
            {
                // Hiding a type that is not open does nothing.
                m_dicPanel.Remove(type);
                panel.Close();
            }
        }
    }
}
