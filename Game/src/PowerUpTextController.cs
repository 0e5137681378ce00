/*
 * Die, when run as a coroutine, destroys this text's object one second after it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpTextController : MonoBehaviour 
{
	public IEnumerator Die()
	{
		yield return new WaitForSeconds(1f);
		Destroy(this.gameObject);
	}
}
