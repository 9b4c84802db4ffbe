/*
 * Runs the Photon menu flow. Awake connects with the project settings, OnConnectedToMaster joins
 * the default lobby, and OnJoinedLobby shows the username screen. Buttons then set the nickname,
 * pick a level and a character, and create or join a room of up to four players. OnJoinedRoom
 * marks the lobby as joined and loads the chosen level by build index, which stays 0 unless
 * SetLevel was called.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Michsky.UI.Zone;
using UnityEngine.SceneManagement;

public class TestMenuManager : MonoBehaviourPunCallbacks
{
    [SerializeField] GameObject usernameScreen;
    [SerializeField] GameObject connectScreen;
    [SerializeField] GameObject createUserNameButton;
    [SerializeField] GameObject characterSelectScreen;
    LobbyChecker lobby;
    public TMP_InputField usernameInput;
    [HideInInspector]public PlayerSelection playerSelect;
    int selectedLevelNumber;
    [SerializeField] CustomInputField createRoomInput;
    [SerializeField] CustomInputField joinRoomInput;
    void Awake()
    {
        // Unlocks and shows the cursor so the menu can be clicked.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        playerSelect = FindObjectOfType<PlayerSelection>();
        lobby = FindObjectOfType<LobbyChecker>();
        PhotonNetwork.ConnectUsingSettings();
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("Connected to master");
        PhotonNetwork.JoinLobby(TypedLobby.Default);
    }

    public override void OnJoinedLobby()
    {
        Debug.Log("Connected to lobby");
        usernameScreen.SetActive(true);
    }

    //Join Room when created
    public override void OnJoinedRoom()
    {
        lobby.lobbyJoined = true;
        PhotonNetwork.LoadLevel(selectedLevelNumber);
    }

    public void OnClick_CreateNameBtn()
    {
        PhotonNetwork.NickName = usernameInput.text;
        usernameScreen.SetActive(false);
        connectScreen.SetActive(true);
    }

    public void OnNameField_Changed()
    {
        // The create-name button appears only for names of two or more characters, so an empty or
        // one-character name hides it.
        if (usernameInput.text.Length >= 2)
        {
            createUserNameButton.SetActive(true);
        }
        else
        {
            createUserNameButton.SetActive(false);
        }
    }

    public void OnClick_JoinRoom()
    {
        RoomOptions newRoom = new RoomOptions();
        newRoom.MaxPlayers = 4;
        // JoinOrCreateRoom creates the named room if it does not exist, so this button can also
        // make a room; the options apply only in that case.
        PhotonNetwork.JoinOrCreateRoom(joinRoomInput.inputText.text, newRoom, TypedLobby.Default);
    }

    public void OnClick_CreateRoom()
    {
        RoomOptions newRoom = new RoomOptions();
        newRoom.MaxPlayers = 4;
        // Unlike the join button, this fails if the room name is already taken.
        PhotonNetwork.CreateRoom(createRoomInput.inputText.text, newRoom);
    }

    public void QuitApp()
    {
        Application.Quit();
    }

    public void SetLevel(int levelNum)
    {
        selectedLevelNumber = levelNum;
    }

    public void CharacterSelectionScreenToggle()
    {
        characterSelectScreen.SetActive(!characterSelectScreen.activeSelf);
    }

    public void ConnectScreenToggle()
    {
        connectScreen.SetActive(!connectScreen.activeSelf);
    }

    /// <summary>
    /// Hides the current preview, steps the index with wraparound and shows the new one. With three
    /// options, increasing from 2 gives 0 and decreasing from 0 gives 2. The wrap uses the length
    /// of characterOptions but indexes characterPreviews, so both arrays must be the same length.
    /// </summary>
    public void ChangeCharacter(bool isIncrease)
    {
        if (isIncrease)
        {
            playerSelect.characterPreviews[playerSelect.chosenCharacter].SetActive(false);
            playerSelect.chosenCharacter++;
            if (playerSelect.chosenCharacter > playerSelect.characterOptions.Length -1)
            {
                playerSelect.chosenCharacter = 0;
            }
            playerSelect.characterPreviews[playerSelect.chosenCharacter].SetActive(true);
        }
        else
        {
            playerSelect.characterPreviews[playerSelect.chosenCharacter].SetActive(false);
            playerSelect.chosenCharacter--;
            if (playerSelect.chosenCharacter < 0)
            {
                playerSelect.chosenCharacter = playerSelect.characterOptions.Length - 1;
            }
            playerSelect.characterPreviews[playerSelect.chosenCharacter].SetActive(true);
        }
    }
}
