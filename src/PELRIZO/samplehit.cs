/*
 * Spawns impact prefabs at this object's pose when its trigger collider touches something. It
 * picks target prefabs or obstruction prefabs based on the other object's layer. The collider
 * stays disabled until the hittimer countdown in FixedUpdate goes below zero. When destroy is set,
 * a hit removes the whole hierarchy from its root.
 */
using UnityEngine;

namespace PELRIZO
{
    /// <summary>
    /// 命中時に衝突対象によって分岐して別のパーティクルを発生させる。
    /// </summary>
    public class samplehit : MonoBehaviour
    {
        /// <summary>
        /// 自身が持っているcolliderを設定する
        /// </summary>
        [SerializeField, Header("triggerコライダー"), Tooltip("")]
        Collider hitcollider;

        /// <summary>
        /// ターゲットキャラクターのレイヤー
        /// </summary>
        [SerializeField, Header("ターゲット判定レイヤー"), Tooltip("")]
        int hitlayer;

        /// <summary>
        /// ターゲットキャラクター以外の障害物になるオブジェクトのレイヤー
        /// </summary>
        [SerializeField, Header("障害物判定レイヤー"), Tooltip("")]
        LayerMask obstructionlayer;
        
        /// <summary>
        /// コライダーを有効にするまでの時間 自分に当たらないようにしている
        /// </summary>
        [SerializeField, Header("コライダーを有効化するまでの時間"), Tooltip("生成直後に発射した自キャラに衝突するのを回避します")]
        float hittimer;

        /// <summary>
        /// タイマー用
        /// </summary>
        private float hitcounter;

        /// <summary>
        /// 衝突対象がターゲットだった場合に発生させるオブジェクトリスト
        /// </summary>
        [SerializeField, Header("ターゲット衝突時に出すプレハブ"), Tooltip("ターゲット衝突時に出すプレハブ。複数登録可")]
        GameObject[] HitObjects;

        /// <summary>
        /// 衝突対象が障害物だった場合に発生させるオブジェクトリスト
        /// </summary>
        [SerializeField, Header("障害物衝突時に出すプレハブ"), Tooltip("障害物衝衝突時に出すプレハブ。複数登録可")]
        GameObject[] ObstructionObjects;

        /// <summary>
        /// 生成直後にパーティクルのルートオブジェクトを削除したい場合に呼ばれる。誘導弾であれば有効。突進系は生成パーティクルに記述
        /// </summary>
        [SerializeField, Header("生成と同時にルートオブジェクトを削除する"), Tooltip("")]
        bool destroy;

        void Start()
        {
            hitcounter = hittimer; //コライダ有効化を遅らせる時間。生成した本人に当たらないようにしている
            // A collider assigned in the inspector is kept. Otherwise the Collider on this
            // GameObject is used.
            if (hitcollider == null)
            {
                //自身が持っているcollerを格納
                hitcollider = GetComponent<Collider>();
            }
            hitcollider.enabled = false; //コライダ有効化を遅らせている
        }

        void FixedUpdate()
        {
            hitcounter -= Time.deltaTime; //コライダ有効化を遅らせる時間。生成した本人に当たらないようにしている
            if (hitcounter < 0)
            {
                // Once the counter is negative, enabled is set again every step. With hittimer at
                // 0, the collider is enabled in the first FixedUpdate.
                hitcollider.enabled = true;  //コライダ有効化を遅らせている
            }
        }

        /// <summary>
        /// 当たり判定の処理。
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            // hitlayer is compared as a single layer number, while obstructionlayer below is a bit
            // mask.
            if (other.gameObject.layer == hitlayer)
            {
                for (int i = 0; i < HitObjects.Length; i++)
                {
                    Instantiate(HitObjects[i], this.transform.position, this.transform.rotation);
                }

                if (destroy)
                {
                    // Destroying transform.root also removes the parent projectile, not only this
                    // object. Prefabs already spawned above are not affected.
                    Destroy(transform.root.gameObject);
                }
            }
            // Shifting 1 by the layer number tests mask membership: layer 8 gives 256, which is
            // nonzero only if bit 8 is in the mask. Both branches run for one contact if its layer
            // matches both settings.
            if (((1 << other.gameObject.layer) & obstructionlayer) != 0)
            {
                for (int i = 0; i < ObstructionObjects.Length; i++)
                {
                    Instantiate(ObstructionObjects[i], this.transform.position, this.transform.rotation);
                }
                if (destroy)
                {
                    Destroy(transform.root.gameObject);
                }
            }
        }
    }
}
