/*
 * Floats its NGUI widget around the anchor offsets it had at Start, moving it horizontally by a
 * sine and vertically by a cosine of game time.
 */
using UnityEngine;

public class NGUIScroller : MonoBehaviour 
{
	private float originalLeft;
	private float originalRight;
	private float originalTop;
	private float originalBottom;

	private UIWidget mySprite;
	
	public float _xSpeed = 2.0f;
	public float _ySpeed = 2.0f;
	public float _xAmplitude = 10.0f;
	public float _yAmplitude = 10.0f;
	
	// Use this for initialization
	void Start () 
	{
		mySprite = this.GetComponent<UIWidget>();

		this.originalLeft = this.mySprite.leftAnchor.absolute;
		this.originalRight = this.mySprite.rightAnchor.absolute;
		this.originalTop = this.mySprite.topAnchor.absolute;
		this.originalBottom = this.mySprite.bottomAnchor.absolute;

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Both edges on each axis shift by the same amount, so the widget keeps its size; with the
		// defaults at time 0 it sits 0 right and 10 up.
		float newLeft = this._xAmplitude * Mathf.Sin( Time.time * _xSpeed );
		float newTop = this._yAmplitude * Mathf.Cos( Time.time * _ySpeed );


		this.mySprite.leftAnchor.Set(mySprite.leftAnchor.relative, this.originalLeft + newLeft ); 
		this.mySprite.rightAnchor.Set(mySprite.rightAnchor.relative, this.originalRight + newLeft ); 
		this.mySprite.topAnchor.Set(mySprite.topAnchor.relative, this.originalTop + newTop );
		this.mySprite.bottomAnchor.Set(mySprite.bottomAnchor.relative, this.originalBottom + newTop );

		this.mySprite.UpdateAnchors();

		// These static counters are set again on every frame while this runs.
		UIRect.fullUpdateFrames = 60;
		UIPanel.fullUpdateFrames = 60;
	}
}
