/*
 * Plays one randomly chosen clip through its AudioSource when it starts, then destroys its own
 * GameObject once DestroyTimer seconds have passed.
 */
using UnityEngine;
//生成時にランダムな音を1度再生し、一定時間後に自身を破棄する

namespace PELRIZO
{
    [RequireComponent(typeof(AudioSource))]
    public class SEPut : MonoBehaviour
    {
        [SerializeField]
        private AudioSource audioSource;
        [SerializeField, Header(""), Tooltip("")]
        private AudioClip[] SE_Random;


        public void Awake()
        {
            // Replaces any Inspector assignment with this object's AudioSource, which
            // RequireComponent keeps present.
            audioSource = gameObject.GetComponent<AudioSource>();
        }

        public void Start()
        {
            if ((audioSource != null) && (SE_Random.Length != 0))
            {
                // The integer form of Random.Range excludes its upper bound, so any index from 0
                // to Length - 1 can be picked.
                audioSource.PlayOneShot(SE_Random[Random.Range(0, SE_Random.Length)]);
            }
        }

        public float DestroyTimer = 4.0f;
        private float Destroycount;

        public void Update()
        {

            Destroycount += Time.deltaTime;

            if (Destroycount > DestroyTimer)
            {
                Destroy(gameObject);
            }
        }
    }
}
