/*
 * Holds a static list of MaterialSwitch objects, each added once. When switcherEnabled is set, the
 * camera this sits on puts every listed renderer on its low material before rendering and restores
 * the default afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSwitcher : MonoBehaviour {
	static public List<MaterialSwitch> switchList = new List<MaterialSwitch>();
	
	static public void AddSwitch( MaterialSwitch inSwitch )
	{
		if (!MaterialSwitcher.switchList.Contains( inSwitch )) {
			MaterialSwitcher.switchList.Add( inSwitch );
		}
	}

    public bool switcherEnabled;
	static public MaterialSwitcher self;

	private bool mustDisable;

	public void Start()
	{
		self = this;
	}

	void OnPreRender()
	{
		if (this.switcherEnabled) {
			for(int i=0;i<switchList.Count;i++)
			{
				// Null or destroyed entries are skipped.
				if( switchList[i] != null )
					switchList[i].goLow();
			}
		}
	}

	
	void OnPostRender()
	{
		if ( this.switcherEnabled || this.mustDisable ) {
			this.mustDisable = false;

			for(int i=0;i<switchList.Count;i++)
			{
				if( switchList[i] != null )
					switchList[i].goHigh();
			}
		}
	}
}
