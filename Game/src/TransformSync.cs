/*
 * Keeps a player's ninja in step across the network in multiplayer until the game ends. The local
 * player's copy sends its position and rotation at most tickRate times a second, and only when it
 * has moved or turned. Remote copies queue the samples passed to Sync, stamped with their arrival
 * time, then UpdateRemotePlayer steps through the queue and blends between consecutive samples.
 * Both the golf and running ninjas are moved, so whichever one is shown follows the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class TransformSync : MonoBehaviour
{
    [SerializeField]
    int tickRate = 5;
    [SerializeField]
    float moveThreshold = 0.01f;

    float tickTime;
    float timeElapsed;

    TimedPosition nextPos;
    TimedPosition currentPos;

    readonly Queue<TimedPosition> positions = new Queue<TimedPosition>();

    float interpolateTime;

    RunningBehavior runNinja;
    GolfNinjaBehavior golfNinja;
    GamePlayer gamePlayer;

    bool isLocalPlayer;

    void Start()
    {
        runNinja = this.GetComponentInChildren<RunningBehavior>();
        golfNinja = this.GetComponentInChildren<GolfNinjaBehavior>();
        gamePlayer = this.GetComponentInChildren<GamePlayer>();

        // With the default tickRate of 5, a sample goes out at most every 0.2 seconds.
        tickTime = 1f / tickRate;
        isLocalPlayer = this.IsLocalPlayer();
    }

    private void Update()
    {
        if (!CommandLineArgs.IsMultiplayer || gamePlayer.IsGameOver)
            return;

        if (isLocalPlayer)
        {
            UpdateLocalPlayer();
        }
        else
        {
            UpdateRemotePlayer();
        }
    }

    private void UpdateLocalPlayer()
    {
        timeElapsed += Time.deltaTime;

        if (timeElapsed >= tickTime)
        {
            timeElapsed = 0;

            Vector3 pos;
            Vector3 rot;
            
            //check mode
            //set rot & pos to the correct mode

            if (gamePlayer.GameMode == NinjaGameMode.Golf)
            {
                // In golf mode the rotation comes from the golf ninja's parent, which is also what
                // UpdateRemotePlayer rotates on remote copies.
                pos = golfNinja.transform.position;
                rot = golfNinja.parent.transform.rotation.eulerAngles;
            }
            else
            {
                pos = runNinja.transform.position;
                rot = runNinja.transform.rotation.eulerAngles;
            }
            
            
            
            // Skips the send when the ninja moved less than moveThreshold and did not turn, so a
            // still player sends nothing.
            if (Vector3.Distance(pos, lastPosition) >= moveThreshold || rot != lastRotation)
            {
                NetworkPlayer.LocalNetworkPlayer.CmdSyncTransform(pos, rot);
                lastPosition = pos;
                lastRotation = rot;
            }
        }
    }

    public void UpdateRemotePlayer()
    {
        //set jump if needed
        if (runNinja.IsJumping())
        {
            runNinja.UpdateJump();
        }

        //set attack if needed
        if (runNinja.IsAttacking())
        {
            runNinja.UpdateAttacking();
        }

        if (positions.Count == 0)
        {
            return;
        }

        // The first sample only sets the starting point and the interpolation clock; movement
        // starts once a second sample is available.
        if (currentPos == null)
        {
            currentPos = positions.Dequeue();
            interpolateTime = currentPos.timestamp;
            return;
        }

        // Skips samples that are already behind interpolateTime. If the queue runs dry first,
        // nothing moves this frame.
        while (nextPos == null || nextPos.timestamp < interpolateTime)
        {
            if (positions.Count == 0)
            {
                return;
            }

            if (nextPos != null)
            {
                currentPos = nextPos;
            }

            nextPos = positions.Dequeue();
        }

        // t divides by tickTime, which assumes samples are one tick apart. Example: currentPos
        // stamped at 10.0, interpolateTime 10.1 and tickTime 0.2 give t = 0.5, so the ninja is
        // placed halfway between the two samples.
        float t = (interpolateTime - currentPos.timestamp) / tickTime;

        //set new position
        golfNinja.transform.position = Vector3.Lerp(currentPos.position, nextPos.position, t);
        runNinja.transform.position = Vector3.Lerp(currentPos.position, nextPos.position, t);

        //set anim to running is player is moving
        bool isMoving = Vector3.Distance(nextPos.position, currentPos.position) > 0.01f;
        runNinja.UpdateRemotePlayerAnims(isMoving);

        //set new rotation
        golfNinja.parent.transform.rotation = Quaternion.Lerp(Quaternion.Euler(currentPos.rotation), Quaternion.Euler(nextPos.rotation), t);
        runNinja.transform.rotation = Quaternion.Lerp(Quaternion.Euler(currentPos.rotation), Quaternion.Euler(nextPos.rotation), t);

        interpolateTime += Time.deltaTime;

        // Once the blend has reached the next sample, it becomes the start point, and the loop
        // above fetches a new target.
        if (t >= 1)
        {
            currentPos = nextPos;
            nextPos = null;
        }
    }

    public void Sync(Vector3 position, Vector3 rotation)
    {
        // The local player's copy sends its position and never applies incoming samples.
        if (isLocalPlayer)
        {
            return;
        }

        var timedPos = new TimedPosition()
        {
            position = position,
            rotation = rotation,
            timestamp = Time.time
        };

        positions.Enqueue(timedPos);
    }

    private partial class TimedPosition
    {
        /// <summary>
        /// Set to Time.time when Sync receives the sample, so spacing reflects arrival time rather
        /// than send time.
        /// </summary>
        public float timestamp;
    }
}
