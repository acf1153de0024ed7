//File pipeEmitter.cs
using UnityEngine;
using System.Collections;

using System;

public class pipeEmitter : MonoBehaviour {
	
	public ParticleSystem ParticleSystem;
	private float Randomiser;
	public int TimeBetweenPuffs = 5;
	
	
	void Start () {
		if(ParticleSystem==null)
		{
			// Falls back to a particle system on this object when none is assigned.
			ParticleSystem = (ParticleSystem)GetComponent(typeof(ParticleSystem));
		}
		// A per-instance offset between 0 and 1 keeps pipes out of step. Each on and off phase
		// lasts TimeBetweenPuffs plus this offset, for example 5.3 s.
		Randomiser = UnityEngine.Random.Range(0.0f, 1.0f); 
		StartCoroutine( Puff() );
		
		
	}
	
	private IEnumerator Puff(){
		// Loops until the coroutine is stopped with its object.
		while(true){
			//Emit And Wait
			ParticleSystem.enableEmission=true;
			yield return new WaitForSeconds(TimeBetweenPuffs + Randomiser);
			
			//Dont Emit And Wait
			ParticleSystem.enableEmission=false;
			yield return new WaitForSeconds(TimeBetweenPuffs + Randomiser);
		}
		
	}
}
