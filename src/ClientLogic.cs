using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Player connection. ConnectToServer and ConnectToCheckEvent are coroutines and only run when
/// started with StartCoroutine.
/// </summary>
public class ClientLogic : uLink.MonoBehaviour
{
    #region Declare variables
    public static ClientLogic Instance { get; private set; }

    // this IP and port are hardcoded into this example, but could easily read from a text-file or the command-line
    public string serverIP = "127.0.0.1";
    public int serverPort = 7100;

    public static bool securityOn { get; private set; }
    private uLink.PublicKey publicKey = new uLink.PublicKey("mx8mwT7gT4Lz58V3aYRNHISyvaEaP2MxWjqSWtmOpYDtibWGj7t+DMA/0XIT72UyMyt2gNOni1/nf8L/oJ4d4jGccWzP5p7J4TkVSFcoM9UkflRTfcSU82MeuAa4IGmVs/aoJUoWGBZPWn5mzaRycmv7+RHHgrkjwwXrl/IjSvEgobAxA/IAL05+26hAqo8kj1MpVK66ZLrx3Ws223iZKUnnHZX6xcyw4UHGptVeXAl5Py9VmoeDmX45B7YHvCvCH3Richgdfe/SFLWaTK2bC77ncWA+TPHDSyEMeUVOMCRZbUsu9X88SGqqnvr0XJqFm+QBCc4oAZ0bFIwK2oeA8Q==", "EQ==");

    public string gameID { get; set; }

    public string user = "monsterNursery";
    public string password = "<password>";

    public string userEvent = "Event";
    public string passwordEvent = "<event-password>";

    #endregion

    void OnLevelWasLoaded()
    {
        uLink.Network.isMessageQueueRunning = true;
    }

    #region Load Config and Custom Variables

    void Awake()
    {
        // The first ClientLogic stays for the whole session, with the OptionSetting and billing
        // listener on its object; the copy a reloaded MainOnline brings goes at once.
        if (Instance != null) { DestroyImmediate(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        Application.targetFrameRate = 30;

        uLink.Network.isAuthoritativeServer = true;

        PlayerData.AdduLinkCodec();
    }

    #endregion

    #region Connect to uLink master server

    /// <summary>
    /// Login flow. It connects, then checks once per frame until the status is Disconnected, or
    /// Connected with PlayerLocalData reporting isFinishRPC. Login completes only if
    /// data.isLoginComplete is also set; otherwise it disconnects.
    /// </summary>
    public IEnumerator ConnectToServer()
    {
        // provide the public key we want to validate the server against
        uLink.Network.publicKey = publicKey;

        // we must provide a valid status to the server, including username and password
        uLink.NetworkConnectionError error = uLink.Network.Connect(serverIP, serverPort, string.Empty, user, password);

        Debug.Log("Sent encrypted connection request including username and password to server");

        if (error != uLink.NetworkConnectionError.NoError)
        {
            SendMessage("uLink_OnFailedToConnect", error);
            Debug.Log("Connection error : " + error);
        }
        else
        {
            // wait until Network is connected or disconnected
            while (true)
            {
                if (uLink.Network.status == uLink.NetworkStatus.Connected)
                {
                    // Gives one frame between seeing Connected and polling for PlayerLocalData.
                    yield return null; // wait a frame before waiting another test below..
                    
                    // waits until Network is successfully connected and finish sending RPC
                    while (true)
                    {
                        if (uLink.Network.status == uLink.NetworkStatus.Connected)
                        {
                            // PlayerLocalData.Instance may still be null right after connecting.
                            // The null check keeps waiting instead of throwing.
                            if(PlayerLocalData.Instance != null && PlayerLocalData.Instance.isFinishRPC) break;

                            yield return null;
                        }
                        else
                        {
                            // The connection dropped while waiting. The check below then fails
                            // unless isFinishRPC was already set.
                            break;
                        }
                    }

                    break;
                }
                else if (uLink.Network.status == uLink.NetworkStatus.Disconnected)
                {
                    break;
                }

                yield return null; // waits a frame before next test
            }

            // All three conditions are required. A missing player object, unfinished RPCs or an
            // incomplete login all lead to Disconnect.
            if(PlayerLocalData.Instance && PlayerLocalData.Instance.isFinishRPC && PlayerLocalData.Instance.data.isLoginComplete)
            {              
                MainManager.instance.LoginComplete();
                Debug.Log("Login complete");
            }
            else
            {       
                uLink.Network.Disconnect();
            }
        }

        Debug.Log("End Connection process");
    }

    /// <summary>
    /// Same wait as ConnectToServer but under the event account. It ends by disconnecting whether
    /// or not the RPCs finished.
    /// </summary>
    public IEnumerator ConnectToCheckEvent()
    {
        // provide the public key we want to validate the server against
        uLink.Network.publicKey = publicKey;

        // we must provide a valid status to the server, including username and password
        uLink.NetworkConnectionError error = uLink.Network.Connect(serverIP, serverPort, string.Empty, userEvent, passwordEvent);

        Debug.Log("[Event] Sent encrypted connection request including username and password to server");

        if (error != uLink.NetworkConnectionError.NoError)
        {
            SendMessage("uLink_OnFailedToConnect", error);
            Debug.Log("[Event] Connection error : " + error);
        }
        else
        {
            // wait until Network is connected or disconnected
            while (true)
            {
                if (uLink.Network.status == uLink.NetworkStatus.Connected)
                {
                    yield return null; // wait a frame before waiting another test below..

                    // waits until Network is successfully connected and finish sending RPC
                    while (true)
                    {
                        if (uLink.Network.status == uLink.NetworkStatus.Connected)
                        {
                            if (PlayerLocalData.Instance != null && PlayerLocalData.Instance.isFinishRPC) break;

                            yield return null;
                        }
                        else
                        {
                            break;
                        }
                    }

                    break;
                }
                else if (uLink.Network.status == uLink.NetworkStatus.Disconnected)
                {
                    break;
                }

                yield return null; // waits a frame before next test
            }

            // Gives one frame after the wait before the connection is closed.
            yield return null; // wait a frame before disconnecting
            uLink.Network.Disconnect();
        }

        Debug.Log("End Check Event Connection process");
    }
    #endregion

    #region Events

    private void uLink_OnConnectedToServer()
    {
        Debug.Log("Now connected to server");
    }

    private void uLink_OnFailedToConnect(uLink.NetworkConnectionError error)
    {
        Debug.Log("uLink got error: " + error);

        // Writes to MainManager only in the MainOnline scene.
        if (Application.loadedLevelName.Contains("MainOnline"))
        {
            // Tell the client why the connection failed
            if(string.IsNullOrEmpty(error.ToString()))
            {
                MainManager.instance.errorText.text = "Cannot connect to server. Please check your internet condition.";
            } 
            else
            {
                MainManager.instance.errorText.text = "Error occur : " + error;
            }
        }

        OptionSetting.Instance.isAlreadyLoginGame = false;
    }


    private void uLink_OnSecurityInitialized()
    {
        Debug.Log("Security Initialized");

        securityOn = true;
    }

    private void uLink_OnSecurityUninitialized()
    {
        // this will happen if the server drops the connection	

        Debug.Log("Security Uninitialized");

        securityOn = false;
    }

    /// <summary>
    /// In MainOnline, the loading UI is hidden unless a Facebook registration is in progress. From
    /// any other scene, MainOnline is loaded again.
    /// </summary>
    private void uLink_OnDisconnectedFromServer(uLink.NetworkDisconnection mode)
    {
        Debug.Log("Disconnected From Server");

        if (Application.loadedLevelName.Contains("MainOnline"))
        {
            if (!MainManager.instance.isRegisteringFB)
            {
                NGUITools.SetActive(MainManager.instance.loadingUI, false);
            }
        }
        else
        {
            Application.LoadLevelAsync("MainOnline");
        }
    }
    #endregion

}
