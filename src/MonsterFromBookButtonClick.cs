/*
 * Stores an arrayNumber for a book entry; its click handler does nothing.
 */
using UnityEngine;

public class MonsterFromBookButtonClick : MonoBehaviour {

	public int arrayNumber;
	
	void OnClick () {
	}
}
