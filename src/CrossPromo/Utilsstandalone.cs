/*
 * Reads the saved promo icon from the persistent data folder into a sprite, and turns hex colour
 * strings into colours.
 */
using System;
using System.IO;
using UnityEngine;

namespace Velnotia.CrossPromo {

	public static class Utilsstandalone {

		public static string GetImagePath() {
			return Path.Combine(Application.persistentDataPath, "promo_icon.png");
		}

		public static Sprite GetPromoSprite() {
			Texture2D texture = new Texture2D(2, 2);
			texture.LoadImage(File.ReadAllBytes(GetImagePath()));
			return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}

		// "#RRGGBB" or "#RRGGBBAA", the '#' optional; alpha is 1 when it is left out.
		public static Color HexStrToColor(string hex) {
			hex = hex.TrimStart('#');
			// Each pair of hex digits maps 0–255 onto 0–1, so "80" is 128 and gives 128/255 ≈
			// 0.502.
			float part(int i) => Convert.ToInt32(hex.Substring(i, 2), 16) / 255f;
			return new Color(part(0), part(2), part(4), hex.Length >= 8 ? part(6) : 1f);
		}
	}
}
