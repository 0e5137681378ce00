/*
 * A gopher enemy that fills in the EnemyController hooks. It pops out of a mound and registers as
 * an aggro enemy when the player comes in range, turns toward the player, and throws a bomb on
 * each attack. It unregisters when it leaves, dies or the player walks off.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class GopherEnemyController : EnemyController
{
	[Header("References")]
	[SerializeField]
	private GameObject gopherModel;
	[SerializeField]
	private GameObject moundEffect;
	[SerializeField]
	private Animator gopherAnim;
	[SerializeField][FormerlySerializedAs("_soundController")]
	private GopherSoundController soundController;

	[SerializeField][Header("Gopher Properties")][Tooltip("Projectile the gopher throws")]
	private GameObject projectile;

	private static readonly int EnterAnim = Animator.StringToHash("Enter");
	private static readonly int AttackAnim = Animator.StringToHash("Attack");
	private static readonly int DeathAnim = Animator.StringToHash("Death");

	private Transform _gopherRot;
	
	protected override void Start()
	{
		base.Start();
		// Aiming rotates the model's parent, which turns the model with it.
		_gopherRot = gopherModel.transform.parent;
	}

	protected override void InRange()
	{
		if (Active) return;

		moundEffect.SetActive(true);
		gopherModel.SetActive(true);
		gopherAnim.SetBool(EnterAnim, true);

		soundController.PlayEnter();

		Player.AddAggroEnemy(gameObject, PointerController.EnemyType.BOMB);
	}
	
	protected override void OutRange()
	{
		Player.RemoveAggroEnemy(gameObject);
	}

	protected override void Aim()
	{
		_gopherRot.LookAt(PlayerTrans);
		Vector3 rot = _gopherRot.eulerAngles;
		// Only the yaw is kept, so the gopher turns around the vertical axis without tilting.
		rot.x = 0f;
		rot.z = 0f;
		_gopherRot.eulerAngles = rot;
	}

	protected override void Exit()
	{
		// If the player has already walked out of range, OutRange has cleared the aggro and
		// _active is false, so the exit is skipped.
		if (!Active) return;

		gopherAnim.SetBool(EnterAnim, false);

		soundController.PlayExit();

		Player.RemoveAggroEnemy(gameObject);
	}

	protected override void Die()
	{
		gopherAnim.SetTrigger(DeathAnim);

		soundController.PlayDeath();

		Player.RemoveAggroEnemy(gameObject);
	}
	
	protected override void Attack()
	{
		gopherAnim.SetTrigger(AttackAnim);
		var bomb = Instantiate(projectile);

		//place the bomb in the gopher's hand
		bomb.transform.position = _transform.position;
		bomb.transform.forward = _gopherRot.forward;
		Vector3 pos = bomb.transform.position;
		pos.y += 5f;
		bomb.transform.position = pos;

		// Scales the bomb's forward speed by the player's distance: a player 30 units away with a
		// range of 60 gives 0.5, or half speed.
		float distanceRatio = DistanceToPlayer / Range;

		bomb.GetComponent<GopherBombController>().SetVelocityMod(distanceRatio);

		soundController.PlayThrow();
		// Integer Random.Range excludes 100 and yields 0 to 99, so a taunt plays on about 30% of
		// throws.
		if (Random.Range(0, 100) < 30)
		{
			soundController.PlayTaunt();
		}
	}

	protected override void Despawn()
	{
		Destroy(gopherModel);
	}

}
