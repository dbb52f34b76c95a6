// Stand-in for the sign-in service behind URL_SERVICO_HOST: GET /AutoLogin on 127.0.0.1 answers the portal
// URL of the user whose device (pushid) logged in, carrying the other query values on; 404 for any other.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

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
			if (contexto.Request.Url.AbsolutePath == "/AutoLogin" && nius.TryGetValue(q["pushid"] ?? "", out string niu))
				contexto.Response.OutputStream.Write(Encoding.UTF8.GetBytes("http://app.portal.example/" + q["dominio"] + "/Home/Entrar?niu=" + niu
					+ string.Concat(q.AllKeys.Except(new[] { "pushid", "appid", "dominio" }).Select(k => "&" + k + "=" + Uri.EscapeDataString(q[k])))));
			else
				contexto.Response.StatusCode = 404;
			contexto.Response.Close();
		}
	}
}
