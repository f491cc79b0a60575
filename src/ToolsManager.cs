/*
 * Sounds play through one AudioSource, made on the first sound and kept afterwards. Effects are
 * spawned from the ObjPool pool and sent back to it by a delayed call. Delayed calls run on the
 * tween runner, so they fire only as frames pass.
 */
using DG.Tweening;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace proBrain2048
{
    /// <summary>
    /// Delayed calls, pooled effects, sounds and loading from Resources.
    /// </summary>
    public class ToolsManager : Singleton<ToolsManager>
    {
        private AudioSource m_audio;

        /// <summary>
        /// The action runs from the tween runner's Update once the seconds have passed in frames. A
        /// null action throws then, not here.
        /// </summary>
        public void DelayCall(float seconds, System.Action act) { DOVirtual.DelayedCall(seconds, () => act()); }
        /// <summary>
        /// Defaults to no rotation, one second on screen and no parent.
        /// </summary>
        public GameObject ShowEffect(string name, Vector3 pos) { return __ShowEffect(name, pos, Vector3.zero, 1f, null); }
        public GameObject ShowEffect(string name, Vector3 pos, Vector3 rota, float seconds, Transform parent) { return __ShowEffect(name, pos, rota, seconds, parent); }
        public void PlayAudio(int id) { __PlayAudio(id); }
        public GameObject ResourcesLoad(string path, Vector3 pos, Quaternion rota, Transform parent) { return Object.Instantiate(Resources.Load<GameObject>(path), pos, rota, parent); }
        public Texture ResourcesLoadTexture(string path) { return Resources.Load<Texture>(path); }
        public void DestroyObj(GameObject go) { if (go != null) Object.Destroy(go); }

        public GameObject ShowTextEffect(string name, Vector3 pos, Vector3 rota, float seconds, Transform parent, string text)
        {
            GameObject go = __ShowEffect(name, pos, rota, seconds, parent);
            // The prefab must carry a Text on its root object.
            go.GetComponent<Text>().text = text;
            return go;
        }

        /// <summary>
        /// Spawned from the pool ObjPool and despawned after the seconds.
        /// </summary>
        private GameObject __ShowEffect(string name, Vector3 pos, Vector3 rota, float seconds, Transform parent)
        {
            SpawnPool pool = PoolManager.Pools["ObjPool"];
            Transform tran = pool.Spawn(name);
            if (parent != null)
            {
                tran.parent = parent;
            }
            // Position and rotation are world values, set after any parenting.
            tran.position = pos;
            tran.rotation = Quaternion.Euler(rota);
            // If the parent is destroyed first, the effect goes with it. Despawn then gets a
            // destroyed transform, which it ignores.
            DelayCall(seconds, () => pool.Despawn(tran));
            return tran.gameObject;
        }

        /// <summary>
        /// Plays the clip Audio/id; -1 is the button click.
        /// </summary>
        private void __PlayAudio(int id)
        {
            if (m_audio == null)
            {
                // The audio object is created lazily and reused for every later sound. PlayOneShot
                // lets clips overlap.
                m_audio = new GameObject("Audio").AddComponent<AudioSource>();
            }
            // Id 3, for example, loads Resources/Audio/3.
            m_audio.PlayOneShot(Resources.Load<AudioClip>("Audio/" + id));
        }
    }
}
