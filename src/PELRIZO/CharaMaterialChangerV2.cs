/*
 * Swaps and recolours materials on character renderers from presets set in the Inspector. One list
 * picks a material asset for each renderer slot: index changes are stored first, and
 * ApplyCurrentMaterial writes them into the renderer's shared material array. A second list
 * changes one shader colour property on per-renderer material instances that Start captures, and
 * applies each change at once. The Toggle methods step either index with wrap-around through the
 * same clamped setters.
 */
using UnityEngine;

namespace PELRIZO
{
    public class CharaMaterialChangerV2 : MonoBehaviour
    {

        [System.Serializable]
        public class CharaMatAssign
        {
            public Renderer renderer;
            /// <summary>
            /// Slot index in the renderer's material array; ApplyCurrentMaterial clamps it into
            /// range and writes the clamped value back.
            /// </summary>
            public int matID;
            public Material[] PresetMat;
            /// <summary>
            /// Index into PresetMat; ChangeCurrentMaterial stores it, and it reaches the renderer
            /// only in ApplyCurrentMaterial.
            /// </summary>
            public int NowMatID;
        }
        [SerializeField, Tooltip("レンダラーと対象のマテリアルの要素数を設定し、複数のマテリアルの中から選んで差し替えることでマテリアル切り替えを実装します。"), Header("")]
        public CharaMatAssign[] CharacterRendererMaterialSettings;




        [System.Serializable]
        public class ColorChangeMatAssign
        {
            public Renderer renderer;
            public int matID;
            public Color[] PresetColor;
            public int NowColorID;
            /// <summary>
            /// Copy of NowColorID taken in Start; InitializeMaterialColor returns to it.
            /// </summary>
            [HideInInspector]
            public int OriginColorID;
            /// <summary>
            /// Filled in Start from renderer.materials, which gives per-renderer instances, so a
            /// colour change touches only this renderer; null before Start.
            /// </summary>
            [HideInInspector]
            public Material[] renderMaterials;
        }
        [SerializeField, Tooltip("レンダラーと対象のマテリアルの要素数を設定し、カラープリセットを作り、カラーのプロパティを変えることでマテリアルのカラーチェンジを実装します。"), Header("")]
        public ColorChangeMatAssign[] ColorChangeMaterialSettings;

        /// <summary>
        /// Must match a colour property of the target shader for SetColor to have a visible effect.
        /// </summary>
        [SerializeField, Tooltip("ColorChangeMaterialSettingsのカラーエディットに対応するシェーダーのプロパティ名"), Header("カラーのプロパティ名")]
        private string PropertyName = "_MaskColor";

        [SerializeField, Tooltip("Execute on Start"), Header("スタート時に実行")]
        private bool OnStart = false;

        /// <summary>
        /// Only stores the clamped index; nothing changes on screen until ApplyCurrentMaterial.
        /// With 3 presets, ID 7 is stored as 2 and -1 as 0.
        /// </summary>
        public void ChangeCurrentMaterial(int targetID, int ID)
        {
            if (CharacterRendererMaterialSettings.Length != 0)
            {
                if (CharacterRendererMaterialSettings[targetID].PresetMat.Length != 0)
                {
                    ID = Mathf.Clamp(ID, 0, CharacterRendererMaterialSettings[targetID].PresetMat.Length - 1);
                    CharacterRendererMaterialSettings[targetID].NowMatID = ID;
                }
            }
        }

        public void ApplyCurrentMaterial()
        {
            for (int i = 0; i < CharacterRendererMaterialSettings.Length; i++)
            {
                if (CharacterRendererMaterialSettings[i].renderer != null)
                {
                    // The renderer's array is edited here and assigned back as a whole, so the
                    // renderer picks up the change.
                    Material[] NowMaterial = CharacterRendererMaterialSettings[i].renderer.sharedMaterials;
                    CharacterRendererMaterialSettings[i].matID = Mathf.Clamp(CharacterRendererMaterialSettings[i].matID, 0, NowMaterial.Length - 1);
                    // With an empty PresetMat the bounds are 0 and -1, so NowMatID can become -1;
                    // the length check below keeps that value from being used.
                    CharacterRendererMaterialSettings[i].NowMatID = Mathf.Clamp(CharacterRendererMaterialSettings[i].NowMatID, 0, CharacterRendererMaterialSettings[i].PresetMat.Length - 1);

                    if (CharacterRendererMaterialSettings[i].PresetMat.Length != 0)
                    {
                        // The preset asset goes into the slot directly, so it is shared with
                        // anything else using that material.
                        NowMaterial[CharacterRendererMaterialSettings[i].matID] = CharacterRendererMaterialSettings[i].PresetMat[CharacterRendererMaterialSettings[i].NowMatID];
                        CharacterRendererMaterialSettings[i].renderer.sharedMaterials = NowMaterial;
                    }
                }
            }
        }

        /// <summary>
        /// Reads renderMaterials, so it needs Start to have run first.
        /// </summary>
        public void InitializeMaterialColor()
        {
            for (int i = 0; i < ColorChangeMaterialSettings.Length; i++)
            {
                if (ColorChangeMaterialSettings[i].renderer != null)
                {
                    ColorChangeMaterialSettings[i].renderMaterials[ColorChangeMaterialSettings[i].matID].SetColor(PropertyName, ColorChangeMaterialSettings[i].PresetColor[ColorChangeMaterialSettings[i].OriginColorID]);
                    ColorChangeMaterialSettings[i].NowColorID = ColorChangeMaterialSettings[i].OriginColorID;
                }
            }
        }

        /// <summary>
        /// Unlike ChangeCurrentMaterial, this applies the colour at once. With 4 colours, ID 9
        /// becomes 3.
        /// </summary>
        public void ChangeCurrentMatColor(int targetID, int ID)
        {
            if (ColorChangeMaterialSettings.Length != 0)
            {
                if (ColorChangeMaterialSettings[targetID].PresetColor.Length != 0 && ColorChangeMaterialSettings[targetID].renderer != null)
                {
                    ID = Mathf.Clamp(ID, 0, ColorChangeMaterialSettings[targetID].PresetColor.Length - 1);
                    ColorChangeMaterialSettings[targetID].NowColorID = ID;

                    ColorChangeMaterialSettings[targetID].renderMaterials[ColorChangeMaterialSettings[targetID].matID].SetColor(PropertyName, ColorChangeMaterialSettings[targetID].PresetColor[ID]);
                }
            }
        }


        public void Start()
        {
            for (int i = 0; i < ColorChangeMaterialSettings.Length; i++)
            {
                // The Inspector value of NowColorID becomes the origin before any change.
                ColorChangeMaterialSettings[i].OriginColorID = ColorChangeMaterialSettings[i].NowColorID;
                // An entry left without a renderer is skipped, as in the other loops.
                if (ColorChangeMaterialSettings[i].renderer != null) { ColorChangeMaterialSettings[i].renderMaterials = ColorChangeMaterialSettings[i].renderer.materials; }
            }

            // Materials first, then colours, both from the Inspector state.
            if (OnStart)
            {
                ApplyCurrentMaterial();
                InitializeMaterialColor();
            }
        }

        public void Update()
        {

        }

        #region CharaMaterialChanger control method
        //返すのは基本的にはスモックとして切り替えてるマテリアルと、
        //感情シェイプのリストがあるassign[0]の、マテリアルのインデックスになる想定
        //エラーハンドリングで-1のほうが何かのミスもあるかもしれない
        public int GetNowMatID()
        {
            if (CharacterRendererMaterialSettings.Length == 0)
            {
                return -1;
            }
            // Only entry 0 is read, even when several entries exist.
            return CharacterRendererMaterialSettings[0].NowMatID;
        }
        /// <summary>
        /// Same ID for every entry, clamped per entry: with 2 and 5 presets, ID 3 stores 1 and 3.
        /// Nothing shows until ApplyCurrentMaterial.
        /// </summary>
        public void SetNowMatID(int ID)
        {
            for (int i = 0; i < CharacterRendererMaterialSettings.Length; i++)
            {
                ChangeCurrentMaterial(i, ID);
            }
        }

        /// <summary>
        /// Wraps from the last preset to 0, so index 2 of 3 becomes 0. ApplyCurrentMaterial then
        /// refreshes every entry, not only ID.
        /// </summary>
        public void ToggleUpMaterialPreset(int ID)
        {
            int next = CharacterRendererMaterialSettings[ID].NowMatID;             //現在のインデックスを取得
            next++;                                                       //インクリメント
            if (next > CharacterRendererMaterialSettings[ID].PresetMat.Length - 1) { next = 0; }//限界を超えたら戻す
            ChangeCurrentMaterial(ID,next);//適用：変数書き換え
            ApplyCurrentMaterial();//マテリアルを実際に切り替える
        }
        /// <summary>
        /// Wraps from 0 to the last preset, so 0 of 3 becomes 2.
        /// </summary>
        public void ToggleDownMaterialPreset(int ID)
        {
            int next = CharacterRendererMaterialSettings[ID].NowMatID;             //現在のインデックスを取得
            next--;                                                       //デクリメント
            if (next < 0) { next = CharacterRendererMaterialSettings[ID].PresetMat.Length - 1; }//限界を超えたら戻す
            ChangeCurrentMaterial(ID, next);//適用：変数書き換え
            ApplyCurrentMaterial();//マテリアルを実際に切り替える
        }

        /// <summary>
        /// Colour version of the material toggle; ChangeCurrentMatColor applies the wrapped index
        /// to the material at once.
        /// </summary>
        public void ToggleUpMatColorPreset(int ID)
        {
            int next = ColorChangeMaterialSettings[ID].NowColorID;             //現在のインデックスを取得
            next++;                                                       //インクリメント
            if (next > ColorChangeMaterialSettings[ID].PresetColor.Length - 1) { next = 0; }//限界を超えたら戻す
            ChangeCurrentMatColor(ID, next);//適用：色変数書き換え
        }
        public void ToggleDownMatColorPreset(int ID)
        {
            int next = ColorChangeMaterialSettings[ID].NowColorID;             //現在のインデックスを取得
            next--;                                                       //デクリメント
            if (next < 0) { next = ColorChangeMaterialSettings[ID].PresetColor.Length - 1; }//限界を超えたら戻す
            ChangeCurrentMatColor(ID, next);//適用：色変数書き換え
        }

        #endregion


    }
}
