/*
 * Each call puts one material from the list on every listed skinned mesh renderer, then moves on
 * to the next material, wrapping around at the end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CombatGirlsCharacterPack
{
    // キャラクタのマテリアルをリストの順番に基づいて連続して変更する機能を提供するクラス
    public class MaterialChanger : MonoBehaviour
    {
        [SerializeField] private List<SkinnedMeshRenderer> characterMeshRenderers; // キャラクタのスキンメッシュレンダラーのリスト
        [SerializeField] private List<Material> materials; // マテリアルのリスト
        private int currentMaterialIndex = 0; // 現在のマテリアルのインデックス
        
        // 登録されたマテリアルに基づいてキャラクタのマテリアルを変更するメソッド
        public void ChangeMaterial()
        {
            if (materials.Count == 0 || characterMeshRenderers.Count == 0)
                return; // マテリアルのリストが空、またはキャラクタのスキンメッシュレンダラーのリストが空なら何もしない

            foreach (var meshRenderer in characterMeshRenderers)
            {
                // 現在のインデックスのマテリアルに変更する
                meshRenderer.material = materials[currentMaterialIndex];
            }
            
            // With 3 materials the index runs 0, 1, 2, 0. The early return above rules out a
            // modulo by zero.
            currentMaterialIndex = (currentMaterialIndex + 1) % materials.Count; // インデックス更新
        }
    }
}
