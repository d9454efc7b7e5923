/*
 * Static lookup tables that give per-weapon stats and upgrade costs by WeaponType. Each getter
 * maps the four enum values through a switch, and any value outside them falls to the default
 * branch. getAvailableWeapon turns a budget into the best weapon whose upgrade cost it meets.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public enum WeaponType
    {
        PISTOL,
        MP4,
        AK47,
        M4,
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// PISTOL 7, MP4 20, AK47 30 and M4 30. Any other value also gives 30.
    /// </summary>
    public static int getAmmoCount(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.PISTOL: return 7;
            case WeaponType.MP4: return 20;
            case WeaponType.AK47: return 30;
            case WeaponType.M4: return 30;
                

            default:
                return 30;
        }
    }

    /// <summary>
    /// PISTOL 1, MP4 0.6, AK47 0.12 and M4 0.1. Any other value gives 1.
    /// </summary>
    public static float getFireRate(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.PISTOL: return 1;
            case WeaponType.MP4: return 0.6f;
            case WeaponType.AK47: return 0.12f;
            case WeaponType.M4: return 0.1f;
                

            default:
                return 1f;
        }
    }

    /// <summary>
    /// PISTOL 4, MP4 3, AK47 9 and M4 5. Any other value gives 3.
    /// </summary>
    public static int getPathLenght(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.PISTOL: return 4;
            case WeaponType.MP4: return 3;
            case WeaponType.AK47: return 9;
            case WeaponType.M4: return 5;

            default:
                return 3;
        }
    }

    /// <summary>
    /// Every case, default included, returns 0.
    /// </summary>
    public static int getRecharge(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.PISTOL: return 0;
            case WeaponType.MP4: return 0;
            case WeaponType.AK47: return 0; 
            case WeaponType.M4: return 0;


            default:
                return 0;
        }
    }

    /// <summary>
    /// Every case, default included, returns 3.
    /// </summary>
    public static int getWalkSpeed(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.PISTOL: return 3; 
            case WeaponType.MP4: return 3;
            case WeaponType.AK47: return 3; 
            case WeaponType.M4: return 3;


            default:
                return 3; 
        }
    }

    /// <summary>
    /// Every case, default included, returns 10.
    /// </summary>
    public static int getFireDispersion(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.PISTOL: return 10; 
            case WeaponType.MP4: return 10;
            case WeaponType.AK47: return 10; 
            case WeaponType.M4: return 10;


            default:
                return 10; 
        }
    }

    /// <summary>
    /// The costs rise with the enum order: 100, 300, 1000 and 1500.
    /// </summary>
    public static float getWeaponUpgradeCost(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.PISTOL: return 100;
            case WeaponType.MP4: return 300;
            case WeaponType.AK47: return 1000;
            case WeaponType.M4: return 1500;
            default:
                return 100;
        }
    }

    /// <summary>
    /// Checks from the most expensive weapon down, so the dearest affordable one wins, and each
    /// comparison is inclusive. A budget of 1200 gives AK47 and exactly 300 gives MP4. Anything
    /// under 300, even 50, gives PISTOL.
    /// </summary>
    public static WeaponType getAvailableWeapon(float cost)
    {

        if (cost >= getWeaponUpgradeCost(WeaponType.M4))
        {
            return WeaponType.M4;
        }
        else
        {
            if (cost >= getWeaponUpgradeCost(WeaponType.AK47))
            {
                return WeaponType.AK47;
            }
            else
            {
                if (cost >= getWeaponUpgradeCost(WeaponType.MP4))
                {
                    return WeaponType.MP4;
                }
                else
                {
                    return WeaponType.PISTOL;
                }
            }
        }
    }
}
