/*
 * Flies UI coin objects from an origin to a destination object and destroys them on arrival.
 * Create instantiates a prefab under a parent and sets its start point and target. Every coin
 * joins a static list in Awake and leaves it on arrival or destruction, so Clear can snap all live
 * coins to their destinations.
 */
namespace ObtaRex.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Coin : MonoBehaviour
    {
        [Header("Properties")]
        public GameObject Destiny;
        private static List<Coin> List { get; set; }

        [Header("Attributes")]
        public float Speed = 10f;
        public float RotationSpeed = 500f;

        private RectTransform RectTransform => this.GetComponent<RectTransform>();

        static Coin()
        {
            List = new List<Coin>();
        }

        public void Awake()
        {
            List.Add(this);
        }

        public void Update()
        {
            // Speed grows about 1.7% per frame at 60 fps, so the Slerp factor Speed × deltaTime
            // soon reaches 1 and the coin lands exactly.
            this.Speed *= 1f + Time.deltaTime;

            this.transform.position = Vector3.Slerp(
                this.transform.position,
                this.Destiny.transform.position,
                this.Speed * Time.deltaTime);

            this.transform.Rotate(0f, 0f, -this.RotationSpeed * Time.deltaTime);

            // Unity's Vector3 equality allows a tiny tolerance; coins snapped by Clear are removed
            // here on their next Update.
            if (this.transform.position == this.Destiny.transform.position)
            {
                List.Remove(this);
                Destroy(this.gameObject);
            }
        }

        public void OnDestroy()
        {
            List.Remove(this);
        }

        public static Coin Create(Transform parent, GameObject prefab, GameObject origin, GameObject destiny)
        {
            var coin = Instantiate(prefab).GetComponent<Coin>();
            coin.transform.SetParent(parent, false);
            coin.transform.position = origin.transform.position;
            coin.Destiny = destiny;
            return coin;
        }

        public static void Clear()
        {
            foreach (var coin in List)
            {
                coin.transform.position = coin.Destiny.transform.position;
            }
        }
    }
}
