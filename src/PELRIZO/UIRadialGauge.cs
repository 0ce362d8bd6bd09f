/*
 * Drives a radial gauge from a value and a maximum. The value becomes a fill fraction that sets a
 * mask image's fillAmount, and the same fraction picks a colour from a gradient for the gauge
 * image. Awake falls back to this object's Image for any missing image field, and every public
 * method returns early if either image is still missing. Start records the gauge image's
 * fillAmount as the full span of the dial.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELRIZO
{
    public class UIRadialGauge : MonoBehaviour
    {
        private bool Availabe = false;

        [SerializeField, Header("ゲージ用画像"), Tooltip("colorGradientが適用されるのはこの画像です。")]
        private Image healthImage;
        [SerializeField, Header("ゲージマスク用画像"), Tooltip("valueでfillAmountが増減するのはこの画像です")]
        private Image MaskImage;
        [SerializeField, Header("ゲージ着色グラデーション"), Tooltip("")]
        private Gradient colorGradient;
        [Range(0, 1), Tooltip("スライダー表示割合(0-1)")]
        private float healthPercentage = 1f;
        [SerializeField, Header("現在値"), Tooltip("現在値")]
        private float Value;
        [SerializeField, Header("最大値")]
        private float MaxValue = 100f;
        [SerializeField, Header("円形ゲージのFill Amount補正"), Tooltip("Fill Amountはゲージ用画像の表示範囲を調整します。healthImageのFill Amountを参照します")]
        private float Adjustfillamount;

        //=================================================================================================

        private void Awake()
        {
            Availabe = false;
            if (healthImage == null)
            {
                healthImage = GetComponent<Image>();
            }
            if (MaskImage == null)
            {
                MaskImage = GetComponent<Image>();
            }
            // Availability is decided after the GetComponent fallback, so a gauge with an Image of
            // its own works even when the image fields are left blank.
            if (healthImage == null || MaskImage == null)
            {
                Availabe = false;
            }
            else
            {
                Availabe = true;
            }
        }

        private void Start()
        {
            // Replaces the Inspector value of Adjustfillamount, so the gauge image's fill setting
            // defines the span. Calls made before Start use the Inspector value.
            Adjustfillamount = healthImage.fillAmount;
        }

        public void SetMaxValue(float maxval)
        {
            if (!Availabe) { return; }
            // Non-positive maxima are ignored, which also keeps the division in SetGaugeValue away
            // from zero.
            if (maxval <= 0) { return; }
            MaxValue = maxval;
            SetGaugeValue(Value);
        }

        public void SetGaugeValue(float value)
        {
            if (!Availabe) { return; }
            Value = value;
            // The fraction grows as the value falls. With MaxValue 100, Value 25 and a span of 1
            // it is 0.75; values outside 0 to MaxValue are clamped first.
            healthPercentage = ((MaxValue - Mathf.Clamp(Value, 0, MaxValue)) * Adjustfillamount) / MaxValue;
            ApplyGauge();
        }

        public void ResetGauge()
        {
            if (!Availabe) { return; }
            Value = MaxValue;
            // A full value means an empty mask; ResetGaugeEmpty does the opposite with the whole
            // span.
            healthPercentage = 0f;
            ApplyGauge();
        }

        public void ResetGaugeEmpty()
        {
            if (!Availabe) { return; }
            Value = 0;
            healthPercentage = Adjustfillamount;
            ApplyGauge();
        }

        public void ApplyGauge()
        {
            if (!Availabe) { return; }

            // The gradient is sampled at the mask fraction, so its left end is the colour shown at
            // full value.
            Color gredientcolor = colorGradient.Evaluate(healthPercentage);
            if (MaskImage != null)
            {
                MaskImage.fillAmount = healthPercentage;
            }
            if (healthImage != null)
            {
                healthImage.color = gredientcolor;
            }
        }


    }
}
