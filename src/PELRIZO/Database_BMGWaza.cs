/*
 * Stores move definitions in an editor-created asset. Each entry pairs an animator state name and
 * play time with a hand-stance limit, an ordered list of timed force pushes and aim-correction
 * curves. The class holds data only; nothing here reads or applies it.
 */
using UnityEngine;

namespace PELRIZO
{
    [CreateAssetMenu(menuName = "Pelrizo/WazaDataBase")]
    public class Database_BMGWaza : ScriptableObject
    {
        [Header("ワザ(アーツ)の設定"),Tooltip("当アセットにおいて「ワザ(アーツ)」とは、SetPoseメソッドで呼び出されるアニメーションと、同時に生成されるエフェクト・移動ベクトルなどの総称です。")]
        [SerializeField] public WazaArtsData[] wazaArtsData;

        [System.Serializable]
        public class WazaArtsData
        {
            [Header("モーション名"),Tooltip("アニメーターでのステート名を入力")]
            public string AnimeMotionName;
            [Header("モーション再生時間(sec)"),Tooltip("この時間だけ再生して歩行ステートに戻ります")]
            public float MotionPlayTime;
            [Header("移動可能"),Tooltip("モーション再生中に移動可能にする。腕しか動かないモーションなら違和感なく動かせる可能性が高いです")]
            public bool CanMove;
            [Header("構えの制限"),Tooltip("Rhandbladeを指定すると、抜刀状態でないならワザの代わりに大剣の抜刀モーションを出します。Lhandcannonは同様にキャノンを展開するモーションを出します。Rhandsheathは納刀状態でないならワザの代わりに納刀モーションを出し、Lhandfoldはキャノンをたたみます")]
            public HandAttitude handAttitude;
            [Header("構えの片方制限"),Tooltip("trueの場合、handAttitudeがRhandbladeでキャノンを展開していると、キャノンをたたむモーションを出します。handAttitudeがLhandcannonで抜刀状態なら納刀モーションを出します。handAttitudeがNoneの場合納刀モーションとキャノンをたたむモーションを同時再生します")]
            public bool CantDual;
            [Header("[任意]モーション中のaddforce"),Tooltip("モーション再生中にaddforceを連続で実行する設定をすれば、移動攻撃技が実現できます")]
            public Pusher[] pushers;
            [Header("addforceにカメラ補正"),Tooltip("前方にaddforceする際カメラ方向（ロックオン場所）に向きます。")]
            public bool AimOwn;

            [Header("モーション中エイム補正を有効"),Tooltip("IKactiverに登録したLookAtIKとSubAimConstraintを使ってカメラの方向を狙うようにモーションを補正できます。モーションが不自然になる場合はfalseにするか、LookAtWeightCurveを調整します")]
            public bool enableLookAt;

            [Header("ウエイトカーブ"), Tooltip("MotionPlayTimeに応じてウエイトを変動させます")]
            public AnimationCurve LookAtWeightCurve;

            [Header("Aim補正をする箇所"), Tooltip("IKactiverに登録したsubAimConstraintsから名前を探し、AimIDを取得します。")]
            public string[] AimPointNames;

            /// <summary>
            /// Hidden from the inspector and never filled in this class, so it starts empty until
            /// something else assigns it.
            /// </summary>
            [HideInInspector]
            public int[] AimIDs;


            [Header("ウエイトカーブ"), Tooltip("MotionPlayTimeに応じて subAimConstraints[ID].weightを変動させます")]
            public AnimationCurve AimWeightCurve;
            

            

        }
        /// <summary>
        /// Unity saves enum fields as their integer values, so reordering or inserting members
        /// changes what existing assets mean. A new field defaults to none, which is 0.
        /// </summary>
        public enum HandAttitude
        {
            none,
            RhandWeapon,
            LhandWeapon,
            Rhandsheath,
            Lhandfold
        }


        [System.Serializable]
        public class Pusher
        {

            [Header("addforceの種類"), Tooltip("0-Acceleration:継続的に力を加える+質量を無視,1-Force:継続的に力を加える+質量を考慮,2-Impulse:瞬間的に力を加える+質量を考慮,3-VelocityChange:瞬間的に力を加える+質量を無視")]
            public Addforcetype Pushtype;
            [Header("addforceのベクトル"), Tooltip("回転はしない")]
            public Vector3 PushVector;
            [Header("addforceの間、重力を有効化"), Tooltip("rigidbbodyを一時的に無効にし、rb.velocity.yを0にします")]
            public bool UseGravity;
            [Header("addforceの前に速度を増減する"),Tooltip("rb.velocityを乗算します")]
            public float multiple;
            [Header("addforceの時間"), Tooltip("PushtypeがAccelerationとForceの場合に使用します。")]
            public float PushTime;
            [Header("次のaddforceまでの時間"), Tooltip("モーションに合わせたタイミングでaddforceを連続実行できます")]
            public float Duration;


        }

        /// <summary>
        /// The 0 to 3 numbering in the Pushtype tooltip follows this declaration order. Moving a
        /// member would make that tooltip wrong and would also change the values stored in saved
        /// assets.
        /// </summary>
        public enum Addforcetype
        {
            Acceleration,
            Force,
            Impulse,
            VelocityChange
        }
    }
}
