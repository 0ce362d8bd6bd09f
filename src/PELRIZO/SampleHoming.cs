/*
 * Moves a projectile forward at constant speed each physics step. After a launch delay, it turns
 * toward an assigned target at a rate that ramps up to maxRotationSpeed. It is destroyed when it
 * comes within hitDistance of the target, after maxLifetime seconds, or through ForceDestroy. With
 * no target it flies straight.
 */
using UnityEngine;

namespace PELRIZO
{
    /// <summary>
    /// 誘導ミサイルサンプルスクリプト。
    /// </summary>
    public class SampleHoming : MonoBehaviour
    {
        public float speed = 10f;

        /// <summary>
        /// ターゲットのこと
        /// </summary>
        [SerializeField, Header("ターゲット"), Tooltip("このプレハブを生成直後に外部からターゲットを指定できる。しない場合は直進する")]
        public Transform target;

        private float startTime;
        private float currentRotationSpeed = 0f;

        //加速するのにかかる時間。最高速度になるまでの時間。射出後直進し、一定時間後にホーミングするように設定できる
        [SerializeField, Header("回転速度が最大になるまでの時間"), Tooltip("射出後直進し、一定時間後にホーミングするように設定できる")]
        public float accelerationTime = 0.5f;

        //回転速度。回転しながらホーミングする
        public float maxRotationSpeed = 5f;

        //回転をスタートする時間。発射後直進し、数フレーム後にホーミングするように設定できる
        public float starttime = 0.5f;

        //射出されてから存続する時間。発射したが目標に着弾せず誘導し続けることを回避する。
        public float maxLifetime = 10f;

        //ターゲットにこの距離まで近づいたら命中とみなす
        [SerializeField, Header("ヒットとみなす距離"), Tooltip("速度と回転速度次第では命中しない可能性があるので、一定距離近づいたら爆発させられる")]
        public float hitDistance = 1f;

        //一応ターゲットを設定できるようにしていますが、ObjecySpawnerで生成して使います
        public string TargetName = "LockOnTarget";

        void Start()
        {
            startTime = Time.time;
            currentRotationSpeed = 0f;
        }

        void FixedUpdate()
        {
            // 一定時間経過後に回転処理を開始
            if (starttime > 0)
            {
                // The delay is used up in place, so starttime ends at or below zero. Until then
                // currentRotationSpeed stays 0, so Slerp leaves the heading unchanged.
                starttime -= Time.deltaTime;
            }
            else
            {
                // 一定時間経過してからの回転速度の計算。
                float timeElapsed = Time.time - startTime;
                // timeElapsed counts from Start, not from the end of the delay, and Lerp clamps
                // the ratio to 1. With the default 0.5 delay and 0.5 accelerationTime, the rate is
                // already at its maximum of 5 on the first step after the delay.
                currentRotationSpeed = Mathf.Lerp(0f, maxRotationSpeed, timeElapsed / accelerationTime);
            }

            // ターゲットが指定されている場合はそちらに向かうようにする
            if (target != null)
            {
                // ターゲット方向に回転
                Quaternion targetRotation = Quaternion.LookRotation((target.position - transform.position).normalized);
                // Slerp's fraction is rate times step, for example 5 × 0.02 = 0.1. Each step then
                // closes a tenth of the remaining angle to the target.
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, currentRotationSpeed * Time.deltaTime);

                //ターゲットに一定の距離近づいたら被弾したとみなして消滅させる。ターゲット指定せずに生成することで単発弾にもできる
                if (Vector3.Distance(transform.position, target.position) <= hitDistance)
                {
                    Destroy(gameObject);
                }
            }

            // 移動
            transform.Translate(Vector3.forward * speed * Time.deltaTime);
            //一定時間経過で消滅させる。ターゲットに当たらず誘導し続けることを回避する
            if (Time.time - startTime >= maxLifetime)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// このスクリプト外からオブジェクトを削除する時に呼ばれる。
        /// </summary>
        public void ForceDestroy()
        {
            Destroy(gameObject);
        }
    }
}
