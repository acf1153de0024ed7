// Priorities of the hunter's guarding and searching states, between patrol (10) and investigate (50).
public enum ControllerAIStateTypes
{
	E_Guard = 20,
	E_Searching = 40
}
