/*
 * Builds a grid of level buttons at startup by cloning one template button for each level index
 * from 1 up to LevelManager.maxLevels minus one. Each clone takes the template's parent, scale and
 * anchors, shifted into two rows. Each clone also gets its index as its button number, car id,
 * name suffix and shown icon. allButtons and allclickies hold the widgets and components in index
 * order, with the template first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonSpacer : MonoBehaviour
{
	public ClickyUnlocky initialButton;

	public int vxSpacing = 200;
	public int vySpacing = 200;

	public List<UIWidget> allButtons = new List<UIWidget>();

	public List<ClickyUnlocky> allclickies = new List<ClickyUnlocky>();

	public void Start()
	{
		{
			UIWidget baseWidget = this.initialButton.GetComponent<UIWidget>();

			allButtons.Add( baseWidget );

			this.allclickies.Add( this.initialButton );

			for (int i = 1; i < LevelManager.maxLevels; i++)
			{
				GameObject newObj = ((GameObject)Object.Instantiate( this.initialButton.gameObject ));
				newObj.transform.parent = this.initialButton.transform.parent;
				newObj.transform.localPosition = this.initialButton.transform.localPosition;
				newObj.transform.localScale = this.initialButton.transform.localScale;

				UIWidget newWidget = newObj.GetComponent<UIWidget>();
				ClickyUnlocky newclicky = newObj.GetComponent<ClickyUnlocky>();

				MooButton newButton = newObj.GetComponent<MooButton>();
				newButton.myInt = i;

				allButtons.Add( newWidget );

				this.allclickies.Add( newclicky );


				// Columns fill two rows at a time: index 5 gives column 2, row 1, so with the
				// default spacing its anchors move 400 right and 200 down.
				int xCell = this.xCellForIndex(i);
				int yCell = this.yCellForIndex( i );

				int xOrigin = xCell * vxSpacing;
				int yOrigin = yCell * vySpacing * -1;

				newWidget.rightAnchor.Set( baseWidget.rightAnchor.relative, baseWidget.rightAnchor.absolute+xOrigin);
				newWidget.leftAnchor.Set( baseWidget.leftAnchor.relative, baseWidget.leftAnchor.absolute+xOrigin);
				newWidget.topAnchor.Set( baseWidget.topAnchor.relative, baseWidget.topAnchor.absolute+yOrigin );
				newWidget.bottomAnchor.Set( baseWidget.bottomAnchor.relative, baseWidget.bottomAnchor.absolute+yOrigin );

				newWidget.UpdateAnchors();


				newclicky.name = "vs" + i;

				// Icons cycle by index, so with four icons index 5 shows icon 1 and hides the
				// rest.
				int iconID = (i % newclicky.icons.Count);

				for(int z = 0;z < newclicky.icons.Count;z++)
				{
					newclicky.icons[z].SetActive( z == iconID );
				}

				newclicky.myCarID = i;
				newclicky.doUpdate( true );
			}

			this.initialButton.doUpdate( true );
		}
	}

	public void unFixButtons()
	{
		this.reFixButtons ();
	}

	/// <summary>
	/// Re-applies anchors on every stored widget; an empty list returns at once.
	/// </summary>
	public void reFixButtons()
	{    
		if( this.allButtons.Count == 0 )
		{
			return;
		}
		
		for (int i=0; i < this.allButtons.Count; i++)
		{
			this.allButtons[i].UpdateAnchors();
		}
	}

	private int xCellForIndex( int inVal )
	{
		return Mathf.FloorToInt( inVal/2 );
	}

	private int yCellForIndex( int inVal )
	{
		return inVal%2;
	}
}
