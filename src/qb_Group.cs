/*
 * Named container that puts added objects under its own transform and keeps visible and frozen
 * flags, which Show, Hide, Freeze and UnFreeze set. CleanUp destroys the group together with all
 * its children.
 */
using UnityEngine;

public class qb_Group : MonoBehaviour{

	public string groupName;
	private bool visible;
	private bool frozen;

	public void AddObject(GameObject newObject)
	{
		newObject.transform.parent = transform;
	}
	
	public void Hide()
	{
		visible = false;
	}
	
	public void Show()
	{
		visible = true;
	}
	
	public void Freeze()
	{
		frozen = true;
	}
	
	public void UnFreeze()
	{
		frozen = false;
	}
	
	public void CleanUp()
	{
		// DestroyImmediate removes the object right away rather than at the end of the frame, and
		// its child objects are destroyed with it.
		DestroyImmediate(this.gameObject);
	}
}
