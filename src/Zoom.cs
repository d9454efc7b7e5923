/*
 * Scales this object from Near at a hero speed factor of 0 to Far at 1. With Near 1, Far 0.5 and a
 * factor of 0.5, the scale is 0.75. delta is fixed in Start, so later edits to Near or Far go only
 * partly into effect.
 */
using UnityEngine;

public class Zoom : MonoBehaviour 
{
    public GameObject HeroObgj;
    public float Far = 0.0f;
    public float Near = 0.0f;
    private float delta = 0.0f;
    private HeroController hero;

    void Start()
    {
        hero = HeroObgj.GetComponent<HeroController>();
        delta = Near - Far;
    }

    void Update()
    {
        float scale = Near - delta * hero.GetSpeedFactor();
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
