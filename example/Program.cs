using System;
using System.IO;
using System.Windows.Forms;

namespace wd190xaml
{
	// Joue le rôle du runtime WinDev : une Form tient lieu de fenêtre WinDev et héberge un champ XAML
	static class Program
	{
		const int WS_CHILD		= 0x40000000;
		const int WS_VISIBLE	= 0x10000000;

		/// <summary>
		/// WPF content needs a single-threaded apartment, so this attribute is required for both
		/// WinForms and the hosted XAML.
		/// </summary>
		[STAThread]
		static void Main(string[] TabArgs)
		{
			Form				clFenetre	= new Form();
			CWPFControlInHwnd	clChamp		= new CWPFControlInHwnd();

			// Pointeur (fictif) sur l'objet privé VOBJ du champ
			IntPtr hPage = clChamp.hCreatePage(clFenetre.Handle, new IntPtr(1), WS_CHILD | WS_VISIBLE, 0, 0, clFenetre.ClientSize.Width, clFenetre.ClientSize.Height);
			Console.WriteLine("hCreatePage : " + hPage);

			// A XAML file given as the first argument replaces the built-in carousel.
			if (TabArgs.Length > 0)
			{
				bool bOk = clChamp.bSetXAMLCode(File.ReadAllText(TabArgs[0]));
				Console.WriteLine("bSetXAMLCode : " + bOk + (bOk ? "" : " : " + clChamp.sGetLastError()));
			}
			else
			{
				Console.WriteLine("bSetCaroussel : " + clChamp.bSetCaroussel());
			}

			Console.WriteLine("bAjouteEvenement : " + clChamp.bAjouteEvenement("BOUTON", "Click"));
			// Couleur WinDev RGB : 0x0000FF est le rouge
			Console.WriteLine("bSetProp Background : " + clChamp.bSetProp("BOUTON", "Background", 0x0000FF));
			Console.WriteLine("bSetProp Text : " + clChamp.bSetProp("SAISIE", "Text", "Bonjour WinDev"));

			// Parameters are pushed before bAppelMethode, which then calls Select with them.
			clChamp.PushParamAvantAppelMethode(0);
			clChamp.PushParamAvantAppelMethode(7);
			Console.WriteLine("bAppelMethode Select : " + clChamp.bAppelMethode("SAISIE", "Select"));
			Console.WriteLine("GetProp SelectedText : " + clChamp.GetProp("SAISIE", "SelectedText"));

			clChamp.SetSize(clFenetre.ClientSize.Width, clFenetre.ClientSize.Height);

			// Term runs when the form closes, before Application.Run returns.
			clFenetre.FormClosed += (clSender, clArgs) => clChamp.Term();
			Application.Run(clFenetre);
		}
	}
}
