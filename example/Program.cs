/*
 * Reads typed lines until input ends. For each line it applies the pointer events at once, in word
 * order, then steps the engine the given number of frames at 1/60 s with the same keys and mouse
 * movement, and prints a status line. The status goes past menu, music and fade state to the
 * player, HUD, bots and bullets only while the practice room is active.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

// The start: builds the scene, then runs typed lines and prints what the screen shows after each.
// A line: FRAMES [KEY ...] [mx=N] [my=N] [hover=NAME] [click=NAME]
public static class Program
{
	/// <summary>
	/// The object that last got pointer enter; it is kept across lines so that the next hover first
	/// sends it an exit.
	/// </summary>
	static GameObject hovered;

	public static void Main()
	{
		Scene.Build();
		for (string line; (line = Console.ReadLine()) != null;)
			if (Line(line) is string shown)
				Console.WriteLine(shown);
	}

	// Runs one typed line and gives the reports of words it skipped and the status line; null for a line that runs nothing.
	public static string Line(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return null;
		StringBuilder shown = new StringBuilder();
		HashSet<KeyCode> keys = new HashSet<KeyCode>();
		float mx = 0, my = 0;
		// A failed parse leaves frames at 0, and a negative count fails the frame loop's test, so
		// no frames run; the other words still apply.
		if (!int.TryParse(words[0], out int frames) || frames < 0)
			shown.AppendLine("unknown: " + words[0] + " (a line starts with its number of frames)");
		foreach (string word in words.Skip(1))
		{
			// Split at the first '=' only: "click=START" gives a name and a value, while a bare
			// key such as "W" gives one part and a null value.
			string[] pair = word.Split('=', 2);
			string value = pair.Length == 2 ? pair[1] : null;
			// Find sees only objects active in the hierarchy, so naming a hidden object falls
			// through to the unknown report.
			GameObject target = value == null ? null : GameObject.Find(value);
			// The digit test keeps a number such as "1" from parsing as a key value.
			if (value == null && Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key) && !char.IsDigit(word[0]))
				keys.Add(key);
			else if (pair[0] == "mx" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
				mx = x;
			else if (pair[0] == "my" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
				my = y;
			else if (pair[0] == "hover" && (target || value == ""))
			{
				if (hovered)
					Engine.Point<IPointerExitHandler>(hovered, h => h.OnPointerExit(new PointerEventData()));
				hovered = target;
				if (target)
					Engine.Point<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData()));
			}
			else if (pair[0] == "click" && target)
				Engine.Point<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData()));
			else
				shown.AppendLine("unknown: " + word);
		}
		// The engine copies each frame's keys into its previous-frame set, so a press registers
		// only in a line's first frame, and not at all if the line before also held that key.
		for (int i = 0; i < frames; i++)
			Engine.Frame(1 / 60f, keys, mx, my);
		return shown.Append(Status()).ToString();
	}

	/// <summary>
	/// Rounds to three places; adding 0 turns a negative zero into 0, so -0.0004 prints as "0".
	/// </summary>
	static string F(float f) => (MathF.Round(f, 3) + 0f).ToString("0.###", CultureInfo.InvariantCulture);
	static string V(Vector3 v) => "(" + F(v.x) + "," + F(v.y) + "," + F(v.z) + ")";
	static string On(bool b) => b ? "on" : "off";
	static float Degrees(float f) => f * 180 / MathF.PI;

	static string Name(Color c)
	{
		foreach (var (name, named) in new[] { ("white", Color.white), ("yellow", Color.yellow), ("gray", Color.gray), ("green", Color.green), ("red", Color.red), ("blue", Color.blue), ("black", Color.black) })
			if (c.Equals(named))
				return name;
		return "rgba(" + F(c.r) + "," + F(c.g) + "," + F(c.b) + "," + F(c.a) + ")";
	}

	static string Shown(TextMeshProUGUI tmp) => tmp.gameObject.activeSelf ? " " + tmp.gameObject.name + "=" + tmp.text : "";
	static string Circle(LineRenderer circle) => circle.gameObject.activeSelf ? Name(circle.startColor) : "off";

	static string Status()
	{
		maincontroller mc = Scene.mc;
		PlayerMovement pm = Scene.pm;
		practice pr = Scene.pr;
		StringBuilder s = new StringBuilder("open=" + string.Join("+", new[] { (mc.main, "main"), (mc.play, "play"), (mc.train, "practice") }.Where(g => g.Item1.activeSelf).Select(g => g.Item2)));
		for (int i = 0; i < mc.bgms.Length; i++)
			if (mc.bgms[i].isPlaying)
				s.Append(" bgm" + i + "=" + F(mc.bgms[i].volume));
		s.Append(" black2=" + F(mc.play_black2.color.a) + " black=" + F(mc.practiceroom_black.color.a));
		s.Append(" PLAY=" + Name(Scene.playText.color) + " START=" + Name(mc.play_btn.GetComponent<TextMeshProUGUI>().color));
		if (!mc.train.activeSelf)
			return s.ToString();
		Vector3 facing = pm.transform.forward, look = pm.fpsCamera.transform.localRotation * Vector3.forward;
		// Yaw comes from the body's forward on the ground plane: forward (1,0,0) gives 90. Pitch
		// is the negated arcsine of the camera's local forward height, so a look vector with y 0.5
		// prints -30.
		s.Append(" pos=" + V(pm.transform.position) + " yaw=" + F(Degrees(MathF.Atan2(facing.x, facing.z))) + " pitch=" + F(Degrees(-MathF.Asin(look.y))));
		s.Append(" height=" + F(pm.GetComponent<CharacterController>().height) + " eye=" + F(pm.fpsCamera.transform.position.y));
		s.Append(" cursor=" + Cursor.lockState + (Cursor.visible ? "+shown" : ""));
		s.Append(" HP=" + pr.hptmp.text + " HPbars=" + F(pr.HPbars.Sum(b => b.fillAmount)) + " ULT=" + pr.ulttmp.text + " ULTbar=" + F(pr.ULTbar.fillAmount) + " AMMO=" + pr.ammotmp.text);
		s.Append(Shown(pr.shift_delay) + Shown(pr.e_delay) + Shown(pr.rightclick_delay));
		s.Append(" shift=" + Name(pr.shift_icon.color) + " e=" + Name(pr.e_icon.color) + " rightclick=" + Name(pr.rightclick_icon.color));
		s.Append(" esc=" + On(pm.ESCwindow.activeSelf) + " F1=" + On(pr.F1.activeSelf));
		s.Append(" aim=" + V(pm.lineRenderer.GetPosition(1)) + " portal=" + Circle(pm.portal_lineRenderer) + " ult=" + Circle(pm.ult_lineRenderer) + " ulting=" + On(pm.Ulting));
		if (pm.nowportalmesh)
			s.Append(" wall=" + pm.nowportalmesh.gameObject.layer + "/" + pm.nowportalmesh.material.name);
		// The kill image is read from the prefab; it sits outside the bot's object, so every copy
		// points at this same image.
		Image killimage = pr.botprefab.GetComponent<bot>().killimage;
		s.Append(" kill=" + On(pm.kill.isPlaying) + " killimage=" + F(killimage.color.a) + "/" + F(killimage.rectTransform.localScale.x));
		foreach (bot b in UnityEngine.Object.FindObjectsOfType<bot>())
			s.Append(" bot=" + F(b.hpbar_fill.fillAmount * 200) + V(b.transform.position) + (b.hitsound.isPlaying ? "+hit" : "") + (b.deadsound.isPlaying ? "+dead" : ""));
		foreach (GameObject g in pr.bullet)
			s.Append(" bullet=" + F(g.GetComponent<bullet>().dam) + V(g.transform.position));
		return s.ToString();
	}
}
