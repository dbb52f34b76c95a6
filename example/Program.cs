// Starts Privetix on the Android stand-in, with the sign-in stand-in as its service; an argument logs
// this phone in as that NIU first. Commands, one a line: tocar ID | link URL | voltar | push chave=valor ...
// | notificacao | rede on|off | esperar SEGUNDOS | sair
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

for (string linha = ""; linha != "sair"; Console.WriteLine("== " + Aparelho.Tela()))
{
    Task<string> leitura = Task.Run(Console.ReadLine);
    while (!leitura.IsCompleted)
        Aparelho.Looper.Rodar(0.1);
    linha = leitura.Result ?? "sair";
    string valor = linha.Split(' ', 2).Last();
    try
    {
        switch (linha.Split(' ')[0])
        {
            case "tocar": Aparelho.Tocar(valor); break;
            case "link": Aparelho.Link(valor); break;
            case "voltar": Aparelho.Voltar(); break;
            case "push": Aparelho.Push(valor.Split(' ').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1])); break;
            case "notificacao": Aparelho.TocarNotificacao(); break;
            case "rede": Aparelho.Online = valor == "on"; break;
            case "esperar": Aparelho.Looper.Rodar(double.Parse(valor)); break;
        }
        Aparelho.Looper.Rodar(0.5);
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
