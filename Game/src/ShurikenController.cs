using UnityEngine;

/// <summary>
/// Shuriken ranged weapon. Uses the behaviour of RangedWeaponController as is.
/// </summary>
public class ShurikenController : RangedWeaponController
{
}
