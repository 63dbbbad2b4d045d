/*
 * Sets the car's decal texture on the last material of this object's MeshRenderer. A decal change
 * requested through SelectCar's static flags is applied at once, and the saved decal is applied
 * once a Game instance exists.
 */
using UnityEngine;

public class ChangeTexture : MonoBehaviour {

	public Texture[] texture;
	
	private bool changed;
	
	void Update() {
		// The flag is cleared only when the index is in range, so an out-of-range request stays
		// pending.
		if (SelectCar.changingDecal) {
			if (SelectCar.curCarDecal >= 0 && SelectCar.curCarDecal < texture.Length) {
				SelectCar.changingDecal = false;
				transform.GetComponent<MeshRenderer>().materials[transform.GetComponent<MeshRenderer>().materials.Length - 1].mainTexture = texture[SelectCar.curCarDecal];
			}
		} else if (!changed && null != Game.instance) {
			changed = true;
			transform.GetComponent<MeshRenderer>().materials[transform.GetComponent<MeshRenderer>().materials.Length - 1].mainTexture = 
				texture[PlayerData.curDecalIdx[PlayerData.curCarIdx]];
		}
	}
}
