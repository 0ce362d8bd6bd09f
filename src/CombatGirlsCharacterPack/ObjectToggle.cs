/*
 * Cycles through a list of objects: each call hides the current one and shows the next, wrapping
 * back to the first after the last.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CombatGirlsCharacterPack
{
    /// <summary>
    /// アクセサリーなどを順番に表示するクラス。
    /// </summary>
    public class ObjectToggle : MonoBehaviour
    {
        [SerializeField] private List<GameObject> objects; // GameObjectのリスト
        private int currentIndex = 0; // 現在のインデックス

        /// <summary>
        /// ObjectsToggleオブジェクトを順番に切り替えるメソッド。
        /// </summary>
        public void ToggleObjects()
        {
            if (objects.Count == 0)
                return; // GameObjectのリストが空なら何もしない

            // Nothing here sets the starting state. The first call hides element 0 and shows
            // element 1.
            objects[currentIndex].SetActive(false); // 現在のオブジェクトを非表示にする
            currentIndex = (currentIndex + 1) % objects.Count; // インデックス更新
            objects[currentIndex].SetActive(true); // 新しいオブジェクトを表示する
        }
    }
}
