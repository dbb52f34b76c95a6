/*
 * Platform helpers bound to one activity: a plain OK alert, a network check, and handlers that
 * turn a URL into a dialer, a download, a clipboard copy, another app or its store page, or a map
 * location.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Widget;

namespace ClassLibraryAndroid
{
    public class AuxiliarLib
    {
        Activity activity;

        public AuxiliarLib(Activity activity)
        {
            this.activity = activity;
        }

        public void MostrarMensagemOk(string titulo, string mensagem)
        {
            new AlertDialog.Builder(activity).SetTitle(titulo).SetMessage(mensagem).SetPositiveButton("OK", delegate { }).Show();
        }

        /// <summary>
        /// Connected only when an active network exists and reports itself connected; with no
        /// active network the null check gives false.
        /// </summary>
        public bool ValidarConexao()
        {
            NetworkInfo rede = ((ConnectivityManager)activity.GetSystemService(Context.ConnectivityService)).ActiveNetworkInfo;
            return rede != null && rede.IsConnected;
        }

        public void ChamarTelefone(string url)
        {
            activity.StartActivity(new Intent(Intent.ActionDial, Uri.Parse(url)));
        }

        public void ChamarPDF(string url)
        {
            var uri = Uri.Parse(url);
            var request = new DownloadManager.Request(uri);
            // The file keeps the URL's last path segment as its name, so for .../a.pdf?dl=1 the
            // query is dropped and Download/a.pdf is written.
            request.SetDestinationInExternalPublicDir(Android.OS.Environment.DirectoryDownloads, uri.LastPathSegment);
            ((DownloadManager)activity.GetSystemService(Context.DownloadService)).Enqueue(request);
        }

        /// <summary>
        /// Copies only the value of the copy query parameter: for ?copy=8399 the clipboard gets
        /// 8399, then a short toast confirms it.
        /// </summary>
        public void CopiarBoletoUrl(string url)
        {
            ((ClipboardManager)activity.GetSystemService(Context.ClipboardService)).PrimaryClip = ClipData.NewPlainText("boleto", Uri.Parse(url).GetQueryParameter("copy"));
            Toast.MakeText(activity, "Código copiado", ToastLength.Short).Show();
        }

        /// <summary>
        /// Launches the app when the package manager has a launch intent for it; otherwise the null
        /// result falls through to a market link for its store page.
        /// </summary>
        public void ChamarIcondominio()
        {
            activity.StartActivity(activity.PackageManager.GetLaunchIntentForPackage(ConstantesGlobal.ICONDOMINIO)
                ?? new Intent(Intent.ActionView, Uri.Parse("market://details?id=" + ConstantesGlobal.ICONDOMINIO)));
        }

        public void ChamarMaps(string url)
        {
            var uri = Uri.Parse(url);
            // Builds a geo URI from the latitude and longitude query values, so
            // ?latitude=-2&longitude=-4 opens geo:-2,-4.
            activity.StartActivity(new Intent(Intent.ActionView, Uri.Parse("geo:" + uri.GetQueryParameter("latitude") + "," + uri.GetQueryParameter("longitude"))));
        }
    }
}
