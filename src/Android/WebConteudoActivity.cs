/*
 * Shows a web page from the "URL" intent extra in a JavaScript-enabled WebView, and MyWebConteudo
 * handles special links natively. Links to the two portal root addresses return to native login,
 * "tel:" links open the dialer, "dl=1" opens a PDF after the storage permission is granted,
 * "copy=" copies a value, and "latitude" opens maps. A "/Home/Index" URL closes the screen. The
 * mostrarProgresso flag shows a loading overlay when navigation starts and hides it on finish or
 * error. The Back key walks WebView history before leaving.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using ClassLibraryAndroid;
using ClassLibraryAndroid.ClassActivity;
using Java.Lang;
using System;
namespace Privetix.ClassActivity
{
    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WebConteudoActivity : Activity
    {
        #region "class MyWebConteudo"
        /// <summary>
        /// Its helpers are created lazily on first callback, since they need the activity passed to
        /// the constructor.
        /// </summary>
        public class MyWebConteudo : WebViewClient
        {
            public Activity contextWebConteudoActivity;
            /// <summary>
            /// True while the loading overlay is shown; it prevents a second overlay from being
            /// created on each redirect.
            /// </summary>
            bool mostrarProgresso = false;
            string urlInicial;
            /// <summary>
            /// Set to 1 once the first page start has stored its URL in urlInicial.
            /// </summary>
            int primeiraVez = 0;

            Auxiliar aux = null;
            AuxiliarLib auxLib = null;

            public MyWebConteudo(Activity contextWebConteudoActivity)
            {
                this.contextWebConteudoActivity = contextWebConteudoActivity;
            }

            /// <summary>
            /// Returns the logo drawable, using Activity.GetDrawable on API 21 and later and
            /// ContextCompat on older versions.
            /// </summary>
            public Drawable imagem(int id)
            {
                Drawable drawable;

                if (Convert.ToInt32(Android.OS.Build.VERSION.Sdk) >= 21)
                {
                    drawable = contextWebConteudoActivity.GetDrawable(Resource.Drawable.logo);
                }
                else
                {
                    drawable = ContextCompat.GetDrawable(contextWebConteudoActivity, Resource.Drawable.logo);
                }
                return drawable;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebConteudoActivity);
                }

                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebConteudoActivity);
                }

                // A portal root address means the web session has returned to its start, so native
                // login is opened and this screen closed.
                if (url.Equals("https://app.portal.example/") || url.Equals("https://m.portal.example/"))
                {
                    view.StopLoading();
                    aux.ChamarLogin();
                    contextWebConteudoActivity.Finish();
                }

                if (mostrarProgresso == false)
                {
                    Drawable drawable = imagem(Resource.Drawable.logo);
                    aux.CriarLoad(drawable, true);
                    aux.CriarLoad(null, true);
                    mostrarProgresso = true;
                }

                // Hands "tel:" links to the dialer. Returning true tells the WebView not to load
                // them, and the overlay is removed.
                if (url.Contains("tel:"))
                {
                    view.StopLoading();
                    auxLib.ChamarTelefone(url);
                    aux.CriarLoad(null, false);
                    mostrarProgresso = false;
                    return true;
                }

                view.LoadUrl(url);

                return false;
            }

            /// <summary>
            /// The checks below are not exclusive, so a URL that matches several markers triggers
            /// each matching action in order.
            /// </summary>
            public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon)
            {
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebConteudoActivity);
                }

                if (auxLib == null)
                {
                    auxLib = new AuxiliarLib(contextWebConteudoActivity);
                }

                if (url.Equals("https://app.portal.example/") || url.Equals("https://m.portal.example/"))
                {
                    view.StopLoading();
                    aux.ChamarLogin();
                    contextWebConteudoActivity.Finish();
                }

                if (primeiraVez == 0)
                {
                    urlInicial = url;
                    primeiraVez = 1;
                }

                // Connectivity is checked before the overlay is shown, so the offline path only
                // needs to clear any existing one.
                if (!auxLib.ValidarConexao())
                {
                    view.StopLoading();
                    aux.ChamarErrorConexao(url);
                    contextWebConteudoActivity.Finish();
                    aux.CriarLoad(null, false);
                    mostrarProgresso = false;

                    return;
                }

                if (mostrarProgresso == false)
                {
                    Drawable drawable = imagem(Resource.Drawable.logo);
                    aux.CriarLoad(drawable, true);
                    aux.CriarLoad(null, true);
                    mostrarProgresso = true;
                }

                // Reaching the home page closes this screen instead of rendering it.
                if (url.Contains("/Home/Index"))
                {
                    aux.CriarLoad(null, false);
                    contextWebConteudoActivity.Finish();
                    view.StopLoading();

                    return;
                }

                if (url.Contains("dl=1"))
                {
                    // Without write permission, the URL is passed as the second array entry and
                    // read back as permissions[1] in OnRequestPermissionsResult.
                    if (ContextCompat.CheckSelfPermission(contextWebConteudoActivity, Android.Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted)
                    {
                        string[] perms = { Android.Manifest.Permission.WriteExternalStorage, url };
                        ActivityCompat.RequestPermissions(contextWebConteudoActivity, perms, 0);
                        return;
                    }
                    else
                    {
                        auxLib.ChamarPDF(url);
                    }
                }

                if (url.Contains("copy="))
                {
                    view.StopLoading();
                    auxLib.CopiarBoletoUrl(url);
                }

                // Sends the WebView to the home page, which closes this screen through the check
                // above, and starts the other app.
                if (url.Contains("chamarapp"))
                {
                    view.LoadUrl("https://app.portal.example/Home/Index");
                    auxLib.ChamarIcondominio();
                }

                if (url.Contains("latitude"))
                {
                    view.StopLoading();
                    auxLib.ChamarMaps(url);
                }

                base.OnPageStarted(view, url, favicon);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                // Hides the overlay once the page finishes loading, so the next navigation can
                // show it again.
                if (mostrarProgresso == true)
                {
                    aux.CriarLoad(null, false);
                    mostrarProgresso = false;
                }

                base.OnPageFinished(view, url);
            }

            /// <summary>
            /// Any load error sends the user to the connection error screen with the failing URL
            /// and closes this activity.
            /// </summary>
            public override void OnReceivedError(WebView view, [GeneratedEnum] ClientError errorCode, string description, string failingUrl)
            {
                if (aux == null)
                {
                    aux = new Auxiliar(contextWebConteudoActivity);
                }

                view.StopLoading();
                aux.ChamarErrorConexao(failingUrl);
                contextWebConteudoActivity.Finish();
                aux.CriarLoad(null, false);
                mostrarProgresso = false;
            }
        }
        #endregion

        WebView webConteudo;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                SetContentView(Resource.Layout.WebConteudoLayout);
                webConteudo = FindViewById<WebView>(Resource.Id.web_conteudo);

                webConteudo.Settings.JavaScriptEnabled = true;
                // Use subclassed WebViewClient to intercept hybrid native calls
                webConteudo.SetWebViewClient(new WebViewClient());
                webConteudo.SetWebViewClient(new MyWebConteudo(this));
                // If the extra is missing, the fallback text is passed to LoadUrl as if it were
                // the URL.
                string url = Intent.GetStringExtra("URL") ?? "Data not available";
                webConteudo.LoadUrl(url);
            }
            catch (Resources.NotFoundException e)
            {
                // Logs a missing resource and then rethrows it, so creation still fails.
                System.Console.WriteLine(e);
                throw;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            AuxiliarLib auxLib = new AuxiliarLib(this);

            switch (requestCode)
            {
                case 0:
                    {
                        // Opens the PDF only if the first permission was granted; request code 0
                        // never reaches the base handler.
                        if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                        {
                            auxLib.ChamarPDF(permissions[1]);
                        }
                        return;
                    }
            }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Back steps through WebView history first, and the default handling runs only when no
            // earlier page exists.
            if (keyCode == Keycode.Back && webConteudo.CanGoBack())
            {
                webConteudo.GoBack();
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }
    }
}
