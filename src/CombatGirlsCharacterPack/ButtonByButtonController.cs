/*
 * Wires each group's button so that a click toggles that group's own object and then hides every
 * object the group lists for deactivation. Groups that list each other's objects therefore show
 * one object at a time. Listeners are added once in Start, and each closure captures its own
 * group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CombatGirlsCharacterPack
{
    /// <summary>
    /// ButtonByButtonControllerクラスは、ボタンを押下すると関連付けられた子オブジェクトが排他的に表示されるGUIシステムを管理します。
    /// </summary>
    public class ButtonByButtonController : MonoBehaviour
    {
        /// <summary>
        /// GameObjectGroupのリストを保持し、各グループはボタンと子オブジェクトの表示状態を管理します。
        /// </summary>
        public List<GameObjectGroup> groups = new List<GameObjectGroup>();

        /// <summary>
        /// A group with no button is logged and skipped. Its objects can still be hidden by other
        /// groups' clicks, but no click of its own ever toggles them.
        /// </summary>
        private void Start()
        {
            // 各グループのボタンにクリックリスナーを設定します。
            foreach (GameObjectGroup group in groups)
            {
                // ボタンが設定されている場合にのみ処理を実行します。
                if (group.button != null)
                {
                    // ボタンがクリックされたときのイベントリスナーを追加します。
                    // ラムダ式を使用して、クリックされたグループのOnButtonClickメソッドを呼び出します。
                    group.button.onClick.AddListener(() => OnButtonClick(group));
                }
                else
                {
                    // ボタンが設定されていない場合、エラーログを表示します。
                    Debug.LogError("Button reference is not assigned in the inspector for a group.");
                }
            }
        }

        /// <summary>
        /// ボタンがクリックされたときの処理を定義します。
        /// </summary>
        /// <param name="group">クリックされたボタンに対応するGameObjectGroup。</param>
        private void OnButtonClick(GameObjectGroup group)
        {
            // ボタンに対応する子オブジェクトが設定されている場合、その表示状態を切り替えます。
            if (group.objectToActivate != null)
            {
                // 子オブジェクトの現在の表示状態を取得して、逆の状態に設定します。
                bool isActive = !group.objectToActivate.activeSelf;
                // Toggling instead of forcing the object on means a second click on the same
                // button hides it again.
                group.objectToActivate.SetActive(isActive);
            }

            // 他のグループに属する子オブジェクトを非表示にします。
            foreach (var objToDeactivate in group.objectsToDeactivate)
            {
                // オブジェクトが設定されていて、かつ表示状態になっている場合にのみ非表示にします。
                if (objToDeactivate != null && objToDeactivate.activeSelf)
                {
                    // Hiding runs after the toggle. If a group lists its own object here, that
                    // object always ends up hidden.
                    objToDeactivate.SetActive(false);
                }
            }
        }
    }
}
