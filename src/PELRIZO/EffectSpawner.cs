/*
 * Spawns every effect of a named EffectManager preset and can keep the instances for later
 * removal. A preset name is resolved to an index. Each resolved effect is then instantiated at its
 * effect point, turned and offset in that point's local frame, and given an aim point or homing
 * target when it carries a projectile or homing component. It is then optionally detached and
 * scaled. Instances whose effect has Stock set are recorded under a caller-chosen id, so
 * RemoveEffectsbyID or RemoveEffects can destroy them.
 */
using System.Collections.Generic;
using UnityEngine;
using static PELRIZO.EffectManager;

//ロックオン等で変動するオブジェクトを参照するとき、単純にＩＫを参照してそのポイントを使うので、エイムに直接追従したい場合などのカスタマイズが必要です。

namespace PELRIZO
{
    public class EffectSpawner : MonoBehaviour
    {
        public bool Pause;
        public EffectManager effectManager;
        [SerializeField, Header("(任意)エイム・ロックオンに対応する"), Tooltip("投射物＝SampleProjectileを持つプレハブを生成すると、エイム方向に向けさせられます。空欄の場合、プレイ時に取得を試みます")]
        public IKactiver ikactiver;
        [SerializeField, Header("(任意)ホーミングに対応する"), Tooltip("誘導弾＝SampleHomingを持つプレハブを生成すると、ターゲット指定できます。空欄の場合、プレイ時に取得を試みます")]
        public CameraControll cameraControll;

        /// <summary>
        /// Pairs one spawned instance with the stock id passed to SpawnEffectID. A single preset
        /// spawn can add several entries with the same id.
        /// </summary>
        [System.Serializable]
        public class StockEffects
        {
            public GameObject spawnedEfects;
            public int ID;
        }
        private List<StockEffects> stockEffects = new List<StockEffects>();


        private void Awake()
        {
            if (effectManager == null) { effectManager = GetComponent<EffectManager>(); }
            if (ikactiver == null) { ikactiver = GetComponent<IKactiver>(); }
            if (cameraControll == null) { cameraControll = GetComponent<CameraControll>(); }
        }

        /// <summary>
        /// An unknown preset name is logged and nothing is spawned.
        /// </summary>
        public void SpawnandStockEfect(string effectName, int stockid)
        {
            int EffectPresetID = effectManager.GetEffectPresetByName(effectName);
            if (EffectPresetID == -1)
            {
                Debug.Log("effectName : " + effectName + " is not exist! spawn canceled.");
                return;
            }
            SpawnEffectID(EffectPresetID, stockid);
        }

        public void SpawnEffect(string effectName)
        {
            // Uses stock id -1, so Stock effects spawned this way are removed only by
            // RemoveEffects or RemoveEffectsbyID(-1).
            SpawnandStockEfect(effectName, -1);
        }

        public void SpawnEffectID(int ID, int StockID)
        {
            // The preset index isn't range-checked here; a -1 effect id from an unmatched name
            // is skipped.
            for (int i = 0; i < effectManager.effectpresets[ID].effectsID.Length; i++)
            {
                int effectID = effectManager.effectpresets[ID].effectsID[i];
                if (effectID == -1) { continue; }
                GameObject prefab = effectManager.effects[effectID].effectPrefab;
                if (prefab != null)
                {

                    // Spawned at the effect point's world pose and then parented to it, so the
                    // rotation fix and the offset below apply in that point's local frame.
                    var g = Instantiate(prefab, effectManager.effects[effectID].effectPoint.position, effectManager.effects[effectID].effectPoint.rotation);
                    g.transform.parent = effectManager.effects[effectID].effectPoint;
                    Vector3 localEulerAngles = g.transform.localRotation.eulerAngles;
                    Vector3 q = effectManager.effects[effectID].adjustrotate;
                    g.transform.localRotation = Quaternion.Euler(new Vector3(localEulerAngles.x + q.x, localEulerAngles.y + q.y, localEulerAngles.z + q.z));
                    // An offset of (0, 0.1, 0) moves the effect 0.1 along the effect point's local
                    // up axis, not world up.
                    g.transform.localPosition += effectManager.effects[effectID].offsetposition;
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

                    // Detaching after placement keeps the world position and rotation already
                    // worked out under the effect point.
                    if (effectManager.effects[effectID].release == release.root)
                    {
                        g.transform.parent = null;
                    }
                    // Set after any detach, so scale is relative to the effect point for child
                    // effects and absolute for root effects.
                    g.transform.localScale = Vector3.one * effectManager.effects[effectID].scale;
                    if (effectManager.effects[effectID].Stock)
                    {
                        StockEffects newstock = new StockEffects();
                        newstock.spawnedEfects = g;
                        newstock.ID = StockID;
                        stockEffects.Add(newstock);
                    }



                }
            }

        }

        /// <summary>
        /// Destroys every recorded instance whatever its id. Instances already destroyed elsewhere
        /// compare equal to null and are skipped.
        /// </summary>
        public void RemoveEffects()
        {
            for (int i = 0; i < stockEffects.Count; i++)
            {
                if (stockEffects[i].spawnedEfects != null)
                {
                    Destroy(stockEffects[i].spawnedEfects);
                }
            }
            stockEffects.Clear();

        }

        public void RemoveEffectsbyID(int id)
        {
            for (int i = 0; i < stockEffects.Count; i++)
            {
                if (id == stockEffects[i].ID)
                {
                    if (stockEffects[i].spawnedEfects != null)
                    {
                        Destroy(stockEffects[i].spawnedEfects);
                    }
                    // Matches are nulled first and removed afterwards, so indexes stay valid
                    // during the scan.
                    stockEffects[i] = null;
                }
            }
            // Nullが含まれている要素を削除する
            for (int i = stockEffects.Count - 1; i >= 0; i--)
            {
                if (stockEffects[i] == null)
                {
                    // Walking backward means each RemoveAt only shifts entries that were already
                    // checked.
                    stockEffects.RemoveAt(i);
                }
            }
        }

    }
}
