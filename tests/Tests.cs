/*
 * Drives the cross-promo controller and the more-apps list through Example's builders and
 * PlayerLoop frames, then asserts on the resulting objects. Descriptors and icons are written to
 * temporary files and handed over as file URLs. The constructor clears the static AdShown flag
 * before each test, since a shown or disabled promo would otherwise carry into the next test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Velnotia.CrossPromo;
using Velnotia.MoreAppsPage;
using Xunit;

// One class, so the tests run one at a time.
public class Tests {

	public Tests() { CrossPromoController.AdShown = false; }

	static string Url(string text) {
		string path = Path.GetTempFileName();
		File.WriteAllText(path, text);
		return "file://" + path;
	}

	/// <summary>
	/// FrameColor has a '#' and no alpha, while NewTextColor has no '#' and carries an alpha pair,
	/// so both forms HexStrToColor accepts are checked.
	/// </summary>
	static string Descriptor(string enabled, string iconUrl) => Url($$"""
		{"IsEnabled": {{enabled}}, "App-Android": {"IconUrl": "{{iconUrl}}", "Id": "game"}, "FrameColor": "#FF0000",
		"NewTextColor": "00FF0080", "PlayBtnColor": "#0000FF", "PlayBtnTextColor": "#FFFFFF"}
		""");

	static CrossPromoController Show(string descriptorUrl) {
		CrossPromoController promo = Example.BuildPromo(descriptorUrl);
		Example.RunFrames(1, () => promo.PromoWindow.activeSelf);
		return promo;
	}

	[Fact]
	public void PromoShowsDescriptorAndOpensStore() {
		CrossPromoController promo = Show(Descriptor("true", Url("icon bytes")));
		Assert.True(promo.PromoWindow.activeSelf);
		Assert.Equal("icon bytes", System.Text.Encoding.UTF8.GetString(promo.PromoImage.sprite.texture.bytes));
		Assert.Equal(new Color(1, 0, 0, 1), promo.FrameImage.color);
		// The alpha pair "80" is 128, giving 128/255 ≈ 0.502.
		Assert.Equal(new Color(0, 1, 0, 128 / 255f), promo.NewTextImage.color);
		Assert.Equal(new Color(0, 0, 1, 1), promo.PlayBtn.image.color);
		Assert.Equal(new Color(1, 1, 1, 1), promo.PlayBtnText.color);

		var output = new StringWriter();
		Console.SetOut(output);
		promo.PlayBtn.onClick.Invoke();
		promo.OkBtn.onClick.Invoke();
		// Both buttons lead to the same market link, built from the App-Android Id "game".
		Assert.Equal("OpenURL: market://details?id=game\nOpenURL: market://details?id=game\n", output.ToString());

		// The close button is still shown after about 3 seconds of frames and gone after about 5.5
		// seconds in total.
		Example.RunFrames(3, () => false);
		Assert.True(promo.closebt.activeSelf);
		Example.RunFrames(2.5, () => false);
		Assert.False(promo.closebt.activeSelf);
	}

	[Fact]
	public void PromoStaysHiddenWhenFailedDisabledOrAlreadyShown() {
		// An icon URL that cannot be read keeps the window hidden and leaves AdShown false.
		Assert.False(Show(Descriptor("true", "file:///nonexistent/icon.png")).PromoWindow.activeSelf);
		Assert.False(CrossPromoController.AdShown);
		// A descriptor that cannot be read leaves AdShown false as well.
		Show("file:///nonexistent/descriptor.json");
		Assert.False(CrossPromoController.AdShown);
		Assert.False(Show(Descriptor("false", Url("icon"))).PromoWindow.activeSelf);
		// AdShown is still true from the disabled promo.
		Assert.False(Show(Descriptor("true", Url("icon"))).PromoWindow.activeSelf);
	}

	[Fact]
	public void ListFillsAndClears() {
		MoreAppsScrollController list = Example.BuildList();
		string tapped = "";
		var items = new[] { "A", "B", "Own" }.Select(name => Example.Item(name, () => tapped += name)).ToArray();
		list.AddItem(items[0]);
		list.AddItem(items[1]);
		list.AddItem2(items[2]);

		ItemView[] first = Example.Entries(list, "_fitter"), second = Example.Entries(list, "_fitter2");
		Assert.Equal(new[] { "A", "B" }, first.Select(v => v.appName.text));
		Assert.Equal("Own", Assert.Single(second).appName.text);
		Assert.Equal(items.Select(i => i.sprite), first.Concat(second).Select(v => v.icon.sprite));
		Assert.Equal(2, list.ItemCount);
		first[1].btn.onClick.Invoke();
		Assert.Equal("B", tapped);

		list.ClearList();
		// Entries are counted only after a frame, because objects passed to Destroy leave their
		// parents at the end of one.
		PlayerLoop.Frame();
		Assert.Empty(Example.Entries(list, "_fitter").Concat(Example.Entries(list, "_fitter2")));
		Assert.Equal(0, list.ItemCount);
	}
}
