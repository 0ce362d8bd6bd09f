/*
 * Switches a set of GameObjects on or off, either by flipping each one or by setting all of them
 * to one state, and plays an optional click sound after either.
 */
using UnityEngine;

namespace PELRIZO
{
    public class ObjectActiveToggle : MonoBehaviour
    {
        public GameObject[] gameObjects;

        [SerializeField, Header("切り替え時の音オーディオソース"), Tooltip("切り替え時の音オーディオソース")]
        private AudioSource audioSource;
        [SerializeField, Header("切り替え音"), Tooltip("切り替え音")]
        private AudioClip ClickSound;

        public void ToggleActivate()
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                // Each object flips its own activeSelf, so a mixed set stays mixed with every
                // state inverted.
                gameObjects[i].SetActive(!gameObjects[i].activeSelf);
            }
            ClickSoundPlay();
        }

        public void ChangeAvtivate(bool a)
        {
            for (int i = 0; i < gameObjects.Length; i++)
            {
                gameObjects[i].SetActive(a);
            }
            ClickSoundPlay();
        }

        //--------------------------------------------------------------------

        private void ClickSoundPlay()
        {
            // The sound is skipped when either the source or the clip is unset.
            if (audioSource == null)
            {
                return;
            }
            if (ClickSound == null)
            {
                return;
            }
            audioSource.PlayOneShot(ClickSound);
        }
    }
}
