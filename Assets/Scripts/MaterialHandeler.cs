using UnityEngine;

// The brick materials, three a colour (whole, light crack, hard crack), the exploding brick's set
// (colour -1) first.
[System.Serializable]
public class MaterialHandeler : MonoBehaviour {

	public Material[] mMaterials;

	public virtual Material[] getMaterials(int color)
	{
		int first = (color + 1) * 3;
		return new Material[] { mMaterials[first], mMaterials[first + 1], mMaterials[first + 2] };
	}
}
