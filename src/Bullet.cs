/*
 * Carries one hit's shooter, struck collider, ray and damage to Actor.Damage.
 */
using UnityEngine;

public class Bullet
{
	public Actor from;

	public DamageCollider damageCollider;

	public Ray ray;

	public float damage;
}
