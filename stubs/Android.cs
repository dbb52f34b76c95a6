// Stand-ins: Android (Mono.Android, support libraries, Firebase, Play Services) run by Aparelho, the phone;
// ServicoLogin, the sign-in service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Firebase.Messaging;
using Environment = System.Environment;
using Uri = Android.Net.Uri;

namespace Android
{
public class Looper : SynchronizationContext
{
	readonly List<(long quando, Action acao)> fila = new();
	public override void Post(SendOrPostCallback d, object state) => Postar(() => d(state), 0);
	public void Postar(Action acao, long atraso) { lock (fila) fila.Add((Environment.TickCount64 + atraso, acao)); }

	public void Rodar(double segundos)
	{
		SetSynchronizationContext(this);
		for (long fim = Environment.TickCount64 + (long)(segundos * 1000); Environment.TickCount64 < fim;)
		{
			(long quando, Action acao) proxima;
			lock (fila)
				fila.Remove(proxima = fila.OrderBy(x => x.quando).FirstOrDefault(x => x.quando <= Environment.TickCount64));
			(proxima.acao ?? (() => Thread.Sleep(5)))();
		}
	}
}

public static class Aparelho
{
	public static Looper Looper;
	public static Assembly App;
	public static List<Activity> Telas;
	public static List<string> Mostrado;
	public static HashSet<string> Permissoes;
	public static Intent Notificacao;
	public static string Token;
	public static bool Online;
	public static int PlayServices;
	public static Activity Topo => Telas.LastOrDefault();

	public static void Ligar(Assembly app)
	{
		SynchronizationContext.SetSynchronizationContext(Looper = new());
		(App, Telas, Mostrado, Permissoes, Token, Online, PlayServices) = (app, new(), new(), new(), null, true, 0);
	}

	public static void Mostrar(string texto) { Mostrado.Add(texto); Console.WriteLine(texto); }

	internal static void Abrir(Intent intent)
	{
		if (intent.Component == null)
			Mostrar("[intent] " + intent);
		else
		{
			if (Topo?.GetType().GetCustomAttribute<ActivityAttribute>().NoHistory == true)
				Topo.Finish();
			var tela = (Activity)Activator.CreateInstance(intent.Component);
			Telas.Add(tela);
			tela.Intent = intent;
			tela.OnCreate(null);
			if (!tela.IsFinishing)
				tela.OnResume();
		}
	}

	public static void Executar(string linha)
	{
		string[] comando = linha.Split(' ');
		var web = Topo?.Vistas.OfType<WebView>().FirstOrDefault();
		switch (comando[0])
		{
			case "iniciar":
			case "abrir":
				var intent = new Intent(Application.Context, App.GetTypes().First(t => comando.Length > 1 ? t.Name == comando[1] : t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
				intent.PutExtra("URL", comando.ElementAtOrDefault(2));
				Application.Context.StartActivity(intent);
				break;
			case "tocar": Topo.FindViewById<View>(Valor("Id", comando[1])).PerformClick(); break;
			case "link": web.Tocar(comando[1]); break;
			case "falhar": web.Falhar(comando[1]); break;
			case "voltar": Topo.OnKeyDown(Keycode.Back, null); break;
			case "notificacao": Application.Context.StartActivity(Notificacao); break;
			case "rede": Online = comando[1] == "on"; break;
			case "playservices": PlayServices = int.Parse(comando[1]); break;
			case "esperar": Looper.Rodar(double.Parse(comando[1])); break;
			case "push": ((FirebaseMessagingService)Activator.CreateInstance(App.GetTypes().First(t => t.IsSubclassOf(typeof(FirebaseMessagingService)))))
				.OnMessageReceived(new RemoteMessage(comando.Skip(1).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]))); break;
		}
		Looper.Rodar(1);
	}

	public static string Tela() => Topo == null ? "(fechado)" : string.Join(" > ", Telas.Select(t => t.GetType().Name)) + ": " + string.Join(" | ", Topo.Vistas
		.Where(v => v.Visibility == 0).Select(v => (v as TextView)?.Text ?? (v as WebView)?.Url ?? (v is ProgressBar ? "..." : null)).Where(t => t != null));

	static FieldInfo[] Campos(string tipo) => App.GetTypes().First(t => t.Name == tipo && t.DeclaringType?.Name == "Resource").GetFields();
	internal static int Valor(string tipo, string nome) => (int)Campos(tipo).First(c => c.Name == nome).GetValue(null);
	internal static string Nome(string tipo, int id) => Campos(tipo).First(c => (int)c.GetValue(null) == id).Name;
	static XElement Arquivo(string nome) => XElement.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", nome + ".xml"));
	internal static string Texto(string nome) => Arquivo("values/strings").Elements().First(e => (string)e.Attribute("name") == nome).Value;

	internal static List<View> Inflar(int layout, Context contexto)
	{
		XNamespace android = "http://schemas.android.com/apk/res/android";
		return Arquivo("layout/" + Nome("Layout", layout)).DescendantsAndSelf().Select(e =>
		{
			var vista = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.Name == e.Name.LocalName.Split('.').Last()));
			vista.Context = contexto;
			if (e.Attribute(android + "id") is XAttribute id)
				vista.Id = Valor("Id", id.Value.Substring(5));
			if (e.Attribute(android + "text") is XAttribute texto)
				((TextView)vista).Text = Texto(texto.Value.Substring(8));
			return vista;
		}).ToList();
	}
}

public static class Manifest { public static class Permission { public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE"; } }
}

namespace Java.Lang { public class Object { } }
namespace Android.Runtime { public class GeneratedEnumAttribute : Attribute { } }
namespace Android.Graphics { public class Bitmap { } }
namespace Android.Graphics.Drawables { public class Drawable { } }

namespace Android.Util
{
public enum ComplexUnitType { Dip = 1 }
public class DisplayMetrics { }
/// <summary>
/// Returns the value unscaled, unlike Android, which multiplies dip values by the screen density.
/// </summary>
public static class TypedValue { public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => value; }
public static class Log { public static void Debug(string tag, string message) => Console.Error.WriteLine(tag + ": " + message); }
}

namespace Android.OS
{
public class Bundle
{
	readonly Dictionary<string, string> valores = new();
	public void PutString(string key, string value) => valores[key] = value;
	/// <summary>
	/// A missing key throws KeyNotFoundException here, unlike Android, which returns null.
	/// </summary>
	public string GetString(string key) => valores[key];
	public ICollection<string> KeySet() => valores.Keys;
}
public class Handler { readonly Looper looper = Aparelho.Looper; public void PostDelayed(Action action, long delay) => looper.Postar(action, delay); }
/// <summary>
/// Sdk is fixed at "28" here, whatever the device.
/// </summary>
public static class Build { public static class VERSION { public const string Sdk = "28"; } }
public static class Environment { public const string DirectoryDownloads = "Download"; }
}

namespace Android.Net
{
public class Uri(string texto)
{
	public static Uri Parse(string texto) => new(texto);
	public string LastPathSegment => new System.Uri(texto).Segments.Last();
	public string GetQueryParameter(string key) => texto.Split('?', '&').Select(p => p.Split('=')).Where(p => p[0] == key).Select(p => System.Uri.UnescapeDataString(p[1])).FirstOrDefault();
	public override string ToString() => texto;
}
/// <summary>
/// IsConnected is always true here, unlike Android, which reports the network's actual state.
/// </summary>
public class NetworkInfo { public bool IsConnected => true; }
public class ConnectivityManager { public NetworkInfo ActiveNetworkInfo => Aparelho.Online ? new() : null; }
}

namespace Android.Content.PM
{
public enum Permission { Denied = -1, Granted = 0 }
public enum ScreenOrientation { Portrait = 1 }
// No other app is installed.
public class PackageManager { public Intent GetLaunchIntentForPackage(string package) => null; }
}

namespace Android.Content.Res
{
public class Resources { public Util.DisplayMetrics DisplayMetrics { get; } = new(); public class NotFoundException : Exception { } }
}

namespace Android.Content
{
public class Context
{
	public const string ConnectivityService = "connectivity", DownloadService = "download", ClipboardService = "clipboard";
	public Res.Resources Resources { get; } = new();
	public PackageManager PackageManager { get; } = new();
	public void StartActivity(Intent intent) => Aparelho.Looper.Postar(() => Aparelho.Abrir(intent), 0);
	public string GetString(int id) => Aparelho.Texto(Aparelho.Nome("String", id));
	/// <summary>
	/// Returns a blank drawable for any id, unlike Android, which throws
	/// Resources.NotFoundException for an unknown id.
	/// </summary>
	public Drawable GetDrawable(int id) => new();
	public object GetSystemService(string name) =>
		name == ConnectivityService ? new Net.ConnectivityManager() : name == DownloadService ? new DownloadManager() : new ClipboardManager();
}
public class Intent
{
	public const string ActionDial = "android.intent.action.DIAL", ActionView = "android.intent.action.VIEW";
	readonly Dictionary<string, object> extras = new();
	readonly string acao;
	public Intent(string action, Uri data = null) { acao = action + " " + data; }
	public Intent(Context context, Type type) { Component = type; }
	public Type Component { get; }
	public void PutExtra(string name, object value) => extras[name] = value;
	public string GetStringExtra(string name) => extras.GetValueOrDefault(name) as string;
	public Bundle GetBundleExtra(string name) => extras.GetValueOrDefault(name) as Bundle;
	public override string ToString() => acao;
}
public class ClipData { internal string Texto; public static ClipData NewPlainText(string label, string text) => new() { Texto = text }; }
public class ClipboardManager { public ClipData PrimaryClip { set => Aparelho.Mostrar("[copiado] " + value.Texto); } }
public class DialogClickEventArgs : EventArgs { }
}

namespace Android.App
{
public class ActivityAttribute : Attribute { public string Icon, Theme; public bool MainLauncher, NoHistory; public ScreenOrientation ScreenOrientation; }
public class ServiceAttribute : Attribute { }
public class IntentFilterAttribute(string[] actions) : Attribute { }
public static class Application { public static Context Context { get; } = new(); }
public class Service : Context { }
public class Activity : Context
{
	internal List<View> Vistas = new();
	public Intent Intent;
	public bool IsFinishing;
	public Window Window { get; } = new();
	protected internal virtual void OnCreate(Bundle state) { }
	protected internal virtual void OnResume() { }
	public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] results) { }
	public void SetContentView(int layout) => Vistas = Aparelho.Inflar(layout, this);
	public T FindViewById<T>(int id) where T : View => (T)Vistas.FirstOrDefault(v => v.Id == id);
	public void RunOnUiThread(Action action) => Aparelho.Looper.Postar(action, 0);
	public void Finish() { IsFinishing = true; Aparelho.Telas.Remove(this); }
	public virtual bool OnKeyDown(Keycode key, KeyEvent e) { Finish(); return true; }
}
public class Dialog
{
	internal string Texto;
	bool aberto;
	public void Show() { if (!aberto) Aparelho.Mostrar("[diálogo] " + Texto); aberto = true; }
	public void Dismiss() { if (aberto) Aparelho.Mostrar("[fechado] " + Texto); aberto = false; }
}
/// <summary>
/// SetIndeterminateDrawable ignores the drawable here.
/// </summary>
public class ProgressDialog : Dialog { public ProgressDialog(Context context) { Texto = "carregando"; } public void SetIndeterminateDrawable(Drawable drawable) { } }
public class AlertDialog : Dialog
{
	public class Builder(Context context)
	{
		readonly AlertDialog dialogo = new();
		public Builder SetTitle(string title) => Com(title + ": ");
		public Builder SetMessage(string message) => Com(message);
		/// <summary>
		/// The click handler is ignored; the button text is only added to the dialog text.
		/// </summary>
		public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Com(" [" + text + "]");
		public void Show() => dialogo.Show();
		Builder Com(string texto) { dialogo.Texto += texto; return this; }
	}
}
public class DownloadManager
{
	public class Request(Uri uri)
	{
		internal string Texto = uri + " -> ";
		public void SetDestinationInExternalPublicDir(string directory, string file) => Texto += directory + "/" + file;
	}
	public void Enqueue(Request request) => Aparelho.Mostrar("[download] " + request.Texto);
}
public enum PendingIntentFlags { UpdateCurrent = 134217728, OneShot = 1073741824 }
public class PendingIntent
{
	internal Intent Intent;
	/// <summary>
	/// Request code and flags are ignored here; the intent is kept as it is.
	/// </summary>
	public static PendingIntent GetActivity(Context context, int code, Intent intent, PendingIntentFlags flags) => new() { Intent = intent };
}
public class Notification
{
	public class Builder(Context context)
	{
		string titulo, texto;
		Intent intent;
		/// <summary>
		/// The icon is ignored here.
		/// </summary>
		public Builder SetSmallIcon(int icon) => this;
		public Builder SetContentTitle(string title) { titulo = title; return this; }
		public Builder SetContentText(string text) { texto = text; return this; }
		public Builder SetContentIntent(PendingIntent pending) { intent = pending.Intent; return this; }
		public Notification Build() => new() { Texto = titulo + ": " + texto, Intent = intent };
	}
	internal string Texto;
	internal Intent Intent;
}
public class NotificationManager
{
	public static NotificationManager FromContext(Context context) => new();
	/// <summary>
	/// The notification id is ignored here; each call overwrites the one stored intent.
	/// </summary>
	public void Notify(int id, Notification notification)
	{
		Aparelho.Notificacao = notification.Intent;
		Aparelho.Mostrar("[notificação] " + notification.Texto);
	}
}
}

namespace Android.Views
{
public enum ViewStates { Visible = 0, Invisible = 4 }
public enum WindowManagerFlags { DrawsSystemBarBackgrounds }
public enum Keycode { Back = 4 }
public class KeyEvent { }
/// <summary>
/// AddFlags does nothing here.
/// </summary>
public class Window { public void AddFlags(WindowManagerFlags flags) { } }
public class View
{
	public Context Context;
	public int Id;
	public ViewStates Visibility;
	public event EventHandler Click, LayoutChange;
	/// <summary>
	/// With no Click handler this throws NullReferenceException, unlike Android, where PerformClick
	/// returns false.
	/// </summary>
	public void PerformClick() => Click(this, EventArgs.Empty);
	internal void Desenhar() => LayoutChange?.Invoke(this, EventArgs.Empty);
}
public class ViewGroup : View { }
/// <summary>
/// The attach flag is ignored, and the layout's first view is returned without being added to the
/// root.
/// </summary>
public class LayoutInflater { public View Inflate(int layout, ViewGroup root, bool attach) => Aparelho.Inflar(layout, root.Context)[0]; }
}

namespace Android.Widget
{
public class LinearLayout : ViewGroup { }
public class ImageView : View { }
public class ProgressBar : View { }
public class TextView : View { public string Text; }
public class Button : TextView { }
public enum ToastLength { Short }
public class Toast
{
	string texto;
	public static Toast MakeText(Context context, string text, ToastLength duration) => new() { texto = text };
	public void Show() => Aparelho.Mostrar("[toast] " + texto);
}
}

namespace Android.Webkit
{
public enum ClientError { HostLookup = -2 }
public class WebSettings { public bool JavaScriptEnabled; }
public class WebViewClient
{
	public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
	public virtual void OnPageStarted(WebView view, string url, Graphics.Bitmap favicon) { }
	public virtual void OnPageFinished(WebView view, string url) { }
	public virtual void OnReceivedError(WebView view, ClientError error, string description, string url) { }
}
public class WebView : View
{
	readonly List<string> historico = new();
	WebViewClient cliente;
	bool parado;
	int carga;
	public WebSettings Settings { get; } = new();
	public string Url => historico.LastOrDefault();
	public void SetWebViewClient(WebViewClient client) => cliente = client;
	public void StopLoading() => parado = true;
	public bool CanGoBack() => historico.Count > 1;
	public void LoadUrl(string url) => Carregar(url, true);
	internal void Falhar(string url) => cliente.OnReceivedError(this, ClientError.HostLookup, "net::ERR_FAILED", url);

	public void GoBack() { historico.RemoveAt(historico.Count - 1); Carregar(Url, false); }
	internal void Tocar(string url) { if (!cliente.ShouldOverrideUrlLoading(this, url)) LoadUrl(url); }

	// A newer load, StopLoading or a closed screen ends it.
	void Carregar(string url, bool nova)
	{
		int esta = ++carga;
		Aparelho.Looper.Postar(() =>
		{
			if (esta != carga || ((Activity)Context).IsFinishing)
				return;
			parado = false;
			cliente.OnPageStarted(this, url, null);
			if (parado || esta != carga)
				return;
			if (nova)
				historico.Add(url);
			cliente.OnPageFinished(this, url);
		}, 0);
	}
}
}

namespace Android.Support.V4.App
{
public class FragmentManager { }
public class Fragment { public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle state) => null; }
public abstract class FragmentStatePagerAdapter(FragmentManager manager) : View.PagerAdapter
{
	public abstract Fragment GetItem(int position);
	public override void InstantiateItem(ViewGroup container, int position) => GetItem(position).OnCreateView(new(), container, null);
}
public static class ActivityCompat
{
	// The user grants what is asked.
	public static void RequestPermissions(Activity activity, string[] permissions, int code) => activity.RunOnUiThread(() =>
	{
		Aparelho.Permissoes.UnionWith(permissions);
		activity.OnRequestPermissionsResult(code, permissions, permissions.Select(p => Permission.Granted).ToArray());
	});
}
}

namespace Android.Support.V4.Content
{
public static class ContextCompat
{
	public static Drawable GetDrawable(Context context, int id) => context.GetDrawable(id);
	public static Permission CheckSelfPermission(Context context, string permission) => Aparelho.Permissoes.Contains(permission) ? Permission.Granted : Permission.Denied;
}
}

namespace Android.Support.V4.View
{
public abstract class PagerAdapter { public abstract int Count { get; } public abstract void InstantiateItem(ViewGroup container, int position); }
public class ViewPager : ViewGroup
{
	PagerAdapter adapter;
	int item;
	public int PageMargin, OffscreenPageLimit;
	public int CurrentItem { get => item; set => SetCurrentItem(value, false); }
	public PagerAdapter Adapter { get => adapter; set { adapter = value; SetCurrentItem(item, false); } }

	public void SetCurrentItem(int item, bool smoothScroll)
	{
		this.item = item;
		if (adapter == null)
			return;
		adapter.InstantiateItem(this, this.item = Math.Min(item, adapter.Count - 1));
		Aparelho.Looper.Postar(Desenhar, 0);
	}
}
}

namespace Android.Support.V7.App { public class AppCompatActivity : Activity { public V4.App.FragmentManager SupportFragmentManager { get; } = new(); } }
namespace Firebase { public class FirebaseApp { public static void InitializeApp(Context context) { } } }

namespace Firebase.Iid
{
public class FirebaseInstanceId { public static FirebaseInstanceId Instance { get; } = new(); public string Token => Aparelho.Token ??= Guid.NewGuid().ToString("N"); }
public class FirebaseInstanceIdService : Service { public virtual void OnTokenRefresh() { } }
}

namespace Firebase.Messaging
{
public class RemoteMessage(IDictionary<string, string> data) { public IDictionary<string, string> Data => data; }
public class FirebaseMessagingService : Service { public virtual void OnMessageReceived(RemoteMessage message) { } }
}

namespace Android.Gms.Common
{
public static class ConnectionResult { public const int Success = 0, ServiceInvalid = 9; }
public class GoogleApiAvailability
{
	public static GoogleApiAvailability Instance { get; } = new();
	public int IsGooglePlayServicesAvailable(Context context) => Aparelho.PlayServices;
	public bool IsUserResolvableError(int code) => code >= 1 && code <= 3;
	public string GetErrorString(int code) => "error " + code;
}
}

namespace Stubs
{
public class ServicoLogin
{
	readonly Dictionary<string, string> nius = new();
	readonly HttpListener listener = new();
	public string Url { get; } = "http://127.0.0.1:" + Random.Shared.Next(20000, 60000) + "/";

	public ServicoLogin()
	{
		listener.Prefixes.Add(Url);
		listener.Start();
		System.Threading.Tasks.Task.Run(() => { while (true) Responder(listener.GetContext()); });
	}

	public void Logar(string pushid, string niu) => nius[pushid] = niu;

	void Responder(HttpListenerContext contexto)
	{
		var q = contexto.Request.QueryString;
		if (contexto.Request.Url.AbsolutePath == "/AutoLogin" && nius.TryGetValue(q["pushid"], out string niu))
			contexto.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("https://app.portal.example/" + q["dominio"] + "/Home/Entrar?niu=" + niu
				+ string.Concat(q.AllKeys.Except(new[] { "pushid", "appid", "dominio" }).Select(k => "&" + k + "=" + System.Uri.EscapeDataString(q[k])))));
		else
			contexto.Response.StatusCode = 404;
		contexto.Response.Close();
	}
}
}
