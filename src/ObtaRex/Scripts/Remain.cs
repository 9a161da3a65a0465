/*
 * Keeps an object alive for Duration seconds, 10 by default, then destroys it. Instances join a
 * static list in Awake and leave it when destroyed, so Clear can zero every timer and have each
 * object destroyed on its next Update.
 */
namespace ObtaRex.Scripts
{
    using System.Collections.Generic;
    using UnityEngine;

    public class Remain : MonoBehaviour
    {
        [Header("Attributes")]
        public float Duration = 10f;
        private static List<Remain> List { get; set; }

        static Remain()
        {
            List = new List<Remain>();
        }

        public void Awake()
        {
            List.Add(this);
        }

        public void Update()
        {
            this.Duration -= Time.deltaTime;
            if (this.Duration <= 0f)
            {
                List.Remove(this);
                Destroy(this.gameObject);
            }
        }

        public void OnDestroy()
        {
            List.Remove(this);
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
