/*
 * Holds the player's HP, ultimate charge and ammo, plus the lists of live enemies and bullets, and
 * turns them into HUD text and bar fills every frame. PlayerMovement reads and writes these fields
 * and recolours the skill icons kept here. When the enemy list is empty, a wave of four bots
 * spawns at fixed points around the origin after one second. HP is capped at 255 and ULT clamped
 * to 0..100 before display.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class practice : MonoBehaviour
{
    public PlayerMovement pm;
    public float HP;
    public float ULT;
    public int AMMO;
    public Image[] HPbars;
    public TextMeshProUGUI hptmp;
    public Image ULTbar;
    public TextMeshProUGUI ulttmp;
    public TextMeshProUGUI ammotmp;
    public Image shift_icon;
    public TextMeshProUGUI shift_delay;
    public Image e_icon;
    public TextMeshProUGUI e_delay;
    public Image rightclick_icon;
    public TextMeshProUGUI rightclick_delay;
    public List<GameObject> enemy;
    public List<GameObject> bullet;
    public GameObject botprefab;
    public GameObject F1;
    float bottimer;
    void Awake()
    {
        HP = 225;
        ULT = 0;
        // AMMO starts at 20, the same amount PlayerMovement.Reload refills.
        AMMO = 20;
    }

    void Update()
    {
        if (enemy.Count == 0)
        {
            // The timer advances only while no enemies are listed, so a new wave appears one
            // second after the list empties.
            bottimer += Time.deltaTime;
            if (bottimer > 1)
            {
                bottimer = 0f;
                GameObject bot1 = Instantiate(botprefab);
                GameObject bot2 = Instantiate(botprefab);
                GameObject bot3 = Instantiate(botprefab);
                GameObject bot4 = Instantiate(botprefab);
                bot1.transform.position = new Vector3(0,-0.875f, 25);
                bot2.transform.position = new Vector3(10,-0.875f, 0);
                bot3.transform.position = new Vector3(0,-0.875f, -25);
                bot4.transform.position = new Vector3(-10,-0.875f, 0);
                enemy.Add(bot1);
                enemy.Add(bot2);
                enemy.Add(bot3);
                enemy.Add(bot4);
                bot1.SetActive(true);
                bot2.SetActive(true);
                bot3.SetActive(true);
                bot4.SetActive(true);
            }
        }
        //-----------HP-----------
        if (HP >= 255)
        {
            HP = 255;
            hptmp.text = "255";
        }
        else if (HP <= 0)
        {
            hptmp.text = "0";
        }
        else
        {
            hptmp.text = Mathf.FloorToInt(HP).ToString();
        }
        // Nine bars cover 25 HP each: bar i is empty at or below 25i, full at or above 25(i+1),
        // and partial in between; e.g. HP 60 fills bars 0 and 1, bar 2 to 0.4, and leaves the rest
        // empty.
        for (int i = 0; i < 9; i++)
        {
            if (HP <= 0 + i * 25)
            {
                HPbars[i].fillAmount = 0;
            }
            else if (HP >= 25 + i * 25)
            {
                HPbars[i].fillAmount = 1;
            }
            else
            {
                HPbars[i].fillAmount = (HP - i * 25) / 25;
            }
        }
        //-----------ULT-----------
        if (ULT >= 100)
        {
            ULT = 100;
        }
        else if (ULT <= 0)
        {
            ULT = 0;
        }
        ulttmp.text = Mathf.FloorToInt(ULT).ToString();
        // Uses the clamped value, so the fill stays within 0..1.
        ULTbar.fillAmount = ULT / 100;
        //-----------AMMO-----------
        ammotmp.text = AMMO.ToString();
        //-----------F1-----------
        if (Input.GetKey(KeyCode.F1)&&!pm.PAUSE)
        {
            F1.SetActive(true);
        }
        else
        {
            F1.SetActive(false);
        }
    }
}
