/*
 * Drives menu transitions and their music: a fade-out of the menu track, a fade to black that
 * spawns the landing scene and starts the practice room, and Escape returning from the play screen
 * to the main menu. Audio index 0 plays on the main menu, 1 after leaving it, 2 once practice
 * starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class maincontroller : MonoBehaviour
{
	public AudioSource[] bgms;
	float inivol;

	public GameObject main;
	public GameObject play;
	public Image play_black2;
	public TMPHoverHandler2 play_btn;
	public GameObject landingprefab;
	public GameObject landingnow;
	public GameObject train;
	public Image practiceroom_black;

	// Use this for initialization
	void Start()
	{
		inivol = bgms[0].volume;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (play.activeSelf)
        {
			if (Input.GetKeyDown(KeyCode.Escape))
            {
				main.SetActive(true);
				play.SetActive(false);
				bgms[0].volume = inivol;
				bgms[1].Stop();
				bgms[0].Play();
			}
        }
    }

	public IEnumerator MainToPlay()
    {
		// Volume falls from full to silence over about one second as i drops by frame time.
		for (float i = 1; i >= 0; i -= Time.deltaTime / 1)
        {
			bgms[0].volume = i * inivol;

			yield return null;
        }

		bgms[0].Stop();
		bgms[0].volume = inivol;

		bgms[1].Play();
	}

	public IEnumerator Play()
    {
		StopCoroutine(MainToPlay());

		float inii = bgms[1].volume;
		bgms[1].volume = 0;

		for (float i = 1; i >= 0; i -= Time.deltaTime / 1.1f)
        {
			play_black2.color = new Color(0, 0, 0, 1 - i);

			yield return null;
		}

		play_black2.color = new Color(0, 0, 0, 1);

		landingnow = Instantiate(landingprefab);
		landingnow.SetActive(true);

		train.SetActive(true);

		play.SetActive(false);
		play_btn.enabled = true;

		bgms[2].Play();
		bgms[1].Stop();
		bgms[1].volume = inii;
		
		// Stops this controller's running coroutines, then starts the practice-room fade-in, which
		// clears the room's black overlay in about two thirds of a second.
		StopAllCoroutines();
		StartCoroutine(StartPractice());
	}
	
	public IEnumerator StartPractice()
    {
		for (float i = 1; i >= 0; i -= Time.deltaTime * 1.5f)
        {
			practiceroom_black.color = new Color(0, 0, 0, i);
			
			yield return null;
        }

		practiceroom_black.color = new Color(0, 0, 0, 0);
    }
}
