/*
 * Holds the ball's ability for the current shot and applies it on bounces. Start takes the
 * consumed ball from MainController when there is one, and otherwise a ball with no ability;
 * SetBall can replace it. BallBounce counts bounces until ResetAbilies clears the count, so an
 * exploding ball blasts only on the first bounce of each shot.
 */
using TelreRex.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class BallAbilityController : MonoBehaviour
{
    private MainController _mainController;

    [FormerlySerializedAs("_runningController")]
    [Header("References")]
    [SerializeField]
    private RunningController runningController;

    [Header("Attack Effects")]
    [SerializeField]
    private GameObject explosionFx;

    private Ball _ball;
    private int bounces;
    private List<EnemyNinjaBehavior> _enemies;
    private Transform _transform;

    public BallAbilities Ability { get { return _ball.BallAbility; } }
    public float AbilityValue { get { return _ball.AbilityPower; } }

    void Start()
    {
        _mainController = FindObjectOfType<MainController>();
        // Keeps a reference to the controller's list object rather than a copy.
        _enemies = runningController.enemies;
        _transform = this.transform;

        if (_mainController)
        {
            if (_mainController.IsConsumeBall)
            {
                _ball = _mainController.BallToConsume.CatalogData;
            }
            else
            {
                _ball = new Ball(BallAbilities.None, 0f, 0f);
            }
        }
        else
        {
            _ball = new Ball(BallAbilities.None, 0f, 0f);
        }
    }

    public void SetBall(Ball ball)
    {
        _ball = ball;
    }

    public void BallBounce()
    {
        if (_ball.BallAbility == BallAbilities.Explode)
        {
            ExplodeBall();
        }
        // Counted after ExplodeBall, so the first bounce still sees zero.
        bounces++;
    }

    /// <summary>
    /// Damages every enemy in range on the first bounce, less the further away they are
    /// </summary>
    private void ExplodeBall()
    {
        if (bounces == 0)
        {
            Instantiate(explosionFx).transform.position = _transform.position;
            float range = _ball.AbilityRange;
            float power = _ball.AbilityPower;

            foreach (EnemyNinjaBehavior enemy in _enemies)
            {
                float distance = Vector3.Distance(_transform.position, enemy.transform.position);
                if (distance < range)
                {
                    // Damage falls off linearly to zero at the edge of the range; e.g. range 20,
                    // distance 5 and power 100 give 0.75 × 100 = 75.
                    float falloff = (range - distance) / range;
                    float damage = power * falloff;
                    enemy.TakeDamage(_transform.position, damage, false);
                }
            }
        }
    }

    public void ResetAbilies()
    {
        bounces = 0;
    }
}
