/*
 * Drives a third-person Cinemachine camera: it turns a pivot transform from pad input, changes
 * zoom and the shoulder offset, and runs a lock-on system on top of that. Each unpaused LateUpdate
 * does four things in order: it updates the reticle icons, searches for a target with screen-space
 * raycasts around the reticle, applies pad rotation and then applies wheel zoom. When paused,
 * Update applies only rotation and zoom. ToggleLockOn switches to a locked mode in which
 * TrackTarget turns the pivot toward the target and places the lock icon on screen. ShoulderOffset
 * is the one stored offset: every zoom or offset method changes it and copies it into whichever
 * body component the virtual camera has.
 */
using System;
using UnityEngine;
using Cinemachine;

namespace PELRIZO
{
    public class CameraControll : MonoBehaviour
    {
        //カメラ回転軸をセット
        [SerializeField]
        [HeaderAttribute("カメラ回転軸をセット")]
        [Tooltip("バーチャルカメラのFollowに用いるオブジェクトを指定してください。このオブジェクトはTPCの子である必要があります。")]
        Transform CameraPivot;

        //バーチャルカメラをセット
        [SerializeField]
        [HeaderAttribute("バーチャルカメラをセット")]
        [Tooltip("")]
        CinemachineVirtualCamera virtualCamera = default;

        //バーチャルカメラ視点のオフセット
        [SerializeField]
        [HeaderAttribute("バーチャルカメラ視点のオフセット")]
        [Tooltip("バーチャルカメラ視点のオフセット")]
        Vector3 ShoulderOffset = new Vector3(1.2f, 0.4f, -1f);

        //カメラのロックオンで切り替わるcenter座標
        [Tooltip("バーチャルカメラのAimに設定し、カメラの焦点に用いる座標。レイキャストで画面中央の座標を取得しますが、なにもない場合はCameraPivotの子でforward100m先を仮座標とします")]
        Transform CameraAim;

        /// <summary>
        /// Optional source for every lock-on sound; each PlayOneShot is skipped while this source
        /// or the chosen clip is null.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("(任意)UI用に使うオーディオソース")]
        [Tooltip("UI用に使うオーディオソース")]
        AudioSource asSELockOn;

        [SerializeField]
        [HeaderAttribute("(任意)カメラのロックオン時に出す音")]
        [Tooltip("カメラのロックオン時に出す音")]
        AudioClip SE_LockOn;

        [SerializeField]
        [HeaderAttribute("(任意)カメラのロックオン解除時に出す音")]
        [Tooltip("カメラのロックオン解除時に出す音")]
        AudioClip SE_LockOnRelease;

        /// <summary>
        /// Played by CheckTarget only when the object found differs from the one held in
        /// cacheTarget.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("(任意)ターゲット変更時に出す音")]
        [Tooltip("ターゲット変更時に出す音")]
        AudioClip SE_TargetOn;

        /// <summary>
        /// Candidate or locked target; CheckTarget sets it, and it is cleared when the hold timer
        /// runs out or the lock is released.
        /// </summary>
        private Transform currentTarget; // 現在のターゲット
        /// <summary>
        /// Last object any search found; it is not cleared when currentTarget expires or the lock
        /// is released, so finding the same object again plays no sound.
        /// </summary>
        private Transform cacheTarget; // 比較用のターゲット
        private bool isLocked = false; // ロックオン状態かどうか
        /// <summary>
        /// Seconds left before an unrefreshed currentTarget is dropped.
        /// </summary>
        private float keepfindcounter; //保持タイマー

        /// <summary>
        /// Only colliders on these layers can become targets; both kinds of search ray in
        /// FindLockOnTarget use this mask.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("ロックオン対象のレイヤー")]
        [Tooltip("ロックオン対象のレイヤー")]
        private LayerMask targetLayers; // ロックオン対象のレイヤー

        /// <summary>
        /// Length of each search ray in world units, so anything farther from the camera than this
        /// is never found.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("最大ロックオン距離")]
        [Tooltip("最大ロックオン距離")]
        private float maxLockOnDistance = 50f; // 最大ロックオン距離

        [SerializeField]
        [HeaderAttribute("(必須)レティクルルート")]
        [Tooltip("レティクル、ロックオンUIなどの親になるオブジェクトを登録します。")]
        private RectTransform AimTRootPoint;

        /// <summary>
        /// LateUpdate shows this only while unlocked with no current target.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("(必須)レティクルアイコン")]
        [Tooltip("通常時の画面中央に表示されるレティクルUIを登録します。ターゲティングアイコンなどの表示中非アクティブになります")]
        private GameObject DefaultcenterUI;

        /// <summary>
        /// LateUpdate shows this only while unlocked with a current target.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("(必須)ターゲティングアイコン")]
        [Tooltip("ロックオン可能UIを登録します")]
        private GameObject TargetfindfUI;

        /// <summary>
        /// Shown while locked; TrackTarget hides it when the target is behind the camera or off
        /// screen, and otherwise moves it to the target's screen point.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("(必須)ロックオンアイコン")]
        [Tooltip("ロックオン中のUIを登録します")]
        private GameObject TargetLockUI;

        /// <summary>
        /// Half-size of the random search box as a fraction of the screen. At 1920x1080 and 0.15,
        /// rays land within 288 px horizontally and 162 px vertically of the reticle.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("画面中央からの検索範囲")]
        [Tooltip("画面中央からの検索範囲")]
        private float searchRadius = 0.15f;

        /// <summary>
        /// Random rays cast per search before the single ray through the reticle point itself.
        /// </summary>
        [HeaderAttribute("ターゲット用レイキャストを飛ばす回数")]
        [Tooltip("ターゲット用レイキャストを1フレームに飛ばす回数")]
        private int TargetRaysize = 5;

        /// <summary>
        /// Value keepfindcounter is reset to on each hit, so a target stays current for 0.3 s after
        /// the last frame a ray hit it.
        /// </summary>
        private float keepfindtimer = 0.3f; //保持する秒数

        /// <summary>
        /// FindLockOnTarget and TrackTarget project through this camera; SetCenterPos uses
        /// Camera.main instead.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("メインカメラをセット")]
        [Tooltip("CinemachineBrainがアタッチされている必要があります")]
        Camera MainCam;

        /// <summary>
        /// Inverted with ~ in SetCenterPos, so the aim ray hits every layer except these.
        /// </summary>
        [HeaderAttribute("レイキャスト除外レイヤー")]
        [Tooltip("レイキャストでレティクルの座標を取得するために、プレイヤーのコライダーを誤認しないように設定してください")]
        public LayerMask IgnoreTarget;


        /// <summary>
        /// Exclusive upper bound for the pitch RotX; ControlCamera rejects any step that would
        /// reach or pass it.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("ターゲット補正限界x")]
        [Tooltip("カメラが下を向く角度の限界。IKactiverの設定と合わせるといいです")]
        float Targetanglelimitxmax = 30f;

        /// <summary>
        /// Exclusive lower bound for RotX, checked the same way as the upper one.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("ターゲット補正限界x")]
        [Tooltip("カメラが上を向く角度の限界")]
        float Targetanglelimitxmin = -30f;

        [SerializeField]
        [HeaderAttribute("カメラの高さ")]
        [Tooltip("PivotObjの高さ")]
        private float camheight = 0.8f;

        /// <summary>
        /// Converts one unit of the scroll-wheel axis into a change of ShoulderOffset.z.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("カメラホイール速度")]
        [Tooltip("バーチャルカメラの設定")]
        public float mousewheelspeed;

        /// <summary>
        /// Degrees per second at full pad deflection, on both axes.
        /// </summary>
        [SerializeField]
        [HeaderAttribute("カメラ回転速度")]
        [Tooltip("")]
        float camspeed = 50;

        [SerializeField]
        [HeaderAttribute("(デバッグ用)操作可能")]
        [Tooltip("カメラを操作可能にします")]
        public bool cancontrol=true;
        /// <summary>
        /// Flips the update path. When true, Update runs rotation and zoom and LateUpdate returns
        /// at once, so target search, lock tracking and icon updates stop.
        /// </summary>
        public bool Pause = false;

        /// <summary>
        /// Working yaw, pitch and roll, rebuilt from the pivot on every rotation step.
        /// </summary>
        private Vector3 Rot = Vector3.zero;
        /// <summary>
        /// Pitch is kept here, not read back from the pivot. TrackTarget's LookAt does not update
        /// it, so after a lock the next pad input puts the pivot back at this pitch.
        /// </summary>
        private float RotX = 0f;
        /// <summary>
        /// Set only in Update and LateUpdate, so GetNowCamTransform returns null until one of them
        /// has run.
        /// </summary>
        private Transform cameraTransform;

        //カメラ検索
        [SerializeField]
        private Cinemachine3rdPersonFollow TPfollow = null;
        /// <summary>
        /// Like TPfollow, Awake overwrites this with the virtual camera's own component, or null if
        /// it has none; every offset write checks both for null.
        /// </summary>
        [SerializeField]
        private CinemachineFramingTransposer framingTransposer = null;
        private CinemachineHardLookAt HLA;

        [SerializeField]
        [HeaderAttribute("バーチャルパッドをセット")]
        [Tooltip("SimpleVPadをセットするとカメラを操作できます。実践ではマウスやパッドからvector2を取得できるコンポーネントに置き換えて")]
        public SimpleVPad SimpleVPad=default;

        //------------------------------------
        public static Vector3 NormalizeEulerAngles(Vector3 eulerAngles)
        {
            // Unity reports angles in [0, 360); values above 180 are shifted by -360 to make them
            // signed, so 350 becomes -10 while 180 stays 180.
            eulerAngles.x = (eulerAngles.x > 180) ? (eulerAngles.x - 360) : eulerAngles.x;
            eulerAngles.y = (eulerAngles.y > 180) ? (eulerAngles.y - 360) : eulerAngles.y;
            eulerAngles.z = (eulerAngles.z > 180) ? (eulerAngles.z - 360) : eulerAngles.z;
            return eulerAngles;
        }

        /// <summary>
        /// Creates the look-at object and caches the body components; Start depends on both when it
        /// wires up the virtual camera.
        /// </summary>
        public void Awake()
        {
            //カメラの視点にするオブジェクトを生成
            CameraAim = new GameObject().transform; //視点のオブジェクトを生成
            CameraAim.name = "cameraAim";
            CameraAim.parent = CameraPivot; //centerの子に
            // 1000 units straight ahead of the pivot, so the camera looks along the pivot's
            // forward until SetCenterPos moves it.
            CameraAim.localPosition = new Vector3(0f, 0f, 1000f); //centerからの相対座標で宣言

            // Both are body components, so normally only one is found and the other stays null.
            framingTransposer = virtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>();
            TPfollow = virtualCamera.GetCinemachineComponent<Cinemachine3rdPersonFollow>();
            HLA = virtualCamera.GetComponent<CinemachineHardLookAt>();
        }

        public void Start()
        {
            virtualCamera.Follow = CameraPivot;  //バーチャルカメラの追従対象をCameraPivotに設定
            virtualCamera.LookAt = CameraAim;    //バーチャルカメラの焦点をCameraAimに設定

            //なぜかinspecterで設定した直接の値が反映されないので、代入することで対策している
            if (framingTransposer != null)
            {
                framingTransposer.m_TrackedObjectOffset = ShoulderOffset;
            }
            if (TPfollow != null)
            {
                TPfollow.ShoulderOffset = ShoulderOffset;
            }

            // Starting icon state, kept until the first LateUpdate sets the icons from the lock
            // and target state.
            DefaultcenterUI.SetActive(false);
            TargetfindfUI.SetActive(true);
            TargetLockUI.SetActive(false);

            // ControlCamera rebuilds Rot on every call, so this only seeds it; RotX still starts
            // at 0 whatever the pivot's pitch.
            Rot = CameraPivot.localRotation.eulerAngles; //カメラ角度をを記録

            if (asSELockOn != null) { asSELockOn.Stop(); }

        }

        void Update() 
        {
            //pause必要なし
            if(!Pause) { return; }

            cameraTransform = MainCam.transform;

            // Paused path: rotation and zoom still run, and ControlCamera switches to unscaled
            // time when timeScale is 0.
            ControlCamera(SimpleVPad.GetPadxy());
            ControlCameraZoom();
        }

        public void LateUpdate() //プレイヤー以外の挙動はlateupdateで行うのが安定するらしい
        {
            //pause必要
            if(Pause) { return; }

            //メインカメラ位置取得
            cameraTransform = MainCam.transform;

            //ロックオン表示制御
            bool IsFind = !isLocked && currentTarget != null;
            // While locked, TrackTarget replaces pad rotation and zoom entirely. If the target
            // becomes null, the lock drops, its icon is hidden and normal control resumes on the
            // next frame.
            if (isLocked)
            {
                // IsFind is always false in this branch because isLocked is true, so the lock icon
                // is switched on here and TrackTarget may hide it again.
                DefaultcenterUI.SetActive(false);
                TargetfindfUI.SetActive(false);
                TargetLockUI.SetActive(!IsFind);

                if (currentTarget != null) { TrackTarget(); }
                else { isLocked = false; TargetLockUI.SetActive(false); }  //対象のパネルを消したとかで対象が見えなくなった

            }
            else 
            {
                //ニュートラルポジションにマーカー
                DefaultcenterUI.SetActive(!IsFind);
                // The icons reflect the target from the previous frame, because CheckTarget runs
                // after them.
                TargetfindfUI.SetActive(IsFind);

                CheckTarget(); //ロックオン
                ControlCamera(SimpleVPad.GetPadxy()); //カメラ操作

                ControlCameraZoom();//ズーム
            }

        }

        #region public function

        //カメラのTransformを取得する
        public Transform GetNowCamTransform() { return cameraTransform; }

        //カメラの焦点のTransformを取得する
        public Transform GetNowCenterTransform() { return CameraAim; }

        public Transform GetNowCamRootTransform() { return CameraPivot; }
        #endregion

        #region カメラコントロール

        //----------------------------------------------------
        public void ControlCamera(Vector2 xy) //カメラコントロール
        {
            // Debug switch that blocks all pad rotation, including on the paused Update path.
            if (cancontrol==false) { return; }

            // A zero vector leaves the pivot as TrackTarget or SetCameraReset left it.
            if(xy==new Vector2(0, 0)) { return; }


            float dt = Time.deltaTime;
            // deltaTime is 0 while time is stopped, so unscaled time keeps the camera turning
            // during a timeScale 0 pause.
            if (Time.timeScale == 0) { dt = Time.unscaledDeltaTime; }
            Rot = CameraPivot.localRotation.eulerAngles; //カメラ角度を取得

            //360度対策
            Rot = NormalizeEulerAngles(Rot);

            // Example: camspeed 50, dt 0.02 and xy (1, 0.5) add 1 degree of yaw and take 0.5
            // degree off the planned pitch.
            Rot.y += xy.x * camspeed * dt; //横角度
            float planRotX = RotX - xy.y * camspeed * dt; //前後角度
            //限界角度以下になった場合の対策
            if (planRotX > Targetanglelimitxmin && planRotX < Targetanglelimitxmax)
            {
                // Out-of-range steps are dropped, not clamped. With RotX 29.8 and a step of +0.5,
                // 30.3 is rejected and RotX stays 29.8, so pitch can stop short of the limit.
                RotX = planRotX; //前後角度
            }
            // Pitch always comes from RotX and replaces the normalized x read from the pivot.
            Rot.x = RotX;
            CameraPivot.localRotation = Quaternion.Euler(Rot); //カメラ角度を変更：前後左右 //

         }

        //撃てるところ撃つロックオンを実装。効果は単純。plamobjに壁があれば座標を貫通しないようにする処理
        public void SetCenterPos()
        {
            //画面中央にRayを飛ばす
            Vector3 screenCenterPos = new Vector3(Screen.width / 2, Screen.height / 2, 0.0f);
            RaycastHit hit;
            // Unlimited ray from Camera.main through the screen centre. A hit within 5 units of
            // this object (squared distance under 25) is handled the same way as no hit.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(screenCenterPos), out hit, Mathf.Infinity, ~IgnoreTarget))
            {
                //Rayが当たった場所を取得
                Vector3 rayCollidedPos = hit.point;

                //プレイヤーと当たった場所ものベクトルを取得
                if ((transform.position - rayCollidedPos).sqrMagnitude < 25) //ターゲット地点が近すぎる場合（5の二乗）
                {
                    //一定の距離内にある場合、（つまりカメラが当たった場合）十分に遠い場所を撃つ
                    CameraAim.localPosition=new Vector3(0,0,20);    //一旦はプレイヤーに対して前20m をレティクル目線に
                }
                else
                {
                    //地面または何かに当たった場合
                    CameraAim.position = rayCollidedPos;
                }
            }
            else //障害物が一切ないとき
            {
                // The fallbacks put the aim 20 units ahead of the pivot in its local space, not
                // the 1000 set in Awake.
                CameraAim.localPosition = new Vector3(0, 0, 20);    //一旦はプレイヤーに対して前20m をレティクル目線に
            }

            //raycast視覚化
            Debug.DrawLine(transform.position + new Vector3(0, 1.5f, 0), CameraAim.position, Color.red);
        }

        //ズームイン/アウト処理
        public void ControlCameraZoom()
        {
            // Legacy Input Manager axis, read directly and separately from SimpleVPad; zero means
            // no scroll this frame.
            float wheelValue = Input.GetAxis("Mouse ScrollWheel");
            if (wheelValue == 0)
            {
                return;
            }

            //シネマシンでは奥行がzで変更される。
            ShoulderOffset.z += wheelValue * mousewheelspeed;

            //シネマシンvirtual camera接続のとき
            if (framingTransposer != null)
            {
                // Zoom moves only the offset's z and has no limit. For example, wheel 0.1 with
                // mousewheelspeed 10 moves z from -1 to 0.
                framingTransposer.m_TrackedObjectOffset = ShoulderOffset;//ズーム実行
            }

            //シネマシンan+2D-thirdPerson接続のとき
            if (TPfollow != null)
            {
                TPfollow.ShoulderOffset= ShoulderOffset;//ズーム実行
            }
        }

        /// <summary>
        /// Adds h to the stored offset rather than setting it, so repeated calls add up; zoom and
        /// SetCameraOffsetX work on the same ShoulderOffset.
        /// </summary>
        public void SetCameraHeight(float h)
        {
            ShoulderOffset.y += h;

            //シネマシンvirtual camera接続のとき
            if (framingTransposer != null)
            {
                framingTransposer.m_TrackedObjectOffset = ShoulderOffset;
            }

            //シネマシンan+2D-thirdPerson接続のとき
            if (TPfollow != null)
            {
                TPfollow.ShoulderOffset= ShoulderOffset;
            }
        }

        /// <summary>
        /// Additive like SetCameraHeight: 0.2 on the default 1.2 gives 1.4, and the whole offset is
        /// copied to the body component.
        /// </summary>
        public void SetCameraOffsetX(float x)
        {
            ShoulderOffset.x += x;

            //シネマシンvirtual camera接続のとき
            if (framingTransposer != null)
            {
                framingTransposer.m_TrackedObjectOffset = ShoulderOffset;
            }

            //シネマシンan+2D-thirdPerson接続のとき
            if (TPfollow != null)
            {
                TPfollow.ShoulderOffset= ShoulderOffset;
            }
        }
        #endregion

        #region ロックオンカメラ

        #region ターゲットロックオン処理
        /// <summary>
        /// The counter only counts down while positive and clears the target on the frame it
        /// crosses below zero. Every hit, by a random ray or the centre ray, refreshes it to
        /// keepfindtimer (0.3 s).
        /// </summary>
        private void CheckTarget()
        {
            //ロックオンポイント捕捉
            if (keepfindcounter > 0) //保持カウンターが0を下回ったらターゲットを破棄する
            {
                // Uses scaled time, so the hold timer freezes while timeScale is 0.
                keepfindcounter -= Time.deltaTime;
                if (keepfindcounter < 0) //timerがゼロを下回ったらcurrenttarget破棄
                {
                    currentTarget = null;
                }
            }

            //ターゲットが見つかれば、currentTargetを上書きする。
            Transform plan = FindLockOnTarget();
            // A miss leaves currentTarget alone, so it survives until the timer runs out.
            if (plan != null)
            {
                currentTarget = plan;
                // cacheTarget still holds the previous result here, so the sound plays only when
                // the object changes, not on every hit.
                if (cacheTarget != currentTarget)//ひとつ前の対象と違うなら
                {
                    if (asSELockOn != null && SE_TargetOn != null)
                    {
                        asSELockOn.PlayOneShot(SE_TargetOn);
                    }
                }
                cacheTarget = plan;
            }

        }


        //ロックオンする
        public void ToggleLockOn()
        {
            // Without a current target the call does nothing, so locking needs a target hit within
            // the last keepfindtimer seconds.
            if (!isLocked)
            {
                if (currentTarget != null)
                {
                    isLocked = true;
                    if (asSELockOn != null && SE_LockOn != null) { asSELockOn.PlayOneShot(SE_LockOn); }
                }
                return;
            }
            else
            {
                isLocked = false;
                // With the target cleared, the next unlocked frame shows the default reticle until
                // a search finds something.
                currentTarget = null;
                if (asSELockOn != null && SE_LockOnRelease != null) { asSELockOn.PlayOneShot(SE_LockOnRelease); }
                if (TargetLockUI != null) { TargetLockUI.SetActive(false); }
                return;
            }
        }

        // ロックオンターゲットの検索
        private Transform FindLockOnTarget()
        {
            // With a null camera this gives the reticle root's x and y as pixels, which fits a
            // screen-space overlay canvas; the search is centred there.
            Vector2 UIPosition = RectTransformUtility.WorldToScreenPoint(null, AimTRootPoint.position);

            //探査レイポイントを前方にランダムに生成

            //範囲探索計数
            float rangeX = Screen.width * searchRadius;
            float rangeY = Screen.height * searchRadius;
            for (int i = 0; i < TargetRaysize; i++)
            {
                // Each ray goes through a random point in a box of plus or minus rangeX by rangeY
                // around the reticle; near the screen edges such points can fall off screen.
                Vector2 point = new Vector2(UnityEngine.Random.Range(UIPosition.x - rangeX, UIPosition.x + rangeX), UnityEngine.Random.Range(UIPosition.y - rangeY, UIPosition.y + rangeY));


                RaycastHit randomhit;
                // The first hit wins, and no further rays are cast once one lands on a target
                // layer.
                if (Physics.Raycast(MainCam.ScreenPointToRay(point), out randomhit, maxLockOnDistance, targetLayers))
                {
                    keepfindcounter = keepfindtimer;
                    return randomhit.transform;
                }

            }

            //中央にターゲットがあれば判定する
            RaycastHit hit;
            // Last ray through the reticle point itself, so a target right under the reticle is
            // still found when every random ray misses.
            if (Physics.Raycast(MainCam.ScreenPointToRay(UIPosition), out hit, maxLockOnDistance, targetLayers))
            {
                keepfindcounter = keepfindtimer;
                return hit.transform;
            }

            return null;
        }


        //対象のオブジェクトに画面を追跡させる
        void TrackTarget()
        {
            // After the icon update, LookAt turns the pivot toward the target with world up. This
            // sets its full rotation, so ControlCamera's pitch limits do not apply.
            if (currentTarget == null)
            {
                return;
            }

            //タゲを写し, ターゲットアイコンを設定
            if (TargetLockUI != null)
            {
                // z is the depth in front of the camera; a negative value means the target is
                // behind it, where x and y are not usable.
                Vector3 dispPos = MainCam.WorldToScreenPoint(currentTarget.position); // 画面座標に変換

                // 画面にターゲットが映っているか判定し、UIの表示・非表示を行う
                if (dispPos.z < 0f || dispPos.x < 0f || dispPos.x > Screen.width || dispPos.y < 0f || dispPos.y > Screen.height)
                {
                    TargetLockUI.SetActive(false);
                }
                else
                {
                    TargetLockUI.SetActive(true);
                    // The screen pixels are used directly as the icon's world position, which
                    // matches an overlay canvas.
                    TargetLockUI.transform.position = dispPos;
                }
            }

            // プレイヤーの視線方向を対象に向ける
            CameraPivot.LookAt(currentTarget.position, Vector3.up);
        }



        #region 外部取得用
        //掴んでいるターゲットを取得できる
        public Transform GetCurrentTarget() { return currentTarget; }

        //一つ前に掴んでいたターゲットを取得できる。これはロックオンしてなくても捕捉情報として取得可能。
        public Transform GetCacheTarget() { return cacheTarget; }

        //カメラの回転の根っこを取得できる
        public Transform GetCameraPivot() { return CameraPivot; }

        //ロックオンしているかどうか
        public bool IsLocked()
        {
            // True only while both the flag and the target are set; LateUpdate clears the flag on
            // the first frame the target is gone.
            return isLocked && currentTarget != null;
        }
        #endregion
        #endregion
        #endregion

        #region カメラ顔向きトラック
        //カメラ前方への戻り補助。dt単位で処理。丁度いい値は適宜調整して

        public void SetCameraReset(float RotateSpeed)
        {
            // Returns early when the pivot's local yaw is near 0, that is, when it already faces
            // this object's forward.
            if (Mathf.Abs(CameraPivot.localRotation.eulerAngles.y) < 0.05f) { return; }

            // The factor is deltaTime times RotateSpeed. With RotateSpeed 5 at 0.02 s, the pivot
            // covers 10% of the remaining turn toward this object's rotation each frame, so it
            // eases in.
            var tmp = Quaternion.Slerp(CameraPivot.rotation, gameObject.transform.rotation, Time.deltaTime * RotateSpeed);

            var eulea = CameraPivot.rotation.eulerAngles;
            // Only the yaw of the blend is used; the pivot keeps its own pitch and roll, so an up
            // or down view survives the reset.
            eulea.y = tmp.eulerAngles.y;
            CameraPivot.rotation = Quaternion.Euler(eulea);
        }
        #endregion
    }
}
