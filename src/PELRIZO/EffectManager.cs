/*
 * Holds a named catalogue of effect definitions, plus named presets that each group several of
 * them. Awake converts every preset's effect names into indexes into effects, so EffectSpawner can
 * spawn a preset without string lookups. A name with no match becomes -1, which the spawner skips.
 */
using System.Collections.Generic;
using UnityEngine;
//エフェクト一つ一つに名前をつける。プレハブとプレイ時位置、大きさ、向きを登録しておいて、さらにいくつかのエフェクトを名前をつけてセットし、プリセットとし、ボタン押下やアニメーションイベントなどで名前を指定して生成する

namespace PELRIZO
{
    public class EffectManager : MonoBehaviour
    {
        public List<EffectData> effects;
        //プリセット
        public List<EffectPreset> effectpresets;

        /// <summary>
        /// Read by EffectSpawner after placement: root instances are detached from the effect
        /// point, and child instances stay under it.
        /// </summary>
        public enum release
        {
            child, //生成位置がボーンで、親子関係を維持したほうがよさそうな球体エフェクトなどに
            root, //生成位置がボーンでも、炎などはもとのオブジェクトの子にはしたくないときに
        }

        [System.Serializable]
        public class EffectData
        {
            public string effectName;
            public GameObject effectPrefab;
            public Transform effectPoint;
            public float scale;
            public Vector3 adjustrotate;
            public Vector3 offsetposition;
            public release release = release.child;
            /// <summary>
            /// Marks instances to be recorded so that EffectSpawner can destroy them later.
            /// </summary>
            public bool Stock;

        }


        [System.Serializable]
        public class EffectPreset
        {
            public string effectpresetName;
            public string[] effectNames;
            /// <summary>
            /// Filled in Awake, with one entry per effect name in the same order.
            /// </summary>
            [HideInInspector] public int[] effectsID;
        }

        //--------------------------------------------------
        public int GetEffectIDByName(string effectName)
        {
            // Linear search. The first match wins when names repeat, and -1 means no match;
            // GetEffectPresetByName follows the same rules.
            int ret = -1;
            for (int i = 0; i < effects.Count; i++)
            {
                if (effects[i].effectName == effectName)
                {
                    ret = i;
                    break;
                }

            }
            return ret;
        }

        public int GetEffectPresetByName(string effectPresetName)
        {
            int ret = -1;
            for (int i = 0; i < effectpresets.Count; i++)
            {
                if (effectpresets[i].effectpresetName == effectPresetName)
                {
                    ret = i;
                    break;
                }
            }
            return ret;
        }

        private void Awake()
        {
            // Spawning depends on this loop having run, because effectsID stays null until then.
            for (int i = 0; i < effectpresets.Count; i++)
            {
                effectpresets[i].effectsID = new int[effectpresets[i].effectNames.Length];
                for (int j = 0; j < effectpresets[i].effectNames.Length; j++)
                {
                    effectpresets[i].effectsID[j] = GetEffectIDByName(effectpresets[i].effectNames[j]);
                }
            }
        }

    }
}
