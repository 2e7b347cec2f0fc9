/*
 * Component holding a Transform and Renderer reference, both hidden from the Inspector.
 */
using UnityEngine;

public class T4MBillBObjSC : MonoBehaviour
{
	[HideInInspector]
	public Transform Transf;
	[HideInInspector]
	public Renderer Render;
}
