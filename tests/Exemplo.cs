// The start (README): a command a line; an argument logs the phone in as that NIU.
using System;
using System.Threading.Tasks;
using Android;
using Firebase.Iid;
using Stubs;

var servico = new ServicoLogin();
Environment.SetEnvironmentVariable("URL_SERVICO_HOST", servico.Url);
Aparelho.Ligar(typeof(Privetix.Resource).Assembly);
if (args.Length > 0)
	servico.Logar(FirebaseInstanceId.Instance.Token, args[0]);
for (string linha = "iniciar"; linha != "sair";)
{
	try { Aparelho.Executar(linha); } catch (Exception e) { Console.WriteLine(e.Message); }
	Console.WriteLine("== " + Aparelho.Tela());
	var leitura = Task.Run(Console.ReadLine);
	// Input is read on another task so the looper keeps running while it waits.
	while (!leitura.IsCompleted)
		Aparelho.Looper.Rodar(0.1);
	// End of input returns null, which quits like "sair".
	linha = leitura.Result ?? "sair";
}
