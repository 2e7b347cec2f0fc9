/*
 * Empty component with no fields or methods, usable as a marker on objects.
 */
using UnityEngine;
public class T4MPlantObjSC : MonoBehaviour {}
