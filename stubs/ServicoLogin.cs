// Stand-in for the sign-in service behind URL_SERVICO_HOST: GET /AutoLogin on 127.0.0.1 answers
// the portal URL of the user whose device (pushid) logged in, carrying the other query values on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public class ServicoLogin
    {
        readonly Dictionary<string, string> nius = new();
        readonly HttpListener listener = new();
        public string Url { get; }

        public ServicoLogin()
        {
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)porta.LocalEndpoint).Port + "/";
            porta.Stop();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                    Responder(await listener.GetContextAsync());
            });
        }

        public void Logar(string pushid, string niu) => nius[pushid] = niu;

        void Responder(HttpListenerContext contexto)
        {
            var q = contexto.Request.QueryString;
            string niu = null;
            contexto.Response.StatusCode = new[] { q["appid"], q["dominio"] }.Any(string.IsNullOrEmpty) ? 400
                : contexto.Request.Url.AbsolutePath != "/AutoLogin" || !nius.TryGetValue(q["pushid"] ?? "", out niu) ? 404 : 200;
            if (niu != null)
                contexto.Response.OutputStream.Write(Encoding.UTF8.GetBytes("http://app.portal.example/" + q["dominio"] + "/Home/Entrar?niu=" + niu
                    + string.Concat(q.AllKeys.Except(new[] { "pushid", "appid", "dominio" }).Select(k => "&" + k + "=" + Uri.EscapeDataString(q[k])))));
            contexto.Response.Close();
        }
    }
}
