using UnityEngine;

/// <summary>
/// The menu's character choice. Kept across scene loads so the level spawns the chosen character.
/// </summary>
public class PlayerSelection : MonoBehaviour
{
    public GameObject[] characterOptions;
    public GameObject[] characterPreviews;
    public int chosenCharacter;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
