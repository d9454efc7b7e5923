// Stand-in for the Profile timing helper (not available here): only the member the game calls.
// Nothing records timings here, so the results are just the header line.
using UnityEngine;

public static class Profile
{
    public static void PrintResults()
    {
        Debug.Log("Profile results: no timings recorded");
    }
}
