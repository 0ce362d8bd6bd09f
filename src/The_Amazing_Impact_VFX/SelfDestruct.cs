/*
 * Destroys its GameObject once the frame time summed in Update passes selfdestruct_in seconds.
 */
using UnityEngine;

namespace The_Amazing_Impact_VFX
{
    public class SelfDestruct : MonoBehaviour
    {
        public float selfdestruct_in = 4f;
        float Destroycount;
        // Update is called once per frame
        public void Update()
        {
            Destroycount = Destroycount + Time.deltaTime;
            if (Destroycount > selfdestruct_in)
            {
                Destroy(gameObject);
            }
        }
    }
}
