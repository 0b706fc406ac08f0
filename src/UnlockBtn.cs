/*
 * Empty component whose only effect is to require a UIButton on its object.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UnlockBtn : MonoBehaviour
{

}
