/*
 * Rolls for a pooled item drop when the object is disabled. The odds come from GameInfo's current
 * health or meter, and other drop types always drop.
 */
using UnityEngine;

public class PacketDrop : MonoBehaviour
{
	[SerializeField]
	private DropType scaling;
	[Range(0, 100)]
	[SerializeField]
	private float minPercentDrop = 1;
	[Range(0, 100)]
	[SerializeField]
	private float maxPercentDrop = 100;
	[Range(0, 100)]
	[SerializeField]
	private float maxDropChanceValue = 1;
	[Range(0, 100)]
	[SerializeField]
	private float minDropChanceValue = 100;
	[SerializeField]
	private string dropItemPoolerName;
	private Pooler dropItemPooler;

	private void Awake()
	{
		GameObject poolerObject = GameObject.Find(dropItemPoolerName);
		dropItemPooler = poolerObject != null ? poolerObject.GetComponent<Pooler>() : null;
		if (dropItemPooler == null)
		{
			enabled = false;
		}
	}

	private void OnDisable()
	{
		// 101 exceeds every roll, so drop types without a formula always drop.
		float chance = 101;
		//Get formula.
		if (scaling == DropType.Health)
		{
			chance = GetOdds(GameInfo.Instance.currentHealth);
		}
		if (scaling == DropType.Meter)
		{
			chance = GetOdds(GameInfo.Instance.currentMeter);
		}
		if (Random.Range(1, 100f) <= chance || chance > 100)
		{
			if(dropItemPooler != null)
				dropItemPooler.Get().transform.position = gameObject.transform.position + Random
				.insideUnitSphere * Random.Range(1, 10f);
		}
	}

	private float GetOdds(float normalizedValue)
	{
		//Need to convert 0-100 to 0-1.
		float normalizedChance = ((normalizedValue * (maxDropChanceValue - minDropChanceValue)
			+ minDropChanceValue) / 100);
		return Mathf.Lerp(minPercentDrop, maxPercentDrop, normalizedChance);
	}
}
