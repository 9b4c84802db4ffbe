/*
 * Checks the chat channel selector and its app id warning, how app settings map to chat settings,
 * and zip round trips, both with a password and with a filter. It also checks that zip entries
 * which climb out of the target folder are refused, and covers the one-shot layout fixes and the
 * hold-key event. Each test starts from the fresh host that GameTest builds. The zip tests build
 * their input with Folder, which writes each file with its own relative path as its text, so an
 * extracted file can be checked by reading it back.
 */
using System.IO;
using System.Linq;
using CalviTor.Patch.Core.Compressing;
using ExitGames.Client.Photon;
using ICSharpCode.SharpZipLib.Zip;
using Michsky.UI.Zone;
using Photon.Chat;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ChatAndFilesTests : GameTest
{
    /// <summary>
    /// Creates a random directory under the temp path and writes each relative path as a file whose
    /// content is that same path. The root itself only comes into being through the first file, so
    /// Folder() returns a path that does not exist yet.
    /// </summary>
    static string Folder(params string[] files)
    {
        string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        foreach (string file in files)
        {
            // Nested names such as sub/b.txt need their parent directory before the write.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
            File.WriteAllText(Path.Combine(root, file), file);
        }
        return root;
    }

    [Fact]
    public void Chat_TheChannelSelectorLabelsAndShowsItsChannelAndTheCheckerWarnsUntilAnAppIdIsSet()
    {
        ChatGui gui = new GameObject("ChatPanel").AddComponent<ChatGui>();
        ChannelSelector selector = new GameObject("Channel").AddComponent<ChannelSelector>();
        GameObject label = new GameObject("Label");
        label.transform.SetParent(selector.transform);
        label.AddComponent<Text>();
        selector.SetChannel("general");
        Assert.Equal("general", label.GetComponent<Text>().text);
        // The click must switch the panel created at the start to the selector's channel, although
        // the selector is never handed that panel.
        selector.OnPointerClick(new PointerEventData());
        Assert.Equal("general", gui.shownChannel);

        ChatAppIdCheckerUI checker = new GameObject("Checker").AddComponent<ChatAppIdCheckerUI>();
        checker.Description = new GameObject("Description").AddComponent<Text>();
        // The checker updates on a frame, so a frame runs before and after the chat app id is set:
        // with no id the description holds a warning, and once an id is set it is cleared to
        // empty.
        Host.Frame();
        Assert.Contains("WARNING", checker.Description.text);
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat-app";
        Host.Frame();
        Assert.Equal("", checker.Description.text);
    }

    [Fact]
    public void ChatSettings_MapFromTheAppSettings()
    {
        // The chat settings are expected to report port 4464 whatever port the app settings carry.
        // Region and server stay null until they are set on the app settings.
        AppSettings app = new AppSettings { AppIdChat = "chat-app", AppVersion = "1.2", Port = 70000, Protocol = ConnectionProtocol.Tcp, EnableProtocolFallback = true, NetworkLogging = DebugLevel.INFO };
        ChatAppSettings chat = app.GetChatSettings();
        Assert.Equal(("chat-app", "1.2", ConnectionProtocol.Tcp, true, DebugLevel.INFO), (chat.AppIdChat, chat.AppVersion, chat.Protocol, chat.EnableProtocolFallback, chat.NetworkLogging));
        Assert.Null(chat.FixedRegion);
        Assert.Null(chat.Server);
        Assert.Equal(4464, chat.Port);

        app.FixedRegion = "eu";
        app.Server = "nameserver.test";
        chat = app.GetChatSettings();
        Assert.Equal(("eu", "nameserver.test"), (chat.FixedRegion, chat.Server));
    }

    [Fact]
    public void Zip_RoundTripsAFolderTreeUnderAPassword()
    {
        string data = Folder("a.txt", Path.Combine("sub", "b.txt"));
        string zip = data + ".zip";
        // The same password and compression level 9 serve zipping, and the same password serves
        // extracting. The nested entry must come back under sub with its text intact.
        ZipCompressor.ZipFolder(zip, "secret", data, 9);
        ZipCompressor.ExtractZipFile(zip, "secret", data + "-out");
        Assert.Equal("a.txt", File.ReadAllText(Path.Combine(data + "-out", "a.txt")));
        Assert.Equal(Path.Combine("sub", "b.txt"), File.ReadAllText(Path.Combine(data + "-out", "sub", "b.txt")));
    }

    [Fact]
    public void Zip_WithoutAPasswordTheFilterPicksFilesAtEveryDepth()
    {
        string data = Folder("a.txt", "a.log", Path.Combine("sub", "b.txt"), Path.Combine("sub", "b.log"));
        // With a null password the filter gets each file path and keeps only .txt files, so a.log
        // and sub/b.log are both dropped while the sub folder structure survives.
        ZipCompressor.ZipFolder(data + ".zip", null, data, 5, f => f.EndsWith(".txt"));
        ZipCompressor.ExtractZipFile(data + ".zip", null, data + "-out");
        Assert.Equal(new[] { "a.txt", Path.Combine("sub", "b.txt") },
            Directory.GetFiles(data + "-out", "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(data + "-out", f)).OrderBy(f => f));
    }

    [Fact]
    public void Zip_AnEntryThatWouldLandOutsideTheFolderIsSkipped()
    {
        string root = Folder();
        string zip = root + ".zip";
        // The zip is written directly with SharpZipLib so that it can hold an entry named
        // ../escaped.txt, with one byte in each entry.
        using (ZipOutputStream stream = new ZipOutputStream(File.Create(zip)))
        {
            foreach (string name in new[] { "../escaped.txt", "kept.txt" })
            {
                stream.PutNextEntry(new ZipEntry(name));
                stream.Write(new byte[] { 65 }, 0, 1);
            }
        }
        // Extracting into root/out would put ../escaped.txt at root/escaped.txt. That file must
        // stay absent while kept.txt is still written, so one rejected entry does not stop the
        // rest.
        ZipCompressor.ExtractZipFile(zip, null, Path.Combine(root, "out"));
        Assert.True(File.Exists(Path.Combine(root, "out", "kept.txt")));
        Assert.False(File.Exists(Path.Combine(root, "escaped.txt")));
    }

    [Fact]
    public void UiKit_TheFixesRefreshOnceAndGoAndHoldKeyEventFollowsItsKey()
    {
        GameObject panel = new GameObject("Panel");
        ContentSizeFitter fitter = panel.AddComponent<ContentSizeFitter>();
        ContentSizeFitterFix fitterFix = panel.AddComponent<ContentSizeFitterFix>();
        LayoutGroupPositionFix layoutFix = panel.AddComponent<LayoutGroupPositionFix>();
        // The fitter, both fixes and the hold event share one panel, so after two frames the test
        // can see that the fixes went away without disabling the fitter or the panel.
        HoldKeyEvent hold = panel.AddComponent<HoldKeyEvent>();
        hold.hotkey = KeyCode.H;
        int held = 0, released = 0;
        hold.holdAction.AddListener(() => held++);
        hold.releaseAction.AddListener(() => released++);
        // A destroyed component compares false, which is how the fixes are seen to be gone. With H
        // up, release fires on each of the two frames, giving 0 held and 2 released.
        Host.Frames(2);
        Assert.False(fitterFix);
        Assert.False(layoutFix);
        Assert.True(fitter.enabled);
        Assert.True(panel.activeSelf);
        Assert.Equal((0, 2), (held, released));

        // Holding H for three frames moves held from 0 to 3 while released stays at 2, so each
        // frame calls exactly one of the two actions.
        Input.Press(KeyCode.H);
        Host.Frames(3);
        Assert.Equal((3, 2), (held, released));
    }
}
