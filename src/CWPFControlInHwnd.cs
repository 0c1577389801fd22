/*
 * Owns a Win32 child window that hosts a CHostPage and exposes flat calls to native code. The
 * window is created first; content is then loaded from a XAML string or as a fixed carousel, after
 * which events are wired, properties set or read, and methods called by element name. The content,
 * size, event, property and method calls check m_bCree, so if they run before hCreatePage or after
 * Term they return false, an empty string or nothing. Method arguments are queued one at a time
 * and consumed by the next bAppelMethode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;

using System.Windows.Interop;
using System.IO;

namespace wd190xaml
{
	public class CWPFControlInHwnd
	{
		// Attributs
		CHostPage	m_clHostedPage;
		HwndSource	m_clHwndSource;

		string		m_czLastError;

		bool		m_bCree;

		object[]	m_clTabParametres;

		#region Constructeur
		public CWPFControlInHwnd()
		{
			m_bCree = false;
		}
		#endregion

		#region Méthodes publiques

		// Instanciation wdXAML de la page hébergée
		public System.IntPtr hCreatePage(System.IntPtr hParent,			// Fenetre parent
										 System.IntPtr pChampOBJ,		// Pointeur sur l'objet prive VOBJ lié a ce controle XAML
										 int dwStyle,						// Style HWND
										 int nX, int nY, int nWidth, int nHeight)	// Position
		{
			XASSERT(m_bCree == false);

			// The child window takes the caller's parent, style and position. The host page
			// becomes its root visual, so the returned handle shows whatever content is loaded
			// later.
			HwndSourceParameters HostParam	= new HwndSourceParameters("WPF2WDHwndWrapper");
			HostParam.PositionX				= nX;
			HostParam.PositionY				= nY;
			HostParam.Height				= nHeight;
			HostParam.Width					= nWidth;
			HostParam.ParentWindow			= hParent;
			HostParam.WindowStyle			= dwStyle;

			m_clHwndSource = new HwndSource(HostParam);

			m_clHostedPage = new CHostPage(pChampOBJ);

			m_clHwndSource.RootVisual = m_clHostedPage;

			IntPtr hHwd = m_clHwndSource.Handle;
			m_bCree = true;
			
			return hHwd;
		}

		public string sGetLastError()
		{
			return m_czLastError;
		}

		// Chargement XAML via chaine de caracteres
		public bool bSetXAMLCode(String czXAMLText)
		{
			XASSERT(m_bCree);

			if (m_bCree == false)
			{
				return false;
			}

			_RAZError();

			// The text is written through a StreamWriter with its default UTF-8 encoding, and the
			// stream is rewound to 0 because XamlReader.Load reads from the current position.
			MemoryStream clStream	= new MemoryStream();
			StreamWriter clWriter	= new StreamWriter(clStream);
			clWriter.Write(czXAMLText);
			clWriter.Flush();
			clStream.Flush();
			clStream.Position = 0;

			try
			{
				// A root that is not a UIElement makes the cast throw; the general catch turns
				// this into false and keeps the message.
				System.Windows.UIElement	clWPFObjet	= (System.Windows.UIElement) XamlReader.Load(clStream);

				if (clWPFObjet == null)
				{
					return false;
				}
				m_clHostedPage.ChangeFils(clWPFObjet);
			}
			catch (XamlParseException e)
			{
				m_czLastError = e.Message;
				return false;
			}
			catch (Exception e)
			{
				m_czLastError = e.Message;
				return false;
			}

			return true;
		}

		public bool bSetCaroussel()
		{
			XASSERT(m_bCree);

			if (m_bCree == false)
			{
				return false;
			}

			_RAZError();

			try
			{
				WDCaroussel	clCaroussel = new WDCaroussel();
				m_clHostedPage.ChangeFils(clCaroussel);

			}
			catch (Exception e)
			{
				m_czLastError = e.Message;
				return false;
			}

			return true;
		}

		// Liberation des ressources locales
		public void Term()
		{
			if (m_clHostedPage != null)
			{
				m_clHostedPage = null;
			}

			if (m_clHwndSource != null)
			{
				m_clHwndSource = null;
			}

			m_bCree = false;
		}

		public void SetSize(int nLargeur, int nHauteur)
		{
			XASSERT(m_bCree);

			if (m_bCree == false)
			{
				return;
			}

			// With size-to-content on both axes, the window follows the explicit Width and Height
			// set on the page next.
			m_clHwndSource.SizeToContent = SizeToContent.WidthAndHeight;

			m_clHostedPage.Width = nLargeur;
			m_clHostedPage.Height = nHauteur;
		}

		// Ajoute la gestion d'un événement pour un objet XAML
		public bool bAjouteEvenement(string sNomChamp, string sNomEvent)
		{
			XASSERT(m_bCree);
			if (m_bCree == false)
			{
				return false;
			}

			XASSERT(m_clHostedPage != null);
			return m_clHostedPage.bAjouteEvenement(sNomChamp, sNomEvent);
		}

		// Paramétrage d'une propriété d'un objet XAML
		public bool bSetProp(string sNomChamp, string sNomProp, Object Valeur)
		{
			XASSERT(m_bCree);
			if (m_bCree == false)
			{
				return false;
			}

			XASSERT(m_clHostedPage != null);

			try
			{
				return m_clHostedPage.bSetPropriete(sNomChamp, sNomProp, Valeur);
			}
			catch (Exception e)
			{
				m_czLastError = e.Message;
				return false;
			}
		}

		public string GetProp(string sNomChamp, string sNomProp)
		{
			XASSERT(m_bCree);
			if (m_bCree == false)
			{
				return "";
			}

			XASSERT(m_clHostedPage != null);

			try
			{
				// A property whose value is null makes ToString throw, so the catch returns null
				// and stores the message.
				return m_clHostedPage.GetPropriete(sNomChamp, sNomProp).ToString();
			}
			catch (Exception e)
			{
				m_czLastError = e.Message;
				return null;
			}
		}

		// Execution d'une méthode pour un objet XAML
		public void PushParamAvantAppelMethode(Object Parametres)
		{
			// Each push copies the queue into an array one longer, which keeps call order: pushing
			// 3 then "a" yields {3, "a"}.
			if (m_clTabParametres == null)
			{
				m_clTabParametres = new object[] { Parametres };
			}
			else
			{
				Int32 nNbParam = m_clTabParametres.Length;
				Object[] TabTempo = new object[nNbParam + 1];
				m_clTabParametres.CopyTo(TabTempo,0);
				TabTempo[nNbParam] = Parametres;
				m_clTabParametres = TabTempo;
			}
		}

		public bool bAppelMethode(string sNomChamp, string sNomMethode)
		{
			XASSERT(m_bCree);
			if (m_bCree == false)
			{
				m_clTabParametres = null;
				return false;
			}

			XASSERT(m_clHostedPage != null);
			bool bOk = m_clHostedPage.bAppelMethode(sNomChamp, sNomMethode, m_clTabParametres);
			// The queue is cleared after every call, whether it succeeded or not, so each call
			// starts from an empty argument list.
			m_clTabParametres = null;
			return bOk;
		}
		#endregion

		#region Méthodes privées
		// Effacement du message d'erreur
		private void _RAZError()
		{
			// Only bSetXAMLCode and bSetCaroussel reset the message, so other calls can leave an
			// older message visible.
			m_czLastError = "";
		}

		// Traitement des XASSERT()....
		private static void XASSERT(bool bCondition)
		{

		}

		private static void XASSERT(bool bCondition, String sMessage)
		{
		}
		#endregion
	}
}
