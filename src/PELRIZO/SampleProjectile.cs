/*
 * Fires a straight-flying projectile. Start can aim it at DestinationPoint, then adds a random
 * pitch and yaw of up to accuracy degrees. FixedUpdate moves it forward at speed until it is
 * maxDistance from its spawn point or has lived maxLifetime seconds. TargetCam and
 * DestinationPoint must be set before Start runs to take effect.
 */
using UnityEngine;

namespace PELRIZO
{
    /// <summary>
    /// 投げ弾サンプルスクリプト。
    /// </summary>
    public class SampleProjectile : MonoBehaviour
    {
        /// <summary>
        /// 投げ弾の速度。
        /// </summary>
        [Header("投射物の速度")]
        public float speed = 10f;

        /// <summary>
        /// 最大移動距離。
        /// </summary>
        [Header("最大移動距離")]
        public float maxDistance = 50f;

        /// <summary>
        /// 最大存続時間。
        /// </summary>
        [Header("最大存続時間")]
        public float maxLifetime = 5f;

        private Vector3 startPosition;
        private float startTime;

        /// <summary>
        /// ターゲットに誘導する機能。
        /// </summary>
        [Header("ターゲットに向かって飛ぶ")]
        [Tooltip("このプレハブ生成時にvector3をセットすると、そこに向かって飛ぶ。EffectSpawnerで生成する際にセットすることが可能")]
        public bool TargetCam;
        public Vector3 DestinationPoint;

        /// <summary>
        /// エフェクトを放つ際に精度の補正を取るかどうか。
        /// </summary>
        [Header("精度")]
        [Tooltip("単位は角度。ランダムな方向に飛びます")][Range(0, 10)]
        public float accuracy;

        void Start()
        {
            startPosition = transform.position;
            startTime = Time.time;

            //ターゲットに向かって飛ぶ
            if(TargetCam){
                // DestinationPoint is treated as a world position. The random spread is applied
                // afterwards, so aimed shots still scatter.
                this.gameObject.transform.LookAt(DestinationPoint);
            }

            //ランダムな方向に飛ぶ
            float randomX = Random.Range(-accuracy, accuracy);
            float randomY = Random.Range(-accuracy, accuracy);
            // Multiplying on the right turns the projectile about its own axes. With accuracy 5,
            // that is up to ±5° around local X and Y, with no roll.
            Quaternion randomRotation = Quaternion.Euler(randomX, randomY, 0f);
            // 現在の向きを取得し　射出したオブジェクトの向きを反映した初期ベクトルを掛け合わせて向きをかえる
            transform.rotation = transform.rotation * randomRotation;
        }

        void FixedUpdate()
        {
            // 移動処理
            transform.Translate(Vector3.forward * speed * Time.deltaTime);

            // 最大移動距離に達したら存在消滅。誘導の弾で地面と衝突しない場合などに生成後消滅する。
            if (Vector3.Distance(startPosition, transform.position) >= maxDistance)
            {
                // Both limits are checked every step, and whichever is reached first destroys the
                // projectile. With speed 10 and maxDistance 50, distance ends it after about 5 s,
                // the same as the default lifetime.
                Destroy(gameObject);
            }

            // 一定時間経過で存在消滅。ターゲットを探して誘導し続ける時の回避 または 直進し続ける弾に消滅の制限を設ける
            if (Time.time - startTime >= maxLifetime)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// コライダーが入った時の処理。サンプルのため何もしない。
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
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
