/*
 * Flies a drone through a list of waypoints and brings it back to a base point. Awake parents the
 * drone under BasePoint, records its local pose there and appends a final return waypoint at
 * BasePoint. StartMovement detaches the drone and resets the counters. FixedUpdate then runs
 * MoveToWaypoints, a three-step state machine that snapshots waypoint positions, moves toward the
 * current one, and waits before advancing. After the last waypoint the drone is reparented,
 * snapped back to its recorded local pose, and OnEnd fires.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace PELRIZO
{
    public class DroneWaypointMover : MonoBehaviour
    {
        [Header("Movement Settings")]
        [SerializeField] private List<Waypoint> waypoints = new List<Waypoint>();
        [SerializeField, Header("ドローンのベースポイント"), Tooltip("ドローンの親になる場所を指定します。実行後ドローンはBasePointの子に移り、作動するとドローンはペアレントを変え発射され、帰還するとBasePointの子に戻ります")]
        private Transform BasePoint;
        /// <summary>
        /// Local pose under BasePoint, captured in Awake and restored when the route ends.
        /// </summary>
        private Vector3 BasePosition;
        private Quaternion BaseRotation;
        private List<Vector3> targetedpos;
        [SerializeField] private float moveSpeed = 5f;
        [SerializeField, Tooltip("スタートと同時にStartMovement()を実行する")] private bool startAutomatically = true;
        /// <summary>
        /// Seconds a leg may take before it counts as reached, so an unreachable point cannot stall
        /// the route.
        /// </summary>
        [SerializeField, Tooltip("もし設定ミスでターゲットが遠すぎた場合、一定時間でキャンセルさせる")] private float MoveCancelTimer = 2f;

        [Header("Debug")]
        [SerializeField] private bool showGizmos = true;
        [SerializeField] private Color gizmoColor = Color.yellow;

        public UnityEvent OnStart;
        public UnityEvent OnEnd;

        private int currentWaypointIndex = 0;
        private bool isMoving = false;
        /// <summary>
        /// Step of the state machine: 0 prepares a leg, 1 moves, 2 waits. waitCount serves as the
        /// leg timeout in step 1 and as the dwell timer in step 2.
        /// </summary>
        int sequence = 0;
        float waitCount;
        private Waypoint currentWaypoint;
        private Vector3 targetPosition;

        [System.Serializable]
        public class Waypoint
        {
            [Header("ウェイポイントの座標"), Tooltip("StartMovement()でドローンが作動したら、ドローン発射座標+waypositionの座標に移動先がセットされます。ただし複数あるウェイポイントの最初と最後はドローン射出/帰還演出のためドローン発射座標付近に補正されます")]
            public Transform wayposition;
            [Header("ドローンを向かす座標"), Tooltip("ない場合はその方向を向かない")]
            public Transform target;
            [Header("角度補正"), Tooltip("y軸方向を向かせるには(-90,0,0)")]
            public Vector3 adjustrotate;

            [Header("到着したら実行させる処理")]
            public UnityEvent OnWaypointReach;
            [Header("移動先到着後の待機時間（秒）")]
            public float waitTime = 1f;
            [Header("移動開始後にターゲット座標を向く時間（秒）")]
            public float rotatebegin = 0.5f;
        }

        /// <summary>
        /// Sets the same look target on every waypoint, including the return waypoint once Awake
        /// has appended it.
        /// </summary>
        public void SetTarget(Transform Target)
        {
            for (int i = 0; i < waypoints.Count; i++)
            {
                waypoints[i].target = Target;
            }
        }

        //スクリプトが生成された際に一度だけ実行される---------------------------------------
        void Awake()
        {
            // Reparenting first makes the local position and rotation read next relative to
            // BasePoint, the frame they are restored into at the route's end.
            transform.parent = BasePoint;
            BasePosition = transform.localPosition;
            BaseRotation = transform.localRotation;

            // Return waypoint at BasePoint with no dwell, copying the first waypoint's rotation
            // fix. With three authored waypoints the list then holds four, and the last leg ends
            // at the base.
            Waypoint waypoint = new Waypoint();
            waypoint.wayposition = BasePoint;
            waypoint.rotatebegin = 0.0f;
            waypoint.waitTime = 0.0f;
            waypoint.adjustrotate = waypoints[0].adjustrotate;
            waypoints.Add(waypoint);
        }

        //ゲームオブジェクトが有効になった時に実行される-----------------------------------------
        void Start()
        {
            if (startAutomatically)
            {
                StartMovement();
            }
        }

        //一定の時間間隔で実行される--------------------------------------------------------
        void FixedUpdate()
        {
            if (isMoving)
            {
                MoveToWaypoints();
            }
        }

        public void StartMovement()
        {
            // Calls made while already moving are ignored, so a running route is not restarted.
            if (!isMoving && waypoints.Count > 0)
            {
                OnStart.Invoke();
                isMoving = true;
                currentWaypointIndex = 0;
                sequence = 0;
                // Detaching lets the drone move in world space independently of the base; it is
                // reattached when the route ends.
                transform.parent = null;
            }
        }

        public void StopMovement()
        {
            // Leaves the drone where it stopped and still detached. The next StartMovement
            // restarts from the first waypoint.
            isMoving = false;
            StopAllCoroutines();
        }

        private void MoveToWaypoints()
        {
            // Called from FixedUpdate, so this is the fixed step. At 5 units per second and a 0.02
            // second step, the drone moves 0.1 units per call.
            float deltatime = Time.deltaTime;
            switch (sequence)
            {
                case 0:
                    targetedpos = new List<Vector3>();
                    for (int i = 0; i < waypoints.Count; i++)
                    {
                        targetedpos.Add(waypoints[i].wayposition.position);
                    }
                    // 現在のウェイポイントを取得
                    currentWaypoint = waypoints[currentWaypointIndex];
                    // 目標位置を取得
                    targetPosition = targetedpos[currentWaypointIndex];
                    //待機時間リセット
                    waitCount = MoveCancelTimer;
                    sequence++;
                    break;
                case 1:

                    // 最初と帰還時のウェイポイントは現在の座標を取得し直す
                    if ((currentWaypointIndex == 0) || (currentWaypointIndex >= (waypoints.Count - 2)))
                    {
                        // Index 0 and the last two indexes follow the live Transform every step;
                        // the others keep the position snapshotted in step 0. With four waypoints
                        // that is 0, 2 and 3 live and 1 snapshotted, since the appended return
                        // waypoint makes Count - 2 the last authored one.
                        targetPosition = waypoints[currentWaypointIndex].wayposition.position;
                    }
                    // Drones face the target before the rotation fix is added on top of that
                    // facing; with no target they keep their rotation.
                    if (currentWaypoint.target != null)
                    {
                        transform.LookAt(currentWaypoint.target);

                        // 現在の回転値を取得
                        Vector3 localEulerAngles = transform.localRotation.eulerAngles;
                        // 補正する回転値を取得
                        Vector3 q = currentWaypoint.adjustrotate;
                        // 回転を補正
                        transform.localRotation = Quaternion.Euler(new Vector3(localEulerAngles.x + q.x, localEulerAngles.y + q.y, localEulerAngles.z + q.z));
                    }
                    // ターゲット方向へ移動
                    transform.position = Vector3.MoveTowards(transform.position, targetPosition, moveSpeed * deltatime);
                    // The timeout runs down alongside movement. Coming within 0.1 units or running
                    // out of time both end the leg, and OnWaypointReach fires in either case.
                    waitCount -= deltatime;
                    // ターゲットに到達したかを確認
                    if (Vector3.Distance(transform.position, targetPosition) < 0.1f || waitCount < 0)
                    {
                        // 到達時のアクションを実行
                        if (currentWaypoint.OnWaypointReach != null)
                        {
                            currentWaypoint.OnWaypointReach.Invoke();
                        }
                        sequence++;
                        // 滞在計測
                        waitCount = currentWaypoint.waitTime;

                    }
                    break;
                case 2:
                    waitCount -= deltatime;
                    if (waitCount < 0)
                    {
                        // Returning to step 0 makes the next leg re-snapshot all waypoint
                        // positions.
                        sequence = 0;
                        // 次のウェイポイントに移動
                        if (currentWaypointIndex < waypoints.Count - 1)
                        {
                            currentWaypointIndex++;
                        }
                        else
                        {
                            // すべてのウェイポイントを通過したら停止
                            isMoving = false;
                            // Reattaches to BasePoint and restores the pose recorded in Awake,
                            // ready for another StartMovement.
                            OnEnd.Invoke();
                            transform.parent = BasePoint;
                            transform.localPosition = BasePosition;
                            transform.localRotation = BaseRotation;

                        }
                    }
                    break;
                default: break;
            }

        }

        //デバッグ機能
        //------------------------------------------------------------------------------------

        void OnDrawGizmos()
        {
            // Draws a sphere at each waypoint and lines between consecutive ones. In play mode the
            // list also includes the appended return waypoint.
            if (!showGizmos || waypoints.Count == 0) return;

            Gizmos.color = gizmoColor;

            // ウェイポイントを描画
            foreach (Waypoint waypoint in waypoints)
            {
                Gizmos.DrawSphere(waypoint.wayposition.position, 0.03f);
            }

            // ウェイポイント同士を線で接続
            for (int i = 0; i < waypoints.Count - 1; i++)
            {
                Gizmos.DrawLine(waypoints[i].wayposition.position, waypoints[i + 1].wayposition.position);
            }
        }
    }
}
