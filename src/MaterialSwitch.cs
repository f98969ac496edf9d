/*
 * Swaps one renderer's shared material between the one it had on wake and lowMaterial, and
 * registers itself with MaterialSwitcher's list.
 */
using UnityEngine;

public class MaterialSwitch : MonoBehaviour
{
	private Material defaultMaterial;

	public Material lowMaterial;

	
	void Awake () 
	{
		if ( renderer != null )
		{
			defaultMaterial = renderer.sharedMaterial;
		}
		
		MaterialSwitcher.AddSwitch( this );
	}

	public void goLow() 
	{
		renderer.sharedMaterial = lowMaterial;
	}
	
	public void goHigh() 
	{
		renderer.sharedMaterial = defaultMaterial;
	}

}
