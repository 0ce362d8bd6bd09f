/*
 * Stores facial expression presets as an asset. Each preset pairs blend shape names with weights
 * and adds flags for blinking, speaking and layering with other expressions. The lookup methods
 * clamp the preset index into range and return the stored names or arrays.
 */
using UnityEngine;

namespace PELRIZO
{
    /// <summary>
    /// Adds a menu entry for creating this preset list as an asset.
    /// </summary>
    [CreateAssetMenu(menuName = "Pelrizo/Database Face Expression")]
    public class DatabaseFaceExp : ScriptableObject
    {
        [System.Serializable]
        public class FaceShapeSet
        {
            [Tooltip("複数のブレンドシェイプを合成して作る表情。言語のidは、0-JP,1-ENなど開発環境に応じてルールで設定すること"), HeaderAttribute("表情名　マルチランゲージ対応")]
            public string FacialExpName;
            public string[] FacialExpName_language;
            [Tooltip("シェイプ名の配列"), Header("以下の要素数は同じ数にしてください")]
            public string[] ShapeName;
            [Tooltip("シェイプの各ウェイト"), Header("シェイプのウェイト")]
            [Range(0, 100)]
            public float[] ShapeValue;
            [Tooltip("一時的に顔エディットを上書きし、他の表情と同時使用したい場合に登録する"), Header("この表情は顔エディット属性")]
            public bool FaceEdit;
            [Tooltip("エフェクト属性は他の表情と独立して使用したい場合に登録する"), Header("この表情はエフェクト属性")]
            public bool Effect;
            [Tooltip("別系統で実行される瞬きを禁止させたい場合に登録する"), Header("この表情実行中は瞬き可")]
            public bool CanBlink;
            [Tooltip("カスタム顔で瞬きすると形状が潰れる場合、弱めに設定する"), Header("Blink intensity")]
            [Range(0f, 1f)]
            public float Blinkintensity;
            [Tooltip("別系統で実行される会話を禁止させたい場合に登録する"),Header("この表情実行中は口パク可")]
            public bool CanSpeak;
        }

        [SerializeField, Tooltip("通常、まばたき、口開け、喜び、悲しい、好き、嫌い、驚き、休憩、ダウンなど"), Header("表情セット")]
        public FaceShapeSet[] FaceExpPreset;


        public string GetFaceName(int ID, int Languageid)
        {
            // An out-of-range ID picks the nearest preset: -2 gives 0, and 10 with 4 presets gives
            // 3. At least one preset must exist.
            int E = Mathf.Clamp(ID, 0, FaceExpPreset.Length - 1);
            // Missing languages fall back to the last name given. For example, id 5 with 2 names
            // returns index 1. With no names given, FacialExpName is returned.
            if (FaceExpPreset[E].FacialExpName_language.Length == 0) { return FaceExpPreset[E].FacialExpName; }
            int L = Mathf.Clamp(Languageid, 0, FaceExpPreset[E].FacialExpName_language.Length-1);
            return FaceExpPreset[E].FacialExpName_language[L];
        }

        public string[] GetFaceName_language(int ID)
        {
            int E = Mathf.Clamp(ID, 0, FaceExpPreset.Length - 1);
            // Returns the stored array itself, as the shape getters below also do, so a caller
            // writing into it changes this object's data.
            return FaceExpPreset[E].FacialExpName_language;
        }

        public string[] GetShapeNames(int ID)
        {
            int E = Mathf.Clamp(ID, 0, FaceExpPreset.Length - 1);
            return FaceExpPreset[E].ShapeName;
        }

        public float[] GetShapeValues(int ID)
        {
            int E = Mathf.Clamp(ID, 0, FaceExpPreset.Length - 1);
            return FaceExpPreset[E].ShapeValue;
        }

    }
}
