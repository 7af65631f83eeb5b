/*
 * Downloads a JSON descriptor from DescriptorUrl and, if it reports the promo as enabled,
 * downloads the Android app's icon, saves it to disk and shows the promo window. The window is
 * coloured from the descriptor, and its Play and Ok buttons open that app's market page. Awake
 * starts a chain of coroutines: DownloadJsonDescriptor, then HandleResponse, which waits on
 * downloadImage through CoroutineWithData. The static AdShown flag is shared by all instances so
 * that only one download runs at a time. Start separately hides the close button after five
 * seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System.IO;

namespace Velnotia.CrossPromo {

	public class CrossPromoController : MonoBehaviour {

		private const string KEY_ENABLED = "IsEnabled";
		private const string KEY_IOS = "-iOS";
		private const string KEY_ANDROID = "-Android";
		private const string KEY_APP_PREFIX = "App";
		private const string KEY_APP_TITLE = "AppTitle";
		private const string KEY_IMAGE_URL = "IconUrl";
		private const string KEY_ID = "Id";
		private const string KEY_FRAME_COLOR = "FrameColor";
		private const string KEY_NEW_TEXT_COLOR = "NewTextColor";
		private const string KEY_PLAY_BTN_COLOR = "PlayBtnColor";
		private const string KEY_TEXT_BTN_COLOR = "PlayBtnTextColor";

		/// <summary>
		/// Static, so it is shared across every instance and scene load; it is reset to false only
		/// when a download fails.
		/// </summary>
		public static bool AdShown = false;

		public string DescriptorUrl;
		public bool LogOn = true;
		public GameObject PromoWindow;
		public GameObject closebt;

		public Button PlayBtn;
		public Button OkBtn;
		public Image PromoImage;
		public Image FrameImage;
		public Image NewTextImage;
		public Image PlayBtnText;

		void Start(){
			StartCoroutine(closebutton());
		}

		void Awake() {
			// Awake runs before Start, so a second instance skips the whole download while one is
			// already running or has already succeeded.
			if (AdShown) return;

			StartCoroutine(DownloadJsonDescriptor());
		}

		private IEnumerator DownloadJsonDescriptor() {

			// Set before the first yield so that any instance that awakes during the download sees
			// it.
			AdShown = true;

			WWW www = new WWW(DescriptorUrl);

			yield return www;

			if (www.error != null) {
				AdShown = false;
				Debug.LogError("CrossPromo: WWW error: " + www.error);
				yield break;
			}
			if (LogOn) Debug.Log("CrossPromo: Descriptor downloaded");
			// Waits for HandleResponse, so this coroutine ends only after the window is shown or
			// the attempt is abandoned.
			yield return StartCoroutine(HandleResponse(www.text));
		}

		private IEnumerator HandleResponse(string responseJson) {

			CrossPromoDescriptor descriptor = ParseResponse(responseJson);

			if (descriptor.IsEnabled) {
				Debug.Log("test");

				// The icon download is run through CoroutineWithData so that its final yielded
				// bool can be read once it finishes.
				var cd = new CoroutineWithData(this, downloadImage(descriptor.App.IconUrl));
				yield return cd.coroutine;

				// After the wait, result holds the last value downloadImage yielded, which is a
				// bool in both the error and the success path.
				bool success = (bool)cd.result;

				if (!success) {
					Debug.LogError("CrossPromo: Failded to load image");
					AdShown = false;
					yield break;
				}

				UnityEngine.Events.UnityAction action = getBtnAction(descriptor.App.Id);

				PromoWindow.SetActive(true);

				// Both buttons get the same listener, so either one opens the market page.
				PlayBtn.onClick.AddListener(action);
				OkBtn.onClick.AddListener(action);

				PromoImage.sprite = Utilsstandalone.GetPromoSprite();
				FrameImage.color = descriptor.FrameColor;
				NewTextImage.color = descriptor.NewTextColor;
				PlayBtn.image.color = descriptor.PlayBtnColor;
				PlayBtnText.color = descriptor.PlayBtnTextColor;
			}else{
				if (LogOn) Debug.Log("CrossPromo: promo window disabled on server");
			}
			yield return null;
		}

		/// <summary>
		/// Runs alongside the download and hides closebt five seconds after Start, whatever the
		/// download outcome.
		/// </summary>
		private IEnumerator closebutton(){
			yield return new WaitForSeconds(5);
			closebt.SetActive (false);
		}
		
		private CrossPromoDescriptor ParseResponse(string json) {

			var OS = KEY_ANDROID;

			CrossPromoDescriptor result = new CrossPromoDescriptor ();

			var N = JSON.Parse(json);

			result.IsEnabled = N[KEY_ENABLED].AsBool;

			// Always "App-Android", because OS is fixed to the Android suffix above; KEY_IOS is
			// not read here.
			string applicationKey = KEY_APP_PREFIX + OS;

			result.App = parseItem ( N[applicationKey] );

			result.FrameColor    = Utilsstandalone.HexStrToColor((string)N[KEY_FRAME_COLOR]);
			result.NewTextColor  = Utilsstandalone.HexStrToColor((string)N[KEY_NEW_TEXT_COLOR]);
			result.PlayBtnColor  = Utilsstandalone.HexStrToColor((string)N[KEY_PLAY_BTN_COLOR]);
			result.PlayBtnTextColor = Utilsstandalone.HexStrToColor((string)N[KEY_TEXT_BTN_COLOR]);

			return result;
		}

		private static AppItem parseItem(JSONNode node){

			return new AppItem {

				AppTitle = (string)node[KEY_APP_TITLE],
				IconUrl  = (string)node[KEY_IMAGE_URL],
				Id = (string)node[KEY_ID]

			};

		}

		/// <summary>
		/// Yields the WWW first so that Unity waits for the request, then yields false on error or
		/// true after the bytes are saved.
		/// </summary>
		private IEnumerator downloadImage(string url) {

			WWW www = new WWW(url);

			yield return www;

			if (www.error != null) {
				Debug.LogError("CrossPromo: WWW error: " + www.error);
				yield return false;
				yield break;
			}

			// The file is written before the coroutine ends, so it exists by the time
			// HandleResponse calls GetPromoSprite.
			File.WriteAllBytes(Utilsstandalone.GetImagePath(), www.bytes);

			yield return true;
		}

		private UnityEngine.Events.UnityAction getBtnAction(string id){

			return delegate(){
				string url = "market://details?id="+id;
				Application.OpenURL(url);
			};
		}

		private class AppItem{
			public string AppTitle { get; set; }
			public string IconUrl  { get; set; }
			public string Id { get; set; }

			public void Print(){
				Debug.Log("Title: " + AppTitle + ", icon url: " + IconUrl + ", id: " + Id);
			}
		}

		private class CrossPromoDescriptor {
			public bool IsEnabled { get; set; }
			public Color FrameColor { get; set; }
			public Color NewTextColor { get; set; }
			public Color PlayBtnColor { get; set; }
			public Color PlayBtnTextColor { get; set; }
			public AppItem App { get; set; }
		}

		private class CoroutineWithData {

			public Coroutine coroutine { get; private set; }
			public object result;

			private IEnumerator target;

			public CoroutineWithData(MonoBehaviour owner, IEnumerator target) {
				this.target = target;
				this.coroutine = owner.StartCoroutine(Run());
			}

			private IEnumerator Run() {
				while(target.MoveNext()) {
					result = target.Current;
					yield return result;
				}
			}
		}
	}
}
