/*
 * Toggles a UI clock: ShowClock enables the Image on this object and starts every pointer's
 * animation, and HideClock disables it and stops them. Start must run before either call, because
 * it caches that Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Clock : MonoBehaviour
{

        /// <summary>
        /// Each entry is started or stopped in array order, so a null entry makes the loop throw.
        /// </summary>
        public ClockPointer[] pointers;

        private Image clockImage;

        // Use this for initialization
        void Start()
        {
            clockImage = GetComponent<Image>();
        }
    
        // Update is called once per frame
        void Update()
        {
        }

        public void ShowClock()
        {
            clockImage.enabled = true;
            ShowAndStartPointers();
        }

        public void HideClock()
        {
            clockImage.enabled = false;
            HideAndStopPointers();
        }

        private void HideAndStopPointers()
        {
            for (int i = 0; i < pointers.Length; i++)
            {
                pointers[i].StopAnim();         
            }
        }

        private void ShowAndStartPointers()
        {
            for (int i = 0; i < pointers.Length; i++)
            {
                pointers[i].StartAnim();
            }
        }
}
