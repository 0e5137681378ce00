/*
 * Swaps the held model on the ninja between a golf club and a weapon. Each swap plays an
 * animation, shows the matching socket and destroys any model already held before loading a new
 * one from Resources. SetIdle hides both sockets but leaves their models in place.
 */
using UnityEngine;
using TelreRex;
using TelreRex.Data;

public class NinjaModelController : MonoBehaviour
{
    [Header("References")]
    public Transform clubSocket;
    public Transform weaponSocket;
    public Animator anim;

    GameObject currentClubModel;
    GameObject currentWeaponModel;

    void Start()
    {
    }

    public void SetClub(GolfClub clubInfo)
    {
        anim.CrossFade("Waggle", .01f);

        clubSocket.gameObject.SetActive(true);

        if (currentClubModel)
        {
            Destroy(currentClubModel);
        }

        if (currentWeaponModel)
        {
            Destroy(currentWeaponModel);
        }

        if (clubSocket)
        {
            // Club models are first looked up by the item's own id, so a club without its own
            // model falls back to a default.
            GameObject clubPrefab = Resources.Load<GameObject>("ClubModels/" + clubInfo.ItemId);

            if (!clubPrefab)
            {
                // The fallback picks a per-type default. A type not listed here, or a default that
                // fails to load, falls through to DefaultClub below.
                switch (clubInfo.ClubType)
                {
                    case ClubType.Driver:
                        clubPrefab = Resources.Load<GameObject>("ClubModels/DefaultDriver");
                        break;

                    case ClubType.Wood:
                        clubPrefab = Resources.Load<GameObject>("ClubModels/DefaultWood");
                        break;

                    case ClubType.Iron:
                        clubPrefab = Resources.Load<GameObject>("ClubModels/DefaultIron");
                        break;

                    case ClubType.NinjaIron:
                        clubPrefab = Resources.Load<GameObject>("ClubModels/DefaultNinjaIron");
                        break;

                    case ClubType.Wedge:
                        clubPrefab = Resources.Load<GameObject>("ClubModels/DefaultWedge");
                        break;

                    case ClubType.Putter:
                        clubPrefab = Resources.Load<GameObject>("ClubModels/DefaultPutter");
                        break;
                }

                if (!clubPrefab)
                {
                    clubPrefab = Resources.Load<GameObject>("ClubModels/DefaultClub");
                }
            }

            // Passing false keeps the prefab's local position and rotation relative to the socket,
            // so it sits in the hand rather than at its world pose.
            currentClubModel = Instantiate(clubPrefab, clubSocket, false);
        }
    }

    public void SetWeapon(Weapon weapon)
    {
        anim.CrossFade("Idle", .01f);

        weaponSocket.gameObject.SetActive(true);

        if (currentClubModel)
        {
            Destroy(currentClubModel);
        }

        if (currentWeaponModel)
        {
            Destroy(currentWeaponModel);
        }

        if (weaponSocket)
        {
            // Weapons have no fallback; the model is loaded only by the weapon's item id.
            GameObject weaponPrefab = Resources.Load<GameObject>("WeaponModels/" + weapon.ItemId);
            currentClubModel = Instantiate(weaponPrefab, weaponSocket, false);
        }
    }

    public void SetIdle()
    {
        if (clubSocket)
        {
            clubSocket.gameObject.SetActive(false);
        }

        if (weaponSocket)
        {
            weaponSocket.gameObject.SetActive(false);
        }

        anim.CrossFade("Idle", .01f);
    }
}
