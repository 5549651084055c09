// The start: does Unity's part for the scripts and no more. It builds the two scenes in code, as the scene files did,
// runs the frames, and feeds them the commands it reads from standard input, one a line (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Set to true by the Application.quitting handler; Main's read loop stops on it, and Start
	/// clears it so a new run can go on.
	/// </summary>
	public static bool quit;

	/// <summary>
	/// A static constructor runs once, so the quitting handler is added a single time however often
	/// Start is called.
	/// </summary>
	static Program() {
		Application.quitting += delegate { quit = true; };
	}

	public static void Main() {
		Start();
		string line;
		// Ends when the application quits or when standard input runs out, since ReadLine then
		// gives null.
		while (!quit && (line = Console.ReadLine()) != null) {
			Run(line);
		}
	}

	// Registers the scene builders, loads level 0 and runs its first frame, on a scene that holds nothing yet.
	public static void Start() {
		// Passing true includes inactive objects, so whatever a previous Start left behind is
		// removed as well.
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>(true)) {
			UnityEngine.Object.Destroy(go);
		}
		quit = false;
		// With no touches from before, the first touch command treats every finger as new.
		Input.touches = new Touch[0];
		Application.targetFrameRate = -1;
		// The position in this array is the level number, so LoadLevel(0) runs BuildMenu and level
		// 1 is BuildVideo.
		Application.levelBuilders = new Action[] { BuildMenu, BuildVideo };
		Application.LoadLevel(0);
		Application.RunFrame();
	}

	// Level 0: the menu.
	public static void BuildMenu() {
		RectTransform content = Make<RectTransform>("PagesContent", null);
		ToggleGroup pagination = Make<ToggleGroup>("Pagination", null);
		HorizontalScroller pages = Make<HorizontalScroller>("Pages", null);
		pages.ContentTransform = content;
		pages.Pages = new CanvasGroup[3];
		pages.paginationToggles = new Toggle[3];
		// Page i and dot i share an index, and every dot joins the one pagination group.
		for (int i = 0; i < 3; i++) {
			// Pages are put under content, the transform the scroller moves as its
			// ContentTransform.
			pages.Pages[i] = Make<CanvasGroup>("Page" + i, content.gameObject, typeof(RectTransform));
			pages.paginationToggles[i] = Make<Toggle>("Dot" + i, pagination.gameObject);
			pages.paginationToggles[i].group = pagination;
		}
		Make<Text>("Version", null, typeof(VersionScript));

		PageActions actions = Make<PageActions>("Actions", null, typeof(exitApplication));
		// Both scripts sit on the same object, and exitApplication gets its link to PageActions
		// here.
		actions.GetComponent<exitApplication>().actions = actions;
		actions.text_android = "Have a look at the new model!";
		actions.text_ios = "Have a look at the new model!";
		actions.standardSharedPicture = new Texture2D(512, 512);
		actions.androidSharedImage = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
		actions.shareImageObj = Make<Image>("Share", null).gameObject;
		actions.shareImageGalleryObj = Make<Image>("ShareGallery", null).gameObject;

		GalleryManager gallery = Make<GalleryManager>("Canvas_Gallery", null, typeof(Canvas), typeof(CanvasGroup), typeof(GUIFader));
		actions.galleryManager = gallery;
		actions.PictureGallery = gallery.GetComponent<Canvas>();
		// Gallery, specs and legals start at alpha 0, while the two overlays start at 1.
		actions.GalleryFader = Fader(gallery.gameObject, 0);
		actions.Specs = Make<Canvas>("Specs", null, typeof(CanvasGroup), typeof(GUIFader));
		actions.SpecsFader = Fader(actions.Specs.gameObject, 0);
		actions.Legals = Make<Canvas>("Legals", null, typeof(CanvasGroup), typeof(GUIFader));
		actions.LegalsFader = Fader(actions.Legals.gameObject, 0);
		actions.Overlay = Fader(Make<CanvasGroup>("Overlay", null, typeof(GUIFader)).gameObject, 1);
		actions.urlOverlay = Make<CanvasGroup>("UrlOverlay", null).gameObject;

		gallery.PageActionsScript = actions;
		gallery.parentCanvas = actions.PictureGallery;
		gallery.PictureToggle = Make<RectTransform>("Thumb", null, typeof(Toggle), typeof(Image));
		gallery.GalleryImage = Make<RectTransform>("Picture", null, typeof(Image));
		gallery.ActiveImageMarker = Make<RectTransform>("Marker", null);
		gallery.imageGalleryContent = Make<RectTransform>("GalleryContent", gallery.gameObject, typeof(FadeTrigger));
		GameObject overlay = Make<CanvasGroup>("GalleryOverlay", gallery.gameObject, typeof(GUIFader)).gameObject;
		gallery.overlayFader = Fader(overlay, 1);
		gallery.PictureCounter = Make<Text>("Counter", overlay);
		gallery.BottomBar = Make<RectTransform>("BottomBar", overlay).gameObject;
		gallery.thisToggleGroup = Make<ToggleGroup>("Thumbs", gallery.BottomBar);
		gallery.thumbGalleryParent = Make<RectTransform>("ThumbBar", gallery.BottomBar);
		// The thumb bar gets a height of 100 and no extra width.
		gallery.thumbGalleryParent.sizeDelta = new Vector2(0, 100);
		gallery.thumbGalleryContent = Make<RectTransform>("ThumbContent", gallery.thumbGalleryParent.gameObject);
	}

	// Level 1: the 360 video.
	public static void BuildVideo() {
		MediaPlayerCtrl player = Make<MediaPlayerCtrl>("Video", null, typeof(SwitchVR));
		SwitchVR vr = player.GetComponent<SwitchVR>();
		vr.CardboardScript = Make<Cardboard>("Cardboard", null);
		vr.buttonPlayPause = Make<Transform>("PlayPause", null).gameObject;
		// Play starts inactive and Pause active, so only Pause shows at first.
		Make<Transform>("Play", vr.buttonPlayPause).gameObject.SetActive(false);
		Make<Transform>("Pause", vr.buttonPlayPause);
		vr.buttonCardBoardSwitch = Make<Transform>("CardboardSwitch", null).gameObject;
		vr.buttonRevert = Make<Transform>("Revert", null).gameObject;
		vr.buttonClose = Make<Transform>("Close", null).gameObject;
		vr.buttonReset = Make<Transform>("Reset", null).gameObject;
		vr.infoClose = Make<Transform>("InfoClose", null).gameObject;
		vr.infoClose.SetActive(false);
		// The sphere's VideoCopyTexture takes its source from the player built above.
		Make<VideoCopyTexture>("Sphere", null, typeof(MeshRenderer)).m_srcVideo = player;
		Make<Camera>("Camera", null, typeof(TouchRotation));
	}

	// A GameObject NAME under PARENT with a T and the other components; hands back the T.
	static T Make<T>(string name, GameObject parent, params Type[] others) where T : Component {
		List<Type> types = new List<Type>(others);
		// T goes first in the list, so it is added before the others; with a null parent the
		// object stays at the root.
		types.Insert(0, typeof(T));
		GameObject go = new GameObject(name, types.ToArray());
		if (parent != null) {
			go.transform.SetParent(parent.transform);
		}
		return go.GetComponent<T>();
	}

	// Points GO's GUIFader at GO's CanvasGroup, which starts at ALPHA.
	static GUIFader Fader(GameObject go, float alpha) {
		GUIFader fader = go.GetComponent<GUIFader>();
		fader.thisCanvasGroup = go.GetComponent<CanvasGroup>();
		fader.thisCanvasGroup.alpha = alpha;
		return fader;
	}

	// One command: wait SECONDS, key KEY, touch [X,Y ...], show OBJECT MEMBER, or OBJECT MEMBER [VALUE].
	public static void Run(string line) {
		// At most three words: the third keeps the rest of the line, spaces included, so "Version
		// text a b" sets text to "a b".
		string[] words = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return;
		}
		if (words[0] == "wait") {
			// Frames run until the clock reaches the end, less 0.0001 for float rounding: from
			// time 2 "wait 0.5" stops once time is at least 2.4999; zero or negative seconds run
			// no frame.
			float end = Time.time + float.Parse(words[1], CultureInfo.InvariantCulture);
			while (Time.time < end - 0.0001f) {
				Application.RunFrame();
			}
		} else if (words[0] == "key") {
			// The key counts as down for exactly one frame; its name must match a KeyCode member.
			Input.keyDown = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
			Application.RunFrame();
			Input.keyDown = KeyCode.None;
		} else if (words[0] == "touch") {
			Touch(words);
		} else if (words[0] == "show") {
			// "show" with no member passes an empty path, and the value is never used.
			Member(words[1], words.Length > 2 ? words[2] : "", null, true);
		} else if (words.Length > 1) {
			Member(words[0], words[1], words.Length > 2 ? words[2] : null, false);
		} else {
			Console.WriteLine("unknown command: " + line);
		}
	}

	// A new finger begins, one already down moves; after the frame they stay down, stationary.
	static void Touch(string[] words) {
		// One finger per word after "touch", so "touch" alone lifts every finger for the next
		// frame.
		Touch[] touches = new Touch[words.Length - 1];
		for (int i = 0; i < touches.Length; i++) {
			touches[i].position = (Vector2)Value(words[i + 1]);
			// Finger i continues if the previous frame had a finger i; from 100,200 to 130,200 it
			// moves with delta 30,0.
			if (i < Input.touches.Length) {
				touches[i].phase = TouchPhase.Moved;
				touches[i].deltaPosition = touches[i].position - Input.touches[i].position;
			}
		}
		Input.touches = touches;
		Application.RunFrame();
		for (int i = 0; i < touches.Length; i++) {
			touches[i].phase = TouchPhase.Stationary;
			touches[i].deltaPosition = new Vector2(0, 0);
		}
	}

	// Shows MEMBER, calls it with VALUE (or without), or sets it to VALUE; then a frame, but for show.
	static void Member(string objectName, string member, string value, bool show) {
		GameObject go = Find(objectName);
		if (go == null) {
			Console.WriteLine("no object " + objectName);
			return;
		}
		// A path such as "Text.text" names a component type, then its members.
		string[] path = member.Split('.');
		List<object> holders = new List<object>();
		holders.Add(go);
		holders.AddRange(go.GetComponents<Component>());
		// The type name is matched only when the path has more than one part, so a bare "text"
		// never matches a type.
		object holder = holders.Find(h => path.Length > 1 && h.GetType().Name == path[0]);
		int part = holder != null ? 1 : 0;
		if (holder == null) {
			// Otherwise the first of the object and its components, in that order, with a public
			// member of that name is used; if none has one, holder stays null and the lookup below
			// fails with "no member".
			holder = holders.Find(h => h.GetType().GetMember(path[0]).Length > 0);
		}
		try {
			// Every part but the last is read with Get to reach the holder of the final member.
			for (; part < path.Length - 1; part++) {
				holder = Get(holder, path[part]);
			}
			if (show) {
				object shown = Get(holder, path[part]);
				// Invariant culture prints floats with a dot whatever the machine's locale.
				Console.WriteLine(objectName + " " + member + " = " + (shown == null ? "null" : Convert.ToString(shown, CultureInfo.InvariantCulture)));
				return;
			} else if (value == null) {
				// Reads the member or calls a method without arguments; the result is dropped.
				Get(holder, path[part]);
			} else {
				Set(holder, path[part], Value(value));
			}
		} catch (MissingMemberException) {
			Console.WriteLine("no member " + member + " on " + objectName);
			return;
		} catch (TargetInvocationException e) {
			Console.Error.WriteLine(e.InnerException);
		}
		// Show returned earlier, so only changes and calls get a frame.
		Application.RunFrame();
	}

	// NAME, or NAME#N for the N-th (from 0) of that name, inactive ones too.
	static GameObject Find(string name) {
		int n = 0;
		int hash = name.LastIndexOf('#');
		// "Page#1" picks the second object named Page; when the suffix does not parse, TryParse
		// leaves n at 0 and the whole text is the name.
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) {
			name = name.Substring(0, hash);
		}
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>(true)) {
			// n counts down one per match, in the order FindObjectsOfType returns them.
			if (go.name == name && n-- == 0) {
				return go;
			}
		}
		return null;
	}

	// A field, property or method without arguments.
	static object Get(object holder, string member) {
		// A null holder is looked up as a plain object, whose members all end in
		// MissingMemberException below.
		Type type = holder == null ? typeof(object) : holder.GetType();
		FieldInfo field = type.GetField(member);
		PropertyInfo property = type.GetProperty(member);
		MethodInfo method = type.GetMethod(member, Type.EmptyTypes);
		// A field wins over a property of the same name, and both over a method.
		if (field != null) {
			return field.GetValue(holder);
		} else if (property != null) {
			return property.GetValue(holder, null);
		} else if (method != null && holder != null) {
			return method.Invoke(holder, null);
		}
		throw new MissingMemberException(type.Name, member);
	}

	// A field or property set to VALUE, or a method of one argument called with it.
	static void Set(object holder, string member, object value) {
		Type type = holder == null ? typeof(object) : holder.GetType();
		FieldInfo field = type.GetField(member);
		PropertyInfo property = type.GetProperty(member);
		if (field != null) {
			field.SetValue(holder, As(value, field.FieldType));
		} else if (property != null) {
			property.SetValue(holder, As(value, property.PropertyType), null);
		} else {
			// The first public method of that name with one parameter, in GetMethods order, is
			// called.
			foreach (MethodInfo method in type.GetMethods()) {
				if (method.Name == member && method.GetParameters().Length == 1) {
					method.Invoke(holder, new object[] { As(value, method.GetParameters()[0].ParameterType) });
					return;
				}
			}
			throw new MissingMemberException(type.Name, member);
		}
	}

	static object As(object value, Type type) {
		// A value of the right type is kept; otherwise it is converted, so 3 set into a float
		// field becomes 3f.
		return type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	// An int, a float, a bool, X,Y for a Vector2, or else the string.
	static object Value(string text) {
		int i;
		float f;
		float g;
		bool b;
		string[] xy = text.Split(',');
		// Order matters: "3" is an int, "1.5" a float, "True" a bool, and "1,5" fails both number
		// parses, since thousands separators are not allowed, so it becomes Vector2(1,5).
		if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
			return i;
		} else if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
			return f;
		} else if (bool.TryParse(text, out b)) {
			return b;
		} else if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out f) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out g)) {
			return new Vector2(f, g);
		}
		return text;
	}
}
