using UnityEngine;

/// <summary>
/// Marks a pattern under "Patterns" for PatternManager: its difficulty, 1 to 4, and whether it may
/// be placed mirrored.
/// </summary>
public class Difficulty : MonoBehaviour
{
    public int difficulty = 1;
    public bool canFlip;
}
