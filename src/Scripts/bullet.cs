/*
 * Moves a projectile at a fixed velocity and resolves its trigger contacts: walls destroy it,
 * enemies take its damage and feed the practice ult meter, and parry zones set it to speed 25 and
 * 50 damage. Non-melee projectiles join the practice list and leave it when they expire or hit a
 * wall or enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class bullet : MonoBehaviour
{
	public bool melee;
	public practice pr;
	public Vector3 speed;
	public float dam;
	Rigidbody rb;

	float timer;

	// Use this for initialization
	void Start()
	{
		if (!melee)
			pr.bullet.Add(gameObject);
		rb = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Velocity is reset every frame, so physics forces cannot change its path.
		rb.velocity = speed;

		timer += Time.deltaTime;

		// Projectiles that hit nothing are removed after five seconds.
		if (timer > 5)
        {
			pr.bullet.Remove(gameObject);
			Destroy(gameObject);
        }
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 6)
        {
			//wall
			pr.bullet.Remove(gameObject);
			Destroy(gameObject);
		}
		else if (other.gameObject.layer == 7)
        {
			if (other.transform.GetComponent<bot>())
			{
				other.transform.GetComponent<bot>().SendMessage("hit", new Vector4(speed.x, speed.y, speed.z, dam));
			}

			// Half the damage goes to the ult meter, e.g. 20 damage adds 10.
			pr.ULT += dam * .5f;

			pr.bullet.Remove(gameObject);
			Destroy(gameObject);
        }
		else if (other.gameObject.layer == 9) //parry
        {
			Vector3 mid = other.transform.position;
			Vector3 up = other.transform.up;
			float h = other.transform.localScale.y * 2;

			Vector3 mid_top = mid + up * (h * .5f);
			Vector3 mid_bot = mid - up * (h * .5f);

			if (Vector3.Distance(transform.position, mid_bot) < Vector3.Distance(transform.position, mid_top))
            {
				gameObject.layer = 10;
            }
			else
            {
				gameObject.layer = 10;
			}

			speed = speed.normalized * 25;

			transform.localScale = new Vector3(1, 1, 1);
			dam = 50;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == 9)
        {
			gameObject.layer = 8;
        }
	}
}
