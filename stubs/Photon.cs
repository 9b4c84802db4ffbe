// Stand-in for Photon PUN 2 (Photon.Pun, Photon.Realtime, Photon.Chat, ExitGames.Client.Photon) and
// the Photon cloud: one local client that is also the master. Callbacks are queued and delivered in
// the frame after the call by a handler object kept across loads; RPCs run on this client's scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Photon.Pun
{
    public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        public Player Owner = PhotonNetwork.LocalPlayer;

        public bool IsMine => Owner.IsLocal;

        /// <summary>
        /// Runs every [PunRPC] method of that name on this object's scripts when the target takes
        /// in this client; Others and OthersBuffered leave it out.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (target == RpcTarget.Others || target == RpcTarget.OthersBuffered)
            {
                return;
            }
            foreach (MonoBehaviour b in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == methodName && m.IsDefined(typeof(PunRPC)))
                    {
                        m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, parameters, null);
                    }
                }
            }
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        /// <summary>
        /// Targets are only ever added here, while PUN also removes them in OnDisable. Dispatch
        /// skips disabled, inactive or destroyed targets instead.
        /// </summary>
        public virtual void OnEnable()
        {
            PhotonNetwork.targets.Add(this);
        }

        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnJoinedLobby()
        {
        }

        public virtual void OnJoinedRoom()
        {
        }
    }

    /// <summary>
    /// Delivers the queued callbacks from its Update, as PUN's own handler does.
    /// </summary>
    public class PhotonHandler : MonoBehaviour
    {
        void Update()
        {
            PhotonNetwork.Dispatch();
        }
    }

    public static class PunExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    }

    public static class PhotonNetwork
    {
        public static readonly Player LocalPlayer = new Player(1);
        public static ServerSettings PhotonServerSettings = new ServerSettings();
        public static bool IsConnected { get; private set; }
        public static Room CurrentRoom { get; private set; }
        internal static List<MonoBehaviourPunCallbacks> targets = new List<MonoBehaviourPunCallbacks>();
        static Queue<(int frame, Action<MonoBehaviourPunCallbacks> call)> callbacks = new Queue<(int, Action<MonoBehaviourPunCallbacks>)>();
        static PhotonHandler handler;
        static int lastViewId;

        public static bool IsMasterClient => LocalPlayer.IsMasterClient;

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static bool ConnectUsingSettings()
        {
            // The client is connected at once, unlike PUN, where IsConnected turns true only after
            // the connection is made.
            IsConnected = true;
            Queue(t => t.OnConnectedToMaster());
            return true;
        }

        public static bool JoinLobby(TypedLobby typedLobby)
        {
            if (IsConnected)
            {
                Queue(t => t.OnJoinedLobby());
            }
            return IsConnected;
        }

        /// <summary>
        /// Fails while not connected or already in a room, whose name is then taken.
        /// </summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            return JoinOrCreateRoom(roomName, roomOptions, TypedLobby.Default);
        }

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            if (!IsConnected || CurrentRoom != null)
            {
                return false;
            }
            CurrentRoom = new Room { Name = roomName, MaxPlayers = roomOptions.MaxPlayers };
            Queue(t => t.OnJoinedRoom());
            return true;
        }

        public static void Disconnect()
        {
            // This leaves at once and raises no disconnect callback, unlike PUN, which calls
            // OnDisconnected.
            IsConnected = false;
            CurrentRoom = null;
        }

        public static void LoadLevel(int levelNumber)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(levelNumber);
        }

        /// <summary>
        /// Clones the prefab of that name from Resources; its views get ids and this client as owner.
        /// </summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            // No room is required here. PUN's Instantiate logs an error and returns null when not
            // in a room.
            GameObject go = Object.Instantiate(Resources.Load(prefabName), position, rotation);
            foreach (PhotonView view in go.Tree().SelectMany(g => g.components).OfType<PhotonView>())
            {
                view.ViewID = ++lastViewId;
                view.Owner = LocalPlayer;
            }
            return go;
        }

        public static void Destroy(GameObject targetGo)
        {
            Object.Destroy(targetGo);
        }

        static void Queue(Action<MonoBehaviourPunCallbacks> call)
        {
            callbacks.Enqueue((Host.frameCount, call));
            if (!handler)
            {
                GameObject go = new GameObject("PhotonMono");
                handler = go.AddComponent<PhotonHandler>();
                Object.DontDestroyOnLoad(go);
            }
        }

        /// <summary>
        /// Hands each callback queued before this frame to every enabled callback target.
        /// </summary>
        internal static void Dispatch()
        {
            while (callbacks.Count > 0 && callbacks.Peek().frame < Host.frameCount)
            {
                Action<MonoBehaviourPunCallbacks> call = callbacks.Dequeue().call;
                foreach (MonoBehaviourPunCallbacks t in targets.ToList())
                {
                    if (t && t.enabled && t.gameObject.activeInHierarchy)
                    {
                        call(t);
                    }
                }
            }
        }

        internal static void Reset()
        {
            targets.Clear();
            callbacks.Clear();
            IsConnected = false;
            CurrentRoom = null;
            NickName = "";
            LocalPlayer.ActorNumber = 1;
            lastViewId = 0;
            PhotonServerSettings = new ServerSettings();
        }
    }
}

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public int MaxPlayers;
    }

    public class Room
    {
        public string Name;
        public int MaxPlayers;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    /// <summary>
    /// A client in the room; actor 1 is this client, the master.
    /// </summary>
    public class Player
    {
        public int ActorNumber;
        public string NickName = "";

        public Player(int actorNumber)
        {
            ActorNumber = actorNumber;
        }

        public bool IsLocal => this == Photon.Pun.PhotonNetwork.LocalPlayer;
        public bool IsMasterClient => ActorNumber == 1;
    }

    public class AppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public string Server;
        public int Port;
        public ExitGames.Client.Photon.ConnectionProtocol Protocol;
        public bool EnableProtocolFallback;
        public ExitGames.Client.Photon.DebugLevel NetworkLogging;

        public bool IsBestRegion => string.IsNullOrEmpty(FixedRegion);
        public bool IsDefaultNameServer => string.IsNullOrEmpty(Server);
    }
}

namespace Photon.Chat
{
    public class ChatAppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public string Server;
        public ushort Port;
        public ExitGames.Client.Photon.ConnectionProtocol Protocol;
        public bool EnableProtocolFallback;
        public ExitGames.Client.Photon.DebugLevel NetworkLogging;
    }
}

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp, Tcp, WebSocket, WebSocketSecure }

    public enum DebugLevel { OFF, ERROR, WARNING, INFO, ALL }
}
