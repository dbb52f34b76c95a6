/*
 * Asks the sign-in service for an automatic login. Offline, it returns SEM_CONEXAO without a
 * request; otherwise it sends a GET with the escaped push id, app id, domain and every push data
 * pair. The result is the response body, SEM_NIU on 404, ERROR_HTTP on other failed statuses, or
 * CATCH followed by an exception message.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace ClassLibraryAndroid.ClassActivity
{
    public class MainLib
    {
        Activity activity;

        public MainLib(Context context, Activity activity)
        {
            this.activity = activity;
        }

        public async Task<string> AutoLogin(string servicehost, string pushid, string appid, string dominio, Bundle pushData)
        {
            if (!new AuxiliarLib(activity).ValidarConexao())
                return ConstantesGlobal.SEM_CONEXAO;

            try
            {
                // A null pushid is sent as empty; a null appid or dominio makes EscapeDataString
                // throw, and the catch turns that into a CATCH result.
                string url = servicehost + "AutoLogin?pushid=" + Uri.EscapeDataString(pushid ?? "") + "&appid=" + Uri.EscapeDataString(appid) + "&dominio=" + Uri.EscapeDataString(dominio);
                // Each push data pair is appended as an escaped query pair, so title=A and
                // pagina=/c add &title=A&pagina=%2Fc.
                if (pushData != null)
                    foreach (string chave in pushData.KeySet())
                        url += "&" + Uri.EscapeDataString(chave) + "=" + Uri.EscapeDataString(pushData.GetString(chave));

                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(url);
                    // A 404 maps to SEM_NIU before the general success check, which sets it apart
                    // from other failed statuses that map to ERROR_HTTP.
                    if (response.StatusCode == HttpStatusCode.NotFound)
                        return ConstantesGlobal.SEM_NIU;
                    if (!response.IsSuccessStatusCode)
                        return ConstantesGlobal.ERROR_HTTP;
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception e)
            {
                // Exceptions come back as a string as well, so callers compare the result with the
                // sentinel constants instead of catching anything.
                return ConstantesGlobal.CATCH + e.Message;
            }
        }
    }
}
