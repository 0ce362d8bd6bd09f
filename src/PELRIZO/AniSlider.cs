/*
 * Drives the weight of one named Animator layer, caching the layer's index so each weight change
 * skips the name lookup.
 */
using UnityEngine;

namespace PELRIZO
{
    public class AniSlider : MonoBehaviour
    {

        [Header("")]
        [Tooltip("")]
        [SerializeField]
        private Animator animator;

        [Header("")]
        [Tooltip("")]
        [SerializeField]
        private string Layername = "Bsize";
        private int LayerIndex;

        private float slider = 0.4f;

        public void Awake()
        {
            LayerIndex = animator.GetLayerIndex(Layername);
        }


        public void SetLayerWeight(float a)
        {

            animator.SetLayerWeight(LayerIndex, a);

        }

        public void SetLayerName(string ln)
        {
            Layername = ln;
            // Re-resolves the index so later SetLayerWeight calls hit the new layer; Unity returns
            // -1 for an unknown layer name.
            LayerIndex = animator.GetLayerIndex(Layername);
        }

    }
}
