/*
 * Runs a trigger pickup that behaves one of two ways depending on isCone. A cone hit by a car
 * while ready and near the player plays its sound and throws a cone effect toward the side of the
 * car it lies on. It then stays regenerating for 8 seconds. Otherwise a car hit sets _lastCar's
 * boostTime and re-arms after 0.05 seconds, with sound and puffs only near the player. Tick
 * returns the pickup to ready once _regeneratingTime passes.
 */
using UnityEngine;

public class CGroundBoost : CObject
{

	float _regeneratingTime;
	public bool isCone;
	public AudioSource mySource;
	public float boostTime = 2.0f;
	public float boostMultiplier = 1.0f;
	
	/// <summary>
	/// Random offset in the range -0.5 to 0.5.
	/// </summary>
	float rv(){
		return (0.5f-Random.value);
	}
	
	/// <summary>
	/// Random factor in the range 0.5 to 1.
	/// </summary>
	float hrv(){
		return (0.5f+Random.value*0.5f);
	}

	void OnTriggerEnter(Collider inObj){
			if (isCone){
				if (m_state == PickupState.state_ready && nearPlayerCached) 
				{
					if (CarFromCollider(inObj)){
					
						_regeneratingTime = Time.time + 8.0f;
						
						if (mySource!=null)
							mySource.Play();
						
						
						Vector3 spawnPos = _lastCar.transform.InverseTransformPoint(transform.position);
						
						// A negative car-local x means the cone sits on the car's left, so the
						// sideways push is flipped to that side.
						bool isLeft = spawnPos.x<0;
						
						Vector3 playerRight = _lastCar.transform.right*0.5f;
						if (isLeft)
							playerRight*=-1;
						
						// Zeroes the vertical part and scales each horizontal part by 0.42 times a
						// factor from 0.5 to 1; the lift is added after this so it survives.
						playerRight.Scale(new Vector3(0.42f*hrv(),0,0.42f*hrv()));
						
						playerRight += Vector3.up*0.1f;
						Vector3 forceAmount = new Vector3(rv(),rv(),rv())*40;
						Puff.makeCone(transform.position,playerRight,forceAmount);
						
						m_state = PickupState.state_regenerating;
						showMesh(true); 
				
					}
					
				}
			} else if (m_state == PickupState.state_ready && CarFromCollider(inObj)){
					
					_regeneratingTime = Time.time + 0.05f;
					
					
					_lastCar.boostTime = boostTime;
					
					if (nearPlayerCached){
						if (mySource!=null)
							mySource.Play();
						Puff.makeManyPuffs(transform.position,false);
					}
					m_state = PickupState.state_regenerating;
					
			}
	}
	
	public override void Tick(){
		base.Tick();
		
		if (m_state == PickupState.state_regenerating && Time.time > _regeneratingTime)
		{
			m_state = PickupState.state_ready;
			
		}
	}

	public override void ResetObject(){
		base.ResetObject();
		
		m_state = PickupState.state_ready;
		showMesh(true);
		_regeneratingTime  = 0;
	}

}
