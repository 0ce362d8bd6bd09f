/*
 * Accumulates time each physics step and, once it exceeds DestroyTime, hides or destroys the
 * object.
 */
using UnityEngine;

// 時間経過で消す
public class DestroyDelay : MonoBehaviour
{
    [SerializeField,Header("削除でなく隠す"),Tooltip("")]
    private bool Hide;
    public float DestroyTime;

    float Dcount = 0;
    // Start is called before the first frame update
private void Start()
    {
        if (DestroyTime <= 0)
        {
            // Zero or negative times become 0.1 seconds.
            DestroyTime = 0.1f;
        }
    }

private void FixedUpdate()
    {
        Dcount += Time.deltaTime;
        if (Dcount > DestroyTime)
        {
            // Resetting lets a hidden object, once reactivated, wait the full time again.
            Dcount = 0;
            if (Hide)
            {
                this.gameObject.SetActive(false);

            }
            else
            {
                Destroy(gameObject);

            }
        }
    }
}
