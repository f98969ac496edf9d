using UnityEngine;

/// <summary>
/// Shows the running stunt combo text and score; a combo ends after 2.28 seconds with no new stunt.
/// </summary>
public class Combo_Handler : MonoBehaviour {
	//Lots of Serialised Bits 
	public static Combo_Handler Instance;//YAY statics
	public UILabel bonusNumber;//this is the running tally of the combo score
	public UILabel bonusText;//this is the actual combo text
	public UILabel bonusCombo;
	public UITweener bonusNumberTween;//this exists so that we can play some juicy animation when a stunt is done
	public UITweener bonusTextTween;
	public UITweener bonusComboTween;

	//These should be self explanatory
	private bool comboRunning;
	private bool stuntRunning;

	private float targScore;
	private float followScore;

	//These cache the number values displayed on screen
	private float lastStuntScore;
	private float runningStuntScore;

	//Timer to check if the player has finished stunting
	private float timeSinceLastStunt;

	//So we can count how many rolls/flips there are
	private int leftRolls;
	private int rightRolls;
	private int frontFlips;		
	private int backFlips;
	private int numBoosts;
	private int numHits;

	private int numItems;
	
	//Caching the stunt string so multiple stunts can be concatenated
	private string runningString = string.Empty;
	private string currentString = string.Empty;

	//This is the fancy text scaling
	private float targScale 		= 1;
	private float outScale 			= 1.24f;
	private float targAlpha 		= 1;
	private float outAlpha 			= 1;

	//Make a static reference to this script
	void Awake () {
		if(!Instance){
			Instance = this;//set singleton
		}
	}
	
	public void addLeftRoll(){
		// numItems counts distinct stunt kinds, so only the first of each kind adds to it.
		if(leftRolls == 0){
			numItems++;
		}
		leftRolls ++;
		insertStunt();
	}
	public void addRightRoll(){
		if(rightRolls == 0){
			numItems++;
		}
		rightRolls ++;
		insertStunt();
	}
	public void addFrontFlip(){
		if(frontFlips == 0){
			numItems++;
		}
		frontFlips ++;
		insertStunt();
	}
	public void addBackFlip(){
		if(backFlips == 0){
			numItems++;
		}
		backFlips ++;
		insertStunt();
	}
	public void addBoost(){
		if(numBoosts == 0){
			numItems++;
		}
		numBoosts ++;
		insertStunt();
	}
	/// <summary>
	/// Hits add to the score but never to numItems.
	/// </summary>
	public void addHit(){
		numHits ++;
		insertStunt();
	}

	//Use these to control state to make them less verbose
	private void scaleUp(){
		targScale 	= 1;
		outScale 	= 1.6f;
	}
	private void alphaUp(){
		targAlpha 	= 0;
		outAlpha 	= 1;
	}

	/// <summary>
	/// Every counted stunt adds a flat 100 points and restarts the combo timer and text pop.
	/// </summary>
	private void insertStunt(){
		timeSinceLastStunt = 0;
		stuntRunning = true;
		comboRunning = true;
		runningStuntScore += 100;
		scaleUp();
		alphaUp();
	}

	//Register a stunt
	public void stuntRegister(string stuntName, float stuntTime = 0){//So it needs some parameters but you don't have to pass a stunt time if it's not necessary
		// The first stunt of a new combo resets the score and item count.
		if(!comboRunning){
			runningStuntScore = 0;
			numItems = 0;
		}
		if(!stuntRunning){
			scaleUp();
			lastStuntScore = 0;
			numItems++;
		}
		alphaUp();
		currentString = stuntName;
		lastStuntScore = stuntTime;
		timeSinceLastStunt = 0;//So we know when to stop doing stuff
		stuntRunning = true;//We have just done a stunt so the stunt is running
		comboRunning = true;//So is the combo
	}

	//The beginnings of state management, so we can know whether it's fin
	public bool isComboRunning {
		get {
			return comboRunning;
		}
	}

	//Another ugly function that I cannot remove because it breaks stuff
	public string getFullString(){
		string str = string.Empty;

		if(backFlips > 0){
			str += "Backflip x " + backFlips;
		}
		
		if(frontFlips > 0){
			str += (str != string.Empty ? " & " : string.Empty) + "FrontFlip x " + frontFlips;
		}
		
		if(leftRolls > 0){
			str += (str != string.Empty ? " and " : string.Empty) + "Left Roll x " + leftRolls;
		}
		
		if(rightRolls > 0){
			str += (str != string.Empty ? " with " : string.Empty) + "Right Roll x " + rightRolls;
		}

		if(numBoosts > 0){
			str += (str != string.Empty ? " for " : string.Empty) + "Boost x " + numBoosts;
		}

		if(numHits > 0){
			str += (str != string.Empty ? " over " : string.Empty) + "Smash x " + numHits;
		}

		if(runningString != string.Empty){
			str += (str != string.Empty ? " over " : string.Empty) + runningString;
		}

		str += (str != string.Empty && currentString != string.Empty ? " then\n" : string.Empty) + TT.blue(currentString);

		return str;
	}

	/// <summary>
	/// Moves the live stunt name into the finished list and banks its time as score.
	/// </summary>
	public void stuntFinish(){
		stuntRunning = false;
		runningString += (runningString != string.Empty ? " &\n" : string.Empty) + currentString;
		currentString = string.Empty;
		runningStuntScore += lastStuntScore;
		lastStuntScore = 0;
		targScore = 0;
		followScore = 0;
	}

	/// <summary>
	/// Counts are cleared here, but the text strings are only cleared by Update once the combo is
	/// no longer running.
	/// </summary>
	public void comboFinish(){
		comboRunning = false;
		runningStuntScore = 0;
		numItems 		= 0;
		timeSinceLastStunt = 0;
		frontFlips 		= 0;
		backFlips 		= 0;
		leftRolls 		= 0;
		rightRolls 		= 0;
		numBoosts 		= 0;
		numHits 		= 0;
		targScore 		= 0;
		followScore 	= 0;
	}

	public void Update(){
		float comboTime = 2.28f;
		if(comboRunning){
			outScale += (targScale - outScale) * Time.deltaTime * 0.4f;
			outAlpha += (targAlpha - outAlpha) * Time.deltaTime * 0.1248f;
			bonusText.transform.localScale     = Vector3.one * outScale;
			timeSinceLastStunt += Time.deltaTime;
	        if(timeSinceLastStunt > comboTime){//We're finished stunting
	           	timeSinceLastStunt = 0;
				comboFinish();
	        }
			bonusText.text = getFullString();
			bonusText.alpha = outAlpha;
		} else {
			bonusText.text = string.Empty;
			currentString = string.Empty;
			runningString = string.Empty;
		}
		targScore = lastStuntScore;
        followScore += (targScore - followScore) * Time.deltaTime * 1.24f;
		// The score label is only rewritten while a timed stunt is live, so it keeps its last
		// value otherwise.
		if(runningStuntScore > 0 && lastStuntScore > 0){
			bonusNumber.text = runningStuntScore.ToString("F2") + " + " + lastStuntScore.ToString("F2");
		}
	}

	public void submitComboScore(){
	}

	public void clearBonusNumber(){

	}
	
	public void clearBonusText(){
		
	}
	
	public void clearBonusCombo(){
		
	}
	
	public void healthReceiver(float health){
		
	}

	private int calculateReward(string stuntName, float stuntTime){
		return 0;	
	}
}
