/*
 * Steps through the main menu scene frame by frame. Loading it frees the cursor and connects, the
 * username screen appears two frames later, the name length gates the confirm button, and creating
 * or joining a room loads the chosen level. The character picker and the screen toggles are
 * checked on the menu objects the program builds, reached through Program's static fields.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : GameTest
{
    [Fact]
    public void Connect_UnlocksTheCursorJoinsTheLobbyThenShowsTheUsernameScreen()
    {
        // The cursor is locked and hidden first so that the menu can be seen releasing it in its
        // first frame.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        SceneManager.LoadScene(0);
        Host.Frame();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.True(PhotonNetwork.IsConnected);

        // The username screen is still hidden one frame after connecting and only shows on the
        // frame after that.
        Host.Frame();
        Assert.False(Program.usernameScreen.activeSelf);
        Host.Frame();
        Assert.True(Program.usernameScreen.activeSelf);
    }

    [Fact]
    public void Username_ConfirmShowsFromTwoCharactersAndSetsTheNickName()
    {
        OpenMenu();
        TestMenuManager menu = Program.menu;
        // Two characters is the shortest name that shows the confirm button, and a single
        // character hides it again.
        menu.usernameInput.text = "Ab";
        menu.OnNameField_Changed();
        Assert.True(Program.confirmButton.activeSelf);
        menu.usernameInput.text = "A";
        menu.OnNameField_Changed();
        Assert.False(Program.confirmButton.activeSelf);

        menu.usernameInput.text = "Ash";
        // Confirming copies the text into the network nickname and moves from the username screen
        // to the connect screen.
        menu.OnClick_CreateNameBtn();
        Assert.Equal("Ash", PhotonNetwork.NickName);
        Assert.False(Program.usernameScreen.activeSelf);
        Assert.True(Program.connectScreen.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Rooms_CreateOrJoinEntersAFourPlayerRoomAndLoadsTheChosenLevel(bool join)
    {
        OpenMenu();
        LobbyChecker lobby = Object.FindObjectOfType<LobbyChecker>();
        Program.createRoomText.text = "Created";
        Program.joinRoomText.text = "Joined";
        Program.menu.SetLevel(1);
        // Each path takes the room name from its own text field, and both must end in a
        // four-player room with level 1 loaded after one frame.
        if (join)
        {
            Program.menu.OnClick_JoinRoom();
        }
        else
        {
            Program.menu.OnClick_CreateRoom();
        }
        Host.Frame();

        Assert.Equal(join ? "Joined" : "Created", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(4, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.True(lobby.lobbyJoined);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void CharacterAndScreens_ChangeCharacterWrapsBothWaysAndTheTogglesAndQuitWork()
    {
        OpenMenu();
        TestMenuManager menu = Program.menu;
        GameObject[] previews = menu.playerSelect.characterPreviews;
        // With two previews the index wraps: forward from 1 goes to 0, back from 0 goes to 1, and
        // only the chosen preview is active.
        menu.ChangeCharacter(true);
        Assert.Equal(1, menu.playerSelect.chosenCharacter);
        Assert.Equal(new[] { false, true }, previews.Select(p => p.activeSelf));
        menu.ChangeCharacter(true);
        Assert.Equal(0, menu.playerSelect.chosenCharacter);
        Assert.Equal(new[] { true, false }, previews.Select(p => p.activeSelf));
        menu.ChangeCharacter(false);
        Assert.Equal(1, menu.playerSelect.chosenCharacter);
        Assert.Equal(new[] { false, true }, previews.Select(p => p.activeSelf));

        // Each toggle flips its screen's active state, and QuitApp is seen through
        // Application.hasQuit.
        menu.CharacterSelectionScreenToggle();
        Assert.True(Program.characterScreen.activeSelf);
        menu.CharacterSelectionScreenToggle();
        Assert.False(Program.characterScreen.activeSelf);
        menu.ConnectScreenToggle();
        Assert.True(Program.connectScreen.activeSelf);
        menu.QuitApp();
        Assert.True(Application.hasQuit);
    }
}
