// Does the Unity player's part: builds the objects that the scenes would hold and runs frames.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Velnotia.CrossPromo;
using Velnotia.MoreAppsPage;

public static class Example {

	public static void Main(string[] args) {
		CrossPromoController promo = BuildPromo(args[0]);
		// The window starts hidden in BuildPromo, so this stops early only once the controller has
		// turned it on.
		RunFrames(3, () => promo.PromoWindow.activeSelf);
		Console.WriteLine("Window shows: " + promo.PromoWindow.activeSelf + "; icon: " + promo.PromoImage.sprite?.texture.bytes.Length + " bytes; colours: "
			+ string.Join(", ", promo.FrameImage.color, promo.NewTextImage.color, promo.PlayBtn.image.color, promo.PlayBtnText.color));
		promo.PlayBtn.onClick.Invoke();
		RunFrames(5, () => !promo.closebt.activeSelf);
		Console.WriteLine("Close button shows after 5 s: " + promo.closebt.activeSelf);

		MoreAppsScrollController list = BuildList();
		foreach (string name in args[1..]) list.AddItem(Item(name, () => Console.WriteLine("Tapped " + name)));
		list.AddItem2(Item("Own app", () => Console.WriteLine("Tapped Own app")));
		PrintList(list);
		// The entry added by AddItem2 is listed under _fitter2, so this taps "Own app".
		Entries(list, "_fitter2")[0].btn.onClick.Invoke();
		list.ClearList();
		// Objects passed to Destroy leave their parent only at the end of a frame, so without this
		// the list would print the old entries again.
		PlayerLoop.Frame();
		PrintList(list);
	}

	/// <summary>
	/// Each view reference the controller uses is filled, every one on its own GameObject.
	/// </summary>
	public static CrossPromoController BuildPromo(string descriptorUrl) {
		CrossPromoController promo = Make<CrossPromoController>();
		promo.DescriptorUrl = descriptorUrl;
		promo.PromoWindow = new GameObject();
		promo.PromoWindow.SetActive(false);
		promo.closebt = new GameObject();
		promo.PlayBtn = Make<Button>();
		// Button.image looks the Image up on the button's own GameObject, so without it the colour
		// read in Main would throw on null.
		promo.PlayBtn.gameObject.AddComponent<Image>();
		promo.OkBtn = Make<Button>();
		promo.PromoImage = Make<Image>();
		promo.FrameImage = Make<Image>();
		promo.NewTextImage = Make<Image>();
		promo.PlayBtnText = Make<Image>();
		return promo;
	}

	public static MoreAppsScrollController BuildList() {
		MoreAppsScrollController list = Make<MoreAppsScrollController>();
		// The prefab fields are private, so they are set by reflection; each prefab is the Image
		// of an ItemView object built in Prefab.
		Field("_itemPrefab").SetValue(list, Prefab());
		Field("_eigenwerbungprefab").SetValue(list, Prefab());
		Field("_fitter").SetValue(list, Make<ContentSizeFitter>());
		Field("_fitter2").SetValue(list, Make<ContentSizeFitter>());
		return list;
	}

	public static MoreAppsHandler.ItemContainer Item(string name, UnityAction tap) =>
		new MoreAppsHandler.ItemContainer { appName = name, btnAction = tap, sprite = Sprite.Create(new Texture2D(1, 1), new Rect(), new Vector2()) };

	/// <summary>
	/// Lists the fitter's child transforms in order and takes each child's ItemView; a child
	/// without one gives null.
	/// </summary>
	public static ItemView[] Entries(MoreAppsScrollController list, string fitter) =>
		((Component)Field(fitter).GetValue(list)).transform.Cast<Transform>().Select(t => t.GetComponent<ItemView>()).ToArray();

	/// <summary>
	/// done is checked before every frame, so an early true ends at once; at about 20 ms per frame,
	/// 3 seconds is at most roughly 150 frames.
	/// </summary>
	public static void RunFrames(double seconds, Func<bool> done) {
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (DateTime.Now < end && !done()) {
			PlayerLoop.Frame();
			Thread.Sleep(20);
		}
	}

	static void PrintList(MoreAppsScrollController list) {
		foreach (string fitter in new[] { "_fitter", "_fitter2" }) {
			ItemView[] entries = Entries(list, fitter);
			Console.WriteLine(fitter + ": " + string.Join(", ", entries.Select(v => v.appName.text)) + " (" + entries.Length + ")");
		}
		Console.WriteLine("ItemCount: " + list.ItemCount);
	}

	/// <summary>
	/// Returns the Image so the prefab field gets an Image; Instantiate copies the whole GameObject
	/// and points the copy's ItemView at the copy's Button, Text and Image.
	/// </summary>
	static Image Prefab() {
		ItemView view = Make<ItemView>();
		view.btn = view.gameObject.AddComponent<Button>();
		view.appName = view.gameObject.AddComponent<Text>();
		return view.icon = view.gameObject.AddComponent<Image>();
	}

	static FieldInfo Field(string name) => typeof(MoreAppsScrollController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

	static T Make<T>() where T : Component, new() => new GameObject().AddComponent<T>();
}
