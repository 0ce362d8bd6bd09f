/*
 * Binds a UI toggle to the Animator on this same GameObject, so flipping the toggle switches root
 * motion on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CombatGirlsCharacterPack
{
    /// <summary>
    /// アニメーター制御クラス。
    /// </summary>
    public class AnimatorControl : MonoBehaviour
    {
        /// <summary>
        /// 制御するアニメーター。
        /// </summary>
        private Animator animator;

        /// <summary>
        /// ルートモーションを有効/無効にするためのトグル。
        /// </summary>
        public Toggle rootMotionToggle;

        /// <summary>
        /// 初期化処理。アニメーターを取得し、トグルにリスナーを追加する。
        /// </summary>
        void Start()
        {
            // The Animator is fetched once here, so ToggleRootMotion depends on Start having run
            // first.
            animator = GetComponent<Animator>();
            rootMotionToggle.onValueChanged.AddListener(ToggleRootMotion);
        }

        /// <summary>
        /// ルートモーションの適用を切り替える。
        /// </summary>
        /// <param name="enableRootMotion">ルートモーションを適用するかどうか。</param>
        public void ToggleRootMotion(bool enableRootMotion)
        {
            animator.applyRootMotion = enableRootMotion;
        }
    }
}
