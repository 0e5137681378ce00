/*
 * Draws the ranged-attack HUD for the local player: a crosshair over the current target, charge
 * pips and a cooldown fill, all polled each frame from the player's ranged attack controller.
 * Start must find the local player, since every update reads that controller.
 */
using UnityEngine;
using TelreRex.Data;

public class TargetReticleController : MonoBehaviour
{
    private RangedAttackController _rangedAttackController;
    private Camera _camera;

    [Header("References")]
    [SerializeField] UnityEngine.UI.Image crosshair;
    [SerializeField] GameObject[] maxCharges;
    [SerializeField] GameObject[] charges;
    [SerializeField] UnityEngine.UI.Image cooldown;

    private int _totalCharges;
    private int _currentCharges;
    private float _totalCooldown;
    
    void Start()
    {
        _rangedAttackController = GamePlayerManager.LocalPlayer.RunningBehavior.GetComponent<RangedAttackController>();
        _camera = Camera.main;

        _totalCharges = _rangedAttackController.Charges;
        _currentCharges = _totalCharges; 
        _totalCooldown = _rangedAttackController.TotalCooldown;

        // Shows one slot per available charge; for example, 3 charges with 5 slots leaves the last
        // 2 hidden.
        for (int i = 0; i < maxCharges.Length; i++)
        {
            maxCharges[i].SetActive(i < _totalCharges);
        }
    }

    void Update()
    {
        UpdateTarget();
        UpdateCharges();
        UpdateCooldown();
    }

    public void Attack()
    {
        _rangedAttackController.Attack();
    }

    private void UpdateTarget()
    {
        if (_rangedAttackController.HasTarget && _currentCharges > 0)
        {
            Vector3 position = _rangedAttackController.TargetLocation;
            // Raises the point 5 units before projecting it to screen space. The crosshair hides
            // when there is no target or no charges are left.
            position.y += 5;
            crosshair.gameObject.SetActive(true);
            crosshair.transform.position = _camera.WorldToScreenPoint(position);
        }
        else
        {
            crosshair.gameObject.SetActive(false);
        }
    }

    private void UpdateCharges()
    {
        // Pips are redrawn only when the charge count changes.
        if (_currentCharges != _rangedAttackController.Charges)
        {
            _currentCharges = _rangedAttackController.Charges;
            for (int i = 0; i < _totalCharges; i++)
            {
                charges[i].SetActive(i < _currentCharges);
            }
        }
    }
    
    private void UpdateCooldown()
    {
        if (_rangedAttackController.OnCooldown)
        {
            float cd = _rangedAttackController.CooldownTimer;
            // The fill is the elapsed share of the cooldown; for example, a total of 4 and a timer
            // of 1 gives 0.75. It is zero when not cooling down.
            float fillAmount = (_totalCooldown - cd) / _totalCooldown;
            cooldown.fillAmount = fillAmount;
        }
        else
        {
            cooldown.fillAmount = 0;
        }
    }
}
