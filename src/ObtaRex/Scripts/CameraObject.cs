/*
 * Moves and turns a camera object each frame so it follows the tile stack. Move eases the camera
 * toward the tile at index 1 of Stack.Current.Tiles, at a height equal to the score. Update keeps
 * a yaw that spins without end, and it eases the camera back to its starting rotation whenever
 * Stack.Current.IsRunning is true.
 */
namespace ObtaRex.Scripts
{
    using System.Linq;
    using UnityEngine;

    public class CameraObject : MonoBehaviour
    {
        [Header("Properties")]
        public Quaternion RotationStart;
        public Quaternion RotationCurrent;

        [Header("References")]
        public GameObject Camera;

        [Header("Attributes")]
        public float Speed = 5f;
        public float RotationSpeed = 10f;

        public void Awake()
        {
            // Camera must be assigned before Awake; both rotations start from its current
            // orientation.
            this.RotationStart = this.Camera.transform.rotation;
            this.RotationCurrent = this.Camera.transform.rotation;
        }

        public void Update()
        {
            this.Move();

            // Adds RotationSpeed degrees of yaw per second, e.g. 10 × 0.02 s = 0.2° per frame, and
            // keeps spinning even while the game runs.
            this.RotationCurrent *= Quaternion.Euler(0f, this.RotationSpeed * Time.deltaTime, 0f);

            if (Stack.Current.IsRunning)
            {
                this.Camera.transform.rotation = Quaternion.Slerp(
                    this.Camera.transform.rotation,
                    this.RotationStart,
                    this.RotationSpeed * Time.deltaTime);
            }
            else
            {
                // Eases from the camera's rotation toward the spinning RotationCurrent.
                this.Camera.transform.rotation = Quaternion.Slerp(
                    this.Camera.transform.rotation,
                    this.RotationCurrent,
                    this.RotationSpeed * Time.deltaTime);
            }
        }

        private void Move()
        {
            var top = Stack.Current.Tiles.ElementAt(1);
            var targetPosition = new Vector3(
                top.transform.position.x,
                Stack.Current.Score,
                top.transform.position.z);
            this.Camera.transform.position = Vector3.Slerp(
                this.Camera.transform.position,
                targetPosition,
                this.Speed * Time.deltaTime);
        }
    }
}
