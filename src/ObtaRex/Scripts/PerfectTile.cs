/*
 * Spreads an expanding flat tile effect that destroys itself after Duration seconds. Each instance
 * grows on x and z, and every ChildTimeMax seconds it spawns a copy from the Child prefab at its
 * current position and scale. Live instances sit in a static list, so Clear can end them all on
 * their next Update.
 */
namespace ObtaRex.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PerfectTile : MonoBehaviour
    {
        [Header("References")]
        public GameObject Child;

        [Header("Properties")]
        public float ChildTime;
        private static List<PerfectTile> List { get; set; }

        [Header("Attributes")]
        public float Duration = 0.5f;
        public float Speed = 0.1f;
        public float ChildTimeMax = 0.1f;
        public float ChildSpeed = 1.5f;

        static PerfectTile()
        {
            List = new List<PerfectTile>();
        }

        public void Awake()
        {
            List.Add(this);
        }

        public void Update()
        {
            this.transform.localScale += new Vector3(1f, 0f, 1f) * this.Speed * Time.deltaTime;

            this.Duration -= Time.deltaTime;
            if (this.Duration <= 0f)
            {
                List.Remove(this);
                Destroy(this.gameObject);
            }

            // ChildTime starts at zero unless set, so the first copy appears on the first frame;
            // adding ChildTimeMax instead of resetting the timer keeps the spacing even.
            this.ChildTime -= Time.deltaTime;
            if (this.ChildTime <= 0f)
            {
                this.ChildTime += this.ChildTimeMax;
                if (this.Child != null)
                {
                    var child = Create(this.Child, this.transform.position, this.transform.localScale);
                    child.Speed = this.ChildSpeed;
                    // Each copy is slower than the last: 1.5, then 0.75, then 0.375 units of
                    // growth per second.
                    this.ChildSpeed /= 2f;
                }
            }
        }

        public void OnDestroy()
        {
            List.Remove(this);
        }

        public static PerfectTile Create(GameObject prefab, Vector3 position, Vector3 scale)
        {
            var controller = Instantiate(prefab).GetComponent<PerfectTile>();
            controller.transform.position = position;
            controller.transform.localScale = scale;
            return controller;
        }

        public static void Clear()
        {
            foreach (var controller in List)
            {
                controller.Duration = 0f;
            }
        }
    }
}
