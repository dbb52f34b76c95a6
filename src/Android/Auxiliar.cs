/*
 * Helper bound to one activity that opens app screens with a URL extra and controls a loading
 * dialog. ChamarLogin builds the login address from the app host, the dominio string resource and
 * the login path, then goes through ChamarWebApp to Chamar like the other openers.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using ClassLibraryAndroid;
using Privetix.ClassActivity;

namespace Privetix
{
    public class Auxiliar
    {
        Activity activity;
        ProgressDialog load;

        public Auxiliar(Activity activity)
        {
            this.activity = activity;
        }

        public void ChamarWebApp(string url)
        {
            Chamar(typeof(WebConteudoActivity), url);
        }

        public void ChamarLogin()
        {
            ChamarWebApp(ConstantesGlobal.URL_APP_HOST + activity.GetString(Resource.String.dominio) + ConstantesGlobal.LOGIN);
        }

        public void ChamarErrorConexao(string url)
        {
            Chamar(typeof(ErrorConexaoActivity), url);
        }

        /// <summary>
        /// A non-null image replaces the stored dialog with a new one; mostrar then shows or
        /// dismisses whichever dialog is stored, so a hide call can pass null and reach the dialog
        /// made earlier.
        /// </summary>
        public void CriarLoad(Drawable imagem, bool mostrar)
        {
            if (imagem != null)
            {
                load = new ProgressDialog(activity);
                load.SetIndeterminateDrawable(imagem);
            }

            if (mostrar)
                load.Show();
            else
                load?.Dismiss();
        }

        /// <summary>
        /// The URL travels under the extra key "URL", which ErrorConexaoActivity reads back.
        /// </summary>
        void Chamar(Type tela, string url)
        {
            Intent intent = new Intent(activity, tela);
            intent.PutExtra("URL", url);
            activity.StartActivity(intent);
        }
    }
}
