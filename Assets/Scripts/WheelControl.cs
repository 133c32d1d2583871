/*
 * Has no members; the pottery scene puts it on the globe object.
 */
using UnityEngine;

public class WheelControl : MonoBehaviour
{
}
