using System;
using System.IO;
using UnityEngine;
using Velnotia.CrossPromo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PromoTests {

	static string Url(string text) {
		string path = Path.GetTempFileName();
		File.WriteAllText(path, text);
		return new Uri(path).AbsoluteUri;
	}

	static string Descriptor(bool enabled, string iconUrl) {
		return "{\"IsEnabled\": " + (enabled ? "true" : "false") + ", \"App-Android\": {\"IconUrl\": \"" + iconUrl + "\", \"Id\": \"game\"}, "
			+ "\"FrameColor\": \"#FF0000\", \"NewTextColor\": \"00FF0080\", \"PlayBtnColor\": \"#0000FF\", \"PlayBtnTextColor\": \"#FFFFFF\"}";
	}

	static CrossPromoController Show(string descriptorUrl) {
		CrossPromoController promo = Example.BuildPromo(descriptorUrl);
		Example.RunFrames(1, () => promo.PromoWindow.activeSelf);
		return promo;
	}

	[Fact]
	public void PromoShowsDescriptorAndOpensStore() {
		CrossPromoController.AdShown = false;
		CrossPromoController promo = Show(Url(Descriptor(true, Url("icon bytes"))));

		Assert.True(promo.PromoWindow.activeSelf);
		Assert.Equal("icon bytes", System.Text.Encoding.UTF8.GetString(promo.PromoImage.sprite.texture.bytes));
		Assert.Equal(new Color(1, 0, 0, 1), promo.FrameImage.color);
		Assert.Equal(new Color(0, 1, 0, 128 / 255f), promo.NewTextImage.color);
		Assert.Equal(new Color(0, 0, 1, 1), promo.PlayBtn.image.color);
		Assert.Equal(new Color(1, 1, 1, 1), promo.PlayBtnText.color);

		TextWriter stdout = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		promo.PlayBtn.onClick.Invoke();
		promo.OkBtn.onClick.Invoke();
		Console.SetOut(stdout);
		string opened = "OpenURL: market://details?id=game" + Environment.NewLine;
		Assert.Equal(opened + opened, output.ToString());

		Example.RunFrames(3, () => false);
		Assert.True(promo.closebt.activeSelf);
		Example.RunFrames(2.5, () => false);
		Assert.False(promo.closebt.activeSelf);
	}

	[Fact]
	public void PromoStaysHiddenWhenDisabledFailedOrAlreadyShown() {
		CrossPromoController.AdShown = false;
		Assert.False(Show(Url(Descriptor(false, Url("icon")))).PromoWindow.activeSelf);

		CrossPromoController.AdShown = false;
		Assert.False(Show(Url(Descriptor(true, "file:///nonexistent/icon.png"))).PromoWindow.activeSelf);
		Assert.False(CrossPromoController.AdShown);

		CrossPromoController.AdShown = false;
		Show("file:///nonexistent/descriptor.json");
		Assert.False(CrossPromoController.AdShown);

		string descriptorUrl = Url(Descriptor(true, Url("icon")));
		Assert.True(Show(descriptorUrl).PromoWindow.activeSelf);
		Assert.False(Show(descriptorUrl).PromoWindow.activeSelf);
	}
}
