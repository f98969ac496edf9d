/*
 * Base behaviour for pop-up menus: it scales the menu's transform from zero to full size on popUp
 * and back to zero on popDown, driving the scale through a Tweenie and letting Update watch that
 * scale to finish each transition. The state property moves through state_down, popping_up,
 * state_up and popping_down, and every assignment is passed on to the MooBase components found on
 * direct children. Subclasses hook in through the virtual safeStart, safeUpdate, safePoppingUp,
 * safeFixedUpdate, buttonPressed, didPopUp and didPopDown methods, and safeUpdate and
 * safeFixedUpdate run only while the menu is fully up. A menu stays active only after
 * set_popped_by_manager has been called, and a finished animated pop-down is reported to
 * MooManager.menu_did_close.
 */
using UnityEngine;
using System.Collections.Generic;

public class MooMenu : MonoBehaviour
{
	public bool bottomBanner;
    public string lastOpenedBy = "";

	public bool topBanner = true;
	public bool hideHUD;
    /// <summary>
    /// Child named "clickguard" in any letter case, found by checkSubComponents; its x scale is 0
    /// while collapsed and 2 when fully widened.
    /// </summary>
    protected GameObject clickGuard;
	private IAS_Handler adHolder;
    /// <summary>
    /// Set only by set_popped_by_manager; while false, Update deactivates the GameObject every
    /// frame.
    /// </summary>
    private bool popped_up_by_menu_manager;
    public bool disableAnimation;
    public bool isOverlay;
    
    /// <summary>
    /// Shared by all menus; when false, tweenMe and the click guard jump straight to their end
    /// values. disableAnimation instead is per menu: popUp then sets full scale at once, and a
    /// pop-down finishes on the next Update.
    /// </summary>
    public static bool doAnimation = true;
    public bool hideOthers = true;
	
	/// <summary>
	/// The tween currently driving this menu's scale; clearTweenie disables it before a new tween
	/// starts and when a transition ends, so an older scale tween does not keep running alongside a
	/// new one.
	/// </summary>
	private Tweenie lastTweenie;

    public MooMenu.stateType _state;
    public MooMenu.stateType state { get
        {
            return _state;
        } set
        {
            // Every assignment, even one that repeats the current value, calls the matching parent
            // callback on each non-null child MooBase. popUp relies on this by setting state_down
            // and then popping_up, so children see both.
            _state = value;

            foreach (var d in notifyComponents)
            {
                if (d != null)
                {
                    
                    switch (_state)
                    {
                        case MooMenu.stateType.state_up:
                            {
                                d.parentPoppedUp();
                                break;
                            }
                        case MooMenu.stateType.state_down:
                            {
                                d.parentPoppedDown();
                                break;
                            }
                        case MooMenu.stateType.popping_up:
                            {
                                d.parentPoppingUp();
                                break;
                            }
                        case MooMenu.stateType.popping_down:
                            {
                                d.parentPoppingDown();
                                break;
                            }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Filled by checkSubComponents from direct children only.
    /// </summary>
    List<MooBase> notifyComponents = new List<MooBase>();

    public void set_popped_by_manager()
    {
        popped_up_by_menu_manager = true;
    }

    public enum stateType
    {
        state_down,
        popping_up,
        state_up,
        popping_down,
    }

	/// <summary>
	/// Passed as the speed argument of every scale tween started by tweenMe.
	/// </summary>
	private float scaleSpeed = 8f;
	
	public void Start()
	{
        // Children are scanned before safeStart, so subclasses can already use clickGuard,
        // adHolder and the notify list there.
        checkSubComponents();
		safeStart();	
	}

    private void checkSubComponents()
    {
        // Only direct children are scanned; a clickguard, ad holder or MooBase nested deeper is
        // not found. A repeat scan collects the children anew.
        notifyComponents.Clear();
        foreach (Transform trans in gameObject.transform)
        {

            // With animation on, the guard starts collapsed at x 0 and popUp widens it; with
            // animation off it is left at full width (x 2).
            if (trans.name.ToLower() == "clickguard")
            {
                clickGuard = trans.gameObject;
                if (MooMenu.doAnimation)
                    clickGuard.transform.localScale = new Vector3(0f, 1f, 1f);
                else
                    clickGuard.transform.localScale = new Vector3(2f, 1f, 1f);
            }


            // Either a matching name or an IAS_Handler component qualifies. A name match without
            // the component sets adHolder to null, and the test below does the same for another
            // name, so the last matching child decides.
            if (trans.name.ToLower() == "adholder" || trans.GetComponent<IAS_Handler>())
            {
				adHolder = trans.gameObject.GetComponent<IAS_Handler>();
            }
			
			if (trans.name.ToLower() == "ias_advert" || trans.GetComponent<IAS_Handler>())
            {
				adHolder = trans.gameObject.GetComponent<IAS_Handler>();
            }

            MooBase d = trans.GetComponent<MooBase>();
            if (d != null)
            {
                notifyComponents.Add(d);
            }
        }
    }
	
	public virtual void safeStart()
	{
		Debug.Log("Unhandled safeStart() on " + this);
	}
	
	public virtual void buttonPressed(string inString)
	{
		Debug.Log("Unhandled buttonpress() on " + this + " (" + inString + ")");
	}

    private void clearTweenie()
    {
        if (lastTweenie != null)
        {
            lastTweenie.disable();
        }
    }
			
	/// <summary>
	/// start and end are scales from 0 to 1, multiplied by 100 for the tween and divided back in
	/// scaleCallback. For tweenMe(0, 1) the tween runs 0 to 100, and a callback value of 50 gives a
	/// scale of 0.5 on x and y.
	/// </summary>
	public void tweenMe(float start, float end)
	{	
        clearTweenie();
        if (doAnimation)
		{
			lastTweenie = Tweenie.makeTweenie();
            lastTweenie.tween(start * 100f, end * 100f, scaleCallback, false, scaleSpeed);
		}
		else
		{
			// With animation switched off the menu takes its end scale at once.
			scaleCallback(end * 100f);
		}
	}
	
	public void scaleCallback(float inScale)
	{
		transform.localScale = new Vector3(inScale / 100f, inScale / 100f, 1f);
	}
	
	/// <summary>
	/// Receives 0 to 200 from the tween started in popUp, giving an x scale from 0 to 2.
	/// </summary>
	private void callback_clickguard(float inVal)
	{
		if (clickGuard)
		{
            clickGuard.transform.localScale = new Vector3((inVal / 100f), 1f, 1f);
		}
	}
	
	public void Update()
	{
        // Until set_popped_by_manager has been called, the menu switches itself off on its first
        // Update.
        if (!popped_up_by_menu_manager)
        {
            gameObject.SetActive(false);
        }

		// The tween moves the scale and Update only watches it. Once both axes exceed 0.99 they
		// snap to exactly 1 (0.995 becomes 1), the state becomes state_up and didPopUp stops the
		// tween.
		if (state == stateType.popping_up)
		{
			float currentScale = getScale().x;	
			float currentScaleY = getScale().y;
		
			if (currentScale > .99f)
				currentScale = 1f;
			
			if (currentScaleY > .99f)
				currentScaleY = 1f;
			
			setScale(currentScale, currentScaleY);
			
			if (currentScale == 1 && currentScaleY == 1)
			{
				state = stateType.state_up;
				didPopUp();
			}
		}
		
		if (state == stateType.popping_down)
		{
            // Without animation the close completes on the first Update after popDown.
            if (disableAnimation)
            {
                state = stateType.state_down;
                MooManager.menu_did_close(this);
                didPopDown();
            }
            else
            {
                float currentScale = getScale().x;
                float currentScaleY = getScale().y;

                // Values under 0.01 snap to 0 (0.004 becomes 0), so the close finishes without
                // waiting for the tween to reach exactly zero. The manager is then told, and
                // didPopDown deactivates the object.
                if (currentScale < .01f)
                    currentScale = 0f;

                if (currentScaleY < .01f)
                    currentScaleY = 0f;

                setScale(currentScale, currentScaleY);

                if (Mathf.Approximately(currentScale, 0f) && Mathf.Approximately(currentScaleY, 0f))
                {
                    state = stateType.state_down;
                    MooManager.menu_did_close(this);
                    didPopDown();
                }
            }
		}
		
		// These checks follow the transitions above, so safeUpdate already runs on the frame a
		// pop-up completes.
		if (state == stateType.popping_up)
			safePoppingUp();
		
		if (state == stateType.state_up)
			safeUpdate();
	}

    public virtual void safePoppingUp()
    {

    }
	
	public virtual void safeUpdate()
	{
		Debug.Log("unhandled safeupdate " + name);
	}
	
	void FixedUpdate()
	{
		// As with safeUpdate, safeFixedUpdate runs only while the menu is fully up.
		if (state == stateType.state_up)
			safeFixedUpdate();
	}
	
	public virtual void safeFixedUpdate()
	{

	}
	
	public void setScale(float inX, float inY)
	{
		transform.localScale = new Vector3(inX, inY, 1f);
	}
	
	public Vector2 getScale()
	{
		return new Vector2(transform.localScale.x, transform.localScale.y);
	}
	
	public virtual void didPopUp()
	{
        clearTweenie();
	}
	
	public virtual void didPopDown(bool forced = false)
	{
        // Overrides need to call this base so the GameObject is switched off and the scale tween
        // stops.
        gameObject.SetActive(false);
        clearTweenie();
	}

    public virtual void popUp()
	{
		// Only a closed or closing menu can pop up; calls while popping up or already up are
		// ignored.
		if (state == stateType.popping_down || state == stateType.state_down)
		{
            // If no guard was found at Start, children are scanned again, which also rebuilds the
            // notify list.
            if (!clickGuard)
                checkSubComponents();

			if (clickGuard)
			{
                if (doAnimation)
                {
                    clickGuard.transform.localScale = new Vector3(0f, 1f, 1f);
                    // Runs 0 to 200 through callback_clickguard, widening the guard to x 2; this
                    // tween is not kept in lastTweenie, so clearTweenie does not stop it.
                    Tweenie.makeTweenie().tween(0f, 200f, callback_clickguard, true, 4f, "clickguard:" + name);
                }
                else
                {
                    clickGuard.transform.localScale = new Vector3(2f, 1f, 1f);
                }
			}		
			
			if (adHolder)
			{
				adHolder.unset();		
			}
			
			updateAdMob();
			
			// Setting state_down and then popping_up makes children get parentPoppedDown followed
			// by parentPoppingUp, even when the menu was still closing.
			state = stateType.state_down;
			clearTweenie();
			
			// With disableAnimation the menu appears at full size and no tween starts; the next
			// Update sees scale 1 and completes the pop-up.
			if (disableAnimation)
				setScale(1f, 1f);
			else
				setScale(0f, 0f);
			
			state = stateType.popping_up;
            gameObject.SetActive(true);
			
			if (!disableAnimation)
				tweenMe(0f, 1f);
		}
	}
	
	public void updateAdMob()
	{
		// topBanner takes precedence over bottomBanner; with neither set the advert is hidden.
		if (topBanner)
		{
			AdHandler.showAdvert(true, true);
		} else if (bottomBanner) {
			AdHandler.showAdvert(false, true);
		} else {
			AdHandler.hideAdvert();
		}
	}
	
	public virtual void popDown(bool forced = false)
	{
		// Only an open or opening menu starts shrinking; Update finishes the close when the scale
		// nears zero.
		if (state == stateType.popping_up || state == stateType.state_up)
		{
			clearTweenie();
						
			state = stateType.popping_down;
			tweenMe(1f, 0f);		
		}
		// A forced close goes straight to state_down from any state and deactivates the object,
		// without calling MooManager.menu_did_close.
		if (forced)
		{				
			state = stateType.state_down;
			didPopDown(forced);
		}
	}
}
