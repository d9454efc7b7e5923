/*
 * Tests RPGAttribute with a level table, damage and healing, and its Slider bar. Table makes an
 * RPGAttributeTable whose private array holds the values given, so each level reads a known
 * number. The first test follows HP and speed through level ups, damage and healing. The second
 * shows a bar for current out of base at a screen point above a world position.
 */
using System.Reflection;
using RenleTra;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AttributeTests : Frames
    {
        static RPGAttributeTable Table(params float[] values)
        {
            var table = ScriptableObject.CreateInstance<RPGAttributeTable>();
            // The field is set by name through reflection, so renaming the private "table" field
            // in RPGAttributeTable breaks these tests at run time, not at compile time.
            typeof(RPGAttributeTable).GetField("table", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(table, values);
            return table;
        }

        [Fact]
        public void LevelUpTakesTheTablesValueAndDamageStaysWithinBase()
        {
            var table = Table(50f, 80f, 120f);
            var hp = new RPGAttribute(ERPGAttributeType.HP, 100f, true, table);
            var speed = new RPGAttribute(ERPGAttributeType.SPEED, 100f, false, table);

            // With values {50, 80, 120}, level 1 reads 80, the second entry, so the table is
            // indexed from zero by the level passed in.
            hp.LevelUp(1);
            Assert.Equal(80f, hp.BaseValue);
            Assert.Equal(80f, hp.CurValue);

            hp.ApplyDamage(30f);
            Assert.Equal(50f, hp.CurValue);
            // 50 of a base of 80 is 62.5 as a percent and 0.625 as a fraction. The last argument
            // compares to three decimal places.
            Assert.Equal(62.5f, hp.PercentValue, 3);
            Assert.Equal(0.625f, hp.Percent01, 3);
            hp.HealDamage(100f);
            Assert.Equal(80f, hp.CurValue);
            hp.ApplyDamage(500f);
            Assert.Equal(0f, hp.CurValue);

            // HP keeps its damage over a level up; speed follows the new base.
            hp.LevelUp(2);
            speed.LevelUp(2);
            Assert.Equal(120f, hp.BaseValue);
            Assert.Equal(0f, hp.CurValue);
            Assert.Equal(120f, speed.CurValue);
            hp.HealFull();
            Assert.Equal(120f, hp.CurValue);
        }

        [Fact]
        public void BarShowsCurrentOfBaseAboveTheActor()
        {
            var cam = new GameObject("Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            var bar = new GameObject("MiniBossHealthBar").AddComponent<Slider>();
            bar.gameObject.SetActive(false);

            var health = new RPGAttribute(ERPGAttributeType.HP, false);
            health.SetBaseValue(200f);
            Assert.Equal(200f, health.CurValue);
            health.SetValueBar(bar);
            health.ShowBar(true);
            health.ApplyDamage(50f);
            // The asserts below expect the bar at the screen point of the given position raised
            // 1.5 on y, with maxValue the base 200 and value the 150 left.
            health.UpdateBar(Vector3.zero, 1.5f);

            Assert.True(bar.gameObject.activeSelf);
            Assert.Equal(200f, bar.maxValue);
            Assert.Equal(150f, bar.value);
            Assert.Equal(Camera.main.WorldToScreenPoint(new Vector3(0f, 1.5f, 0f)), bar.transform.position);
            health.ShowBar(false);
            Assert.False(bar.gameObject.activeSelf);
        }
    }
}
