/*
 * Component with no fields and no behaviour.
 */
using UnityEngine;

public class Replay : MonoBehaviour {
}
