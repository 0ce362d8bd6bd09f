/*
 * Copies how far a source bone has turned since Start onto several target bones, each from its own
 * starting pose, scaled per axis. Start records the local Euler angles of the source and of every
 * non-null target. ApplyRotation then takes the source's signed change on each axis from that
 * snapshot, multiplies it by weightX, weightY and weightZ, adds it to each target's snapshot and
 * writes the result as the target's local rotation. updateMode picks which Unity callback runs
 * ApplyRotation.
 */
using UnityEngine;

namespace PELRIZO
{
    public class BoneRotationSync : MonoBehaviour
    {
        [SerializeField] private Transform sourceBone; // 各軸の基準となるボーン (軸ボーン)
        [SerializeField] private Transform[] targetBones; // 回転を同調させるボーン（複数設定可能）

        [Range(-1f, 1f)]
        public float weightX = 1.0f; // X軸の反映強さ 
        [Range(-1f, 1f)]
        public float weightY = 1.0f; // Y軸の反映強さ 
        [Range(-1f, 1f)]
        public float weightZ = 1.0f; // Z軸の反映強さ 

        /// <summary>
        /// Only the callback matching this value calls ApplyRotation; LateUpdate runs after the
        /// Animator has posed bones for the frame.
        /// </summary>
        public UpdateMode updateMode = UpdateMode.Update; // アップデート方式の選択 

        /// <summary>
        /// Taken once in Start, so every later rotation is measured against this pose.
        /// </summary>
        private Vector3 initialSourceEuler;   // スタート時の参照ボーンのEuler角
        /// <summary>
        /// Parallel to targetBones by index; entries for null targets stay zero.
        /// </summary>
        private Vector3[] initialTargetEulers; // スタート時のターゲットボーンのEuler角配列

        public enum UpdateMode
        {
            Update,
            FixedUpdate,
            LateUpdate
        }

        void Start()
        {
            if (sourceBone != null)
            {
                // 初期状態のEuler角を記録
                initialSourceEuler = sourceBone.localRotation.eulerAngles;
            }

            if (targetBones != null && targetBones.Length > 0)
            {
                initialTargetEulers = new Vector3[targetBones.Length];

                for (int i = 0; i < targetBones.Length; i++)
                {
                    if (targetBones[i] != null)
                    {
                        // 各ターゲットボーンの初期Euler角を保存
                        initialTargetEulers[i] = targetBones[i].localRotation.eulerAngles;
                    }
                }
            }
        }

        private void ApplyRotation()
        {
            if (sourceBone == null || targetBones == null || targetBones.Length == 0)
            {
                // Runs and logs every frame for as long as the bones are unset.
                Debug.LogWarning("ボーンが正しく設定されていません。");
                return;
            }

            // 現在の参照ボーンの回転をEuler角で取得
            Vector3 currentSourceEuler = sourceBone.localRotation.eulerAngles;

            // 初期からの回転量（差分）をEuler角で計算
            float deltaX = Mathf.DeltaAngle(initialSourceEuler.x, currentSourceEuler.x);
            // DeltaAngle gives the shortest signed difference, so a source moving from 350 to 10
            // degrees yields +20 rather than -340.
            float deltaY = Mathf.DeltaAngle(initialSourceEuler.y, currentSourceEuler.y);
            float deltaZ = Mathf.DeltaAngle(initialSourceEuler.z, currentSourceEuler.z);

            Vector3 deltaEuler = new Vector3(deltaX, deltaY, deltaZ);

            // ターゲットボーンにローカル空間差分適用し、指定された軸のみ強さ調整反映
            for (int i = 0; i < targetBones.Length; i++)
            {
                Transform target = targetBones[i];
                if (target != null)
                {
                    // ターゲットの初期Euler角
                    Vector3 initialTargetEuler = initialTargetEulers[i];

                    // 各軸回転量を強さ調整
                    float adjustedDeltaX = deltaEuler.x * weightX;
                    // A weight of 0.5 turns a 20-degree source change into 10 degrees; a negative
                    // weight turns the target the opposite way.
                    float adjustedDeltaY = deltaEuler.y * weightY;
                    float adjustedDeltaZ = deltaEuler.z * weightZ;

                    // Euler角の加算
                    float newEulerX = initialTargetEuler.x + adjustedDeltaX;
                    float newEulerY = initialTargetEuler.y + adjustedDeltaY;
                    float newEulerZ = initialTargetEuler.z + adjustedDeltaZ;

                    // Quaternion に変換して反映
                    target.localRotation = Quaternion.Euler(newEulerX, newEulerY, newEulerZ);
                }
            }
        }

        void Update()
        {
            if (updateMode == UpdateMode.Update)
            {
                ApplyRotation();
            }
        }

        void FixedUpdate()
        {
            if (updateMode == UpdateMode.FixedUpdate)
            {
                ApplyRotation();
            }
        }

        void LateUpdate()
        {
            if (updateMode == UpdateMode.LateUpdate)
            {
                ApplyRotation();
            }
        }
    }
}
