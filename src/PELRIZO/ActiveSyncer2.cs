/*
 * While Active is set, copies one on/off state from a base onto a list of targets every
 * LateUpdate. In GameObject mode the base object's activeInHierarchy goes into SetActive on each
 * sync object; in Renderer mode the base renderer's enabled flag is copied onto each sync
 * renderer. Null entries are skipped.
 */
using UnityEngine;
//Syncmode trueを切り替えたら子供もtrueにする。

namespace PELRIZO
{
    public class ActiveSyncer2 : MonoBehaviour
    {
        /// <summary>
        /// Master switch. When false, LateUpdate returns at once and the targets keep whatever
        /// state they last received.
        /// </summary>
        public bool Active = false;

        public enum Syncmode
        {
            GameObject,
            Renderer
        }
        public Syncmode syncmode;

        public GameObject BaseObject;
        public GameObject[] SyncObjects;

        public Renderer BaseRenderer;
        public Renderer[] SyncRenderers;


        private void LateUpdate()
        {
            if (!Active)
            {
                return;
            }
            // Defaults to true, so a missing base forces every target on rather than off.
            bool ActiveValue = true;
            switch (syncmode)
            {
                case Syncmode.GameObject:

                    if (BaseObject != null)
                    {
                        // activeInHierarchy also reads false when only a parent of the base is
                        // inactive.
                        ActiveValue = BaseObject.activeInHierarchy;
                    }
                    break;

                case Syncmode.Renderer:
                    if (BaseRenderer != null)
                    {
                        ActiveValue = BaseRenderer.enabled;
                    }
                    break;
            }
            switch (syncmode)
            {
                case Syncmode.GameObject:
                    for (int i = 0; i < SyncObjects.Length; i++)
                    {
                        if (SyncObjects[i] != null)
                        {
                            SyncObjects[i].SetActive(ActiveValue);
                        }
                    }
                    break;
                case Syncmode.Renderer:
                    for (int i = 0; i < SyncRenderers.Length; i++)
                    {
                        if (SyncRenderers[i] != null)
                        {
                            SyncRenderers[i].enabled = ActiveValue;
                        }
                    }
                    break;
            }
        }


    }

}
