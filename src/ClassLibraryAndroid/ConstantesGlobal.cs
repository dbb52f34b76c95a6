/*
 * Shared constants: the web app host, the service host read from the environment with a fallback,
 * page paths, a package id, and the sentinel strings MainLib returns in place of a response body.
 */
namespace ClassLibraryAndroid
{
    public static class ConstantesGlobal
    {
        /// <summary>
        /// Callers append the domain and then a path, as in host + domain + "/Account/Login".
        /// </summary>
        public const string URL_APP_HOST = "https://app.portal.example/";
        // An AndroidEnvironment setting on a phone.
        public static string URL_SERVICO_HOST => System.Environment.GetEnvironmentVariable("URL_SERVICO_HOST") ?? "https://servico.portal.example/";
        public const string LOGIN = "/Account/Login";
        public const string SOBRE = "/Home/Sobre";
        public const string APPIDCONDOPRO = "condopro";
        public const string ICONDOMINIO = "br.com.icondominio";
        public const string SEM_NIU = "SEM_NIU";
        public const string SEM_CONEXAO = "SEM_CONEXAO";
        /// <summary>
        /// A prefix; the exception message follows it.
        /// </summary>
        public const string CATCH = "CATCH: ";
        public const string ERROR = "Erro";
        public const string ERROR_HTTP = "Falha ao acessar o serviço.";
    }
}
