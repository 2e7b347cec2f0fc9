/*
 * Holds the battle mode that BattleConfrimButtonClick reads from the centred button.
 */
using UnityEngine;

public class BattleButtonReference : MonoBehaviour
{
    public int battleMode;
}
