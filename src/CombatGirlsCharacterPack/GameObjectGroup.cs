using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CombatGirlsCharacterPack
{
    /// <summary>
    /// ボタンと、そのボタンで表示・非表示を切り替えるオブジェクトのグループを定義するクラス。
    /// </summary>
    [System.Serializable]
    public class GameObjectGroup
    {
        /// <summary>
        /// 表示を切り替えるためのボタン。
        /// </summary>
        public Button button;
        /// <summary>
        /// ボタンで表示を切り替えるゲームオブジェクト。
        /// </summary>
        public GameObject objectToActivate;
        /// <summary>
        /// ボタンを押したときに非表示にするゲームオブジェクトのリスト。
        /// </summary>
        public List<GameObject> objectsToDeactivate;
    }
}
