using UnityEngine;

/// <summary>
/// The garage menu: holds the CarDisplay turntable, enables it on popUp and ticks it while up,
/// and leaves the garage by playing a car.
/// </summary>
public class Moo_Purchase : MooMenu
{
	public static void show()
	{
		MooManager.show("moo_purchase");
	}
	
	public CarDisplay carDisplay;
	public GameObject[] panels;
	public GameObject sub_cars;
	
	public void setPanel(GameObject inPanel)
	{
		for (int n = 0; n < panels.Length; n++)
		{
			panels[n].SetActive(panels[n] == inPanel);
		}
	}
	
	public override void popUp()
	{
		carDisplay.ManualEnable();
		carDisplay.setCar(CarDisplay.currentCarID);
		base.popUp();
	}
	
	public override void safeUpdate()
	{
		// CarDisplay has no Update of its own; the menu drives it while up.
		carDisplay.tick();
	}
	
	// Buttons without a target reach the menu; the turntable handles them.
	public override void buttonPressed(string inString)
	{
		carDisplay.buttonPressed(inString);
	}
	
	/// <summary>
	/// A locked car is refused by Instructor.tryCar and the garage stays open; otherwise the garage
	/// closes and that car is played.
	/// </summary>
	public void loadCar(int inCar, bool continueAnyway)
	{
		if (Instructor.carUnlocked(inCar) || continueAnyway)
		{
			popDown(false);
		}
		Instructor.tryCar(inCar, continueAnyway);
	}
}
