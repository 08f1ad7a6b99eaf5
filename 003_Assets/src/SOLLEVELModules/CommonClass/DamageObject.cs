/*
 * Carries one hit's damage value, type, element and effect factor.
 */
using UnityEngine;

public class DamageObject {
	
	public int damage;
	public int damageType;
	public Element element = Element.Fire;
	public float damageEffect;
	
}
