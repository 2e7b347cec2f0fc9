/*
 * Handles one player's store purchases and gold spending, each built from a client method, a
 * server [RPC] request and a client [RPC] response sent over uLink. Apple receipts are checked
 * with the verifyReceipt service and Google purchases by signature; each is matched against the
 * InAppHistory or IABHistory bucket in uGameDB so it is credited once, and then turned into gold
 * through data.UpdateGoldServer. Gold buys silver, hatch energy, egg trays and freezer rooms, and
 * eggs can be removed or hatched into monsters. Each client entry point here clears isFinishRPC
 * before it sends, and the responses shown here set it back to true; several also show the
 * allScreenWall blocker and hide it again. Server handlers change the shared data object, start
 * uGameDB write coroutines without waiting for them, and reply to info.sender with server values
 * that the client copies over its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using uLink;
using UnityEngine;
using Prime31;

public partial class PlayerLocalData : uLink.MonoBehaviour
{
    /// <summary>
    /// Checks a batch of stored iOS purchases. The three arrays are read in step by index i, and
    /// the length of transactionIdentifier drives the loop. Each transaction that reaches a final
    /// outcome (credited, duplicate, mismatched, unknown product or rejected status) is added to
    /// processedReceipt. A WWW error, or a history lookup that fails with any other error, leaves
    /// it out of the list. After the loop a single response carries that list and the resulting
    /// gold.
    /// </summary>
    private IEnumerator BuyInAppFromPlayerPrefRequestRoutine(string[] productIdentifier, string[] transactionIdentifier, string[] base64EncodedTransactionReceipt, uLink.NetworkMessageInfo info)
    {
        List<string> processedReceipt = new List<string>();
        for (int i = 0; i < transactionIdentifier.Length; i++)
        {
            // The request body is built by string concatenation, with the base64 receipt placed
            // between the quotes exactly as received.
            string jsonData = "{\"receipt-data\": \"" + base64EncodedTransactionReceipt[i] + "\"}";
            Dictionary<String, String> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            var encoding = new UTF8Encoding();
            var postData = encoding.GetBytes(jsonData.ToCharArray());

            string receiptUrl = "https://buy.itunes.apple.com/verifyReceipt";
            // isSandbox is set only when the production reply has status 21007. It causes the same
            // body to be posted to the sandbox URL after the first WWW has been disposed.
            bool isSandbox = false;
            using (WWW www = new WWW(receiptUrl, postData, headers))
            {
                yield return www;
                if (www.error == null)
                {
                    InAppReceipt receipt = new InAppReceipt(www.text);
                    int code = receipt.Status;
                    if (code == 0)
                    {
                        // The verified receipt must match the product and transaction the client
                        // claimed, and the expected bundle identifier. A mismatch settles the
                        // transaction without credit, and continue moves to the next index, which
                        // also skips the sandbox pass.
                        if (receipt.ProductId != productIdentifier[i] || receipt.TransactionId != transactionIdentifier[i] || receipt.BundleIdentifier != "th.co.lornelix.dist2.monster")
                        {
                            processedReceipt.Add(transactionIdentifier[i]);
                            HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This receipt has invalid productID or transactionID or bundleID.");
                            continue;
                        }
                    }
                    if (code == 0)
                    {
                        uGameDB.Bucket bucket = new uGameDB.Bucket("InAppHistory");
                        // The duplicate check uses product and transaction ids joined with no
                        // separator. For example, product "gold100" and transaction "42" give the
                        // key "gold10042".
                        string key = productIdentifier[i] + transactionIdentifier[i];
                        uGameDB.GetRequest getDataRequest = bucket.Get(key);
                        yield return getDataRequest.WaitUntilDone();
                        // A key that is already present means the transaction was credited before.
                        // It is marked settled and no gold is paid again.
                        if (getDataRequest.isSuccessful)
                        {
                            processedReceipt.Add(transactionIdentifier[i]);
                            HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp TransactionID has already been processed.");
                        }
                        else if (getDataRequest.GetErrorString().Contains("key was not found"))
                        {
                            // Only a lookup error containing "key was not found" counts as a new
                            // purchase. Any other lookup failure leaves the transaction unsettled
                            // and unpaid.
                            CashItemData item = CashItemLocalData.Instance.GetItemFromProductID(productIdentifier[i]);
                            if (item != null)
                            {
                                processedReceipt.Add(transactionIdentifier[i]);

                                // While the multiplier event is active, the gold is scaled and
                                // rounded up. For example, getPriceGold 15 with
                                // multiplyFactorGetGold 1.25 gives 18.75, which becomes 19.
                                if (data.CheckEventStillActive((int)CransSaleEventCategory.MultiplierGoldTransaction))
                                {
                                    int goldPrice = Mathf.CeilToInt(item.getPriceGold * data.saleEventData.multiplyFactorGetGold);
                                    data.UpdateGoldServer(goldPrice);
                                }
                                else
                                {
                                    data.UpdateGoldServer(item.getPriceGold);
                                }
                                // The history record is written by a separate coroutine on data
                                // that is not awaited, so the response can be sent before this
                                // write finishes.
                                data.StartCoroutine(data.WriteInAppHistoryToGameDB(productIdentifier[i], transactionIdentifier[i]));
                            }
                            else
                            {
                                processedReceipt.Add(transactionIdentifier[i]);
                                HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " ERROR: Wrong ProductID " + productIdentifier[i]);
                            }
                        }
                    }
                    else if (code == 21007)
                    {
                        // This status does not settle the transaction here. It is handled in the
                        // sandbox pass below, which reuses the same postData and headers.
                        isSandbox = true;
                    }
                    else
                    {
                        // Any other nonzero status from production is final: the transaction is
                        // marked settled as invalid.
                        processedReceipt.Add(transactionIdentifier[i]);
                        HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp has invalid receipt.");
                    }
                }
            }
            if (isSandbox)
            {
                // The sandbox pass repeats the production handling step for step. The difference
                // is that every status other than 0 is final here, with no further retry.
                receiptUrl = "https://sandbox.itunes.apple.com/verifyReceipt";
                using (WWW www = new WWW(receiptUrl, postData, headers))
                {
                    yield return www;
                    if (www.error == null)
                    {
                        InAppReceipt receipt = new InAppReceipt(www.text);
                        int code = receipt.Status;
                        if (code == 0)
                        {
                            if (receipt.ProductId != productIdentifier[i] || receipt.TransactionId != transactionIdentifier[i] || receipt.BundleIdentifier != "th.co.lornelix.dist2.monster")
                            {
                                processedReceipt.Add(transactionIdentifier[i]);
                                HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This receipt has invalid productID or transactionID or bundleID.");
                                // As in the production pass, continue skips the rest of this
                                // index.
                                continue;
                            }
                        }
                        if (code == 0)
                        {
                            uGameDB.Bucket bucket = new uGameDB.Bucket("InAppHistory");
                            string key = productIdentifier[i] + transactionIdentifier[i];
                            uGameDB.GetRequest getDataRequest = bucket.Get(key);
                            yield return getDataRequest.WaitUntilDone();
                            if (getDataRequest.isSuccessful)
                            {
                                processedReceipt.Add(transactionIdentifier[i]);
                                HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp TransactionID has already been processed.");
                            }
                            else if (getDataRequest.GetErrorString().Contains("key was not found"))
                            {
                                CashItemData item = CashItemLocalData.Instance.GetItemFromProductID(productIdentifier[i]);
                                if (item != null)
                                {
                                    processedReceipt.Add(transactionIdentifier[i]);

                                    if (data.CheckEventStillActive((int)CransSaleEventCategory.MultiplierGoldTransaction))
                                    {
                                        int goldPrice = Mathf.CeilToInt(item.getPriceGold * data.saleEventData.multiplyFactorGetGold);
                                        data.UpdateGoldServer(goldPrice);
                                    }
                                    else
                                    {
                                        data.UpdateGoldServer(item.getPriceGold);
                                    }
                                    data.StartCoroutine(data.WriteInAppHistoryToGameDB(productIdentifier[i], transactionIdentifier[i]));
                                }
                                else
                                {
                                    processedReceipt.Add(transactionIdentifier[i]);
                                    HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " ERROR: Wrong ProductID " + productIdentifier[i]);
                                }
                            }
                        }
                        else
                        {
                            processedReceipt.Add(transactionIdentifier[i]);
                            HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp has invalid receipt.");
                        }
                    }
                }
            }
        }
        // The reply goes only to the connection that asked. It carries the server's gold after
        // every credit made in the loop.
        networkView.RPC("BuyInAppFromPlayerPrefResponse", info.sender, processedReceipt.ToArray(), data.gold);
        HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Send Buy Gold From PlayerPref Response");
    }

    /// <summary>
    /// On the client, takes the server's gold and replaces inAppProcessedReceipt with the settled
    /// transaction ids.
    /// </summary>
    [RPC]
    void BuyInAppFromPlayerPrefResponse(string[] processedReceipt, int cash)
    {
        data.gold = cash;

        inAppProcessedReceipt = processedReceipt.ToList();

        // This flag is set last, so code polling isFinishRPC sees gold and the list already
        // updated.
        isFinishRPC = true;
    }

    /// <summary>
    /// Sends one Google purchase and its signature to the server for verification. The reply
    /// arrives in BuyGoldSignatureResponse.
    /// </summary>
    public void BuyGold(string purchaseData, string signature)
    {
        isFinishRPC = false;
        networkView.RPC("BuyGoldRequestSignature", uLink.RPCMode.Server, purchaseData, signature);
    }

    /// <summary>
    /// Checks a single Google purchase. Signature check, item lookup and receipt-field checks must
    /// all pass before the purchaseToken is looked up in IABHistory. Gold is credited only when
    /// that lookup reports the key as missing.
    /// </summary>
    [RPC]
    IEnumerator BuyGoldRequestSignature(string purchaseData, string signature, uLink.NetworkMessageInfo info)
    {
        HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Recieve Buy Gold Signature Request. Purchase Data: " + purchaseData + " Signature: " + signature);

        bool isValidReceipt = false;

        // The signature is verified over the raw purchaseData string, before it is parsed. If
        // verification fails, the method goes straight to the response with no credit.
        if (HelperClass.GoogleIABSignatureVerification(purchaseData, signature, InAppBillingEventListener.publicKey))
        {
            GooglePurchase receipt = new GooglePurchase((Dictionary<string, object>)purchaseData.dictionaryFromJson());

            CashItemData item = CashItemLocalData.Instance.GetItemFromProductIDAndroid(receipt.productId);
            // Five conditions must all hold: a known item; a base64-decoded developerPayload equal
            // to productID + showName + itemLocalDataName joined together; the Purchased state; a
            // non-empty token; and the expected package name.
            if (item != null && HelperClass.DecodeFrom64(receipt.developerPayload) == item.productID + item.showName + item.itemLocalDataName && receipt.purchaseState == GooglePurchase.GooglePurchaseState.Purchased && !string.IsNullOrEmpty(receipt.purchaseToken) && receipt.packageName == "com.lornelix.dist2.monster")
            {
                uGameDB.Bucket bucket = new uGameDB.Bucket("IABHistory");
                // The purchaseToken alone is the duplicate key for Google purchases.
                string key = receipt.purchaseToken;
                uGameDB.GetRequest getDataRequest = bucket.Get(key);
                yield return getDataRequest.WaitUntilDone();

                if (getDataRequest.isSuccessful)
                {
                    HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This IAB receipt has already been processed, receipt " + purchaseData);
                }
                else if (getDataRequest.GetErrorString().Contains("key was not found"))
                {
                    // The multiplier follows the same rounded-up rule as the iOS path.
                    isValidReceipt = true;
                    if (data.CheckEventStillActive((int)CransSaleEventCategory.MultiplierGoldTransaction))
                    {
                        int goldPrice = Mathf.CeilToInt(item.getPriceGold * data.saleEventData.multiplyFactorGetGold);
                        data.UpdateGoldServer(goldPrice);
                    }
                    else
                    {
                        data.UpdateGoldServer(item.getPriceGold);
                    }
                    data.StartCoroutine(data.WriteIABHistoryToGameDB(receipt.productId, receipt.purchaseToken));
                }
            }
            else
            {
                HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This IAB receipt has invalid productID or DeveloperPayload or Token or bundleID.");
            }
        }

        // Valid or not, the client receives its current gold and the original pair. Its response
        // handler therefore removes the stored purchase in every case.
        if (isValidReceipt)
        {
            networkView.RPC("BuyGoldSignatureResponse", info.sender, data.gold, purchaseData, signature);
            HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Send Buy Gold Signature Response. Purchase Data : " + purchaseData + ", Signature : " + signature);
        }
        else
        {
            networkView.RPC("BuyGoldSignatureResponse", info.sender, data.gold, purchaseData, signature);
            HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Send Buy Gold Signature Response. Purchase Data : " + purchaseData + ", Signature : " + signature);
        }
    }

    /// <summary>
    /// On the client, copies the server's gold and removes this pair from both stored purchase
    /// lists. It then records the pair as the only processed entry.
    /// </summary>
    [RPC]
    void BuyGoldSignatureResponse(int cash, string purchaseData, string signature)
    {
        data.gold = cash;

        InAppBillingEventListener.RemoveCurrentIABPlayerPref(purchaseData, signature);
        InAppBillingEventListener.RemoveUnProcessedIABPlayerPref((new List<string>() { purchaseData }), (new List<string>() { signature }));
        // Clearing first leaves iabProcessedReceipt holding just this one "purchaseData:signature"
        // entry, in the same format the batch path uses.
        iabProcessedReceipt.Clear();
        iabProcessedReceipt.Add(purchaseData + ":" + signature);
        isFinishRPC = true;
    }

    /// <summary>
    /// Sends all stored Google purchases in one request. The two arrays are paired by index.
    /// </summary>
    public void BuyIABFromPlayerPref(string[] purchaseData, string[] signature)
    {
        isFinishRPC = false;
        networkView.RPC("BuyIABFromPlayerPrefRequest", uLink.RPCMode.Server, purchaseData, signature);
    }

    /// <summary>
    /// Batch version of BuyGoldRequestSignature. Each settled purchase is reported as the outer
    /// purchaseData string joined to its signature with ":". A purchase whose signature fails, or
    /// whose lookup fails with an unexpected error, is left out of the list.
    /// </summary>
    [RPC]
    IEnumerator BuyIABFromPlayerPrefRequest(string[] purchaseData, string[] signature, uLink.NetworkMessageInfo info)
    {
        HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Recieve Buy Gold (IAB) From PlayerPref Request");

        List<string> processedReceipt = new List<string>();

        for (int i = 0; i < purchaseData.Length; i++)
        {
            // Each element is a JSON wrapper whose "purchaseData" field holds the signed string.
            // The signature is checked against that inner string, while the outer string is what
            // is echoed back in processedReceipt.
            string pData = ((Dictionary<string, object>)purchaseData[i].dictionaryFromJson())["purchaseData"].ToString();
            // When verification fails, nothing is added for this index, so it stays out of the
            // response.
            if (HelperClass.GoogleIABSignatureVerification(pData, signature[i], InAppBillingEventListener.publicKey))
            {
                GooglePurchase receipt = new GooglePurchase((Dictionary<string, object>)pData.dictionaryFromJson());

                CashItemData item = CashItemLocalData.Instance.GetItemFromProductIDAndroid(receipt.productId);
                if (item != null && HelperClass.DecodeFrom64(receipt.developerPayload) == item.productID + item.showName + item.itemLocalDataName && receipt.purchaseState == GooglePurchase.GooglePurchaseState.Purchased && !string.IsNullOrEmpty(receipt.purchaseToken) && receipt.packageName == "com.lornelix.dist2.monster")
                {
                    uGameDB.Bucket bucket = new uGameDB.Bucket("IABHistory");
                    string key = receipt.purchaseToken;
                    uGameDB.GetRequest getDataRequest = bucket.Get(key);
                    yield return getDataRequest.WaitUntilDone();

                    if (getDataRequest.isSuccessful)
                    {
                        // A token already in IABHistory is settled without paying gold again.
                        processedReceipt.Add(purchaseData[i] + ":" + signature[i]);
                        HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This IAB receipt has already been processed, receipt " + purchaseData[i]);
                    }
                    else if (getDataRequest.GetErrorString().Contains("key was not found"))
                    {
                        processedReceipt.Add(purchaseData[i] + ":" + signature[i]);
                        if (data.CheckEventStillActive((int)CransSaleEventCategory.MultiplierGoldTransaction))
                        {
                            int goldPrice = Mathf.CeilToInt(item.getPriceGold * data.saleEventData.multiplyFactorGetGold);
                            data.UpdateGoldServer(goldPrice);
                        }
                        else
                        {
                            data.UpdateGoldServer(item.getPriceGold);
                        }
                        data.StartCoroutine(data.WriteIABHistoryToGameDB(receipt.productId, receipt.purchaseToken));
                    }
                }
                else
                {
                    // A receipt that fails the field checks is settled with no credit.
                    processedReceipt.Add(purchaseData[i] + ":" + signature[i]);
                    HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This IAB receipt has invalid productID or DeveloperPayload or Token or bundleID.");
                }
            }
        }
        // One response carries every settled entry and the server's final gold.
        networkView.RPC("BuyIABFromPlayerPrefResponse", info.sender, processedReceipt.ToArray(), data.gold);
        HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Send Buy Gold From PlayerPref Response");
    }

    /// <summary>
    /// On the client, takes the server's gold and replaces iabProcessedReceipt with the settled
    /// entries.
    /// </summary>
    [RPC]
    void BuyIABFromPlayerPrefResponse(string[] processedReceipt, int cash)
    {
        data.gold = cash;

        iabProcessedReceipt = processedReceipt.ToList();

        isFinishRPC = true;
    }

    /// <summary>
    /// Only the item's local data name is sent. The server looks up the price itself.
    /// </summary>
    public void BuySliver(CashItemData cashItemData)
    {
        isFinishRPC = false;
        FarmReference.Instance.allScreenWall.SetActive(true);
        networkView.RPC("BuySliverRequest", uLink.RPCMode.Server, cashItemData.itemLocalDataName);
    }

    [RPC]
    void BuySliverRequest(string cashItemDataName, uLink.NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Buy Silver Request. ItemID : " + cashItemDataName + " Current Gold : " + data.gold + " Current Silver : " + data.silver, data);
        CashItemData item = CashItemLocalData.Instance.GetLocalData(cashItemDataName);
        // If gold is short, nothing changes, but the response is still sent with the unchanged
        // balances.
        if (data.gold >= item.buyPriceGold)
        {
            // Gold is taken before silver is granted. Both changes go through the server update
            // methods.
            data.UpdateGoldServer(-item.buyPriceGold);

            // Silver uses the same MultiplierGoldTransaction event but multiplyFactorGetSilver.
            // For example, 1000 silver with factor 1.5 gives 1500.
            if (data.CheckEventStillActive((int)CransSaleEventCategory.MultiplierGoldTransaction))
            {
                int silver = Mathf.CeilToInt(item.getPriceSilver * data.saleEventData.multiplyFactorGetSilver);
                data.UpdateSilverServer(silver);
            }
            else
            {
                data.UpdateSilverServer(item.getPriceSilver);
            }
        }
        networkView.RPC("BuySliverResponse", info.sender, data.gold, data.silver);
        HelperClass.WritePlayerLog("Send Buy Silver Response. ItemID : " + cashItemDataName + " Updated Gold : " + data.gold + " Updated Silver : " + data.silver, data);
    }

    [RPC]
    void BuySliverResponse(int currentCash, int currentMoney)
    {
        data.gold = currentCash;
        data.silver = currentMoney;
        FarmManager.Instance.payMoneyPlaySound(true);
        FarmReference.Instance.allScreenWall.SetActive(false);
        isFinishRPC = true;
    }

    public void BuyEggEnergy()
    {
        isFinishRPC = false;
        FarmReference.Instance.allScreenWall.SetActive(true);
        networkView.RPC("BuyEggEnergyRequest", uLink.RPCMode.Server);
    }

    [RPC]
    void BuyEggEnergyRequest(uLink.NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Buy Egg Energy Request", data);

        // UpdateHatchEnergy is called before the check below reads data.eggHatchEnergy.
        data.UpdateHatchEnergy();

        // Each point costs 5 gold, and energy is capped at 10. For example, gold 12 with energy 9
        // becomes gold 7 with energy 10; at energy 10 the request changes nothing.
        if (data.gold >= 5 && data.eggHatchEnergy < 10)
        {
            data.UpdateGoldServer(-5);
            data.eggHatchEnergy = Mathf.Clamp(data.eggHatchEnergy + 1, 0, 10);
            StartCoroutine(data.WriteEggHatchEnergyToGameDB());
            StartCoroutine(data.WriteEggHatchEnergyRefilTimeToGameDB());
        }
        networkView.RPC("BuyEggEnergyResponse", info.sender, data.gold, data.eggHatchEnergy, data.eggHatchEnergyRefilTime);
        HelperClass.WritePlayerLog("Send Buy Egg Energy Response", data);
    }

    [RPC]
    void BuyEggEnergyResponse(int currentCash, int currentEnergy, DateTime currentRefilTime)
    {
        // Gold is compared before it is overwritten, so the payment sound plays only when the
        // server's gold is lower.
        if (data.gold > currentCash)
        {
            FarmManager.Instance.payMoneyPlaySound(true);
        }
        data.gold = currentCash;
        data.eggHatchEnergy = currentEnergy;
        isFinishRPC = true;
        FarmReference.Instance.allScreenWall.SetActive(false);
    }

    public void BuyEggTray()
    {
        isFinishRPC = false;
        FarmReference.Instance.allScreenWall.SetActive(true);
        networkView.RPC("BuyEggTrayRequest", uLink.RPCMode.Server);
    }

    [RPC]
    void BuyEggTrayRequest(uLink.NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Buy Egg Tray Request", data);

        // Trays are capped at 10. At the cap, a failure is sent with the current values.
        if (data.maximumEggTrays >= 10)
        {
            networkView.RPC("BuyEggTrayResponse", info.sender, false, data.gold, data.maximumEggTrays, "Cannot buy more tray!!");
            HelperClass.WritePlayerLogError("Send Buy Egg Tray Response (Error : Reached Maximum capacity)", data);
        }
        else
        {
            // Each tray costs double the one before. With 1 tray the next costs 2^4 = 16; with 9
            // trays it costs 2^12 = 4096.
            int goldCost = (int)Mathf.Pow(2, data.maximumEggTrays + 3);
            if (data.gold >= goldCost)
            {
                data.UpdateGoldServer(-goldCost);
                data.maximumEggTrays = data.maximumEggTrays + 1;
                StartCoroutine(data.WriteEggTrayNumberToGameDB());
                networkView.RPC("BuyEggTrayResponse", info.sender, true, data.gold, data.maximumEggTrays, string.Empty);
                HelperClass.WritePlayerLog("Send Buy Egg Tray Response(Successful)", data);
            }
            else
            {
                networkView.RPC("BuyEggTrayResponse", info.sender, false, data.gold, data.maximumEggTrays, "Not enought Gold Coin.");
                HelperClass.WritePlayerLogError("Send Buy Egg Tray Response(Fail). Error : Not enought Gold Coin.", data);
            }
        }
    }

    [RPC]
    void BuyEggTrayResponse(bool isSuccess, int currentCash, int currentMaximumTray, string errString)
    {
        // On failure the local gold and tray count are left untouched and only the warning is
        // shown.
        if (isSuccess)
        {
            data.gold = currentCash;
            data.maximumEggTrays = currentMaximumTray;
            EggTrayManager.Instance.ChangePage(true);
            FarmManager.Instance.payMoneyPlaySound(true);
        }
        else
        {
            FarmManager.Instance.showWarningUI(errString);
        }
        FarmReference.Instance.allScreenWall.SetActive(false);
        isFinishRPC = true;
    }

    public void BuyFreezerRoom()
    {
        isFinishRPC = false;
        FarmReference.Instance.allScreenWall.SetActive(true);
        networkView.RPC("BuyFreezerRoomRequest", uLink.RPCMode.Server);
    }

    [RPC]
    void BuyFreezerRoomRequest(uLink.NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Buy Freezer Room Request", data);

        // Freezer pages are capped at 10, the same limit used for trays.
        if (data.maximumFreezerPage >= 10)
        {
            networkView.RPC("BuyFreezerRoomResponse", info.sender, false, data.gold, data.maximumFreezerPage, "Cannot buy more Room!!");
            HelperClass.WritePlayerLogError("Send Buy Freezer Room Response (Error : Reached Maximum capacity)", data);
        }
        else
        {
            // The cost is 5 × 2^(pages + 2). With 1 page the next costs 40; with 9 pages it costs
            // 5 × 2048 = 10240.
            int goldCost = (int)((5f) * Mathf.Pow(2, data.maximumFreezerPage + 2));

            if (data.gold >= goldCost)
            {
                data.UpdateGoldServer(-goldCost);
                data.maximumFreezerPage = data.maximumFreezerPage + 1;
                StartCoroutine(data.WriteFreezerRoomNumberToGameDB());
                networkView.RPC("BuyFreezerRoomResponse", info.sender, true, data.gold, data.maximumFreezerPage, string.Empty);
                HelperClass.WritePlayerLog("Send Buy Freezer Room Response(Successful)", data);
            }
            else
            {
                networkView.RPC("BuyFreezerRoomResponse", info.sender, false, data.gold, data.maximumFreezerPage, "Not enought Gold Coin.");
                HelperClass.WritePlayerLogError("Send Buy Freezer Room Response(Fail). Error : Not enought Gold", data);
            }
        }
    }

    [RPC]
    void BuyFreezerRoomResponse(bool isSuccess, int currentCash, int currentMaximumRoom, string errString)
    {
        if (isSuccess)
        {
            data.gold = currentCash;
            data.maximumFreezerPage = currentMaximumRoom;
            // If the freezer UI is open, the page view is animated forward. Otherwise the farm
            // switches to the freezer.
            if (FarmReference.Instance.freezerUI.activeSelf)
            {
                AnimateFreezingPanel.Instance.ChangePage(true);
            }
            else
            {
                FarmManager.Instance.switchMonsterToFreezer(true);
            }
            FarmManager.Instance.payMoneyPlaySound(true);
        }
        else
        {
            FarmManager.Instance.showWarningUI(errString);
        }
        FarmReference.Instance.allScreenWall.SetActive(false);
        isFinishRPC = true;
    }

    /// <summary>
    /// eggIndex is an index into the whole monsterEggs list, not a position on a tray page.
    /// </summary>
    public void removeEgg(int eggIndex)
    {
        isFinishRPC = false;
        networkView.RPC("removeEggRequest", uLink.RPCMode.Server, eggIndex);
    }

    [RPC]
    void removeEggRequest(int eggIndex, uLink.NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve remove Egg Request. Egg Index : " + eggIndex, data);

        bool isSuccessful = false;
        // An index at or beyond monsterEggs.Count is refused, with no change and no write.
        if (eggIndex < data.monsterEggs.Count)
        {
            data.monsterEggs.RemoveAt(eggIndex);
            StartCoroutine(data.WriteEggToGameDB());
            isSuccessful = true;
        }
        // The full egg list is returned, so the client replaces its list instead of removing the
        // egg itself.
        networkView.RPC("removeEggResponse", info.sender, data.monsterEggs.ToArray(), isSuccessful);
        HelperClass.WritePlayerLog("Send remove Egg Response. Egg Index : " + eggIndex + " isSuccessful : " + isSuccessful, data);
    }

    [RPC]
    void removeEggResponse(MonsterEgg[] monsterEgg, bool isSuccessful)
    {
        // The returned list is applied only on success. On failure the local eggs stay as they
        // were.
        if (isSuccessful)
        {
            data.monsterEggs = monsterEgg.ToList();
            EggTrayManager.Instance.removeEggAnimation(true);
        }
        else
        {
            FarmManager.Instance.showWarningUI("destroy Egg fail...");
            EggTrayManager.Instance.removeEggAnimation(false);
        }
        isFinishRPC = true;
    }

    public void HatchEggMonster(int eggIndex, int trayPage)
    {
        isFinishRPC = false;
        // The blocker is shown through NGUITools.SetActiveSelf here, while the other entry points
        // call SetActive directly.
        NGUITools.SetActiveSelf(FarmReference.Instance.allScreenWall, true);
        networkView.RPC("HatchEggMonsterRequestTrayPage", uLink.RPCMode.Server, eggIndex, trayPage);
    }

    [RPC]
    void HatchEggMonsterRequestTrayPage(int eggIndex, int trayPage, uLink.NetworkMessageInfo info)
    {
        HelperClass.WritePlayerLog("Recieve Hatch Egg monster Request (Tray Page). Egg Index : " + eggIndex + " Tray Number : " + trayPage, data);
        // The farm holds at most 10 monsters. At 10, hatching fails before energy is checked.
        if (data.monster.Count < 10)
        {
            if (checkHatchEnergy())
            {
                // Turns a 1-based tray page and a position on that page into a flat egg index,
                // with 12 eggs per page. For example, page 2, position 3 gives 12 × 1 + 3 = 15.
                int index = (12 * (trayPage - 1)) + eggIndex;
                MonsterData monster = new MonsterData(data.monsterEggs[index].genus, data.monsterEggs[index].species);
                data.monster.Add(monster);
                data.UpdateMonsterBooks(monster);
                data.UpdateMedal();

                // The egg is removed only after the monster has been built from its genus and
                // species.
                data.monsterEggs.RemoveAt(index);

                data.hatchEggCountData++;

                // This achievement is granted when the hatch brings the farm to exactly 10
                // monsters.
                if (!data.achievementData.Contains(4) && data.monster.Count == 10)
                {
                    data.achievementData.Add(4);
                    data.UpdateGoldServer(10);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }

                // IdAchievement reports only the hatch-count achievements. They are checked in
                // ascending order, so if several are unlocked at once the last one granted is
                // sent; book achievements are never reported.
                int IdAchievement = -1;

                if (!data.achievementData.Contains(12) && data.hatchEggCountData >= 10)
                {
                    data.achievementData.Add(12);
                    data.UpdateGoldServer(10);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    IdAchievement = 12;
                }

                if (!data.achievementData.Contains(13) && data.hatchEggCountData >= 50)
                {
                    data.achievementData.Add(13);
                    data.UpdateGoldServer(50);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    IdAchievement = 13;
                }

                if (!data.achievementData.Contains(14) && data.hatchEggCountData >= 100)
                {
                    data.achievementData.Add(14);
                    data.UpdateGoldServer(100);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    IdAchievement = 14;
                }

                if (!data.achievementData.Contains(15) && data.hatchEggCountData >= 500)
                {
                    data.achievementData.Add(15);
                    data.UpdateGoldServer(500);
                    StartCoroutine(data.WriteAchievementToGameDB());
                    IdAchievement = 15;
                }

                // The book-count achievements read data.books after UpdateMonsterBooks has added
                // the new monster.
                if (!data.achievementData.Contains(16) && data.books.Count >= 5)
                {
                    data.achievementData.Add(16);
                    data.UpdateGoldServer(10);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }

                if (!data.achievementData.Contains(17) && data.books.Count >= 10)
                {
                    data.achievementData.Add(17);
                    data.UpdateGoldServer(50);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }

                if (!data.achievementData.Contains(18) && data.books.Count >= 20)
                {
                    data.achievementData.Add(18);
                    data.UpdateGoldServer(100);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }

                if (!data.achievementData.Contains(19) && data.books.Count >= 40)
                {
                    data.achievementData.Add(19);
                    data.UpdateGoldServer(500);
                    StartCoroutine(data.WriteAchievementToGameDB());
                }

                // All persistence writes are started as coroutines and not awaited before the
                // response.
                StartCoroutine(data.WriteMonsterToGameDB());
                StartCoroutine(data.WriteBookToGameDB());
                StartCoroutine(data.WriteMedalToGameDB());
                StartCoroutine(data.WriteEggToGameDB());
                StartCoroutine(data.WriteAchievementHatchEggCountDataToGameDB());

                // This runs before the decrement: only when energy was at the cap of 10 is the
                // refill time reset to the current UTC time and saved.
                if (data.eggHatchEnergy >= 10)
                {
                    data.eggHatchEnergyRefilTime = DateTime.UtcNow;
                    StartCoroutine(data.WriteEggHatchEnergyRefilTimeToGameDB());
                }

                // Clamp keeps energy within 0 to 10 when it is reduced.
                data.eggHatchEnergy = Mathf.Clamp(data.eggHatchEnergy - 1, 0, 10);
                StartCoroutine(data.WriteEggHatchEnergyToGameDB());

                // The new monster is the last item in data.monster. The flat egg index is sent
                // back, not the page position.
                networkView.RPC("HatchEggMonsterResponse", info.sender, data.monster[data.monster.Count - 1], index, data.books.ToArray(), data.eggHatchEnergy, IdAchievement);
                HelperClass.WritePlayerLog("Send Hatch Egg monster Response (Tray Page) Successful. Egg Index : " + eggIndex + " Tray Number : " + trayPage, data);
            }
            else
            {
                // Not enough energy: only a bare failure RPC is sent, and no state has been
                // changed.
                networkView.RPC("HatchEggMonsterResponseFail", info.sender);
                HelperClass.WritePlayerLogError("Send Hatch Egg monster Response (Tray Page) Fail : Not enought energy. Egg Index : " + eggIndex + " Tray Number : " + trayPage, data);
            }
        }
        else
        {
            networkView.RPC("HatchEggMonsterResponseFail", info.sender);
            HelperClass.WritePlayerLogError("Send Hatch Egg monster Response (Tray Page) Fail : Full Farm. Egg Index : " + eggIndex + " Tray Number : " + trayPage, data);
        }
    }
}
