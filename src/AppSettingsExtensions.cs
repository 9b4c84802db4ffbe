/*
 * Builds a new ChatAppSettings from a Photon Realtime AppSettings, so chat reuses the same app id,
 * version, region, protocol and server settings.
 */
using ExitGames.Client.Photon;
using Photon.Chat;
using Photon.Realtime;

public static class AppSettingsExtensions
{
    public static ChatAppSettings GetChatSettings(this AppSettings appSettings)
    {
        ChatAppSettings chatAppSettings = new ChatAppSettings();
        {
            chatAppSettings.AppIdChat = appSettings.AppIdChat;
            chatAppSettings.AppVersion = appSettings.AppVersion;
            // A fixed region is copied only when best-region mode is off; otherwise it is null.
            chatAppSettings.FixedRegion = appSettings.IsBestRegion ? null : appSettings.FixedRegion;
            chatAppSettings.NetworkLogging = appSettings.NetworkLogging;
            chatAppSettings.Protocol = appSettings.Protocol;
            chatAppSettings.EnableProtocolFallback = appSettings.EnableProtocolFallback;
            // The server follows the same rule and is kept only when the default name server is
            // not in use.
            chatAppSettings.Server = appSettings.IsDefaultNameServer ? null : appSettings.Server;
            chatAppSettings.Port = (ushort)appSettings.Port;
        }

        return chatAppSettings;
    }
}
