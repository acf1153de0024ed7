/*
 * Region that adds nothing beyond the base initialisation.
 */
using UnityEngine;

public class C_RegionEmpty : C_RegionBase 
{
	public C_RegionEmpty()
	{
	}
	
	public override void Init(int ID)
	{
		base.Init(ID);
		//left deliberately blank
	}
}
