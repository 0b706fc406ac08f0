/*
 * Empty behaviour with no fields or methods.
 */
using UnityEngine;
using Sylania;

public class TouchClicker : MonoBehaviour
{

}
