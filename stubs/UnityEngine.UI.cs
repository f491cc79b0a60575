// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): only the members the game
// calls. Nothing is drawn; the host reads the texts and invokes the buttons.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in m_calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour { public UnityEvent onClick = new UnityEvent(); }
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour { public float fillAmount = 1; }
}
