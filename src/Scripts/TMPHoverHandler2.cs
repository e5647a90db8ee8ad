/*
 * Makes a TMP text act as a menu button. Hover tints it, and exit restores the colour read in
 * Awake. A click either starts the play sequence (START, which then disables itself) or swaps the
 * main screen for the play screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class TMPHoverHandler2 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	public maincontroller mc;
	public Color hovercolor = Color.yellow;
	TextMeshProUGUI tmp;
	Color inicolor;

	// Use this for initialization
	void Awake()
	{
		tmp = GetComponent<TextMeshProUGUI>();
		inicolor = tmp.color;
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		tmp.color = hovercolor;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		tmp.color = inicolor;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (mc.play_btn == this)
		{
			enabled = false;
			mc.StartCoroutine(mc.Play());
		}
		else
		{
			mc.main.SetActive(false);
			mc.play.SetActive(true);
			mc.StartCoroutine(mc.MainToPlay());
		}
	}
}
