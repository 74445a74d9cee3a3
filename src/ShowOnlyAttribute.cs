/*
 * Empty Unity PropertyAttribute used as a marker on serialized fields.
 */
using UnityEngine;

public class ShowOnlyAttribute : PropertyAttribute
{
}
