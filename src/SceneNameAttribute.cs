/*
 * Inspector attribute holding an enableOnly flag, true by default, and a selectedValue starting at
 * 0.
 */
using UnityEngine;

public class SceneNameAttribute : PropertyAttribute
{
    public int selectedValue = 0;
    public bool enableOnly = true;

    public SceneNameAttribute(bool enableOnly = true)
    {
        this.enableOnly = enableOnly;
    }
}
