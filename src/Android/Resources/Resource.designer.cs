// In place of the file aapt generates.
namespace Privetix
{
	public class Resource
	{
		public class Drawable { public const int Icon = 0x7f020000, logo = 0x7f020001; }
		public class Id { public const int btnAcessar = 0x7f050000, btnSobre = 0x7f050001, btnTentarNovamente = 0x7f050002, pager = 0x7f050003, progressBar = 0x7f050004, txtTexto = 0x7f050005, txtTitulo = 0x7f050006, txtVisualizar = 0x7f050007, web_conteudo = 0x7f050008; }
		public class Layout { public const int ErrorConexao = 0x7f030000, Inicio1 = 0x7f030001, Inicio2 = 0x7f030002, Inicio3 = 0x7f030003, SlideLayout = 0x7f030004, Splash = 0x7f030005, WebConteudoLayout = 0x7f030006; }
		public class String { public const int acessar = 0x7f040000, dominio = 0x7f040001, semconexao = 0x7f040002, sobre = 0x7f040003, tentarnovamente = 0x7f040004, title1 = 0x7f040005, title1text = 0x7f040006, title2 = 0x7f040007, title2text = 0x7f040008, title3 = 0x7f040009, title3text = 0x7f04000a; }
	}
}
