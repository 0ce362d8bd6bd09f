/*
 * Pairs buttons with objects by position inside each group: the button at index i toggles the
 * object at index i of the same group. Start registers every listener once. ToggleObject ignores
 * any button whose index has no matching object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CombatGirlsCharacterPack
{
    /// <summary>
    /// オブジェクトグループを定義するクラス。
    /// </summary>
    [System.Serializable]
    public class ObjectGroup
    {
        /// <summary>
        /// 切り替える対象となるゲームオブジェクトの配列。
        /// </summary>
        public GameObject[] objectsToToggle;
        /// <summary>
        /// ゲームオブジェクトを切り替えるためのボタンの配列。
        /// </summary>
        public Button[] buttons;
    }

    /// <summary>
    /// オブジェクトグループを制御するクラス。
    /// </summary>
    public class ObjectController : MonoBehaviour
    {
        /// <summary>
        /// オブジェクトグループの配列。
        /// </summary>
        public ObjectGroup[] objectGroups; // オブジェクトグループの配列

        private void Start()
        {
            // 各オブジェクトグループのボタンにリスナーを登録
            foreach (var group in objectGroups)
            {
                for (int j = 0; j < group.buttons.Length; j++)
                {
                    // Copying the loop counter gives each lambda its own index. Capturing j
                    // directly would leave every listener seeing the final value of j, which
                    // equals buttons.Length.
                    int buttonIdx = j; // 現在のボタンのインデックス
                    group.buttons[buttonIdx].onClick.AddListener(() =>
                    {
                        // Example: with three buttons and two objects, the third button (index 2)
                        // fails the range check in ToggleObject and does nothing.
                        ToggleObject(group, buttonIdx);
                    });
                }
            }
        }

        /// <summary>
        /// オブジェクトの表示・非表示を切り替える。
        /// </summary>
        /// <param name="group">切り替え対象のオブジェクトのグループ。</param>
        /// <param name="buttonIndex">切り替えるボタンのインデックス。</param>
        private void ToggleObject(ObjectGroup group, int buttonIndex)
        {
            // ボタンのインデックスがオブジェクトの切り替えの範囲内であれば
            if (buttonIndex >= 0 && buttonIndex < group.objectsToToggle.Length)
            {
                // 切り替え対象のオブジェクトを取得
                GameObject objectToToggle = group.objectsToToggle[buttonIndex];
                // オブジェクトの表示・非表示を切り替える
                objectToToggle.SetActive(!objectToToggle.activeSelf);
            }
        }
    }
}
