/*
 * Caches the average position of its child BotBallTarget objects when it wakes, and draws that
 * center and a line to each target as editor gizmos.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BallTargetGroup : MonoBehaviour
{
	public BotBallTarget[] TargetsInGroup { get; private set; }

	public Vector3 Location { get; private set; }

	void Awake()
	{
		TargetsInGroup = GetComponentsInChildren<BotBallTarget>();
		Location = CalculateCenter();
	}

	Vector3 CalculateCenter()
	{
		int count = TargetsInGroup.Length;
		if (count == 0)
		{
			return Vector3.zero;
		}
		else
		{
			Vector3 center = TargetsInGroup[0].transform.position;
			for (int i = 1; i < count; i++)
			{
				center += TargetsInGroup[i].transform.position;
			}
			// Two targets at (0,0,0) and (4,0,2) sum to (4,0,2), giving a center of (2,0,1).
			return center / count;
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(Location, 1f);
		foreach (var target in TargetsInGroup)
		{
			Gizmos.DrawLine(Location, target.transform.position);
		}
	}
}
