/*
 * A practice target with 200 hit points, damaged by bullet hits and by the player's ult, with a
 * camera-facing health bar. Either damage path can start dying, which drops it from the practice
 * enemy list and plays a kill banner before it is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class bot : MonoBehaviour
{
	public PlayerMovement pm;
	public practice pr;
	public Camera playecamera;
	public GameObject hpbar;
	public Image hpbar_fill;
	float HP;
	Rigidbody rb;
	public AudioSource hitsound;
	public AudioSource deadsound;
	bool dying;
	float dyingtimer;
	public Image killimage;

	// Use this for initialization
	void Start()
    {
		HP = 200;
		rb = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Bar fill is HP over the 200 starting value; e.g. 150 HP gives 0.75.
		hpbar_fill.fillAmount = HP / 200;

		Vector3 lookdir = hpbar.transform.position - playecamera.transform.position;
		lookdir.y = 0;
		hpbar.transform.rotation = Quaternion.LookRotation(lookdir);

		if (pm.Ulting)
        {
			// Only targets on the positive side of the ult's plane are pulled toward its center.
			if (Vector3.Dot(transform.position - pm.ult_center, pm.ult_normal) > 0)
            {
				Vector3 normal = (pm.ult_center - transform.position).normalized;
				rb.AddForce(normal * 250 * Time.deltaTime);

				if (Vector3.Distance(transform.position, pm.ult_center) < 10)
                {
					// Damage scales with closeness: at distance 4 it loses (10-4)*5 = 30 HP per
					// second.
					HP -= (10 - Vector3.Distance(transform.position, pm.ult_center)) * Time.deltaTime * 5;

					if (!dying)
                    {
						if (HP <= 0)
						{
							dying = true;
							deadsound.Play();
							pm.kill.Play();
							GetComponent<CapsuleCollider>().enabled = false;

							pr.enemy.Remove(gameObject);
						}
					}
                }
            }
        }

		if (dying)
        {
			// Timer runs at six units per second, so the banner grows for 1/6 s, shrinks until 1/3
			// s, fades until 2/3 s, then the object is destroyed.
			dyingtimer += Time.deltaTime * 6;


			if (dyingtimer > 4)
            {
				Destroy(gameObject);
			}
			else if (dyingtimer < 1)
            {
				killimage.color = new Color(1, 1, 1, 1);
				killimage.rectTransform.localScale = new Vector3(0.2f + 0.2f * dyingtimer, 0.2f + 0.2f * dyingtimer, 0.2f + 0.2f * dyingtimer);
			}
			else if (dyingtimer < 2)
            {
				killimage.rectTransform.localScale = new Vector3(0.2f + 0.2f * (2 - dyingtimer), 0.2f + 0.2f * (2 - dyingtimer), 0.2f + 0.2f * (2 - dyingtimer));
			}
			else
            {
				killimage.color = new Color(1, 1, 1, (4 - dyingtimer) * 0.5f);
			}
        }
	}

	public IEnumerator hit(Vector4 stat)
    {
		HP -= stat.w;
		rb.AddForce(new Vector3(stat.x * 5, 50, stat.z * 5));

		if (!dying && HP <= 0)
		{
			//kill
			dying = true;
			deadsound.Play();
			pm.kill.Play();
			GetComponent<CapsuleCollider>().enabled = false;

			pr.enemy.Remove(gameObject);
		}
		else
        {
			hitsound.Play();
		}
		yield return null;
    }
}
