/*
 * Shows a combo multiplier label for a limited time. Show writes the text and turns on every child
 * object, and Update counts the timer down and turns the children off when it runs out.
 */
namespace ObtaRex.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class Combo : MonoBehaviour
    {
        [Header("Properties")]
        public float CurrentDuration;

        [Header("References")]
        public Text Value;
        public List<GameObject> Childs;

        [Header("Attributes")]
        public float Duration = 3f;

        public void Start()
        {
            foreach (var child in this.Childs)
            {
                child.SetActive(false);
            }
        }

        public void Update()
        {
            // Only a positive timer counts down, so after Hide sets it to zero the children stay
            // as they are.
            if (this.CurrentDuration > 0f)
            {
                this.CurrentDuration -= Time.deltaTime;

                if (this.CurrentDuration <= 0f)
                {
                    foreach (var child in this.Childs)
                    {
                        child.SetActive(false);
                    }
                }
            }
        }

        public void Show(int value)
        {
            // Show(3) displays "x3" and restarts the full Duration, e.g. 3 seconds.
            this.Value.text = "x" + value;
            this.CurrentDuration = this.Duration;

            foreach (var child in this.Childs)
            {
                child.SetActive(true);
            }
        }

        public void Hide()
        {
            this.CurrentDuration = 0f;

            foreach (var child in this.Childs)
            {
                child.SetActive(false);
            }
        }
    }
}
