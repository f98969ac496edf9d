/*
 * Animates one float from a start to an end value and passes each frame's value to a callback. By
 * default that callback is setPos, which moves or scales tweenable. tween resets the state. Update
 * then runs an approach phase, where counter rises by speed from 0 to 90 and the value follows a
 * cosine from start to end. A damped swing around the end follows until counter reaches 450. The
 * component disables itself and destroys its object 0.2 seconds later when finished or when its
 * callback or target is gone.
 */
using UnityEngine;

public class Tweenie : MonoBehaviour {
	private float startPos = 0;
	private float endPos = 0;
	public string mTag = "";
	public delegate void callBackMethod(float outParam);
	public delegate void bounceMethod();
	public callBackMethod callBack;
	public bounceMethod bounceBack;
	private float speed = 4;
	public int sign = 1;
	public float initialDistance = 0;
	public float counter = 0;
	public float velo = 0;
	public bool ticked = false;
	public bool finished = false;
	public float outPos;
	public bool disabled = false;
	public bool spriteMode=false;
	public GameObject tweenable;
	public bool xMode = true;
	public bool scaleMode = false;
	public float sf = 10;
	public bool playSound;
	private bool instant = false;
	public static Tweenie makeTweenie(){
		GameObject go = new GameObject();
		go.AddComponent("Tweenie");
		Tweenie tw = go.GetComponent<Tweenie>();
		go.name = "Tweener";
		return tw;
	}
	void Start () {
	

	}

	void Update () {
		if (callBack==null && tweenable==null){
			disable();
		}
		
		if (spriteMode && tweenable==null){
			disable();
		}
		
		if (!finished){
			
			if (!ticked){
				counter+=speed;
				// Past 90 the approach ends: counter is pinned at 90, the swing amplitude becomes
				// 10 * speed (40 at speed 4), and bounceBack is called.
				if (counter>90){
					ticked = true;
					counter = 90;
					velo = 10 * speed;
					if (bounceBack!=null){
						bounceBack();
					}
				}
				
				// Counter 0 gives startPos and 90 gives endPos; tweening 0 to 100 at speed 4 gives
				// about 0.24 after the first frame.
				float out1 =  (Mathf.Cos(counter*Mathf.Deg2Rad));
				float out2 = out1 * initialDistance;
				
			
				outPos = endPos-out2;
				
			}else{
				
				counter+=2*speed;
				
				// The amplitude shrinks 6 percent per frame, and sign decides which side of endPos
				// the first swing goes.
				velo*=0.94f;
				
				outPos = endPos+(Mathf.Cos(counter*Mathf.Deg2Rad)*velo*sign);
				
				if (instant)
					outPos = endPos;
				
				// At speed 4 the swing lasts (450 - 90) / 8 = 45 frames.
				if (counter>=360+90){
					counter = 360+90;
					finished = true;
				}
				
			}
			
			if(callBack!=null){
				callBack(outPos);
			}else{
				// Without a callback nothing consumes the value, so the tween ends.
				disable();
			}
			
		}else{
			disable();
		}	
	}
	
	public void disable(){
		// Unity's overloaded null check skips an already destroyed component.
		if (this!=null){
			enabled = false;
			Destroy(gameObject,0.2f);
		}
	}
	public void setPos(float inVal){
		if (tweenable!=null){
			if (!scaleMode){
				if (xMode)
					tweenable.transform.localPosition = new Vector3(inVal,tweenable.transform.localPosition.y,tweenable.transform.localPosition.z);
				else
					tweenable.transform.localPosition = new Vector3(Mathf.Floor(tweenable.transform.localPosition.x),Mathf.Floor(inVal),tweenable.transform.localPosition.z);
			}else{
				// Dividing by sf undoes the multiply in scaleTweenSprite, so the tween itself runs
				// on larger numbers.
				tweenable.transform.localScale = new Vector3(inVal/sf,inVal/sf,inVal/sf);
			}
		}else{
			disable();
		}
	}
	
	public Tweenie scaleTweenSprite(float _startPos, float _endPos,GameObject _tweenable){
		return scaleTweenSprite(_startPos,_endPos,_tweenable,sf,true);
	}
	public Tweenie scaleTweenSprite(float _startPos, float _endPos,GameObject _tweenable,float _sf,bool _rough){
		spriteMode = true;
		tweenable = _tweenable;
		scaleMode = true;
		sf = _sf;
		// Scale tweens always run at speed 3.
		tween(_startPos*sf,_endPos*sf, new callBackMethod(setPos),_rough,3,"");
		return this;
	}
	
	public Tweenie tweenSprite(float _startPos, float _endPos,GameObject _tweenable,bool _xMode = true,bool _rough = true,float _speed = 4,bool _enabled=true){
		spriteMode = true;
		tweenable = _tweenable;
		xMode = _xMode;
		tween(_startPos,_endPos, new callBackMethod(setPos),_rough,_speed,"",_enabled);
		return this;
	}
	
	public Tweenie setInstant(bool inVal){
		instant = inVal;
		return this;
	}
	
	public Tweenie tween(float _startPos, float _endPos,callBackMethod _callBack,bool _rough = true,float _speed = 4,string _tag = "",bool _enabled=true){
		startPos = _startPos;
		endPos = _endPos;
		
		speed = _speed;
		
		callBack = _callBack;
		mTag = _tag;
		
		initialDistance = endPos-startPos;
		velo = 0;
		counter = 0;
		
		if (initialDistance<0){
			sign = -1;
		}else{
			sign = 1;
		}
		
		// Passing _rough as false flips the side the swing starts on.
		if (!_rough)
			sign*=-1;
		
		ticked = false;
		finished = false;
		
		// With _enabled false, the state is still set, but the component is disabled and destroyed
		// at once.
		if (!_enabled){
			disable();
		}
		
		return this;
	}
}
