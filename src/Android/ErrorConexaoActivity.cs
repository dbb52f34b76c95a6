/*
 * Shows the connection-error screen with a retry button that checks the network again. Offline, it
 * shows a toast and stays; online, it opens the login page when the passed URL is the text
 * "Login", otherwise the web page at that URL.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using ClassLibraryAndroid;

namespace Privetix.ClassActivity
{
    [Activity(Theme = "@style/Theme.NoTitle", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ErrorConexaoActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ErrorConexao);

            string url = Intent.GetStringExtra("URL");
            FindViewById<Button>(Resource.Id.btnTentarNovamente).Click += (e, t) =>
            {
                if (!new AuxiliarLib(this).ValidarConexao())
                    Toast.MakeText(this, GetString(Resource.String.semconexao), ToastLength.Short).Show();
                else
                {
                    if (url == "Login")
                        new Auxiliar(this).ChamarLogin();
                    else
                        new Auxiliar(this).ChamarWebApp(url);
                    // Finishing removes the error screen, so going back from the page just opened
                    // does not return here.
                    this.Finish();
                }
            };
        }
    }
}
