/*
 * Marks an object as a character and keeps a shared static list of every enabled character:
 * OnEnable adds it, while OnDisable and Detonate remove it, with duplicates and missing entries
 * ignored. Other code, such as AI_DogOrbit's owner search, walks Characters to find candidates.
 * ColliderGameObject names the object that holds the character's colliders, falling back to the
 * character's own object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class C_Character : MonoBehaviour
{
    public GameObject colliderGameObject = null;

	public int m_StateIndicator = 0;
	public Transform m_StateIndicatorPos = null;
	public int m_Faction = 1;
	public static class EnumFaction { public const int Player = 0, Faction1 = 1, Faction2 = 2, Faction3 = 3, Squire = 4, ScareCrow = 5, Poacher = 6, Rider = 7; } // C_NPCManager's numbers: 1, 2 hunter squads, 3 dogs
	public enum FACTION { kPLAYER = EnumFaction.Player, kPOACHER = EnumFaction.Poacher, kBOAR = 8, kHARE = 9, kRANGER = 10 } // 8-10: no bot carries these
	public static class EState { public const int ECalm = StateIndicator.glimpse, EAttacking = StateIndicator.combat; } // indicator states

    void OnEnable()
    {
        this.Register();
    }

    public void OnDisable()
    {
        this.Deregister();
    }

    public void Detonate()
    {
        this.Deregister();
    }

    public void Register()
    {
        C_CharacterList.Register(this);
    }

    public void Deregister()
    {
        C_CharacterList.Deregister(this);
    }

    /// <summary>
    /// Characters hands out the live list itself, so enabling or disabling a character while a
    /// caller enumerates it makes the enumeration throw.
    /// </summary>
    public static class C_CharacterList
    {
        private static List<C_Character> _characters = new List<C_Character>();

        public static void Register(C_Character character)
        {
            if (!_characters.Contains(character))
            {
                _characters.Add(character);
            }
        }

        public static void Deregister(C_Character character)
        {
            if (_characters.Contains(character))
            {
                _characters.Remove(character);
            }
        }

        public static IEnumerable<C_Character> Characters
        {
            get
            {
                return _characters;
            }
        }
    }

    /// <summary>
    /// When spawned, this value is set to either GameObject or DoorPiece or whatever atributes colliders
    /// Will also be set to the parent GameObject for death junk
    /// </summary>
    public GameObject ColliderGameObject
    {
        get
        {
            return colliderGameObject != null ? colliderGameObject : gameObject;
        }
    }
}
