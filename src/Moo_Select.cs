/*
 * Drives a menu for picking a level, switching panels and resuming play. The static show stores a
 * panel to open on before showing the menu. popUp opens that panel, or panel 0, freezes the player
 * car's rigidbody, hides the stars and flags the label and stars for refresh. FixedUpdate then
 * fills in one star per step across all level buttons, and safeUpdate writes the coin count once
 * while panel 0 is shown. setCar starts the chosen level's mission only if it is unlocked,
 * unfreezing the car first.
 */
using UnityEngine;

public class Moo_Select : MooMenu{
	/// <summary>
	/// -1 means no override, and popUp then opens panel 0.
	/// </summary>
	private static int _panelOverride = -1;
	public static void show(int inPanelOverride = -1){
		_panelOverride = inPanelOverride;
		MooManager.show("moo_select");
	}
	public GameObject[] panelButtons;
	public GameObject[] panels;
	public ButtonSpacer initialSpacer;
	public UICenterOnChild centerer;
	public UILabel nosLabel;
	private bool updateNos = false;
	private static int _currentPanel;
	
	public void gotoPanel(int inPanel){
		_currentPanel = inPanel;
		for (int n=0; n<panelButtons.Length; n++){
			// The chosen panel's button is enlarged by 4 percent; all others return to normal
			// size.
			panelButtons[n].transform.localScale = (n==inPanel)?Vector3.one * (1.04f):Vector3.one;
		}
		
		for (int n=0; n<panels.Length; n++){
			panels[n].SetActive(n==inPanel?true:false);
		}
	}
	
	
	public void setCar(int inVal){
		MissionHandler handler = LevelManager.handlerForLevel(inVal);
		if (handler!=null){
			// A locked level only plays the ouch sound and leaves the menu open.
			if (LevelManager.isLevelUnlocked(inVal)){
				
				popDown(false);
				LevelManager.currentLevel = inVal;
				pauseCar(false);
				StateManager.controlSelectClosed();
				Screen_Manager.Instance.ShowHud(true, false);
				MissionManager.MissionStarted(handler,false);
			}else{
				MissionManager.playClip(MissionManager.MissionSounds.ouch);
			}
		}else{
			Debug.LogError("No handler for level " + inVal);
		}
	}
	
	private bool updateStars;
	private int starIndex = 0;
	
	private void FixedUpdate(){
		if (updateStars && this.state == stateType.state_up && initialSpacer.allButtons.Count>0){
			// Each button owns four stars, so starIndex walks them four at a time; starIndex 9 is
			// star 1 of button 2.
			int targButton = starIndex/4;
			int targStar = starIndex%4;
			
			bool isOn = false;
			// Without a handler isOn stays false and the star shows as off.
			MissionHandler handler = LevelManager.handlerForLevel(targButton);
			if (handler!=null){
				switch(targStar){
					case 0:isOn = handler.star1;break;
					case 1:isOn = handler.star2;break;
					case 2:isOn = handler.star3;break;
					case 3:isOn = handler.star4;break;
				}
				
			}
			initialSpacer.allclickies[targButton].onStars[targStar].SetActive(isOn);	
			initialSpacer.allclickies[targButton].offStars[targStar].SetActive(!isOn);	
			
			// After a button's last star, its subObject is shown only if that level is locked.
			if (targStar==3)
				initialSpacer.allclickies[targButton].subObject.SetActive(!LevelManager.isLevelUnlocked(targButton));
			
			starIndex++;
			// Stops once every star of every button is set, and rewinds for the next popup.
			if (starIndex==initialSpacer.allButtons.Count*4){
				updateStars = false;
				starIndex = 0;
			}
			
		}
	}
	
	public override void safeStart(){
		
	}
	
	public override void safeUpdate(){
		
		// The label refreshes once per popup, and waits until panel 0 is the current panel.
		if (updateNos && _currentPanel==0){
			updateNos = false;
			int collected = CollectyCoin.getNumCollectedCoins(CollectibleType.normalColl);
			int total = CollectyCoin.getNumCoins(CollectibleType.normalColl,false);
			nosLabel.text = collected + "/" + total;
		}
	}
	
	public override void popUp(){
		updateNos = true;
		updateStars = true;
		starIndex = 0;
		gotoPanel(_panelOverride!=-1?_panelOverride:0);
		pauseCar(true);
		// Hiding every button's stars first lets FixedUpdate reveal them step by step.
		if (initialSpacer!=null && initialSpacer.allclickies!=null && initialSpacer.allclickies.Count>0)
			for (int n=0; n<initialSpacer.allclickies.Count; n++){
				initialSpacer.allclickies[n].hideStars();
			}
		base.popUp();
	}
	
	public override void didPopUp(){
		
		// Levels from 8 up map to button currentLevel - 8; the clamp and count check keep the
		// index inside the button list.
		if (LevelManager.currentLevel>=8){
			int targ = LevelManager.currentLevel-8;
			targ = Mathf.Clamp(targ,0,LevelManager.maxLevels);
			if (targ<initialSpacer.allButtons.Count)
				centerer.CenterOn(initialSpacer.allButtons[targ].transform);
		}
		base.didPopUp();
	}
	
	public override void popDown(bool forced){
		base.popDown(forced);
	}
	
	public override void didPopDown(bool forced){
		base.didPopDown(forced);
	}

	public void pauseCar(bool inVal = false){
		// FreezeAll holds the car still while the menu is up; false lifts every constraint.
		if (Motorcycle_Controller.playerCar!=null)
			Motorcycle_Controller.playerCar.rigidbody.constraints = (inVal?RigidbodyConstraints.FreezeAll:RigidbodyConstraints.None);
	}
	
	public override void buttonPressed(string inString){
		if (inString=="btn_levels")
			gotoPanel(0);
		if (inString=="btn_options")
			gotoPanel(1);
		// btn_play and btn_new both close the menu and unfreeze the car, differing only in the
		// first ShowHud argument.
		if (inString=="btn_play"){
			popDown(false);
			pauseCar(false);
			Screen_Manager.Instance.ShowHud(false,true);
		}
		if (inString=="btn_new"){
			popDown(false);
			pauseCar(false);
			Screen_Manager.Instance.ShowHud(true,true);
		}

	}

}
