using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
/*
	This script works for SPRITE depth, which is different from the depth for 3D objects. A 3D object
	typically uses the Z position in space, which looks beautiful when viewed from the default camera
	angle, but the same can not be said if the camera is rotated in any way -- such as in the case
	of a top-down camera. 
	
	This script emulates the default z-position depth while offering sorting using an arbitrary axis. 
	Usually this axis would point toward the ceiling, but you could also use it to build a top-down
	game.
*/
public class DepthManager : MonoBehaviour {	
	// SortedGroup is basically just a list of objects that are sorted together relative to one another.
    [Serializable]
    public class SortedGroup {
        public int index;
        public List<Transform> transforms;
		
        public SortedGroup(int index) {
            this.index = index;
            transforms = new List<Transform>();
        }
    }
	
	// Groups are added dinamically to the sortedGroups. This is the only public var, and only
	// serves to debug and see the groups in action.
    public List<SortedGroup> sortedGroups;
	
	// Add an object to a group. This registers outr object in this DepthManager and sorts it against
	// other members of the group.
    public void AddObjectToGroup(Transform newObject, int groupIndex) {
        if (sortedGroups == null) {
            sortedGroups = new List<SortedGroup>();
        }
        // Groups are matched by index, not list position, so indexes need not be contiguous and
        // the list may be unsorted until DepthSortAll runs.
        SortedGroup group = sortedGroups.Where(item => item.index == groupIndex).FirstOrDefault<SortedGroup>();
        if (group == null) {
            group = new SortedGroup(groupIndex);
            sortedGroups.Add(group);
        }
        group.transforms.Add(newObject);

        // Position the object (relative to the default plane in which we are supposed to fall),
        // against other members of the group.
        newObject.position = new Vector3(newObject.position.x, newObject.position.y, group.transforms.Count);
		// Also, take into account any colliders that may be present.
        SphereCollider sphereCol = newObject.GetComponent<SphereCollider>();
        // The collider center is shifted by the opposite of the new z, divided by local scale, so
        // the collision volume stays on the shared fall plane whatever depth the sprite gets. A
        // zero z scale would divide by zero here.
        if (sphereCol) sphereCol.center = new Vector3(sphereCol.center.x, sphereCol.center.y, -newObject.position.z / newObject.localScale.z);
        BoxCollider boxCol = newObject.GetComponent<BoxCollider>();
        if (boxCol) boxCol.center = new Vector3(boxCol.center.x, boxCol.center.y, -newObject.position.z / newObject.localScale.z);

		// Render Queue for the added sorted group: the higher the group index, the earlier it renders.
        newObject.gameObject.GetComponentInChildren<MeshRenderer>().sharedMaterial.renderQueue = 3500 - groupIndex;
        // Particles of the object render one slot after the mesh of its group.
        ParticleRenderer particleRender = newObject.GetComponentInChildren<ParticleRenderer>();
        // This needs a MeshRenderer in the object's children or it throws. It writes the shared
        // material, so every object using that material gets the same queue. Example: group 2
        // gives mesh 3498 and particles 3499.
        if (particleRender) particleRender.sharedMaterial.renderQueue = 3500 - groupIndex + 1;
    }

	// Essentiall, we just loop all children and sort against one another per group.
	public void DepthSortAll() {
		Debug.Log("DepthSortAll()");
		// Groups are ordered by index first, so the sort result does not depend on the order they
		// were added in.
		sortedGroups = sortedGroups.OrderBy(item => item.index).ToList<SortedGroup>();
		
		foreach(SortedGroup sg in sortedGroups) {
			int posIndex = sg.transforms.Count(item => item != null);			
			// Walking backwards lets destroyed entries be removed in place without skipping the
			// next one. Depth counts down from the number of live entries, so the last-added keeps
			// the highest z, as AddObjectToGroup gave it.
			for(int iT = sg.transforms.Count - 1; iT >= 0; iT--) {
				Transform curT = sg.transforms[iT];
				if(curT == null) sg.transforms.RemoveAt(iT);
				else {
					// Depth runs from 1 up in each group. Live entries get consecutive integers, so
					// removed nulls leave no gaps.
					curT.position = new Vector3(curT.position.x, curT.position.y, posIndex);
					SphereCollider sphereCol = curT.GetComponent<SphereCollider>();
					if (sphereCol) sphereCol.center = new Vector3(sphereCol.center.x, sphereCol.center.y, -curT.position.z / curT.localScale.z);
					BoxCollider boxCol = curT.GetComponent<BoxCollider>();
					if (boxCol) boxCol.center = new Vector3(boxCol.center.x, boxCol.center.y, -curT.position.z / curT.localScale.z);
					posIndex--;
				}
			}
		}
	}
}
