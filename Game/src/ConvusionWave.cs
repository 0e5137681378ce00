/*
 * Moves a wave back and forth along its forward axis at travelSpeed: it advances for forwardTime
 * seconds, then retreats for backwardsTime seconds, and repeats until the base class's damage or
 * lifetime check destroys it. _timer counts down the current phase and SwitchState flips the phase
 * when it runs out.
 */
using UnityEngine;

public class ConvusionWave : WaveController
{
        [Header("Convulsion Settings")]
        [SerializeField] float forwardTime;
        [SerializeField] float backwardsTime;

        float _timer;
        ConvulsionState _state;
        enum ConvulsionState
        {
                Forward,
                Backward
        }

        protected override void Start()
        {
                base.Start();
                // _state needs no setup because Forward is the enum's zero value, so the first
                // phase is forward and lasts forwardTime.
                _timer = forwardTime;
        }

        protected override void UpdateMovement()
        {
                if (_state == ConvulsionState.Forward)
                        Trans.position += Trans.forward * travelSpeed * Time.deltaTime;
                else
                        Trans.position -= Trans.forward * travelSpeed * Time.deltaTime;

                CheckDirection();
        }

        void CheckDirection()
        {
                _timer -= Time.deltaTime;

                if (_timer <= 0f)
                        SwitchState();
        }

        /// <summary>
        /// Reloads the timer with the new phase's full length, so forwardTime 2 and backwardsTime 1
        /// give 2 seconds out, 1 second back, and so on.
        /// </summary>
        void SwitchState()
        {
                if (_state == ConvulsionState.Forward)
                {
                        _state = ConvulsionState.Backward;
                        _timer = backwardsTime;
                }
                else
                {
                        _state = ConvulsionState.Forward;
                        _timer = forwardTime;
                }
        }
}
