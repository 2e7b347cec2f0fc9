using UnityEngine;
using System;

/// <summary>
/// Connects once at startup under the admin account. A failure reaches uLink_OnFailedToConnect both
/// from Connect's return value and from uLink's own callback.
/// </summary>
public class ClientAdmin : MonoBehaviour
{
    // this IP and port are hardcoded into this example, but could easily read from a text-file or the command-line
    public string serverIP = "127.0.0.1";
    public int serverPort = 7100;

    public static bool securityOn { get; private set; }
    private uLink.PublicKey publicKey = new uLink.PublicKey("mx8mwT7gT4Lz58V3aYRNHISyvaEaP2MxWjqSWtmOpYDtibWGj7t+DMA/0XIT72UyMyt2gNOni1/nf8L/oJ4d4jGccWzP5p7J4TkVSFcoM9UkflRTfcSU82MeuAa4IGmVs/aoJUoWGBZPWn5mzaRycmv7+RHHgrkjwwXrl/IjSvEgobAxA/IAL05+26hAqo8kj1MpVK66ZLrx3Ws223iZKUnnHZX6xcyw4UHGptVeXAl5Py9VmoeDmX45B7YHvCvCH3Richgdfe/SFLWaTK2bC77ncWA+TPHDSyEMeUVOMCRZbUsu9X88SGqqnvr0XJqFm+QBCc4oAZ0bFIwK2oeA8Q==", "EQ==");

    public string gameID { get; set; }

    public string user = "Admin";
    public string password = "<admin-password>";

    void OnLevelWasLoaded()
    {
        // Resumes uLink message processing after a scene loads, so queued network messages reach
        // the newly loaded objects.
        uLink.Network.isMessageQueueRunning = true;
    }

    #region Load Config and Custom Variables

    void Awake()
    {
        Application.targetFrameRate = 30;

        uLink.Network.isAuthoritativeServer = true;

        // Runs in Awake, so PlayerData is registered with uLink before Start connects.
        PlayerData.AdduLinkCodec();
    }

    #endregion

    #region Connect to uLink master server

    void Start()
    {
        ConnectToServer();
    }

    /// <summary>
    /// Attempts to connect to the server at serverIP and serverPort.
    /// </summary>
    public void ConnectToServer()
    {
        // provide the public key we want to validate the server against
        uLink.Network.publicKey = publicKey;

        // we must provide a valid status to the server, including username and password
        uLink.NetworkConnectionError error = uLink.Network.Connect(serverIP, serverPort, string.Empty, user, password);

        Debug.Log("Sent encrypted connection request including username and password to server");

        if (error != uLink.NetworkConnectionError.NoError)
        {
            // SendMessage calls uLink_OnFailedToConnect on this GameObject, so an immediate
            // Connect error gets the same handling as a later asynchronous failure.
            SendMessage("uLink_OnFailedToConnect", error);
            Debug.Log("Connection error : " + error);
        }

        Debug.Log("End Connection process");
    }

    #region Events

    void uLink_OnConnectedToServer()
    {
        Debug.Log("Now connected to server");
    }

    void uLink_OnFailedToConnect(uLink.NetworkConnectionError error)
    {
        Debug.LogError("uLink got error: " + error);

        // MainManager's error text is only touched when the loaded scene name contains MainOnline.
        // Other scenes only log.
        if (Application.loadedLevelName.Contains("MainOnline"))
        {
            // Tell the client why the connection failed
            if (string.IsNullOrEmpty(error.ToString()))
            {
                MainManager.instance.errorText.text = "Cannot connect to server. Please check your internet condition.";
            }
            else
            {
                MainManager.instance.errorText.text = "Error occur : " + error;
            }
        }

        // Reset on every failure, whatever scene is loaded.
        OptionSetting.Instance.isAlreadyLoginGame = false;
    }

    void uLink_OnSecurityInitialized()
    {
        Debug.Log("Security Initialized");

        // Static, so it holds the last security event from any ClientAdmin instance.
        securityOn = true;
    }

    void uLink_OnSecurityUninitialized()
    {
        // this will happen if the server drops the connection	

        Debug.Log("Security Uninitialized");

        securityOn = false;
    }

    void uLink_OnDisconnectedFromServer(uLink.NetworkDisconnection mode)
    {
        Debug.Log("Disconnected From Server");
    }
    #endregion
    #endregion
}
