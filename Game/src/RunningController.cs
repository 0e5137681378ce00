/*
 * Runs the per-frame proximity logic for the running mode around one runner. Pickups and enemies
 * register themselves; each frame Update collects pickups near ninjaRef, spawns waiting enemies
 * once the runner comes close enough, and pushes spawned, living enemies apart from each other and
 * from the runner. The query methods find the nearest living enemy, or the nearest target inside a
 * direction cone. The enemy logic is skipped until SetRunNinja sets runNinja.
 */
using System.Collections.Generic;
using TelreRex;
using UnityEngine;

public class RunningController : MonoBehaviour
{
    public GameObject ninjaRef;
    RunningBehavior runNinja;

    public float rotationInc;
    List<PickupController> pickups;
    public List<EnemyNinjaBehavior> enemies = new List<EnemyNinjaBehavior>();

    public GameController gameController;

    float rotationSeed;

    MainController mainController;

    string currentSubLevel;
    bool waitingForCallback;

    void Start()
    {
        mainController = FindObjectOfType<MainController>();
        gameController = FindObjectOfType<GameController>();
    }

    /// <summary>
    /// A networked round's runner comes with the player's network object, not the scene, so the
    /// running player's runner is the one the enemies and pickups measure from.
    /// </summary>
    public void SetRunNinja(RunningBehavior runner)
    {
        runNinja = runner;
        ninjaRef = runner.gameObject;
    }

    void Update()
    {
        if (ninjaRef != null && pickups != null)
        {
            // Removals are applied after the loop because a List cannot change while foreach walks
            // it.
            List<PickupController> remove = new List<PickupController>();
            foreach (PickupController p in pickups)
            {
                if (p == null)
                {
                    remove.Add(p);
                    continue;
                }
                Vector3 dis = p.transform.position - ninjaRef.transform.position;
                // Only pickups from 6 below to 12 above the runner count; distance is then
                // horizontal, so one 5 up and 10 across measures 10 and is taken.
                if (dis.y >= 12f || dis.y <= -6f) continue;
                dis.y = 0;
                if (dis.magnitude < 12f)
                {
                    GetPickup(p);
                    remove.Add(p);
                }
            }

            foreach (PickupController p in remove)
                pickups.Remove(p);
        }

        if (runNinja != null)
        {
            Vector3 dis;
            foreach (EnemyNinjaBehavior e in enemies)
            {
                // Only unspawned enemies are checked; a BombGopher spawns within 600 horizontal
                // units of its start point, any other type within 200.
                if (e.IsSpawned()) continue;
                dis = e.startingPos - runNinja.transform.position;
                dis.y = 0f;
                if (dis.magnitude < 600 && e.type == EnemyNinjaBehavior.EnemyType.BombGopher)
                    e.PoofSpawn();
                else if (dis.magnitude < 200f)
                    e.PoofSpawn();
            }

            // Pairs of spawned, living enemies under 16 apart are each pushed out by the overlap
            // plus 0.1; at 10 apart each moves 6.1, ending 22.2 apart, so the reverse visit of the
            // pair does nothing.
            foreach (EnemyNinjaBehavior e in enemies)
            {
                if (!e.IsSpawned() || e.IsDead()) continue;
                foreach (EnemyNinjaBehavior e1 in enemies)
                {
                    if (!e1.IsSpawned() || e1.IsDead()) continue;
                    if (e == e1) continue;
                    dis = e1.transform.position - e.transform.position;
                    dis.y = 0;
                    if (dis.magnitude < 16f)
                    {
                        float moveOutBy = 16f - dis.magnitude + 0.1f;
                        e.transform.position -= dis.normalized * moveOutBy;
                        e1.transform.position += dis.normalized * moveOutBy;
                    }
                }

                // The runner never moves; the enemy alone is pushed to 8.1 horizontal units away.
                dis = runNinja.transform.position - e.transform.position;
                dis.y = 0;
                if (dis.magnitude < 8f)
                {
                    float moveOutBy = 8f - dis.magnitude + 0.1f;
                    e.transform.position -= dis.normalized * moveOutBy;
                }
            }
        }
    }

    /// <summary>
    /// Compares full 3D distance over living enemies and returns Vector3.zero when none qualifies.
    /// </summary>
    public Vector3 GetClosestEnemyPos(Vector3 p)
    {
        float dist = 999999;
        Vector3 t;
        Vector3 pos = Vector3.zero;
        foreach (EnemyNinjaBehavior e in enemies)
        {
            t = e.transform.position - p;
            if (t.magnitude < dist && !e.IsDead())
            {
                dist = t.magnitude;
                pos = e.transform.position;
            }
        }
        return pos;
    }

    /// <summary>
    /// With a unit t, a threshold of 0.5 keeps targets within 60 degrees of t. Enemies are measured
    /// at startingPos rather than their current position, picked-up pickups are skipped, the
    /// nearest of both sets wins, and Vector3.zero means nothing qualified.
    /// </summary>
    public Vector3 GetClosestEnemyPosWithinCone(Vector3 p, Vector3 t, float threshold)
    {
        float dist = 999999;
        Vector3 v;
        Vector3 pos = Vector3.zero;
        foreach (EnemyNinjaBehavior e in enemies)
        {
            v = e.startingPos - p;
            if (v.magnitude < dist && !e.IsDead() && Vector3.Dot(v.normalized, t) > threshold)
            {
                dist = v.magnitude;
                pos = e.startingPos;
            }
        }
        if (pickups != null)
        {
            foreach (PickupController pick in pickups)
            {
                v = pick.transform.position - p;
                if (v.magnitude < dist && !pick.pickedUp && Vector3.Dot(v.normalized, t) > threshold)
                {
                    dist = v.magnitude;
                    pos = pick.transform.position;
                }
            }
        }
        return pos;
    }

    /// <summary>
    /// Each new pickup gets the current rotationSeed, which then grows by rotationInc, so
    /// rotationInc 0.3 gives seeds 0, 0.3, 0.6; duplicates are ignored.
    /// </summary>
    public void RegisterPickup(PickupController p)
    {
        if (pickups == null)
            pickups = new List<PickupController>();

        if (!pickups.Contains(p))
        {
            pickups.Add(p);
            p.GetComponent<PickupBehaviour>().SeedRotation(rotationSeed);
            p.SeedBobbing(rotationSeed);
            rotationSeed += rotationInc;
        }
    }

    /// <summary>
    /// Duplicates are ignored; a new enemy has PlaceBelowMap called once and becomes a candidate
    /// for the spawn check in Update.
    /// </summary>
    public void RegisterEnemy(EnemyNinjaBehavior e)
    {
        if (enemies == null)
            enemies = new List<EnemyNinjaBehavior>();

        if (!enemies.Contains(e))
        {
            enemies.Add(e);
            e.PlaceBelowMap();
        }
    }

    public GameObject GetMainNinja()
    {
        return ninjaRef;
    }

    /// <summary>
    /// Only colliders tagged Pickup are handled; all other tags are ignored.
    /// </summary>
    public void HitObject(Collider col)
    {
        string type = col.tag;
        switch (type)
        {
            case "Pickup":
                GetPickup(col.GetComponent<PickupController>());
                break;
            default:
                break;
        }
    }

    void GetPickup(PickupController pickup)
    {
        pickup.Pickup();
    }

    public void PickupCoin()
    {
    }
}
