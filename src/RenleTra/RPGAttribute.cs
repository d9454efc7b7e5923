using UnityEngine;
using UnityEngine.UI;

namespace RenleTra
{
	/// <summary>
	/// A value with a maximum (BaseValue) and a current value kept within 0..BaseValue. With
	/// keepCurValue a new base (level up, SetBaseValue) leaves the current value as it is, so damage
	/// carries over; without it the current value is set to the new base.
	/// </summary>
	public class RPGAttribute
	{
		private readonly bool keepCurValue;
		private readonly RPGAttributeTable table;
		private float curValue;
		private Slider valueBar;

		public RPGAttribute(ERPGAttributeType type, float baseValue, bool keepCurValue, RPGAttributeTable table)
		{
			Type = type;
			BaseValue = baseValue;
			curValue = baseValue;
			this.keepCurValue = keepCurValue;
			this.table = table;
		}

		public RPGAttribute(ERPGAttributeType type, bool keepCurValue) : this(type, 0f, keepCurValue, null)
		{
		}

		public ERPGAttributeType Type { get; private set; }

		public float BaseValue { get; private set; }

		public float CurValue {
			get {
				return curValue;
			}
			set {
				curValue = Mathf.Clamp(value, 0f, BaseValue);
			}
		}

		public float PercentValue {
			get {
				return Percent01 * 100f;
			}
		}

		public float Percent01 {
			get {
				if (BaseValue <= 0f) {
					return 0f;
				}
				return curValue / BaseValue;
			}
		}

		/// <summary>
		/// The base becomes the table's value for the level; without a table nothing changes.
		/// </summary>
		public void LevelUp(int level)
		{
			if (table == null) {
				return;
			}
			SetBaseValue(table.GetValueByLevel(level));
		}

		public void SetBaseValue(float value)
		{
			BaseValue = value;
			CurValue = keepCurValue ? curValue : value;
		}

		public void HealDamage(float heal)
		{
			CurValue = curValue + heal;
		}

		public void HealFull()
		{
			curValue = BaseValue;
		}

		public void ApplyDamage(float damage)
		{
			CurValue = curValue - damage;
		}

		public void SetValueBar(Slider bar)
		{
			valueBar = bar;
		}

		/// <summary>
		/// Does nothing until SetValueBar has given a slider.
		/// </summary>
		public void ShowBar(bool show)
		{
			if (valueBar != null && valueBar.gameObject.activeSelf != show) {
				valueBar.gameObject.SetActive(show);
			}
		}

		/// <summary>
		/// Sets the bar to CurValue of BaseValue, height world units above the actor. A missing or
		/// hidden bar is left alone.
		/// </summary>
		public void UpdateBar(Vector3 actorPos, float height)
		{
			if (valueBar == null || !valueBar.gameObject.activeSelf) {
				return;
			}
			CommonFuncs.SetActorHPBarValues(valueBar, actorPos, curValue, BaseValue, height);
		}
	}
}
