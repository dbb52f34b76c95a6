/*
 * Shows a splash screen, then an intro slider that tries to log the user in automatically with a
 * Firebase push token. SplashActivity waits three seconds off the UI thread and then starts
 * SlideMainActivity. SlideMainActivity wires up its buttons, pages and auto-advance timer, then
 * calls AutoLogar. AutoLogar waits briefly for the token and passes it to MainLib.AutoLogin. The
 * string that comes back decides the next step: stay on the slider, show an error, retry, or open
 * the web app and close.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Firebase;
using Firebase.Iid;
using ClassLibraryAndroid.ClassActivity;
using ClassLibraryAndroid;
using Privetix.Adapter;


namespace Privetix.ClassActivity
{
    /// <summary>
    /// NoHistory keeps the splash off the back stack, so Back from the next screen does not return
    /// here.
    /// </summary>
    [Activity(Icon = "@drawable/Icon", Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : Activity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Splash);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The three-second wait runs on a pool thread, so the splash layout stays responsive
            // while it waits.
            Task startupWork = new Task(() =>
            {
                Android.Util.Log.Debug(TAG, "Aguarde 3 segundos");
                Task.Delay(3000).Wait();  // Simulate a bit of startup work.

                Android.Util.Log.Debug(TAG, "Abre a tela Main(login) ou antes login");
            });

            // The continuation is scheduled on the UI thread's context, because StartActivity must
            // run there.
            startupWork.ContinueWith(t =>
            {
                StartActivity(new Intent(Application.Context, typeof(SlideMainActivity)));
            }, TaskScheduler.FromCurrentSynchronizationContext());

            startupWork.Start();
        }
    }

    [Activity(Theme = "@style/Theme.NoTitleFragment", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SlideMainActivity : AppCompatActivity
    {        
        /// <summary>
        /// Intro pager; Pager_LayoutChange reads its current index to choose the caption shown
        /// below it.
        /// </summary>
        ViewPager _pager;

        TextView visualizar;
        TextView texto;
        TextView titulo;

        Button acesso;
        Button sobre;

        Auxiliar aux = null;
        AuxiliarLib auxLib = null;

        string login = "Login";
        string apphost = ConstantesGlobal.URL_APP_HOST;
        string servicehost = ConstantesGlobal.URL_SERVICO_HOST;
        Bundle pushData;

        /// <summary>
        /// Holds the same instance as this; it is passed to MainLib as its activity argument.
        /// </summary>
        Activity slideMainActivity;
        ProgressBar progressBar;
        /// <summary>
        /// Counts the three-second waits AutoLogar spends for a push token, capped at three.
        /// </summary>
        int tentativa = 0;
        /// <summary>
        /// Counts automatic re-runs of AutoLogar after an HTTP or caught error; it is reset to 0
        /// when the error message is shown.
        /// </summary>
        int tentativaAutologin = 0;
        /// <summary>
        /// Firebase token; it stays null when Play Services is unavailable or the token is not yet
        /// issued.
        /// </summary>
        public string pushid = null;

        FirebaseService firebaseService;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.SlideLayout);

            Window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);
            aux = new Auxiliar(this);
            auxLib = new AuxiliarLib(this);
            slideMainActivity = this;

            _pager = FindViewById<ViewPager>(Resource.Id.pager);

            visualizar = FindViewById<TextView>(Resource.Id.txtVisualizar);
            titulo = FindViewById<TextView>(Resource.Id.txtTitulo);
            texto = FindViewById<TextView>(Resource.Id.txtTexto);

            acesso = FindViewById<Button>(Resource.Id.btnAcessar);
            sobre = FindViewById<Button>(Resource.Id.btnSobre);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

            // Push payload forwarded by whoever started this activity; it may be null and is
            // handed to AutoLogin unchanged.
            pushData = Intent.GetBundleExtra("pushData");

            firebaseService = new FirebaseService();
            FirebaseApp.InitializeApp(this);

            // The token is read only when Play Services is present; otherwise pushid stays null
            // and AutoLogar waits out its retries.
            if (IsPlayServicesAvailable())
            {
                firebaseService.OnTokenRefresh();                    
                pushid = FirebaseInstanceId.Instance.Token;
            }

            // Converts 0 dip to pixels, which gives a margin of 0 at any density.
            _pager.PageMargin = (int)TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, 0, Resources.DisplayMetrics);
            _pager.CurrentItem = 0;

            acesso.Click += (e, t) =>
            {
                Acessar();
            };

            sobre.Click += (e, t) =>
            {
                Sobre();
            };

            string[] pages = new string[]{ "Inicio1Fragment", "Inicio2Fragment", "Inicio3Fragment" };
            var adapter = new SliderAdapter(SupportFragmentManager, pages);
            _pager.Adapter = adapter;
            // Keeping all three fragments alive off screen avoids re-creating them as the
            // auto-slider cycles.
            _pager.OffscreenPageLimit = pages.Length;

            _pager.LayoutChange += Pager_LayoutChange;

            #region start autoslider
            Handler handler = new Handler();

            // Each run advances the pager one page with smooth scrolling.
            Action runnable = () =>
            {
                _pager.SetCurrentItem(_pager.CurrentItem + 1, true);
            };

            // Queues 30 advances, one every 5 s: i = 0 posts at 5000 ms, and the last, i = 145000,
            // posts at 150000 ms.
            for (int i = 0; i < 150000; i += 5000)
                handler.PostDelayed(runnable, i + 5000);
            #endregion
            // IsPlayServicesAvailable may already have called Finish, and then no login is
            // attempted.
            if(!this.IsFinishing)
                AutoLogar();
        }

        private void Sobre() {
            string url = ConstantesGlobal.URL_APP_HOST + GetString(Resource.String.dominio) + ConstantesGlobal.SOBRE;
            aux.ChamarWebApp(url);
            this.Finish();
        }

        private void Acessar()
        {
            aux.ChamarLogin();
            this.Finish();
        }

        /// <summary>
        /// async void runs fire-and-forget from OnCreate and from its own retry branches, so
        /// exceptions must be caught inside.
        /// </summary>
        private async void AutoLogar()
        {
            // Waits at most 3 × 3 s = 9 s for the push token, then continues even if pushid is
            // still null.
            while (pushid == null && tentativa < 3)
            {
                // Delay for 3 seconds.
                tentativa++;
                await System.Threading.Tasks.Task.Delay(3000);
            }

            try
            {
                progressBar.Visibility = ViewStates.Visible;
                MainLib mainLib = new MainLib(this, slideMainActivity);

                string url = await mainLib.AutoLogin(servicehost, pushid, ConstantesGlobal.APPIDCONDOPRO, this.GetString(Resource.String.dominio), pushData);

                // SEM_NIU means no automatic login applies: the spinner is hidden and the user
                // stays on the slider.
                if (url == ConstantesGlobal.SEM_NIU)
                {
                    RunOnUiThread(() =>
                    {
                        progressBar.Visibility = ViewStates.Invisible;
                    });
                    return;
                }

                // A null or empty result is shown as an HTTP error without closing the screen.
                if (string.IsNullOrEmpty(url))
                {
                    auxLib.MostrarMensagemOk(ConstantesGlobal.ERROR, ConstantesGlobal.ERROR_HTTP);
                    RunOnUiThread(() =>
                    {
                        progressBar.Visibility = ViewStates.Invisible;
                    });
                }
                else if (url == ConstantesGlobal.SEM_CONEXAO)
                {
                    // No connectivity: the error screen receives "Login" as its target, and this
                    // activity closes.
                    aux.ChamarErrorConexao(login);
                    this.Finish();
                }
                else if (url == ConstantesGlobal.ERROR_HTTP)
                {
                    progressBar.Visibility = ViewStates.Invisible;

                    // Retries while the counter is 0, 1 or 2. After that, a message is shown
                    // instead, as long as the activity is not closing.
                    if (tentativaAutologin <= 2)
                    {
                        AutoLogar();
                        tentativaAutologin++;
                    }
                    else
                    {
                        if (!this.IsFinishing)
                        {
                            auxLib.MostrarMensagemOk(ConstantesGlobal.ERROR, ConstantesGlobal.ERROR_HTTP);
                            tentativaAutologin = 0;
                        }
                    }
                }
                else if (url.Contains(ConstantesGlobal.CATCH))
                {
                    // A result containing the CATCH marker gets the same retry and message
                    // handling as ERROR_HTTP.
                    progressBar.Visibility = ViewStates.Invisible;

                    if (tentativaAutologin <= 2)
                    {
                        AutoLogar();
                        tentativaAutologin++;
                    }
                    else
                    {
                        if (!this.IsFinishing)
                        {
                            auxLib.MostrarMensagemOk(ConstantesGlobal.ERROR, ConstantesGlobal.ERROR_HTTP);
                            tentativaAutologin = 0;
                        }
                    }
                }
                else
                {
                    // Any other string is taken as the web app URL to open, and this activity then
                    // closes.
                    RunOnUiThread(() =>
                    {
                        progressBar.Visibility = ViewStates.Invisible;
                    });

                    aux.ChamarWebApp(url);
                    this.Finish();
                }
            }
            catch (Exception)
            {
                // Any exception during login sends the user to the connection error screen.
                RunOnUiThread(() =>
                {
                    progressBar.Visibility = ViewStates.Invisible;
                });
                aux.ChamarErrorConexao(login);
                this.Finish();
            }
        }
        /// <summary>
        /// Runs on every layout pass of the pager and keeps the title, text and dot indicator in
        /// step with the current page.
        /// </summary>
        void Pager_LayoutChange(object sender, EventArgs e)
        {           
            int i = 0;
            try
            {
                // Maps the page index to one of three captions; for example, index 4 gives 4 % 3 =
                // 1, the second text with "○ ● ○".
                i = _pager.CurrentItem % 3;
                GC.Collect();

                switch (i)
                {
                    case 0:
                        titulo.Text = GetString(Resource.String.title1);
                        texto.Text = GetString(Resource.String.title1text);
                        visualizar.Text = "● ○ ○";
                        break;
                    case 1:
                        titulo.Text = GetString(Resource.String.title2);
                        texto.Text = GetString(Resource.String.title2text);
                        visualizar.Text = "○ ● ○";
                        break;
                    case 2:
                        titulo.Text = GetString(Resource.String.title3);
                        texto.Text = GetString(Resource.String.title3text);
                        visualizar.Text = "○ ○ ●";
                        break;
                }
            }
            catch (System.ArgumentNullException a)
            {
                System.Console.WriteLine(a.Message);
            }
        }

        /// <summary>
        /// Returns true only when the status is Success. A user-resolvable problem is only logged,
        /// while any other failure also closes this activity.
        /// </summary>
        public bool IsPlayServicesAvailable()
        {
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    System.Console.WriteLine(Android.Gms.Common.GoogleApiAvailability.Instance.GetErrorString(resultCode));
                else
                {
                    System.Console.WriteLine("Sorry, this device is not supported");
                    Finish();
                }
                return false;
            }
            else
            {
                System.Console.WriteLine("Google Play Services is available.");
                return true;
            }
        }
    }
}
