using UnityEngine;

/******************** IncomingDamageInformation object to be instantiated if hit by a resource capable of causing damage *******************/
public class C_IncomingDamageInformation
{
	//Constructor for the incoming damage information
	public C_IncomingDamageInformation(float damageAmount, Vector3 origin, GameObject dealer)
	{	
		// Only DamageAmount stays writable after construction. Origin and Dealer are set here
		// once.
		DamageAmount = damageAmount;
		Dealer = dealer;
		Origin = origin;
	}

	//Amount of damage to be dealt
	public float DamageAmount{ get; set; }

	//Origin of the projectile
	public Vector3 Origin{ get; private set; }
	
	//GameObject dealer of the damage
	public GameObject Dealer{ get; private set; }
}
