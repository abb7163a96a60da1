/*
 * Builds, in code, the scene the scripts expect before the first frame runs. A canvas holding
 * GUIScript gets the panels, then one object for each GameObject field of GUIScript, then the
 * objects looked up by name, and then the remaining fields. ParentOf chooses each object's parent
 * from the tables. The objects are assigned to GUIScript's fields through reflection. The avatar,
 * checkpoint room, light and camera follow.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of loading the game's scene, built in code: every object that the scripts
/// find by name or through Camera.main, and every public field that the editor would have filled.
/// The scripts do the rest: GUIScript.Start creates GameRoot through Singleton.Instance.
/// </summary>
public static class Scene
{
	static readonly string[] Panels = { "MainMenu", "InGameInterface", "XpMenu", "InGameEndMenu", "LoadingMenu", "CreditsMenu" };

	// Objects looked up by name rather than held in a public field, with their parent.
	static readonly string[] Found = {
		"PanelRank:InGameInterface", "PanelPrev:InGameInterface", "PanelNext:InGameInterface", "PanelCp:InGameInterface",
		"IGICoins:InGameInterface", "IGITime:InGameInterface", "IGICX2:InGameInterface", "IGIRank:PanelRank",
		"IGIPrev:PanelPrev", "IGINext:PanelNext", "IGICheckPoint:PanelCp", "IGICpFor:PanelCp", "IGICPYES:PanelCp",
		"CPRoomPartSystem:PanelCp", "GraphLines:MMGraphBlock", "GraphPoints:MMGraphBlock", "GraphOrigin:MMGraphBlock",
		"GraphMax:MMGraphBlock" };

	// Public fields that sit in a block of their panel; the others follow their name's prefix.
	static readonly string[] InBlocks = {
		"MMLVL:MMXpBlock", "MMXP:MMXpBlock", "MM_PanelXP:MMXpBlock", "LatestResultTT:MMLastRestBlock",
		"LatestResultRes:MMLastRestBlock", "MENDScreenShotPic:MENDScreenShotBlock", "MENDRawImage:MENDScreenShotBlock",
		"MENDScreenShotShare:MENDScreenShotBlock", "MENDADTT:MENDADPANEL", "MENDADFLOOR:MENDADPANEL",
		"MENDWATCHAD:MENDADPANEL", "MENDADBTNTT:MENDADPANEL", "MENDRESUME:MENDRESUMEPANEL",
		"MENDCPTXT:MENDCPPANEL", "MENDLASTCPTT:MENDCPPANEL", "GAObj:Canvas" };

	static readonly string[] Prefixes = { "IGI:InGameInterface", "LM:LoadingMenu", "MM:MainMenu", "Progress:MMGraphBlock", "XP:XpMenu", "MEND:InGameEndMenu", "PC:CreditsMenu" };

	// GUIScript reads a ParticleSystem2D from these GameObject fields.
	static readonly string[] WithParticles = { "MM_PanelXP", "XP_SmokePart" };

	/// <summary>
	/// Maps each name to its object. Make looks up the parent here, so a parent must be made before
	/// its children. A second object with the same name replaces the first entry.
	/// </summary>
	static Dictionary<string, GameObject> made;

	public static GUIScript Build()
	{
		made = new Dictionary<string, GameObject>();
		GameObject canvas = new GameObject("Canvas");
		made["Canvas"] = canvas;
		GUIScript gui = canvas.AddComponent<GUIScript>();
		foreach (string panel in Panels)
		{
			Make(panel, "Canvas", typeof(GameObject));
		}

		FieldInfo[] fields = typeof(GUIScript).GetFields(BindingFlags.Public | BindingFlags.Instance);
		// Blocks first, since other fields sit in them.
		foreach (FieldInfo f in fields)
		{
			if (f.FieldType == typeof(GameObject))
			{
				Make(f.Name, ParentOf(f.Name), Array.IndexOf(WithParticles, f.Name) >= 0 ? typeof(ParticleSystem2D) : typeof(GameObject));
			}
		}
		foreach (string entry in Found)
		{
			string name = entry.Split(':')[0];
			// The type depends on the name. An "IGI" name gets a Text, and a "Panel" name gets a
			// RectTransform, except PanelCp, which stays a plain GameObject. GraphOrigin gets an
			// Image, and CPRoomPartSystem gets a ParticleSystem2D.
			Make(name, entry.Split(':')[1], name.StartsWith("IGI") ? typeof(Text) : name.StartsWith("Panel") && name != "PanelCp" ? typeof(RectTransform) : name == "GraphOrigin" ? typeof(Image) : name == "CPRoomPartSystem" ? typeof(ParticleSystem2D) : typeof(GameObject));
		}
		foreach (FieldInfo f in fields)
		{
			// Fields already made and bool fields are skipped, and CPRoomPSystem is never created.
			// Each other field gets an object with a component of the field's type.
			if (!made.ContainsKey(f.Name) && f.Name != "CPRoomPSystem" && f.FieldType != typeof(bool))
			{
				Make(f.Name, ParentOf(f.Name), f.FieldType);
			}
			if (made.ContainsKey(f.Name))
			{
				// A GameObject field gets the object itself. Any other field gets the object's
				// component of its own type; for a Button field, that is the Button that Make
				// added.
				f.SetValue(gui, f.FieldType == typeof(GameObject) ? made[f.Name] : (object)made[f.Name].GetComponent(f.FieldType));
			}
		}
		made["GraphMax"].transform.position = new Vector3(300, 150, 0);

		GameObject avatar = new GameObject("Avatar");
		ThirdPersonController tpc = avatar.AddComponent<ThirdPersonController>();
		avatar.AddComponent<ThirdPersonUserControl>();
		avatar.AddComponent<Rigidbody>();
		CapsuleCollider capsule = avatar.AddComponent<CapsuleCollider>();
		// With height 1.6 and its center at 0.8, the capsule spans y 0 to 1.6, so its bottom sits
		// at the avatar's position.
		capsule.height = 1.6f;
		capsule.center = new Vector3(0, 0.8f, 0);
		avatar.AddComponent<Animator>();
		avatar.AddComponent<ParticleSystem>();
		tpc.Shield = Child(avatar, "Shield");
		// Shield and MagnetArea are made as inactive children; MagnetArea's sphere is a trigger.
		tpc.Shield.SetActive(false);
		tpc.MagnetArea = Child(avatar, "MagnetArea");
		tpc.MagnetArea.AddComponent<SphereCollider>().isTrigger = true;
		tpc.MagnetArea.SetActive(false);

		GameObject room = new GameObject("CheckPointRoom");
		GameObject brick = Child(room, "CheckPointBrick");
		brick.tag = "CheckPointBrick";
		brick.transform.localPosition = new Vector3(0, 1.2f, 0);
		brick.AddComponent<BoxCollider>();
		brick.AddComponent<CheckPointBlockScript>();

		new GameObject("Light").AddComponent<Light>().shadows = LightShadows.Soft;
		GameObject cam = new GameObject("Main Camera");
		// This tag is what makes Camera.main return this camera.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return gui;
	}

	/// <summary>
	/// An exact match in InBlocks wins over the prefixes, so MMLVL goes to MMXpBlock rather than
	/// MainMenu. The first prefix that matches decides otherwise, and any name with no match goes
	/// under Canvas.
	/// </summary>
	static string ParentOf(string name)
	{
		foreach (string entry in InBlocks)
		{
			if (entry.Split(':')[0] == name)
			{
				return entry.Split(':')[1];
			}
		}
		foreach (string entry in Prefixes)
		{
			if (name.StartsWith(entry.Split(':')[0]))
			{
				return entry.Split(':')[1];
			}
		}
		return "Canvas";
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static void Make(string name, string parent, Type type)
	{
		// A RectTransform passed to the constructor takes the place of the plain Transform.
		GameObject go = type == typeof(RectTransform) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.transform.SetParent(made[parent].transform);
		made[name] = go;
		if (type == typeof(ParticleSystem2D))
		{
			ParticleSystem2D ps = go.AddComponent<ParticleSystem2D>();
			// The image sits in a child named after the object, for example "XP_SmokePartImg".
			ps.ImgRef = Child(go, name + "Img").AddComponent<Image>();
			ps.GenerationRate = 0.1f;
			ps.LifeTime = 1;
			ps.SizeAtBirth = 1;
		}
		else if (type == typeof(Button))
		{
			go.AddComponent<Button>();
			Child(go, name + "Text").AddComponent<Text>();
		}
		else if (type != typeof(GameObject) && type != typeof(RectTransform))
		{
			go.AddComponent(type);
		}
	}
}
