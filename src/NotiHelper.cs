/*
 * Empty component; NotificationUtil attaches it to the manager object to run its token coroutine.
 */
using UnityEngine;

public class NotiHelper : MonoBehaviour {
}
