using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows damage numbers on the HUD over what was hit: each starts above the target's place on the
/// screen, rises, and is removed after lifeTime seconds.
/// </summary>
public class FloatingTextController : MonoBehaviour
{
    public GameObject damageNumberPrefab;
    public float lifeTime = 1f;
    [Tooltip("Screen pixels per second")]
    public float riseSpeed = 60f;
    [Tooltip("World units above the target's pivot where the number starts")]
    public float heightOverTarget = 10f;

    public void AddDamageNumbers(GameObject target, int amount)
    {
        GameObject number = Instantiate(damageNumberPrefab, transform);
        Text label = number.GetComponentInChildren<Text>();
        if (label)
        {
            label.text = amount.ToString();
        }

        Vector3 position = target.transform.position + Vector3.up * heightOverTarget;
        Camera view = Camera.main;
        number.transform.position = view ? view.WorldToScreenPoint(position) : position;
        StartCoroutine(Rise(number));
    }

    private IEnumerator Rise(GameObject number)
    {
        float elapsed = 0f;
        while (elapsed < lifeTime)
        {
            elapsed += Time.deltaTime;
            number.transform.position += Vector3.up * riseSpeed * Time.deltaTime;
            yield return null;
        }
        Destroy(number);
    }
}
