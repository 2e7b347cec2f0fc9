/*
 * Builds the rewards a player earns and handles gold purchases between client and server. A battle
 * win rolls one prize from odds set by battle mode and a score tier. A mission returns a list of
 * reward entries chosen by completion state. A festival battle may mail a bonus egg. Purchases go
 * from client to server by RPC: the server credits gold from a catalog item, or from a store
 * receipt that it checks against the receipt verification service and an InAppHistory bucket, then
 * replies with the player's gold. On the client, the reply copies that gold into data.gold and
 * sets isFinishRPC back to true, so the data object and isFinishRPC are the shared state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using uGameDB;
using UnityEngine;

public partial class PlayerLocalData : uLink.MonoBehaviour
{
    #region Battle Prize

    /// <summary>
    /// Rolls one battle prize from value with a single random draw. value picks a tier, and
    /// randomNumber is compared against that tier's rising thresholds, so each band's width is its
    /// chance. In Tier1-2, the thresholds 0.84 and 0.99 give 84% small gold, 15% larger gold and 1%
    /// for the top band. battleMode 0 and 4 use one set of tiers and 1 and 3 use another. Any other
    /// mode, and any value of 0 or less, returns the placeholder set just below.
    /// </summary>
    private StackStorage GenerateBattleWinItem(int value)
    {
        StackStorage starage = new StackStorage();
        // The placeholder stays whenever no branch overwrites it, so callers always receive an
        // entry, with id "null" and amount 0, rather than a null reference.
        starage.SetData("null", 0);
        // Zero and negative scores stop here before any random number is drawn.
        if (value <= 0)
        {
            //No drop
            return starage;
        }
        // One draw is shared by every threshold in the chosen tier; drawing again for each
        // comparison would change the odds. Unity's Random.value can return 1, which falls into
        // the top band.
        float randomNumber = UnityEngine.Random.value;
        // Modes 0 and 4 split value in steps of 100: 1–100 is Tier1-1, 101–200 is Tier1-2, and so
        // on up to 901 and above for Tier2-5.
        if (battleMode == 0 || battleMode == 4)//HighMode or Boss 
        {
            //out of 1000
            if (value < 101)//Tier1-1
            {
                // Every tier in both modes ends with the same top band, randomNumber of 0.99 or
                // more: it gives 5 cash when data.themeInvent contains 33 and one 8BitResident
                // otherwise.
                if (randomNumber < 0.99f)
                {
                    // Unity's integer Random.Range excludes its maximum, so this gives 100 to 499
                    // gold; the dungeon branch passes 501 so that 500 can come out.
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //99%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 201)//Tier1-2
            {
                // Tier1-2 takes 15 points from the small gold band and gives them to a 500–999
                // gold band between 0.84 and 0.99.
                if (randomNumber < 0.84f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //84%
                }
                else if (randomNumber < 0.99f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //15%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 301)//Tier1-3
            {
                // Tier1-3 keeps the same two gold bands but moves the boundary down to 0.69,
                // giving 69% and 30%.
                if (randomNumber < 0.69f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //69%
                }
                else if (randomNumber < 0.99f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 401)//Tier1-4
            {
                // Tier1-4 adds a 1000–2499 gold band between 0.84 and 0.99, which shrinks the two
                // lower bands.
                if (randomNumber < 0.54f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //54%
                }
                else if (randomNumber < 0.84f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (randomNumber < 0.99f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2500)); //15%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 501)//Tier1-5
            {
                // Tier1-5 (401–500) is the first tier with an item band, 0.91 up to 0.99.
                if (randomNumber < 0.46f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //46%
                }
                else if (randomNumber < 0.76f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (randomNumber < 0.91f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2500)); //15%
                }
                else if (randomNumber < 0.99f)
                {
                    // Range(4, 8) returns 4 to 7, so the id is one of PT0004 through PT0007, each
                    // equally likely within this band.
                    string itemID = "PT000" + UnityEngine.Random.Range(4, 8);
                    starage.SetData(itemID, 1); //8%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 601)//Tier2-1
            {
                // Tier2-1 (501–600) narrows the item band to 0.87–0.95 and adds a second part band
                // from 0.95 to 0.99.
                if (randomNumber < 0.42f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //42%
                }
                else if (randomNumber < 0.72f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (randomNumber < 0.87f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2500)); //15%
                }
                else if (randomNumber < 0.95f)
                {
                    string itemID = "PT000" + UnityEngine.Random.Range(4, 8);
                    starage.SetData(itemID, 1); //8%
                }
                else if (randomNumber < 0.99f)
                {
                    // Range(8, 12) gives part numbers 8 to 11, which need different padding to
                    // fill the id.
                    int replacePartNo = UnityEngine.Random.Range(8, 12);
                    string itemID = "PT00";
                    // Below 10 an extra "0" is added so the id always has four digits after "PT":
                    // 9 becomes "PT0009" and 11 becomes "PT0011".
                    if (replacePartNo < 10)
                    {
                        itemID = itemID + "0" + replacePartNo;
                    }
                    else
                    {
                        itemID += replacePartNo;
                    }
                    starage.SetData(itemID, 1); //4%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 701)//Tier2-2
            {
                // Worked example: value 650 lands in Tier2-2; randomNumber 0.90 fails 0.39, 0.69
                // and 0.84 but passes 0.92, giving one of PT0004–PT0007.
                if (randomNumber < 0.39f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //39%
                }
                else if (randomNumber < 0.69f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (randomNumber < 0.84f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2500)); //15%
                }
                else if (randomNumber < 0.92f)
                {

                    string itemID = "PT000" + UnityEngine.Random.Range(4, 8);
                    starage.SetData(itemID, 1); //8%
                }
                else if (randomNumber < 0.96f)
                {
                    int replacePartNo = UnityEngine.Random.Range(8, 12);
                    string itemID = "PT00";
                    if (replacePartNo < 10)
                    {
                        itemID = itemID + "0" + replacePartNo;
                    }
                    else
                    {
                        itemID += replacePartNo;
                    }
                    starage.SetData(itemID, 1); //4%
                }
                else if (randomNumber < 0.99f)
                {
                    // From Tier2-2 onward, the fixed item PT0016 takes a 3% band just below the
                    // top band.
                    starage.SetData("PT0016", 1); //3%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 801)//Tier2-3
            {
                // Tier2-3 (701–800) shifts every earlier boundary down by 0.03 to make room for a
                // 1-cash band between 0.96 and 0.99.
                if (randomNumber < 0.36f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //36%
                }
                else if (randomNumber < 0.66f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (randomNumber < 0.81f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2500)); //15%
                }
                else if (randomNumber < 0.89f)
                {
                    string itemID = "PT000" + UnityEngine.Random.Range(4, 8);
                    starage.SetData(itemID, 1); //8%
                }
                else if (randomNumber < 0.93f)
                {
                    int replacePartNo = UnityEngine.Random.Range(8, 12);
                    string itemID = "PT00";
                    if (replacePartNo < 10)
                    {
                        itemID = itemID + "0" + replacePartNo;
                    }
                    else
                    {
                        itemID += replacePartNo;
                    }
                    starage.SetData(itemID, 1); //4%
                }
                else if (randomNumber < 0.96f)
                {
                    starage.SetData("PT0016", 1); //3%
                }
                else if (randomNumber < 0.99f)
                {
                    // This single cash is separate from the 5-cash top band and does not depend on
                    // themeInvent.
                    starage.SetData("cash", 1); //3%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 901)//Tier2-4
            {
                // Tier2-4 (801–900) shifts the boundaries down again to fit a 2-cash band between
                // 0.97 and 0.99.
                if (randomNumber < 0.34f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //34%
                }
                else if (randomNumber < 0.64f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (randomNumber < 0.79f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2500)); //15%
                }
                else if (randomNumber < 0.87f)
                {
                    string itemID = "PT000" + UnityEngine.Random.Range(4, 8);
                    starage.SetData(itemID, 1); //8%
                }
                else if (randomNumber < 0.91f)
                {
                    int replacePartNo = UnityEngine.Random.Range(8, 12);
                    string itemID = "PT00";
                    if (replacePartNo < 10)
                    {
                        itemID = itemID + "0" + replacePartNo;
                    }
                    else
                    {
                        itemID += replacePartNo;
                    }
                    starage.SetData(itemID, 1); //4%
                }
                else if (randomNumber < 0.94f)
                {
                    starage.SetData("PT0016", 1); //3%
                }
                else if (randomNumber < 0.97f)
                {
                    starage.SetData("cash", 1); //3%
                }
                else if (randomNumber < 0.99f)
                {
                    // The 2-cash band is the last one checked before the shared top band.
                    starage.SetData("cash", 2); //2%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else //Tier2-5
            {
                // Tier2-5 has no upper bound, so any value above 900 uses it; it adds a 3-cash
                // band between 0.98 and 0.99.
                if (randomNumber < 0.33f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 500)); //33%
                }
                else if (randomNumber < 0.63f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1000)); //30%
                }
                else if (randomNumber < 0.78f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2500)); //15%
                }
                else if (randomNumber < 0.86f)
                {
                    string itemID = "PT000" + UnityEngine.Random.Range(4, 8);
                    starage.SetData(itemID, 1); //8%
                }
                else if (randomNumber < 0.90f)
                {
                    int replacePartNo = UnityEngine.Random.Range(8, 12);
                    string itemID = "PT00";
                    if (replacePartNo < 10)
                    {
                        itemID = itemID + "0" + replacePartNo;
                    }
                    else
                    {
                        itemID += replacePartNo;
                    }
                    starage.SetData(itemID, 1); //4%
                }
                else if (randomNumber < 0.93f)
                {
                    starage.SetData("PT0016", 1); //3%
                }
                else if (randomNumber < 0.96f)
                {
                    starage.SetData("cash", 1); //3%
                }
                else if (randomNumber < 0.98f)
                {
                    starage.SetData("cash", 2); //2%
                }
                else if (randomNumber < 0.99f)
                {
                    // The 3-cash band is 1% wide, the same as the top band after it.
                    starage.SetData("cash", 3); //1%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
        }
        else if (battleMode == 1 || battleMode == 3)//Dungeon or Festival Mode
        {
            //out of 100
            if (value < 3)//Tier 1-5
            {
                // Modes 1 and 3 use much smaller values: 1–2 give Tier 1-5, 3–4 Tier 2-1, 5–6 Tier
                // 2-2, 7–8 Tier 2-3, 9–10 Tier 2-4, and 11 or more Tier 2-5. The thresholds match
                // the tiers of the same name in modes 0 and 4, but the item bands hold other ids.
                if (randomNumber < 0.46f)
                {
                    // The maximum of 501 makes 500 gold reachable, and likewise 1000 and 2500 in
                    // the next bands.
                    starage.SetData("gold", UnityEngine.Random.Range(100, 501)); //46%
                }
                else if (randomNumber < 0.76f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1001)); //30%
                }
                else if (randomNumber < 0.91f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2501)); //15%
                }
                else if (randomNumber < 0.99f)
                {
                    // A second, independent draw splits the 8% band evenly, so over many wins
                    // PT0013 and PT0014 each come out about 4% of the time.
                    if (UnityEngine.Random.value < 0.5f)//Start Cash 50%
                    {
                        starage.SetData("PT0013", 1); //8%
                    }
                    else
                    {
                        starage.SetData("PT0014", 1); //8%
                    }
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 5)//Tier 2-1
            {
                if (randomNumber < 0.42f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 501)); //42%
                }
                else if (randomNumber < 0.72f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1001)); //30%
                }
                else if (randomNumber < 0.87f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2501)); //15%
                }
                else if (randomNumber < 0.95f)
                {
                    if (UnityEngine.Random.value < 0.5f)//Start Cash 50%
                    {
                        starage.SetData("PT0013", 1); //8%
                    }
                    else
                    {
                        starage.SetData("PT0014", 1); //8%
                    }
                }
                else if (randomNumber < 0.99f)
                {
                    // The same even split applies to the 4% band, so PT0012 and PT0015 each come
                    // out about 2% of the time over many wins.
                    if (UnityEngine.Random.value < 0.5f)//PT0012,PT0015 50%
                    {
                        starage.SetData("PT0012", 1); //4%
                    }
                    else
                    {
                        starage.SetData("PT0015", 1); //4%
                    }
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 7)//Tier 2-2
            {
                if (randomNumber < 0.39f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 501)); //39%
                }
                else if (randomNumber < 0.69f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1001)); //30%
                }
                else if (randomNumber < 0.84f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2501)); //15%
                }
                else if (randomNumber < 0.92f)
                {
                    if (UnityEngine.Random.value < 0.5f)//Start Cash 50%
                    {
                        starage.SetData("PT0013", 1); //8%
                    }
                    else
                    {
                        starage.SetData("PT0014", 1); //8%
                    }
                }
                else if (randomNumber < 0.96f)
                {
                    if (UnityEngine.Random.value < 0.5f)//PT0012,PT0015 50%
                    {
                        starage.SetData("PT0012", 1); //4%
                    }
                    else
                    {
                        starage.SetData("PT0015", 1); //4%
                    }
                }
                else if (randomNumber < 0.99f)
                {
                    // As in the other mode, PT0016 first appears from Tier 2-2, here for values 5
                    // and 6.
                    starage.SetData("PT0016", 1); //3%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 9)//Tier 2-3
            {
                if (randomNumber < 0.36f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 501)); //36%
                }
                else if (randomNumber < 0.66f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1001)); //30%
                }
                else if (randomNumber < 0.81f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2501)); //15%
                }
                else if (randomNumber < 0.89f)
                {
                    if (UnityEngine.Random.value < 0.5f)//Start Cash 50%
                    {
                        starage.SetData("PT0013", 1); //8%
                    }
                    else
                    {
                        starage.SetData("PT0014", 1); //8%
                    }
                }
                else if (randomNumber < 0.93f)
                {
                    if (UnityEngine.Random.value < 0.5f)//PT0012,PT0015 50%
                    {
                        starage.SetData("PT0012", 1); //4%
                    }
                    else
                    {
                        starage.SetData("PT0015", 1); //4%
                    }
                }
                else if (randomNumber < 0.96f)
                {
                    starage.SetData("PT0016", 1); //3%
                }
                else if (randomNumber < 0.99f)
                {
                    // Tier 2-3 adds single cash from 0.96 to 0.99, with the earlier bands shifted
                    // down to match.
                    starage.SetData("cash", 1); //3%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else if (value < 11)//Tier 2-4
            {
                if (randomNumber < 0.34f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(100, 501)); //34%
                }
                else if (randomNumber < 0.64f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1001)); //30%
                }
                else if (randomNumber < 0.79f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2501)); //15%
                }
                else if (randomNumber < 0.87f)
                {
                    if (UnityEngine.Random.value < 0.5f)//Start Cash 50%
                    {
                        starage.SetData("PT0013", 1); //8%
                    }
                    else
                    {
                        starage.SetData("PT0014", 1); //8%
                    }
                }
                else if (randomNumber < 0.91f)
                {
                    if (UnityEngine.Random.value < 0.5f)//PT0012,PT0015 50%
                    {
                        starage.SetData("PT0012", 1); //4%
                    }
                    else
                    {
                        starage.SetData("PT0015", 1); //4%
                    }
                }
                else if (randomNumber < 0.94f)
                {
                    starage.SetData("PT0016", 1); //3%
                }
                else if (randomNumber < 0.97f)
                {
                    starage.SetData("cash", 1); //3%
                }
                else if (randomNumber < 0.99f)
                {
                    // Tier 2-4 adds 2 cash from 0.97 to 0.99 on top of the single-cash band.
                    starage.SetData("cash", 2); //2%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
            else //Tier 2-5
            {
                if (randomNumber < 0.33f)
                {
                    // In this tier the first two gold bands both draw from 500–1000, so 63% of
                    // rolls give gold in that range and none give 100–499.
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1001)); //33%
                }
                else if (randomNumber < 0.63f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(500, 1001)); //30%
                }
                else if (randomNumber < 0.78f)
                {
                    starage.SetData("gold", UnityEngine.Random.Range(1000, 2501)); //15%
                }
                else if (randomNumber < 0.86f)
                {
                    if (UnityEngine.Random.value < 0.5f)//Start Cash 50%
                    {
                        starage.SetData("PT0013", 1); //8%
                    }
                    else
                    {
                        starage.SetData("PT0014", 1); //8%
                    }
                }
                else if (randomNumber < 0.90f)
                {
                    if (UnityEngine.Random.value < 0.5f)//PT0012,PT0015 50%
                    {
                        starage.SetData("PT0012", 1); //4%
                    }
                    else
                    {
                        starage.SetData("PT0015", 1); //4%
                    }
                }
                else if (randomNumber < 0.93f)
                {
                    starage.SetData("PT0016", 1); //3%
                }
                else if (randomNumber < 0.96f)
                {
                    starage.SetData("cash", 1); //3%
                }
                else if (randomNumber < 0.98f)
                {
                    starage.SetData("cash", 2); //2%
                }
                else if (randomNumber < 0.99f)
                {
                    // The 3-cash band here is 1% wide, as in the other mode's Tier2-5.
                    starage.SetData("cash", 3); //1%
                }
                else if (data.themeInvent.Contains(33))
                {
                    starage.SetData("cash", 5); //1%
                }
                else
                {
                    starage.SetData("8BitResident", 1); //1%
                }
            }
        }
        // Exactly one entry is produced per call, whichever branch ran.
        return starage;
    }

    #endregion

    #region Mission Prize

    /// <summary>
    /// Builds the reward entries for missionID. It checks completed missions first, then the
    /// player's current mission, and returns a single placeholder for anything else. mdata is
    /// loaded before any branch but is read only by the completed and first-time paths.
    /// </summary>
    private List<StackStorage> GenerateMissionReward(string missionID)
    {
        List<StackStorage> stackList = new List<StackStorage>();
        MissionData mdata = MissionLocalData.Instance.GetLocalData(missionID);
        // Because this check comes first, a mission that is both completed and current gets the
        // repeat reward: one gold entry sized by normalRewardSilver.
        if (data.completedMission.Contains(missionID))
        {
            StackStorage starage = new StackStorage();
            starage.SetData("gold", mdata.normalRewardSilver);
            stackList.Add(starage);
        }
        else if (data.currentMission == missionID && missionID.Contains("074"))
        {
            // A current mission whose id contains "074" gets only one LSizeAllFood and skips every
            // first-time flag, so this branch must stay above the general current-mission branch.
            StackStorage starage = new StackStorage();
            starage.SetData("LSizeAllFood", 1);
            stackList.Add(starage);
        }
        else if (data.currentMission == missionID)
        {
            // Each first-time flag adds its own entry, so a first clear can return up to five
            // entries; with no flag set, the list comes back empty.
            if (mdata.firstTimeGold)
            {
                StackStorage starage = new StackStorage();
                starage.SetData("cash", mdata.firstTimeGoldValue);
                stackList.Add(starage);
            }
            if (mdata.firstTimeEgg)
            {
                StackStorage starage = new StackStorage();
                // The egg id is "egg|" followed by the genus string, "|", and the species string;
                // the first argument true selects the genus lookup and false the species lookup.
                starage.SetData("egg|" + MonsterParameterLocalData.Instance.GetStingIDFromInt(true, (int)mdata.firstTimeEggGenus) + "|" + MonsterParameterLocalData.Instance.GetStingIDFromInt(false, (int)mdata.firstTimeEggSpecies), 1);
                stackList.Add(starage);
            }
            if (mdata.firstTimeToken)
            {
                StackStorage starage = new StackStorage();
                starage.SetData("token", mdata.firstTimeTokenValue);
                stackList.Add(starage);
            }
            if (mdata.firstTimePotion)
            {
                StackStorage starage = new StackStorage();
                // The potion entry uses the mission's own item id and amount, not a fixed id like
                // the other entries.
                starage.SetData(mdata.firstTimePotionID, mdata.firstTimePotionAmount);
                stackList.Add(starage);
            }
            if (mdata.firstTimeSilver)
            {
                StackStorage starage = new StackStorage();
                // First-time silver is paid as "gold", the same id the repeat reward uses.
                starage.SetData("gold", mdata.firstTimeSilverValue);
                stackList.Add(starage);
            }
        }
        else
        {
            // A mission that is neither completed nor current gets one "null" entry with amount 0,
            // so this branch never returns an empty list.
            StackStorage starage = new StackStorage();
            starage.SetData("null", 0);
            stackList.Add(starage);
        }
        return stackList;
    }

    #endregion

    #region Festival Event Prize

    /// <summary>
    /// First rolls whether the battle gives an egg at all. It then picks a genus and a species, one
    /// of them weighted by the festival tables and the other uniformly from a pool, queues a mail
    /// carrying the egg and returns its rarity as an int. Both the failed roll and the case where
    /// both event lists are empty return -1.
    /// </summary>
    private int GenerateBattleAdditionEgg()//return -1 mean no egg, otherwise the egg's rarity
    {
        // percentGotEgg is read as a percentage: 25 becomes 0.25, so about a quarter of calls go
        // on to choose an egg.
        if(UnityEngine.Random.value < data.festivalEventData.percentGotEgg/100f)
        {
            // The genus list takes precedence; the species list is used only when eventGenus is
            // empty.
            if (data.festivalEventData.eventGenus.Count > 0)
            {
                List<MonsterGenus> genusList = new List<MonsterGenus>();
                List<float> percentList = new List<float>();
                for (int i = 0; i < data.festivalEventData.eventGenus.Count; i++)
                {
                    // Stored ids are turned into enum values through GetIntCompareData with true
                    // for genus. eventGenusPercent is read with the same index, so it needs at
                    // least as many entries as eventGenus.
                    genusList.Add((MonsterGenus)MonsterParameterLocalData.Instance.GetIntCompareData(true, data.festivalEventData.eventGenus[i]));
                    percentList.Add(data.festivalEventData.eventGenusPercent[i] / 100f);
                }
                // The first genus is the default, kept when randomNumber is above the sum of all
                // percents, which can happen if they add up to less than 100.
                MonsterGenus genusToAdd = genusList[0];
                float randomNumber = UnityEngine.Random.value;
                float totalPercent = 0f;
                for (int i = 0; i < genusList.Count; i++)
                {
                    // Cumulative pick: percents 50, 30 and 20 give running limits 0.5, 0.8 and
                    // 1.0; a draw of 0.65 fails 0.5, passes 0.8 and selects the second genus.
                    if (randomNumber <= totalPercent + percentList[i])
                    {
                        genusToAdd = genusList[i];
                        break;
                    }
                    else
                    {
                        totalPercent += percentList[i];
                    }
                }

                // With the genus weighted, the species is chosen uniformly from the pool returned
                // for 3; the integer Range gives an index from 0 to Count-1.
                List<MonsterSpecies> speciesPool = HelperClass.GetMonsterSpeciesInRarityListIncludeLower(3);
                MonsterSpecies speciesToAdd = speciesPool[UnityEngine.Random.Range(0, speciesPool.Count)];

                // The egg reaches the player through this mail request; the return value only
                // reports its rarity to the caller.
                AddMailRequest(new MailData("Festival Egg", "You got egg from event!", genusToAdd, speciesToAdd));

                return (int)HelperClass.GetMonsterRarity(genusToAdd, speciesToAdd);
            }
            else if (data.festivalEventData.eventSpecies.Count > 0)
            {
                // This branch mirrors the one above with the roles swapped: the genus is uniform
                // from its pool and the species is weighted.
                List<MonsterGenus> genusPool = HelperClass.GetMonsterGenusInRarityListIncludeLower(3);
                MonsterGenus genusToAdd = genusPool[UnityEngine.Random.Range(0, genusPool.Count)];

                List<MonsterSpecies> speciesList = new List<MonsterSpecies>();
                List<float> percentList = new List<float>();
                for (int i = 0; i < data.festivalEventData.eventSpecies.Count; i++)
                {
                    // eventSpeciesPercent is read with the same index, so it must be at least as
                    // long as eventSpecies.
                    speciesList.Add((MonsterSpecies)MonsterParameterLocalData.Instance.GetIntCompareData(false, data.festivalEventData.eventSpecies[i]));
                    percentList.Add(data.festivalEventData.eventSpeciesPercent[i] / 100f);
                }
                // As with genus, the first species is kept if the draw exceeds the summed
                // percents.
                MonsterSpecies speciesToAdd = speciesList[0];
                float randomNumber = UnityEngine.Random.value;
                float totalPercent = 0f;
                for (int i = 0; i < speciesList.Count; i++)
                {
                    if (randomNumber <= totalPercent + percentList[i])
                    {
                        speciesToAdd = speciesList[i];
                        break;
                    }
                    else
                    {
                        totalPercent += percentList[i];
                    }
                }

                AddMailRequest(new MailData("Festival Egg", "You got egg from event!", genusToAdd, speciesToAdd));

                return (int)HelperClass.GetMonsterRarity(genusToAdd, speciesToAdd);
            }
            else return -1;
        }
        else return -1;        
    }

    #endregion

    #region InApp purchase

    /// <summary>
    /// Client side of a catalog gold purchase: isFinishRPC is cleared before the request and set
    /// back to true when the server's BuyGoldResponse arrives. Only the item name is sent, and the
    /// server looks up the amount itself.
    /// </summary>
    public void BuyGold(CashItemData cashItemData)
    {
        isFinishRPC = false;
        networkView.RPC("BuyGoldRequest", uLink.RPCMode.Server, cashItemData.itemLocalDataName);
    }

    [RPC]
    void BuyGoldRequest(string cashItemDataName, uLink.NetworkMessageInfo info)//call from Server
    {
        HelperClass.WritePlayerLog("Recieve Buy Gold Request. ItemID : " + cashItemDataName + " Current Gold : " + data.gold, data);
        HelperClass.WritePlayerBuyPackageLogServer("Recieve Buy Gold Request. ItemID : " + cashItemDataName + " Current Gold : " + data.gold, data);

        CashItemData cid = CashItemLocalData.Instance.GetLocalData(cashItemDataName);
        if (data.CheckEventStillActive(0))
        {
            // CeilToInt rounds the scaled amount up, so 333 × 1.5 = 499.5 becomes 500.
            int goldPrice = Mathf.CeilToInt(cid.getPriceGold * data.saleEventData.multiplyFactorGetGold);
            data.UpdateGoldServer(goldPrice);
        }
        else
        {
            data.UpdateGoldServer(cid.getPriceGold);
        }
        // The reply goes only to the sender and carries the updated gold, which the client copies
        // over its own value.
        networkView.RPC("BuyGoldResponse", info.sender, data.gold);


        HelperClass.WritePlayerLog("Send Buy Gold Response. ItemID : " + cashItemDataName + " Updated Gold : " + data.gold, data);
        HelperClass.WritePlayerBuyPackageLogServer("Send Buy Gold Response. ItemID : " + cashItemDataName + " Updated Gold : " + data.gold, data);
    }

    [RPC]
    void BuyGoldResponse(int currentCash)//respond to Client
    {
        data.gold = currentCash;
        isFinishRPC = true;
    }

    /// <summary>
    /// Client side of a store purchase: it forwards the product id, the transaction id and the
    /// receipt, base64 encoded, for the server to verify, and clears isFinishRPC until a reply
    /// arrives.
    /// </summary>
    public void BuyGold(string productIdentifier, string transactionIdentifier, string base64EncodedTransactionReceipt)
    {
        isFinishRPC = false;
        networkView.RPC("BuyGoldRequestTransaction", uLink.RPCMode.Server, productIdentifier, transactionIdentifier, base64EncodedTransactionReceipt);
    }

    [RPC]
    void BuyGoldRequestTransaction(string productIdentifier, string transactionIdentifier, string base64EncodedTransactionReceipt, uLink.NetworkMessageInfo info)//call from Server
    {
        HelperClass.WriteServerBuyPackageLog("ID: "+ data.id + " IP: "+ data.ip
            + " Recieve Buy Gold Transation Request. Product ID : " + productIdentifier + " Transaction ID : " + transactionIdentifier
            + " Base64EncodedTransactionReceipt: " + base64EncodedTransactionReceipt);
        StartCoroutine(BuyGoldRequestTransactionRoutine(productIdentifier, transactionIdentifier, base64EncodedTransactionReceipt, info));
    }

    /// <summary>
    /// Verifies a receipt with the production verification endpoint and, if the status is 21007,
    /// verifies it again with the sandbox endpoint. A receipt is credited only when its status is
    /// 0, its product id, transaction id and bundle id all match, and the InAppHistory bucket has
    /// no entry for the pair. Crediting adds gold and starts a history write. Every path that gets
    /// a verification response ends by sending BuyGoldTransactionResponse.
    /// </summary>
    IEnumerator BuyGoldRequestTransactionRoutine(string productIdentifier, string transactionIdentifier, string base64EncodedTransactionReceipt, uLink.NetworkMessageInfo info)
    {
        // Stays false unless a branch credits gold; it becomes the allow flag in the final
        // response.
        bool isValidReceipt = false;

        // The JSON body is built by string concatenation, with the receipt inserted exactly as
        // received.
        string jsonData = "{\"receipt-data\": \"" + base64EncodedTransactionReceipt + "\"}";

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        var encoding = new System.Text.UTF8Encoding();
        // The encoded body and the headers are built once before the first request so the sandbox
        // retry can reuse them.
        byte[] postData = encoding.GetBytes(jsonData.ToCharArray());

        bool isSandbox = false;

        using (WWW www = new WWW("https://buy.itunes.apple.com/verifyReceipt", postData, headers))
        {
            // Yielding the WWW object suspends the coroutine until the HTTP request finishes.
            yield return www;
            // A transport error here sends the plain BuyGoldResponse with unchanged gold and
            // leaves the routine, so the transaction response is never sent on this path.
            if (www.error == null)
            {
                InAppReceipt receipt = new InAppReceipt(www.text);
                int code = receipt.Status;
                // Only status 0 leads to crediting; 21007 and every other status are handled
                // below.
                if (code == 0)
                {
                    // All three fields must match: the product and transaction ids sent by the
                    // client and the fixed bundle id. Any mismatch is logged and nothing is
                    // credited.
                    if (receipt.ProductId != productIdentifier || receipt.TransactionId != transactionIdentifier || receipt.BundleIdentifier != "th.co.lornelix.dist2.monster")
                    {
                        HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This receipt has invalid productID or transactionID or bundleID.");
                    }
                    else
                    {
                        Bucket InAppHistoryBucket = new Bucket("InAppHistory");
                        // The history key is the product id followed by the transaction id:
                        // product "P" with transaction "7" gives "P7".
                        string key = productIdentifier + transactionIdentifier;
                        GetRequest getDataRequest = InAppHistoryBucket.Get(key);
                        // The coroutine waits for the lookup to finish before reading its result.
                        yield return getDataRequest.WaitUntilDone();
                        
                        // A successful read means the pair is already recorded, so the receipt is
                        // treated as processed and no gold is added.
                        if (getDataRequest.isSuccessful)
                        {
                            HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp TransactionID has already been processed, receipt " + base64EncodedTransactionReceipt);
                        }
                        else if (getDataRequest.GetErrorString().Contains("key was not found"))
                        {                            
                            // Only a "key was not found" error leads here; any other lookup error
                            // leaves isValidReceipt false without a log entry.
                            CashItemData cid = CashItemLocalData.Instance.GetItemFromProductID(productIdentifier);
                            // A product id with no catalog item is logged and credits nothing,
                            // even though the receipt itself was valid.
                            if (cid != null)
                            {
                                isValidReceipt = true;
                                if (data.CheckEventStillActive(0))
                                {
                                    // Same rounding as the catalog path: the amount is scaled
                                    // while event 0 is active and rounded up.
                                    int goldPrice = Mathf.CeilToInt(cid.getPriceGold * data.saleEventData.multiplyFactorGetGold);
                                    data.UpdateGoldServer(goldPrice);
                                }
                                else
                                {
                                    data.UpdateGoldServer(cid.getPriceGold);
                                }

                                // The history write runs as a separate coroutine on data and is
                                // not awaited, so the response below can be sent before the record
                                // is stored.
                                data.StartCoroutine(data.WriteInAppHistoryToGameDB(productIdentifier, transactionIdentifier));
                            }
                            else
                            {
                                HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " ERROR: Wrong ProductID " + productIdentifier);
                            }
                        }
                    }
                }
                else if (code == 21007)
                {
                    // Status 21007 only sets the flag; the retry starts after this using block has
                    // disposed of the first request.
                    isSandbox = true;                    
                }
                else
                {
                    // Any status other than 0 or 21007 is logged and credits nothing.
                    HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp has invalid receipt.");
                }
            }
            else
            {
                networkView.RPC("BuyGoldResponse", info.sender, data.gold);
                HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " Send BuyEnergy Response: Cannot check receipt from Apple server, receipt " + base64EncodedTransactionReceipt);
                yield break;
            }
        }

        if (isSandbox)
        {
            // The sandbox pass repeats the production checks, with two differences. A transport
            // error sends BuyGoldTransactionResponseFail instead of BuyGoldResponse, and a second
            // 21007 status is logged as an invalid receipt.
            using (WWW www = new WWW("https://sandbox.itunes.apple.com/verifyReceipt", postData, headers))
            {
                yield return www;
                if (www.error == null)
                {
                    InAppReceipt receipt = new InAppReceipt(www.text);
                    int code = receipt.Status;
                    if (code == 0)
                    {
                        if (receipt.ProductId != productIdentifier || receipt.TransactionId != transactionIdentifier || receipt.BundleIdentifier != "th.co.lornelix.dist2.monster")
                        {
                            HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This receipt has invalid productID or transactionID or bundleID.");
                        }
                        else
                        {
                            Bucket InAppHistoryBucket = new Bucket("InAppHistory");
                            string key = productIdentifier + transactionIdentifier;
                            GetRequest getDataRequest = InAppHistoryBucket.Get(key);
                            // The same duplicate guard applies here, so a transaction already
                            // credited once cannot be credited again.
                            yield return getDataRequest.WaitUntilDone();

                            if (getDataRequest.isSuccessful)
                            {
                                HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp TransactionID has already been processed, receipt " + base64EncodedTransactionReceipt);
                            }
                            else if (getDataRequest.GetErrorString().Contains("key was not found"))
                            {
                                CashItemData cid = CashItemLocalData.Instance.GetItemFromProductID(productIdentifier);
                                if (cid != null)
                                {
                                    isValidReceipt = true;
                                    if (data.CheckEventStillActive(0))
                                    {
                                        int goldPrice = Mathf.CeilToInt(cid.getPriceGold * data.saleEventData.multiplyFactorGetGold);
                                        data.UpdateGoldServer(goldPrice);
                                    }
                                    else
                                    {
                                        data.UpdateGoldServer(cid.getPriceGold);
                                    }

                                    // As on the production path, the history record is written in
                                    // the background and is not awaited.
                                    data.StartCoroutine(data.WriteInAppHistoryToGameDB(productIdentifier, transactionIdentifier));
                                }
                                else
                                {
                                    HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " ERROR: Wrong ProductID " + productIdentifier);
                                }
                            }
                        }
                    }
                    else
                    {
                        HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip + " This InApp has invalid receipt.");
                    }
                }
                else
                {
                    // Failure here uses the dedicated fail RPC, which also clears the client's
                    // processed-receipt list.
                    networkView.RPC("BuyGoldTransactionResponseFail", info.sender, data.gold);
                    HelperClass.WriteServerBuyPackageLogError("ID: " + data.id + " IP: " + data.ip
                        + " Send Buy Gold Transation Response (Fail). Product ID : " + productIdentifier + " Transaction ID : " + transactionIdentifier);
                    yield break;
                }
            }
        }

        // Both outcomes send the same RPC with the allow flag, the current gold and the
        // transaction id.
        if (isValidReceipt)
        {
            networkView.RPC("BuyGoldTransactionResponse", info.sender, true, data.gold, transactionIdentifier);
            HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Send Buy Gold Transation Response. Product ID : " + productIdentifier + " Transaction ID : " + transactionIdentifier);
        }
        else
        {
            networkView.RPC("BuyGoldTransactionResponse", info.sender, false, data.gold, transactionIdentifier);
            HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Send Buy Gold Transation Response. Product ID : " + productIdentifier + " Transaction ID : " + transactionIdentifier);
        }
      
    }

    [RPC]
    void BuyGoldTransactionResponseFail(int cash)//call from Client
    {
        data.gold = cash;
        inAppProcessedReceipt.Clear();
        isFinishRPC = true;
    }

    [RPC]
    void BuyGoldTransactionResponse(bool allow, int cash, string transactionID)//call from Client
    {
        data.gold = cash;
        inAppProcessedReceipt.Clear();
        inAppProcessedReceipt.Add(transactionID);
        isFinishRPC = true;
    }

    /// <summary>
    /// Sends several stored purchases at once as three string arrays in a single RPC, clearing
    /// isFinishRPC first like the single-purchase call.
    /// </summary>
    public void BuyInAppFromPlayerPref(string[] productIdentifier, string[] transactionIdentifier, string[] base64EncodedTransactionReceipt)
    {
        isFinishRPC = false;
        networkView.RPC("BuyInAppFromPlayerPrefRequest", uLink.RPCMode.Server, productIdentifier, transactionIdentifier, base64EncodedTransactionReceipt);
    }

    [RPC]
    void BuyInAppFromPlayerPrefRequest(string[] productIdentifier, string[] transactionIdentifier, string[] base64EncodedTransactionReceipt, uLink.NetworkMessageInfo info)
    {        
        HelperClass.WriteServerBuyPackageLog("ID: " + data.id + " IP: " + data.ip + " Recieve Buy Gold From PlayerPref Request");
        StartCoroutine(BuyInAppFromPlayerPrefRequestRoutine(productIdentifier, transactionIdentifier, base64EncodedTransactionReceipt, info));
    }
    #endregion

}
