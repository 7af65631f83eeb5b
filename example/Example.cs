// Does the Unity player's part: builds the objects that the scenes would hold and runs frames.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Velnotia.CrossPromo;

public static class Example {

	public static void Main(string[] args) {
		DateTime start = DateTime.Now;
		CrossPromoController promo = BuildPromo(args[0]);
		RunFrames(3, () => promo.PromoWindow.activeSelf);
		Console.WriteLine("Window shows: " + promo.PromoWindow.activeSelf);
		Console.WriteLine("Colours: frame " + promo.FrameImage.color + ", new text " + promo.NewTextImage.color + ", play " + promo.PlayBtn.image.color + ", play text " + promo.PlayBtnText.color);
		Console.WriteLine("Icon: " + promo.PromoImage.sprite?.texture.bytes.Length + " bytes");
		promo.PlayBtn.onClick.Invoke();
		RunFrames(5.5 - (DateTime.Now - start).TotalSeconds, () => false);
		Console.WriteLine("Close button shows after 5 s: " + promo.closebt.activeSelf);
	}

	public static CrossPromoController BuildPromo(string descriptorUrl) {
		CrossPromoController promo = Make<CrossPromoController>();
		promo.DescriptorUrl = descriptorUrl;
		promo.PromoWindow = new GameObject();
		promo.PromoWindow.SetActive(false);
		promo.closebt = new GameObject();
		promo.PlayBtn = Make<Button>();
		promo.PlayBtn.gameObject.AddComponent<Image>();
		promo.OkBtn = Make<Button>();
		promo.PromoImage = Make<Image>();
		promo.FrameImage = Make<Image>();
		promo.NewTextImage = Make<Image>();
		promo.PlayBtnText = Make<Image>();
		return promo;
	}

	// Runs frames about 20 ms apart until done() holds or the seconds have passed.
	public static void RunFrames(double seconds, Func<bool> done) {
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (DateTime.Now < end && !done()) {
			PlayerLoop.Frame();
			Thread.Sleep(20);
		}
	}

	static T Make<T>() where T : Component, new() {
		return new GameObject().AddComponent<T>();
	}
}
