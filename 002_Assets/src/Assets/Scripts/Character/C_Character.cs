using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class C_Character : MonoBehaviour
{
    public GameObject colliderGameObject = null;

	public int m_StateIndicator = 0;
	public Transform m_StateIndicatorPos = null;
	public int m_Faction = 1;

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
