/*
 * Moves the wave straight along its forward axis at travelSpeed units per second.
 */
using UnityEngine;

public class StandardWaveController : WaveController
{
        protected override void UpdateMovement()
        {
                Trans.position += Trans.forward * travelSpeed * Time.deltaTime;
        }
}
