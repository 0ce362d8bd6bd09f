/*
 * Fires a salvo of missile prefabs, one per launch point, spaced by IntervalTimer. StartLaunch
 * arms the salvo, and FixedUpdate counts the interval down. Each missile is spawned with the
 * rotation fix added, an optional aim point or homing target, and an optional launch effect at the
 * same point, until every point has fired.
 */
using UnityEngine;
//発射場所の後ろから順に、発射間隔ごとにプレハブを生成します。生成地点の向きは調整しておいてください。

namespace PELRIZO
{
    public class MissileLauncher : MonoBehaviour
    {
        // ここをいじる!↓=========================================
        public GameObject MissilePrefab;

        [SerializeField, Header("向きの補正"), Tooltip("ボーンから発射する場合たいていy=進行方向になるのでx=-90と補正する")]
        public Vector3 adjustrotate;

        [SerializeField, Header("発射間隔")]
        public float IntervalTimer = 0.1f; //発射間隔

        [SerializeField, Header("発射場所")]
        public Transform[] LaunchPoints;

        [SerializeField, Header("発射時に生成するプレハブ"), Tooltip("発射時に発射音などを生成できる")]
        public GameObject launchEffectPrefab;

        [SerializeField, Header("(任意)エイム・ロックオンに対応する"), Tooltip("投射物＝SampleProjectileを持つプレハブを生成すると、エイム方向に向けさせられます。空欄の場合、プレイ時に取得を試みます")]
        public IKactiver ikactiver;
        [SerializeField, Header("(任意)ホーミングに対応する"), Tooltip("誘導弾＝SampleHomingを持つプレハブを生成すると、ターゲット指定できます。空欄の場合、プレイ時に取得を試みます")]
        public CameraControll cameraControll;

        // ここをいじる!↑

        private float Intervalcount;
        /// <summary>
        /// Counts down from the number of launch points. It is decremented before use, so after
        /// decrementing it indexes the point that fires.
        /// </summary>
        private int launchcount;
        private bool Launch;

        private void Awake()
        {
            if (ikactiver == null) { ikactiver = GetComponent<IKactiver>(); }
            if (cameraControll == null) { cameraControll = GetComponent<CameraControll>(); }
        }

        public void FixedUpdate()
        {
            if (Launch)
            {

                // This is the fixed step here. With IntervalTimer 0.1 and four points, missiles
                // leave points 3, 2, 1 and 0 about 0.1 seconds apart, the first after one
                // interval.
                Intervalcount -= Time.deltaTime;
                if (Intervalcount < 0.0f)
                {

                    Intervalcount = IntervalTimer;
                    launchcount--;

                    var g = Instantiate(MissilePrefab, LaunchPoints[launchcount].position, LaunchPoints[launchcount].rotation);
                    //回転を上乗せする
                    Vector3 localEulerAngles = g.transform.localRotation.eulerAngles;
                    Vector3 q = adjustrotate;
                    g.transform.localRotation = Quaternion.Euler(new Vector3(localEulerAngles.x + q.x, localEulerAngles.y + q.y, localEulerAngles.z + q.z));

                    if (ikactiver != null)
                    {
                        SampleProjectile p = g.GetComponent<SampleProjectile>();
                        if (p != null)
                        {
                            p.DestinationPoint = ikactiver.GetTargetAdjustPoint();
                        }
                    }
                    if (cameraControll != null)
                    {
                        SampleHoming s = g.GetComponent<SampleHoming>();
                        if (s != null)
                        {
                            s.target = cameraControll.GetCacheTarget();
                        }
                    }
                    if (launchEffectPrefab != null)
                    {
                        Instantiate(launchEffectPrefab, LaunchPoints[launchcount].position, LaunchPoints[launchcount].rotation);
                    }
                }

                // Checked on every step, so the salvo ends right after point 0 fires, or on the
                // first step when there are no launch points.
                if (launchcount == 0)
                {
                    Launch = false;
                }


            }
        }

        public void StartLaunch()
        {
            // Ignored while time is paused. A call made mid-salvo restarts from the last point.
            if (Time.deltaTime == 0f)
            {
                return;
            }
            Launch = true;

            launchcount = LaunchPoints.Length;
            Intervalcount = IntervalTimer;
        }
    }
}
