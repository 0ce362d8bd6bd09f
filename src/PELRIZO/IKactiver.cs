/*
 * Makes a character with an Animator look toward a point that follows a camera, and turns chosen
 * bones toward targets. Awake creates two helper objects, the raw camera target and the adjusted
 * target. FixedUpdate moves the adjusted target, copying each axis of the raw target only while
 * the camera's local yaw or pitch stays within the set limits. OnAnimatorIK aims the look-at at
 * that point. LateUpdate then rotates each enabled bone constraint on top of the animated pose.
 * Other code finds a constraint by name with GetAimID and passes the result to SetAimWeight.
 */
using UnityEngine;

namespace PELRIZO

{

    public class IKactiver : MonoBehaviour
    {
        public bool Pause = false;

        private Animator animator = default;
        [Header("ターゲティング用カメラ")]
        [Tooltip("カメラのトランスフォームからIKの角度制限を計算することができます")]
        public Transform TargetCamera = default;
        [Tooltip("カメラから画面中央の座標を取得する。xカメラの向いてる先の座標に空オブジェクトを配置し、角度補正計算する")]
        [HideInInspector]
        public Transform TargetPoint = default;
        [Tooltip("カメラから画面中央の座標を取得する。xカメラの向いてる先の座標に空オブジェクトを配置し、角度補正計算する")]
        [HideInInspector]
        public Transform TargetAdjustPoint = default;
        /// <summary>
        /// Look-at weights passed to SetLookAtWeight in OnAnimatorIK on every IK pass.
        /// </summary>
        [Range(0, 1)] public float TargetIKweight = 1.0f;
        [Range(0, 1)] public float BodyWeight = 0.5f;
        [Range(0, 1)] public float HeadWeight = 0.5f;
        [Range(0, 1)] public float EyeWeight = 0.5f;

        /// <summary>
        /// Largest absolute local yaw, in degrees, at which the adjusted point still follows the
        /// target horizontally.
        /// </summary>
        [SerializeField]
        [Header("ターゲット補正限界y")]
        [Tooltip("横を向く上限")]
        private float Targetanglelimity = 30.0f;

        /// <summary>
        /// Pitch limits in signed degrees; positive x is looking down in Unity, so max bounds
        /// downward pitch and min bounds upward pitch.
        /// </summary>
        [SerializeField]
        [Header("ターゲット補正限界x")]
        [Tooltip("下を向く上限")]
        private float Targetanglelimitxmax = 50.0f;

        [SerializeField]
        [Header("ターゲット補正限界x")]
        [Tooltip("上を向く上限")]
        private float Targetanglelimitxmin = -50.0f;

        /// <summary>
        /// Height above the character's origin where the debug lines start; nothing else reads it.
        /// </summary>
        [SerializeField]
        [Header("キャラの身長")]
        [Tooltip("キャラの胸－目線あたりの高さを設定")]
        private float Charaheight = 1.5f;

        [System.Serializable]
        public class SubAimConstraint
        {
            [Header("コンストレイント名")]
            [Tooltip("この名前かAimID(隠しパラメータ)でコンストレイントをメソッドで制御します。重複しないようにしてください")]
            public string AimPointName;
            /// <summary>
            /// Set to the array index in Awake, which lets SetAimWeight index the array with it
            /// directly.
            /// </summary>
            [HideInInspector]
            [Tooltip("コンストレイントID")]
            public int AimID;
            [Header("Aimを有効にする")]
            [Tooltip("")]
            public bool enableAim = false;
            [Header("回転させるボーン")]
            [Tooltip("")]
            public Transform bone;
            [Header("回転補正")]
            [Tooltip("ボーンに正面を向ける場合は-90,0,180")]
            public Vector3 rotationOffset;
            [Header("(任意)Aimターゲットオブジェクト")]
            [Tooltip("空欄の場合はTargetAdjustPointがセットされます")]
            public Transform target = default;
            [Header("ウェイト")]
            [Range(0, 1)] public float weight = 1;
        }
        public SubAimConstraint[] subAimConstraints;

        public void Awake()
        {
            this.animator = this.GetComponent<Animator>();

            this.TargetPoint = new GameObject("IKactiver_CameraTarget").transform;
            // The adjust point must exist before the loop below, or constraints without a target
            // would get null.
            this.TargetAdjustPoint = new GameObject("IKactiver_CameraTargetAdjust").transform;

            for (int i = 0; i < subAimConstraints.Length; i++)
            {
                subAimConstraints[i].AimID = i;
                // Every constraint starts disabled with weight 0, and one left without a target
                // aims at the shared adjust point.
                subAimConstraints[i].enableAim = false;
                if (subAimConstraints[i].target == null) { subAimConstraints[i].target = GetTargetAdjustPointTransform(); }
                subAimConstraints[i].weight = 0.0f;
            }
        }

        public void Start()
        {

        }
        private void FixedUpdate()
        {
            if (Pause) { return; }

            // Skipped while paused, so the look point stays where it was. With no camera the
            // result is Vector3.zero, so the point moves to the world origin.
            TargetAdjustPoint.position = GetTargetAdjustPoint();
        }

        /// <summary>
        /// Runs after the Animator has posed the skeleton, so these rotations are applied on top of
        /// the animated pose.
        /// </summary>
        private void LateUpdate()
        {
            for (int i = 0; i < subAimConstraints.Length; i++)
            {
                if (subAimConstraints[i].enableAim && subAimConstraints[i].bone != null && subAimConstraints[i].target != null)
                {
                    Quaternion AimRotation = Quaternion.LookRotation(subAimConstraints[i].target.position - subAimConstraints[i].bone.position);
                    Quaternion Fixrotation = Quaternion.Euler(subAimConstraints[i].rotationOffset);
                    // The offset is multiplied on the right, so it rotates within the aim frame,
                    // turning the bone's own axis toward the target.
                    AimRotation = AimRotation * Fixrotation;
                    // A weight of 0 keeps the animated rotation and 1 snaps fully onto the aim.
                    subAimConstraints[i].bone.rotation = Quaternion.Slerp(subAimConstraints[i].bone.rotation, AimRotation, subAimConstraints[i].weight);
                }
            }
        }

        public int GetAimID(string Name)
        {
            // Returns the first name match; -1 when no constraint has this name.
            int Value = -1;
            for (int i = 0; i < subAimConstraints.Length; i++)
            {
                if (Name == subAimConstraints[i].AimPointName) { Value = subAimConstraints[i].AimID; break; }
            }
            return Value;
        }

        public void SetAimWeight(int ID, float weight)
        {
            // Catches the -1 from GetAimID for an unknown name; IDs at or past the array length
            // are not checked here.
            if (ID < 0) { Debug.Log("ID not exist"); return; }
            subAimConstraints[ID].weight = weight;
        }

        public bool Matchangley()
        {
            bool Result = true;
            if (this.TargetCamera != null)
            {
                // eulerAngles are in 0 to 360, so values above 180 are mapped to negatives: 350
                // becomes -10, within a 30 limit; 200 becomes -160, outside it.
                float TargetVerticalRotAngle = this.TargetCamera.localRotation.eulerAngles.y;
                if (TargetVerticalRotAngle > 180) { TargetVerticalRotAngle -= 360.0f; }

                if (Mathf.Abs(TargetVerticalRotAngle) > this.Targetanglelimity)
                {
                    Result = false;
                }
            }
            return Result;
        }

        public bool Matchanglex()
        {
            bool Result = true;
            if (this.TargetCamera != null)
            {
                // Same wrap as for yaw: 330 becomes -30, inside -50..50; 60 is outside.
                float TargetHorizontalRotAngle = this.TargetCamera.localRotation.eulerAngles.x;
                if (TargetHorizontalRotAngle > 180) { TargetHorizontalRotAngle -= 360.0f; }

                if (TargetHorizontalRotAngle > this.Targetanglelimitxmax
                    || TargetHorizontalRotAngle < this.Targetanglelimitxmin)
                {
                    Result = false;
                }
            }
            return Result;
        }

        private void OnAnimatorIK()
        {
            if (this.TargetAdjustPoint != null)
            {
                // The final clampWeight of 0 leaves the look-at rotation unclamped.
                this.animator.SetLookAtWeight(TargetIKweight, BodyWeight, HeadWeight, EyeWeight, 0.0f);
                this.animator.SetLookAtPosition(TargetAdjustPoint.position);
            }
        }

        /// <summary>
        /// Sets the weight that OnAnimatorIK reads on its next call.
        /// </summary>
        public void SetTargetIKweight(float w, float time)
        {
            this.TargetIKweight = w;
        }

        public Vector3 GetTargetAdjustPoint()
        {
            Vector3 result = Vector3.zero;
            if (this.TargetCamera != null)
            {
                Vector3 tempTargetPos = this.TargetPoint.position;
                // Starts from the current adjusted position, so an axis whose angle is out of
                // range keeps its previous value and the point stops following on that axis.
                Vector3 tempTargetAdjustPoint = this.TargetAdjustPoint.position;

                if (Matchanglex())
                {
                    tempTargetAdjustPoint.y = tempTargetPos.y;
                }

                if (Matchangley())
                {
                    tempTargetAdjustPoint.x = tempTargetPos.x;
                    tempTargetAdjustPoint.z = tempTargetPos.z;

                }

                result = tempTargetAdjustPoint;

                Debug.DrawLine(this.transform.position + new Vector3(0, Charaheight, 0), TargetAdjustPoint.position, Color.cyan);
                Debug.DrawLine(this.transform.position + new Vector3(0, Charaheight, 0), TargetPoint.position, Color.gray);

            }
            return result;
        }

        public Transform GetTargetAdjustPointTransform()
        {
            return this.TargetAdjustPoint;
        }
    }


}
