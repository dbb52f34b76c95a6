using System;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using Privetix;
using Privetix.ClassActivity;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests
{
    static readonly ServicoLogin servico = new();
    const string Portal = "http://app.portal.example/privetix/";

    public AppTests()
    {
        Environment.SetEnvironmentVariable("URL_SERVICO_HOST", servico.Url);
        Aparelho.Ligar(typeof(Resource).Assembly);
    }

    static string Url => Aparelho.Topo.Intent.GetStringExtra("URL");
    static string Texto(int id) => Aparelho.Topo.FindViewById<TextView>(id).Text;
    static void Rodar(double segundos = 0.5) => Aparelho.Looper.Rodar(segundos);

    static void Abrir(Type tela, string url = null)
    {
        var intent = new Intent(Application.Context, tela);
        intent.PutExtra("URL", url);
        Application.Context.StartActivity(intent);
        Rodar();
    }

    static void Link(string url)
    {
        Aparelho.Link(url);
        Rodar(0.1);
    }

    static void Iniciar()
    {
        Aparelho.Iniciar();
        Rodar(3.5);
    }

    [Fact]
    public void StartShowsSplashThenSlider()
    {
        Aparelho.Iniciar();
        Rodar(1);
        Assert.IsType<SplashActivity>(Aparelho.Topo);
        Rodar(2.5);
        Assert.IsType<SlideMainActivity>(Assert.Single(Aparelho.Telas));
    }

    [Fact]
    public void SliderFollowsThePageAndSlidesOn()
    {
        Iniciar();
        Assert.Equal(("Bem-vindo", "● ○ ○"), (Texto(Resource.Id.txtTitulo), Texto(Resource.Id.txtVisualizar)));
        Rodar(5);
        Assert.Equal(("Receba os avisos do condomínio.", "○ ● ○"), (Texto(Resource.Id.txtTexto), Texto(Resource.Id.txtVisualizar)));
        Aparelho.Topo.FindViewById<ViewPager>(Resource.Id.pager).CurrentItem = 3;
        Rodar(0.1);
        Assert.Equal("Bem-vindo", Texto(Resource.Id.txtTitulo));
    }

    [Theory]
    [InlineData("btnAcessar", "Account/Login")]
    [InlineData("btnSobre", "Home/Sobre")]
    public void ButtonsOpenThePortal(string botao, string pagina)
    {
        Iniciar();
        Aparelho.Tocar(botao);
        Rodar();
        Assert.IsType<WebConteudoActivity>(Assert.Single(Aparelho.Telas));
        Assert.Equal(Portal + pagina, Url);
    }

    [Fact]
    public void PushRegistrationNeedsPlayServices()
    {
        Abrir(typeof(SlideMainActivity));
        Assert.Equal(FirebaseInstanceId.Instance.Token, ((SlideMainActivity)Aparelho.Topo).pushid);
        Aparelho.PlayServices = Android.Gms.Common.ConnectionResult.ServiceInvalid;
        Abrir(typeof(SlideMainActivity));
        Assert.Single(Aparelho.Telas);
    }

    [Fact]
    public void AutoLoginOpensThePortalOfALoggedInDevice()
    {
        servico.Logar(FirebaseInstanceId.Instance.Token, "42");
        Iniciar();
        Assert.IsType<WebConteudoActivity>(Assert.Single(Aparelho.Telas));
        Assert.Equal(Portal + "Home/Entrar?niu=42", Url);
    }

    [Fact]
    public void AutoLoginOtherAnswers()
    {
        Abrir(typeof(SlideMainActivity));
        Assert.Equal(ViewStates.Invisible, Aparelho.Topo.FindViewById<ProgressBar>(Resource.Id.progressBar).Visibility);
        Aparelho.Online = false;
        Abrir(typeof(SlideMainActivity));
        Assert.Equal("Login", Url);
        Aparelho.Online = true;
        Environment.SetEnvironmentVariable("URL_SERVICO_HOST", "http://127.0.0.1:9/");
        Abrir(typeof(SlideMainActivity));
        Assert.Single(Aparelho.Mostrado, "[diálogo] Erro: Falha ao acessar o serviço. [OK]");
    }

    [Fact]
    public void PushOpensThePushedPage()
    {
        servico.Logar(FirebaseInstanceId.Instance.Token, "7");
        Aparelho.Push(new Dictionary<string, string> { ["title"] = "Boleto", ["body"] = "Vence hoje", ["pagina"] = "/Boletos" });
        Aparelho.TocarNotificacao();
        Rodar();
        Assert.Equal("[notificação] Boleto: Vence hoje", Aparelho.Mostrado[0]);
        Assert.Equal(Portal + "Home/Entrar?niu=7&title=Boleto&body=Vence%20hoje&pagina=%2FBoletos", Url);
    }

    [Fact]
    public void WebContentShowsLoadingWhileAPageLoads()
    {
        Iniciar();
        Aparelho.Tocar("btnAcessar");
        Rodar();
        Assert.Equal(new[] { "[diálogo] carregando", "[fechado] carregando" }, Aparelho.Mostrado);
    }

    [Fact]
    public void WebContentHandsLinksToThePhone()
    {
        Abrir(typeof(WebConteudoActivity), Portal);
        Aparelho.Conceder = false;
        foreach (string link in new[] { "tel:0800", Portal + "?copy=8399", Portal + "?latitude=-23&longitude=-46", Portal + "a.pdf?dl=1" })
            Link(link);
        Aparelho.Conceder = true;
        Link(Portal + "b.pdf?dl=1");
        Rodar();
        Assert.Equal(new[] { "[intent] android.intent.action.DIAL tel:0800", "[copiado] 8399", "[toast] Código copiado",
            "[intent] android.intent.action.VIEW geo:-23,-46", "[download] " + Portal + "b.pdf?dl=1 -> Download/b.pdf" },
            Aparelho.Mostrado.FindAll(m => !m.Contains("carregando")));
        Aparelho.Voltar();
        Rodar(0.1);
        Assert.EndsWith("a.pdf?dl=1", Aparelho.Tela());
        Link("http://app.portal.example/");
        Assert.Equal(Portal + "Account/Login", Url);
        Aparelho.Falhar(Portal + "x");
        Rodar();
        Assert.IsType<ErrorConexaoActivity>(Assert.Single(Aparelho.Telas));
    }

    [Fact]
    public void ErrorScreenRetriesOnceOnline()
    {
        Aparelho.Online = false;
        Iniciar();
        Aparelho.Tocar("btnTentarNovamente");
        Rodar();
        Assert.Equal("[toast] Sem conexão.", Aparelho.Mostrado[0]);
        Aparelho.Online = true;
        Aparelho.Tocar("btnTentarNovamente");
        Rodar();
        Assert.Equal(Portal + "Account/Login", Url);
    }
}
