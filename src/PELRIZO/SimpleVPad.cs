/*
 * On-screen joystick. Pointer down and drag turn the pointer's offset from the background's center
 * into a vector within the unit circle and move the handle to match. Pointer up returns both to
 * zero, and GetPadxy reports the current vector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PELRIZO
{
    public class SimpleVPad : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField]
        private RectTransform handle = default;
        [SerializeField]
        private RectTransform background = default;

        [SerializeField] private float handleRange = 1;
        [SerializeField] private Vector2 input = Vector2.zero;
        private float deadZone = 0;

        private Canvas canvas;
        private Camera cam;

        void Start()
        {
            canvas = GetComponentInParent<Canvas>();

            var center = new Vector2(0.5f, 0.5f);
            handle.anchorMin = center;
            handle.anchorMax = center;
            handle.pivot = center;
            handle.anchoredPosition = Vector2.zero;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            cam = null;

            // Screen-space overlay canvases convert with a null camera; camera-space canvases use
            // the canvas camera.
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                cam = canvas.worldCamera;
            }

            var bgPos = RectTransformUtility.WorldToScreenPoint(cam, background.position);
            var bgRange = background.sizeDelta / 2;

            input = eventData.position - bgPos;
            // Divides by half the background size in screen pixels. With a 200x200 background at
            // scale 1, a pointer 50 pixels right gives (0.5, 0), and 150 pixels right gives (1.5,
            // 0), which the next step clamps to (1, 0).
            input = (input / (bgRange * canvas.scaleFactor));

            if (input.magnitude > deadZone)
            {
                if (input.magnitude > 1)
                {
                    input = input.normalized;
                }
            }
            else
            {
                input = Vector2.zero;
            }

            // The component-wise product maps the vector back to background units, scaled by
            // handleRange.
            handle.anchoredPosition = input * bgRange * handleRange;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            input = Vector2.zero;
            handle.anchoredPosition = Vector2.zero;
        }

        public Vector2 GetPadxy()
        {
            return input;
        }
    }
}
