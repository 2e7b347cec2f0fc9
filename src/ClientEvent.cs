using UnityEngine;
using System;

/// <summary>
/// Connects once at startup under the event account. Unlike ClientAdmin, it registers the event
/// data codecs instead of PlayerData and leaves the frame rate unchanged.
/// </summary>
public class ClientEvent : MonoBehaviour
{
    // this IP and port are hardcoded into this example, but could easily read from a text-file or the command-line
    public string serverIP = "127.0.0.1";
    public int serverPort = 7100;

    public static bool securityOn { get; private set; }
    private uLink.PublicKey publicKey = new uLink.PublicKey("mx8mwT7gT4Lz58V3aYRNHISyvaEaP2MxWjqSWtmOpYDtibWGj7t+DMA/0XIT72UyMyt2gNOni1/nf8L/oJ4d4jGccWzP5p7J4TkVSFcoM9UkflRTfcSU82MeuAa4IGmVs/aoJUoWGBZPWn5mzaRycmv7+RHHgrkjwwXrl/IjSvEgobAxA/IAL05+26hAqo8kj1MpVK66ZLrx3Ws223iZKUnnHZX6xcyw4UHGptVeXAl5Py9VmoeDmX45B7YHvCvCH3Richgdfe/SFLWaTK2bC77ncWA+TPHDSyEMeUVOMCRZbUsu9X88SGqqnvr0XJqFm+QBCc4oAZ0bFIwK2oeA8Q==", "EQ==");

    public string gameID { get; set; }

    public string user = "Event";
    public string password = "<event-password>";

    #region Load Config and Custom Variables

    void Awake()
    {
        uLink.Network.isAuthoritativeServer = true;

        // These calls register both types and their arrays with uLink's BitStream codec. Doing
        // this in Awake puts it before Start connects, so these values can travel in RPCs.
        uLink.BitStreamCodec.AddAndMakeArray<SaleEventData>(SaleEventData.BitStreamDeserializer, SaleEventData.BitStreamSerializer);
        uLink.BitStreamCodec.AddAndMakeArray<FestivalEventData>(FestivalEventData.BitStreamDeserializer, FestivalEventData.BitStreamSerializer);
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
            // Routes an immediate Connect error to the same handler uLink calls for asynchronous
            // failures.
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

        // Unlike the other clients, there is no separate message for an empty error string.
        if (Application.loadedLevelName.Contains("MainOnline"))
        {
            // Tell the client why the connection failed
            MainManager.instance.errorText.text = "Error occur : " + error;
        }

        // Reset on every failure, whatever scene is loaded.
        OptionSetting.Instance.isAlreadyLoginGame = false;
    }

    void uLink_OnSecurityInitialized()
    {
        Debug.Log("Security Initialized");

        // Static, so it holds the last security event from any ClientEvent instance.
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
