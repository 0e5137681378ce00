/*
 * Marks a target point, drawn as a one-unit wire sphere in the editor.
 */
using UnityEngine;
using TelreRex;
using TelreRex.Data;

public class BotBallTarget : MonoBehaviour
{
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, 1f);
	}
}
