/*
 * Empty MonoBehaviour with no fields or methods, so adding it to a GameObject adds no behaviour.
 */
using UnityEngine;

public class qb_Object : MonoBehaviour{
}
