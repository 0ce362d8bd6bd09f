/*
 * Passes commands on to a set of drone movers and a table of indexed UnityEvents, giving each
 * drone the camera controller's cached target before starting it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PELRIZO
{
    public class DroneManager : MonoBehaviour
    {
        public DroneWaypointMover[] droneWaypointMovers;
        public UnityEvent[] ReserveEvents;
        [SerializeField, Header("(任意)ホーミングに対応する"), Tooltip("誘導弾＝SampleHomingを持つプレハブを生成すると、ターゲット指定できます。空欄の場合、プレイ時に取得を試みます")]
        public CameraControll cameraControll;

        private void Awake()
        {
            if (cameraControll == null) { cameraControll = GetComponent<CameraControll>(); }
        }

        public void ExeDrones()
        {
            // Time.deltaTime is zero while time is paused, so commands issued then are dropped.
            // The same guard recurs in StopDrones and ExeReserveEvent.
            if (Time.deltaTime == 0) { return; }
            for (int i = 0; i < droneWaypointMovers.Length; i++)
            {
                if (cameraControll != null)
                {
                    // Overwrites the look target on every waypoint of that drone, replacing any
                    // per-waypoint target set in the Inspector.
                    droneWaypointMovers[i].SetTarget(cameraControll.GetCacheTarget());
                }
                droneWaypointMovers[i].StartMovement();
            }
        }

        public void StopDrones()
        {
            if (Time.deltaTime == 0) { return; }
            for (int i = 0; i < droneWaypointMovers.Length; i++)
            {
                droneWaypointMovers[i].StopMovement();
            }
        }

        public void ExeReserveEvent(int id)
        {
            if (Time.deltaTime == 0) { return; }
            // Out-of-range ids, including negatives, are ignored instead of throwing.
            if ((id < 0) || (id >= ReserveEvents.Length)) { return; }
            ReserveEvents[id].Invoke();
        }
    }
}
