using UnityEngine;

/// <summary>
/// Set by the menu once a room is joined.
/// </summary>
public class LobbyChecker : MonoBehaviour
{
    public bool lobbyJoined;
}
