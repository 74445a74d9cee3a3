/*
 * Passes the first contact point and normal of each collision to the ForceField component on the
 * same object through AddImpact. The component is looked up once in Awake, so a ForceField must be
 * present before collisions occur. Update holds no code.
 */
#region

using UnityEngine;

#endregion

//--------------------------------------------------------------------------------------//
//--------------------------------------------------------------------------------------//

public class Borderhighlight : MonoBehaviour
{
    private ForceField _forceField;
    //--------------------------------------------------------------------------------------//

    private void Awake()
    {
        _forceField = GetComponent<ForceField>();
    }

    //--------------------------------------------------------------------------------------//

    private void OnCollisionEnter(Collision collision)
    {
        _forceField.AddImpact(collision.contacts[0].point, collision.contacts[0].normal);
    }

    //--------------------------------------------------------------------------------------//

    private void Update()
    {
    }
    //--------------------------------------------------------------------------------------//
}
