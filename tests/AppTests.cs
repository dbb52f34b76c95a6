using System;
using Android;
using Android.Support.V4.View;
using Firebase.Iid;
using Privetix;
using Privetix.ClassActivity;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests
{
    static readonly ServicoLogin servico = new();
    const string Portal = "http://app.portal.example/privetix/", Web = "WebConteudoActivity: " + Portal;

    public AppTests()
    {
        Environment.SetEnvironmentVariable("URL_SERVICO_HOST", servico.Url);
        Aparelho.Ligar(typeof(Resource).Assembly);
    }

    static string Tela(double segundos = 0.5)
    {
        Aparelho.Looper.Rodar(segundos);
        return Aparelho.Tela();
    }

    static string Abrir(Type tela, string url = null)
    {
        Aparelho.Abrir(tela, url);
        return Tela();
    }

    [Fact]
    public void Start()
    {
        Aparelho.Iniciar();
        Assert.Equal("SplashActivity: ", Tela(1));
        Assert.Equal("SlideMainActivity: Bem-vindo | Seu condomínio no celular. | ● ○ ○ | Acessar | Sobre", Tela(2.5));
    }

    [Fact]
    public void Slider()
    {
        Assert.Contains("Avisos | Receba os avisos do condomínio. | ○ ● ○", Abrir(typeof(SlideMainActivity)) + Tela(5));
        Aparelho.Topo.FindViewById<ViewPager>(Resource.Id.pager).CurrentItem = 3;
        Assert.Contains("Bem-vindo", Tela(0.1));
    }

    [Theory, InlineData("btnAcessar", "Account/Login"), InlineData("btnSobre", "Home/Sobre")]
    public void AcessarAndSobre(string botao, string pagina)
    {
        Abrir(typeof(SlideMainActivity));
        Aparelho.Tocar(botao);
        Assert.Equal(Web + pagina, Tela());
        Assert.Single(Aparelho.Telas);
    }

    [Fact]
    public void PushRegistration()
    {
        Abrir(typeof(SlideMainActivity));
        Assert.Equal(FirebaseInstanceId.Instance.Token, ((SlideMainActivity)Aparelho.Topo).pushid);
        Aparelho.PlayServices = Android.Gms.Common.ConnectionResult.ServiceInvalid;
        Assert.Equal("SlideMainActivity", Abrir(typeof(SlideMainActivity)).Split(':')[0]);
    }

    [Fact]
    public void AutoLogin()
    {
        Assert.DoesNotContain("...", Abrir(typeof(SlideMainActivity)));
        servico.Logar(FirebaseInstanceId.Instance.Token, "42");
        Assert.Equal(Web + "Home/Entrar?niu=42", Abrir(typeof(SlideMainActivity)));
        Environment.SetEnvironmentVariable("URL_SERVICO_HOST", "http://127.0.0.1:9/");
        Abrir(typeof(SlideMainActivity));
        Assert.Single(Aparelho.Mostrado, "[diálogo] Erro: Falha ao acessar o serviço. [OK]");
    }

    [Fact]
    public void OpenFromPush()
    {
        servico.Logar(FirebaseInstanceId.Instance.Token, "7");
        Aparelho.Push(new() { ["title"] = "Boleto", ["body"] = "Hoje", ["pagina"] = "/b" });
        Aparelho.TocarNotificacao();
        Assert.Equal(Web + "Home/Entrar?niu=7&title=Boleto&body=Hoje&pagina=%2Fb", Tela());
        Assert.Equal("[notificação] Boleto: Hoje", Aparelho.Mostrado[0]);
    }

    [Fact]
    public void WebContent()
    {
        Abrir(typeof(WebConteudoActivity), Portal);
        Assert.Equal(new[] { "[diálogo] carregando", "[fechado] carregando" }, Aparelho.Mostrado);
        foreach (string link in new[] { "tel:0800", Portal + "?copy=8399", Portal + "?latitude=-2&longitude=-4", Portal + "a.pdf?dl=1" })
        {
            Aparelho.Link(link);
            Tela(0.1);
        }
        Assert.Equal(new[] { "[intent] android.intent.action.DIAL tel:0800", "[copiado] 8399",
            "[toast] Código copiado", "[intent] android.intent.action.VIEW geo:-2,-4", "[download] " + Portal + "a.pdf?dl=1 -> Download/a.pdf" },
            Aparelho.Mostrado.FindAll(m => !m.EndsWith("carregando")));
        Aparelho.Voltar();
        Assert.Equal(Web, Tela());
        Aparelho.Link("http://app.portal.example/");
        Assert.Equal(Web + "Account/Login", Tela());
        Aparelho.Falhar(Portal);
        Assert.StartsWith("ErrorConexaoActivity", Tela());
    }

    [Fact]
    public void ErrorScreen()
    {
        Aparelho.Online = false;
        Abrir(typeof(SlideMainActivity));
        Aparelho.Tocar("btnTentarNovamente");
        Assert.Equal("ErrorConexaoActivity: Sem conexão. | Tentar novamente", Tela());
        Assert.Equal("[toast] Sem conexão.", Aparelho.Mostrado[0]);
        Aparelho.Online = true;
        Aparelho.Tocar("btnTentarNovamente");
        Assert.Equal(Web + "Account/Login", Tela());
    }
}
