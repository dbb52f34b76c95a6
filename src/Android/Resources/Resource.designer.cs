// Written by hand in the form aapt generates.

namespace Privetix
{
	public partial class Resource
	{
		public partial class Drawable
		{
			public const int Icon = 0x7f020000;
			public const int logo = 0x7f020001;
		}

		public partial class Id
		{
			public const int btnAcessar = 0x7f050000;
			public const int btnSobre = 0x7f050001;
			public const int btnTentarNovamente = 0x7f050002;
			public const int pager = 0x7f050003;
			public const int progressBar = 0x7f050004;
			public const int txtTexto = 0x7f050005;
			public const int txtTitulo = 0x7f050006;
			public const int txtVisualizar = 0x7f050007;
			public const int web_conteudo = 0x7f050008;
		}

		public partial class Layout
		{
			public const int ErrorConexao = 0x7f030000;
			public const int Inicio1 = 0x7f030001;
			public const int Inicio2 = 0x7f030002;
			public const int Inicio3 = 0x7f030003;
			public const int SlideLayout = 0x7f030004;
			public const int Splash = 0x7f030005;
			public const int WebConteudoLayout = 0x7f030006;
		}

		public partial class String
		{
			public const int acessar = 0x7f040000;
			public const int dominio = 0x7f040001;
			public const int semconexao = 0x7f040002;
			public const int sobre = 0x7f040003;
			public const int tentarnovamente = 0x7f040004;
			public const int title1 = 0x7f040005;
			public const int title1text = 0x7f040006;
			public const int title2 = 0x7f040007;
			public const int title2text = 0x7f040008;
			public const int title3 = 0x7f040009;
			public const int title3text = 0x7f04000a;
		}
	}
}
