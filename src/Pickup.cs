using UnityEngine;

/// <summary>
/// A dropped bonus: the hero that touches it gets a random value between minValue and maxValue
/// of its attribute, and bonus_exp experience (HeroController.ApplyPickup).
/// </summary>
public class Pickup : MonoBehaviour
{
	public enum AttributeType
	{
		CURRENCY_1, CURRENCY_2, HEALTH, WEAPON
	}

	public AttributeType attributeType;
	public float minValue;
	public float maxValue;
	public int bonus_exp;

	void OnTriggerEnter2D(Collider2D other)
	{
		HeroController hero = other.gameObject.GetComponentInParent<HeroController>();
		if (hero != null && gameObject.activeSelf)
			hero.ApplyPickup(this);
	}
}
