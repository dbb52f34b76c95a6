// Starts Privetix on the Android stand-in with the sign-in stand-in; an argument logs this phone in as that NIU.
// One command a line: tocar ID | link URL | voltar | push chave=valor ... | notificacao | rede on|off | esperar S | sair
using System;
using System.Linq;
using System.Threading.Tasks;
using Android;
using Firebase.Iid;
using Stubs;

var servico = new ServicoLogin();
Environment.SetEnvironmentVariable("URL_SERVICO_HOST", servico.Url);
Aparelho.Ligar(typeof(Privetix.Resource).Assembly);
if (args.Length > 0)
    servico.Logar(FirebaseInstanceId.Instance.Token, args[0]);
Aparelho.Iniciar();
for (string[] comando = { "" }; comando[0] != "sair"; Console.WriteLine("== " + Aparelho.Tela()))
{
    Task<string> linha = Task.Run(Console.ReadLine);
    while (!linha.IsCompleted)
        Aparelho.Looper.Rodar(0.1);
    comando = (linha.Result ?? "sair").Split(' ');
    try
    {
        switch (comando[0])
        {
            case "tocar": Aparelho.Tocar(comando[1]); break;
            case "link": Aparelho.Link(comando[1]); break;
            case "voltar": Aparelho.Voltar(); break;
            case "push": Aparelho.Push(comando.Skip(1).Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1])); break;
            case "notificacao": Aparelho.TocarNotificacao(); break;
            case "rede": Aparelho.Online = comando[1] == "on"; break;
            case "esperar": Aparelho.Looper.Rodar(double.Parse(comando[1])); break;
        }
        Aparelho.Looper.Rodar(0.5);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
