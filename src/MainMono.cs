using UnityEngine;

namespace proBrain2048
{
    /// <summary>
    /// The start of the scene: hands itself to MainManager, then drives the one-second tick and the
    /// touch. While the finger is down the launcher box follows it across the lane; on release the
    /// box is launched.
    /// </summary>
    public class MainMono : MonoBehaviour
    {
        public Transform m_tranBoxGroup;
        public Transform plane;
        public bool isPlaying;
        private float m_floatTime;
        private bool m_isTouch;

        private void Start()
        {
            MainManager.Instance.Init(this);
        }

        private void Update()
        {
            m_floatTime += Time.deltaTime;
            if (m_floatTime >= 1f)
            {
                m_floatTime -= 1f;
                MainManager.Instance.OneSecond();
            }
            if (!isPlaying)
            {
                return;
            }
            if (Input.GetMouseButton(0))
            {
                m_isTouch = true;
                MainManager.Instance.MoveCurBox(Input.mousePosition.x);
            }
            else if (m_isTouch)
            {
                m_isTouch = false;
                MainManager.Instance.LaunchCurBox();
            }
        }
    }
}
