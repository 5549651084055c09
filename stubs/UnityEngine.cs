// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems). Unity is the host that loads
// the scripts under src/Assets/; it can't run here and is not rebuilt. This holds only the members the scripts call,
// plus the few the example needs to run frames, load levels and feed input. Nothing is drawn.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

namespace UnityEngine {

	/// <summary>
	/// Unity's Object overloads == so that a destroyed object compares equal to null. This stub has
	/// no such overload: a destroyed object only gets its flag set, and any reference to it stays
	/// non-null.
	/// </summary>
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		// A GameObject leaves the scene with its children; destroying twice does nothing more.
		public static void Destroy(Object obj) {
			// Unity destroys at the end of the frame, while this stub acts at once. A component
			// passed here is only flagged, not taken off its GameObject as in Unity.
			obj.destroyed = true;
			GameObject go = obj as GameObject;
			if (go != null && GameObject.scene.Remove(go)) {
				go.transform.SetParent(null);
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
				foreach (Transform child in go.transform.children.ToArray()) {
					Destroy(child.gameObject);
				}
			}
		}

		public static void DestroyObject(Object obj) {
			Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			if (go == null) {
				go = ((Component)target).gameObject;
			}
			go.kept = true;
		}

		// Copies the GameObject (of a component: its GameObject, handing back the copy's component).
		public static T Instantiate<T>(T original) where T : Object {
			// Unity clones the whole hierarchy; this stub copies only this one GameObject and its
			// components, and the copy has no parent and no children.
			Component c = original as Component;
			GameObject go = c != null ? c.gameObject : (GameObject)(Object)original;
			GameObject copy = go.Copy();
			return c != null ? (T)(Object)copy.components[go.components.IndexOf(c)] : (T)(Object)copy;
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>(false);
			return found.Length > 0 ? found[0] : null;
		}

		// The GameObjects or components of type T in the scene, in the order they were made.
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object {
			List<T> found = new List<T>();
			foreach (GameObject go in GameObject.scene) {
				if (includeInactive || go.activeInHierarchy) {
					if (go is T) {
						found.Add((T)(Object)go);
					}
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] components) {
			this.name = name;
			foreach (Type type in components) {
				AddComponent(type);
			}
			if (transform == null) {
				AddComponent(typeof(Transform));
			}
			scene.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			Add(c);
			return c;
		}

		void Add(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (transform == null && c is Transform) {
				transform = (Transform)c;
			}
		}

		public T GetComponent<T>() {
			T[] found = GetComponents<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponents<T>() {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T) {
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		// Depth first, this object's own components first.
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> found = new List<T>();
			if (includeInactive || activeInHierarchy) {
				found.AddRange(GetComponents<T>());
				foreach (Transform child in transform.children) {
					found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Unity also accepts a path with slashes; this stub matches only the exact name.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in scene) {
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		internal GameObject Copy() {
			GameObject copy = (GameObject)MemberwiseClone();
			copy.name = name + "(Clone)";
			copy.transform = null;
			copy.components = new List<Component>();
			foreach (Component c in components) {
				copy.Add(c.Copy());
			}
			scene.Add(copy);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		// A copy of this component's fields, for a copy of its GameObject.
		internal virtual Component Copy() {
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine(this, routine);
			if (coroutine.Step()) {
				Coroutine.running.Add(coroutine);
			}
			return coroutine;
		}

		internal override Component Copy() {
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.started = false;
			return copy;
		}

		internal bool Runs() {
			return enabled && !destroyed && gameObject.activeInHierarchy;
		}

		// Calls the script's own Start or Update, private or not; what it throws is printed and the frame goes on.
		internal void Call(string method) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) {
				try {
					m.Invoke(this, null);
				} catch (TargetInvocationException e) {
					Console.Error.WriteLine(e.InnerException);
				}
			}
		}
	}

	public class Coroutine {
		internal static List<Coroutine> running = new List<Coroutine>();
		MonoBehaviour owner;
		IEnumerator routine;
		int frame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		// Runs the routine to its next yield; false once it has ended or thrown.
		internal bool Step() {
			frame = Time.frameCount;
			try {
				if (!routine.MoveNext()) {
					return false;
				}
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				return false;
			}
			// Only WaitForSeconds waits for time here; any other yielded value, a nested Coroutine
			// included, resumes on the next frame. Unity, by contrast, waits for a nested
			// coroutine to finish.
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			resumeAt = Time.time + (wait != null ? wait.seconds : 0);
			return true;
		}

		internal static void ResumeAll() {
			foreach (Coroutine c in running.ToArray()) {
				if (c.owner.destroyed) {
					running.Remove(c);
				} else if (c.frame < Time.frameCount && Time.time >= c.resumeAt - 0.0001f && !c.Step()) {
					running.Remove(c);
				}
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation;

		public Transform parent { get; private set; }

		public void SetParent(Transform newParent) {
			if (parent != null) {
				parent.children.Remove(this);
			}
			parent = newParent;
			if (newParent != null) {
				newParent.children.Add(this);
			}
		}

		internal override Component Copy() {
			Transform copy = (Transform)base.Copy();
			copy.parent = null;
			copy.children = new List<Transform>();
			return copy;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		/// <summary>
		/// In Unity the rect also depends on the anchors and the parent's size; this stub uses only
		/// sizeDelta.
		/// </summary>
		public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
	}

	public class Canvas : Behaviour {
		public float scaleFactor = 1;

		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
	}

	public class CanvasGroup : Behaviour {
		public float alpha = 1;
		public bool interactable = true;
	}

	public class MeshRenderer : Component {
		public Material material = new Material();
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Texture : Object {
		public int width;
		public int height;
	}

	public class Texture2D : Texture {
		Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) {
		}

		public Color[] GetPixels() {
			return (Color[])pixels.Clone();
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			for (int row = 0; row < blockHeight; row++) {
				Array.Copy(colors, row * blockWidth, pixels, (y + row) * width + x, blockWidth);
			}
		}

		/// <summary>
		/// Empty in this stub, since nothing is drawn; Unity uploads the pixels to the GPU here.
		/// </summary>
		public void Apply() {
		}

		// An RGBA PNG of the pixels; the texture's row 0 is the bottom one, as in Unity.
		public byte[] EncodeToPNG() {
			MemoryStream data = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(data, CompressionLevel.Fastest, true)) {
				byte[] line = new byte[1 + width * 4];
				for (int row = height - 1; row >= 0; row--) {
					for (int i = 0; i < width * 4; i++) {
						Color c = pixels[row * width + i / 4];
						float value = i % 4 == 0 ? c.r : i % 4 == 1 ? c.g : i % 4 == 2 ? c.b : c.a;
						line[1 + i] = (byte)Math.Round(Mathf.Clamp(value, 0, 1) * 255);
					}
					zlib.Write(line, 0, line.Length);
				}
			}
			byte[] header = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(header, width);
			BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", data.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream png, string type, byte[] data) {
			byte[] chunk = new byte[12 + data.Length];
			BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
			data.CopyTo(chunk, 8);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= chunk[i];
				for (int bit = 0; bit < 8; bit++) {
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			}
			BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(8 + data.Length), ~crc);
			png.Write(chunk, 0, chunk.Length);
		}
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			Sprite sprite = new Sprite();
			sprite.name = texture.name;
			sprite.texture = texture;
			sprite.rect = rect;
			return sprite;
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	public class ResourceRequest {
		public bool isDone = true;
		public Object asset;
	}

	// Reads src/Assets/Resources, which the build copies beside the assembly: NAME.txt or NAME.png.
	public static class Resources {
		static string folder = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location), "Resources");

		/// <summary>
		/// A PNG gives a texture of the size in its header, but with every pixel left at zero.
		/// Unity, unlike this stub, loads the image itself.
		/// </summary>
		public static Object Load(string path) {
			string file = Path.Combine(folder, path);
			if (File.Exists(file + ".txt")) {
				TextAsset asset = new TextAsset();
				asset.name = Path.GetFileName(path);
				asset.text = File.ReadAllText(file + ".txt");
				return asset;
			}
			if (!File.Exists(file + ".png")) {
				return null;
			}
			byte[] png = File.ReadAllBytes(file + ".png");
			Texture2D texture = new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
			texture.name = Path.GetFileName(path);
			return texture;
		}

		public static T Load<T>(string path) where T : Object {
			if (typeof(T) == typeof(Sprite)) {
				Texture2D texture = Load(path) as Texture2D;
				return texture == null ? null : (T)(Object)Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			}
			return Load(path) as T;
		}

		/// <summary>
		/// Unity loads in the background, with isDone false at first; this stub loads at once.
		/// </summary>
		public static ResourceRequest LoadAsync(string path) {
			ResourceRequest request = new ResourceRequest();
			request.asset = Load(path);
			return request;
		}

		/// <summary>
		/// Both are empty in this stub; Unity frees the assets' memory.
		/// </summary>
		public static void UnloadAsset(Object asset) {
		}

		public static void UnloadUnusedAssets() {
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z) {
			Quaternion q = new Quaternion();
			q.eulerAngles = new Vector3(x, y, z);
			return q;
		}

		public override string ToString() {
			return eulerAngles.ToString();
		}
	}

	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Clamp(t, 0, 1);
		}

		public static float Clamp(float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max) {
			return value < min ? min : value > max ? max : value;
		}

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Round(float f) {
			return (float)Math.Round(f);
		}

		public static int RoundToInt(float f) {
			return (int)Math.Round(f);
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }

		/// <summary>
		/// Unity measures each frame's real duration; this stub gives a fixed step from
		/// targetFrameRate, or 1/30 when that is unset.
		/// </summary>
		public static float deltaTime {
			get { return Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 30; }
		}
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public enum TouchPhase { Began, Moved, Stationary }

	public struct Touch {
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { None, Escape }

	// What the host sets for a frame: the fingers on the screen and the key held down.
	public static class Input {
		public static Touch[] touches = new Touch[0];
		public static KeyCode keyDown;

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) {
			return touches[index];
		}

		/// <summary>
		/// Unity reports a key only in the frame it went down; this stub reports it for as long as
		/// the host leaves keyDown set.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) {
			return keyDown == key;
		}
	}

	public static class Application {
		public static int targetFrameRate = -1;
		// The app's version from the player settings.
		public static string version = "1.0";
		// The scene builders the host registered, by level.
		public static Action[] levelBuilders = new Action[0];

		public static event Action quitting;

		public static int loadedLevel { get; private set; }

		public static string persistentDataPath {
			get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "persistentDataPath")).FullName; }
		}

		public static void LoadLevel(int index) {
			foreach (GameObject go in GameObject.scene.ToArray()) {
				if (!go.kept && go.transform.parent == null) {
					Object.Destroy(go);
				}
			}
			loadedLevel = index;
			levelBuilders[index]();
		}

		// One frame: Start once before the first Update, then Update, then the coroutines; then game time moves on.
		public static void RunFrame() {
			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>(false);
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started && b.Runs()) {
					b.started = true;
					b.Call("Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (b.started && b.Runs()) {
					b.Call("Update");
				}
			}
			Coroutine.ResumeAll();
			Time.time += Time.deltaTime;
			Time.frameCount++;
		}

		/// <summary>
		/// Unity closes the player; this stub only raises quitting.
		/// </summary>
		public static void Quit() {
			if (quitting != null) {
				quitting();
			}
		}

		/// <summary>
		/// Prints the link instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) {
			Debug.Log("OpenURL " + url);
		}
	}

	public enum FullScreenMovieControlMode { Full }

	public static class Handheld {
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) {
			Debug.Log("PlayFullScreenMovie " + path + " " + controlMode);
		}
	}

	public enum TextureFormat { ARGB32 }

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine(message);
		}
	}

	public static class SystemInfo {
		/// <summary>
		/// Unity gives the device's RAM in MB; this stub uses the memory the .NET GC reports as
		/// available, in MB.
		/// </summary>
		public static int systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static string deviceModel = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
	}

	// Java can't be reached here: each call prints what it would ask of Java. A returned object shows the arguments
	// it came from (a Uri its string), or else where it came from.
	public class AndroidJavaObject {
		protected string className;
		string shown;

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			shown = args.Length > 0 ? string.Join(", ", args) : className;
		}

		public override string ToString() {
			return shown;
		}

		public void Call(string methodName, params object[] args) {
			Ask<AndroidJavaObject>(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args) {
			return Ask<T>(methodName, args);
		}

		// Prints the call (of a field, where ARGS is null) and hands back what stands for its result.
		protected T Ask<T>(string member, object[] args) {
			Console.WriteLine("Java: " + className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
			if (typeof(T) == typeof(string)) {
				return (T)(object)member;
			}
			return (T)(object)new AndroidJavaObject(className + "." + member, args ?? new object[0]);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			return Ask<T>(methodName, args);
		}

		public T GetStatic<T>(string fieldName) {
			return Ask<T>(fieldName, null);
		}
	}
}

namespace UnityEngine.UI {

	public class Text : MonoBehaviour {
		public string text;
	}

	public class Image : MonoBehaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ToggleGroup : MonoBehaviour {
	}

	public class Toggle : MonoBehaviour {
		public ToggleGroup group;
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool on;

		// Turning a toggle on turns the others of its group off; each that changes tells its listeners.
		public bool isOn {
			get { return on; }
			set {
				if (on == value) {
					return;
				}
				on = value;
				if (on && group != null) {
					foreach (Toggle other in Object.FindObjectsOfType<Toggle>(false)) {
						if (other != this && other.group == group) {
							other.isOn = false;
						}
					}
				}
				onValueChanged.Invoke(on);
			}
		}

		internal override Component Copy() {
			Toggle copy = (Toggle)base.Copy();
			copy.onValueChanged = new ToggleEvent();
			return copy;
		}

		public class ToggleEvent {
			List<Action<bool>> listeners = new List<Action<bool>>();

			public void AddListener(Action<bool> call) {
				listeners.Add(call);
			}

			public void Invoke(bool value) {
				foreach (Action<bool> call in listeners.ToArray()) {
					call(value);
				}
			}
		}
	}
}

namespace UnityEngine.EventSystems {
}
