/*
 * Drives the app through scripted runs on the simulated phone. Each case may first give the login
 * service a niu for this run's push token, then runs its semicolon-separated commands one by one,
 * and finally checks that the expected text appears in the log of everything shown followed by the
 * final screen line.
 */
using System;
using Android;
using Firebase.Iid;
using Privetix;
using Stubs;
using Xunit;

public class AppTests
{
	/// <summary>
	/// One local login service on a random port from 20000 to 59999 serves every case.
	/// </summary>
	static readonly ServicoLogin servico = new();
	/// <summary>
	/// Web and Erro begin with a newline, so they match the screen line written after the log;
	/// Slide, Pagina and Offline end with a semicolon so that more commands can follow them.
	/// </summary>
	const string Portal = "https://app.portal.example/privetix/", Web = "\nWebConteudoActivity: " + Portal, Slide = "abrir SlideMainActivity;",
		Pagina = "abrir WebConteudoActivity " + Portal + ";", Offline = "rede off;" + Slide, Erro = "\nErrorConexaoActivity: Sem conexão. | Tentar novamente";

	/// <summary>
	/// xUnit builds a new instance for each case, so every case resets the service host and powers
	/// the phone on afresh, with no screens, log, permissions or token.
	/// </summary>
	public AppTests()
	{
		Environment.SetEnvironmentVariable("URL_SERVICO_HOST", servico.Url);
		Aparelho.Ligar(typeof(Resource).Assembly);
	}

	[Theory]
	[InlineData(null, "iniciar;esperar 2.6", "\nSlideMainActivity: Bem-vindo")]
	[InlineData(null, Slide + "esperar 4.6", "Avisos | Receba os avisos do condomínio. | ○ ● ○")]
	[InlineData(null, Slide + "esperar 14.6", "Bem-vindo")]
	[InlineData(null, Slide + "tocar btnAcessar", Web + "Account/Login\n")]
	[InlineData(null, Slide + "tocar btnSobre", Web + "Home/Sobre\n")]
	[InlineData("5", Slide, Web + "Home/Entrar?niu=5\n")]
	[InlineData(null, Slide, "● ○ ○ | Acessar")]
	[InlineData("fora", Slide, "|[diálogo] Erro: Falha ao acessar o serviço. [OK]\n")]
	[InlineData(null, "playservices 9;" + Slide, "(fechado)")]
	[InlineData("7", "push title=A body=B pagina=/c;notificacao", "[notificação] A: B\n[diálogo] carregando\n[fechado] carregando" + Web + "Home/Entrar?niu=7&title=A&body=B&pagina=%2Fc\n")]
	[InlineData(null, Pagina, "[diálogo] carregando\n[fechado] carregando" + Web + "\n")]
	[InlineData(null, Pagina + "link tel:0800;link ?copy=8399;link ?latitude=-2&longitude=-4",
		"DIAL tel:0800\n[diálogo] carregando\n[copiado] 8399\n[toast] Código copiado\n[intent] android.intent.action.VIEW geo:-2,-4")]
	[InlineData(null, Pagina + "link " + Portal + "a.pdf?dl=1", "Download/a.pdf")]
	[InlineData(null, Pagina + "link b;voltar", Web + "\n")]
	[InlineData(null, Pagina + "link https://app.portal.example/", Web + "Account/Login\n")]
	[InlineData(null, Pagina + "falhar b", Erro)]
	[InlineData(null, Offline + "tocar btnTentarNovamente", "[toast] Sem conexão." + Erro)]
	[InlineData(null, Offline + "rede on;tocar btnTentarNovamente", Web + "Account/Login\n")]
	public void Roteiros(string niu, string comandos, string esperado)
	{
		// "fora" points the service host at another address, and that case expects the ERROR_HTTP
		// dialog; any other non-null value is registered as the niu for the token the phone
		// reports.
		if (niu == "fora")
			Environment.SetEnvironmentVariable("URL_SERVICO_HOST", "http://127.0.0.1:9/");
		else if (niu != null)
			servico.Logar(FirebaseInstanceId.Instance.Token, niu);
		foreach (string comando in comandos.Split(';'))
			Aparelho.Executar(comando);
		// The leading bar lets a case match the very start of the log, and the trailing newline
		// lets it match the end of the screen line.
		Assert.Contains(esperado, "|" + string.Join("\n", Aparelho.Mostrado) + "\n" + Aparelho.Tela() + "\n");
	}
}
