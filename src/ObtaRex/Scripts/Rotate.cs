/*
 * Spins a UI image clockwise around z at Speed degrees per second, 200 by default.
 */
namespace ObtaRex.Scripts
{
    using UnityEngine;
    using UnityEngine.UI;

    public class Rotate : MonoBehaviour
    {
        [Header("References")]
        public Image Image;

        [Header("Attributes")]
        public float Speed = 200f;

        public void Update()
        {
            this.Image.rectTransform.Rotate(0f, 0f, -this.Speed * Time.deltaTime);
        }
    }
}
