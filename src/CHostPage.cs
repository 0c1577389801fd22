/*
 * Hosts WPF content in a Grid whose one child can be swapped, and lets native code reach that
 * content's elements by Name. It sets and reads their properties through TypeDescriptor, calls
 * their methods through reflection, and subscribes their events so that each firing is reported
 * through a native callback. Every lookup walks the logical tree from this Grid, so only content
 * added as its child is found. The native pointer and the process bitness fixed at construction
 * decide what each callback receives and which entry point is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Reflection;

using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Markup;

using System.Windows.Interop;



namespace wd190xaml
{
	public class CHostPage : System.Windows.Controls.Grid
	{
		#region Imports

		/// <summary>
		/// The same export is declared for a 32-bit and a 64-bit library, and m_bMode64Bits picks
		/// which one is called.
		/// </summary>
		[DllImport("wd190obj.dll", EntryPoint = "onXAMLEvent", CharSet = CharSet.Unicode)]
		extern private static void onXAMLEvent(System.IntPtr pChamp, [MarshalAs(UnmanagedType.LPWStr)] String pszChampSource, [MarshalAs(UnmanagedType.LPWStr)] String pszNomEvent);

		[DllImport("wd190obj64.dll", EntryPoint = "onXAMLEvent", CharSet = CharSet.Unicode)]
		extern private static void onXAMLEvent64(System.IntPtr pChamp, [MarshalAs(UnmanagedType.LPWStr)] String pszChampSource, [MarshalAs(UnmanagedType.LPWStr)] String pszNomEvent);
		#endregion

		#region attributs
		/// <summary>
		/// This opaque native pointer is never dereferenced here; it is handed back as the first
		/// argument of every event callback.
		/// </summary>
		private System.IntPtr	m_pPrivateObjPrj;

		private Int32			m_nLastError;
		private String			m_sLastErrorMessage;

		private bool			m_bMode64Bits;

		#endregion

		#region Constructeur
		public CHostPage(System.IntPtr pPrivateObjPrj)
		{
			m_pPrivateObjPrj	= pPrivateObjPrj;

			// Marshal.SizeOf of an IntPtr is the pointer size of the running process: 8 in a
			// 64-bit process and 4 otherwise.
			if (Marshal.SizeOf(pPrivateObjPrj) == 8)
			{
				m_bMode64Bits = true;
			}
		}
		#endregion

		#region Méthodes publiques
		public void ChangeFils(System.Windows.UIElement clElement)
		{
			// Clearing first leaves exactly one child, so later name lookups resolve in the newest
			// content only.
			Children.Clear();
			Children.Add(clElement);
		}

		public bool bAjouteEvenement(string sNomChamp, string sNomEvent)
		{
			try
			{
				FrameworkElement clElementXaml = LogicalTreeHelper.FindLogicalNode(this, sNomChamp) as FrameworkElement;
				if (clElementXaml == null)
				{
					_SetLastError(nNUMERR.PROPNONTROUVE);
					return false;
				}

				EventDescriptorCollection	clColEvents	= TypeDescriptor.GetEvents(clElementXaml);
				EventDescriptor				clEventD	= clColEvents.Find(sNomEvent, true);
				if (clEventD == null)
				{
					return false;
				}

				// Key events get an explicitly built KeyEventHandler. Other event types get a
				// delegate of the event's own type bound to _onWPFEvent, which works because its
				// (object, RoutedEventArgs) parameters accept the more specific argument types of
				// those handlers.
				if (clEventD.EventType.ToString().Equals("System.Windows.Input.KeyEventHandler"))
				{
					clEventD.AddEventHandler(clElementXaml, new System.Windows.Input.KeyEventHandler(_onWPFEvent));
				}
				else
				{
					// Délégué du type de l'événement (MouseButtonEventHandler, TextChangedEventHandler...)
					clEventD.AddEventHandler(clElementXaml, Delegate.CreateDelegate(clEventD.EventType, this, new System.Windows.RoutedEventHandler(_onWPFEvent).Method));
				}

				return true;
			}
			catch (Exception e)
			{
				XASSERT(false, e.Message);
				_SetLastError(nNUMERR.METHODEEXECPTION, e.Message);
				return false;
			}
		}

		public bool bSetPropriete(string sNomChamp, string sNomProp, Object clValeur)
		{
			FrameworkElement clElementXaml = LogicalTreeHelper.FindLogicalNode(this, sNomChamp) as FrameworkElement;
			if (clElementXaml == null)
			{
				_SetLastError(nNUMERR.CHAMPNONTROUVE);
				return false;
			}

			PropertyDescriptorCollection	clColProp	= TypeDescriptor.GetProperties(clElementXaml);
			PropertyDescriptor				clPropD		= clColProp.Find(sNomProp, true);
			if (clPropD == null)
			{
				_SetLastError(nNUMERR.CHAMPNONTROUVE);
				return false;
			}

			object	clValConverti;
			// An int given for a Brush property is read as a packed colour with red in the low
			// byte. For example, 0x0000FF gives red 255, green 0 and blue 0, and -1 clears the
			// brush by setting null.
			if ((clPropD.Converter is System.Windows.Media.BrushConverter) && (clValeur is int))
			{
				int nRGB = (int) clValeur;
				if (nRGB == -1)
				{
					clValConverti = null;
				}
				else
				{
					byte nRouge = (byte) ((nRGB & 0x000000FF) >> 0);
					byte nVert = (byte) ((nRGB & 0x0000FF00) >> 8);
					byte nBleu = (byte) ((nRGB & 0x00FF0000) >> 16);

					clValConverti = new SolidColorBrush(Color.FromRgb(nRouge, nVert, nBleu));
				}
			}
			else
				if (clPropD.PropertyType == clValeur.GetType())
				{
					clValConverti = clValeur;
				}
				else
				{
					clValConverti = clPropD.Converter.ConvertFrom(clValeur);
				}

			clPropD.SetValue(clElementXaml, clValConverti);

			return true;
		}

		public Object GetPropriete(string sNomChamp, string sNomProp)
		{
			FrameworkElement clElementXaml = LogicalTreeHelper.FindLogicalNode(this, sNomChamp) as FrameworkElement;
			if (clElementXaml == null)
			{
				_SetLastError(nNUMERR.CHAMPNONTROUVE, sNomChamp);
				// An empty string is returned rather than null when the lookup fails, so a caller
				// cannot tell this case from a property whose value is an empty string.
				return "";
			}

			PropertyDescriptorCollection	clColProp	= TypeDescriptor.GetProperties(clElementXaml);
			PropertyDescriptor				clPropD		= clColProp.Find(sNomProp, true);
			if (clPropD == null)
			{
				_SetLastError(nNUMERR.PROPNONTROUVE, sNomProp);
				return "";
			}

			return clPropD.GetValue(clElementXaml);
		}

		public bool bAppelMethode(string sNomChamp, string sNomMethode, Object[] TabParametres)
		{
			FrameworkElement clElementXaml = LogicalTreeHelper.FindLogicalNode(this, sNomChamp) as FrameworkElement;
			if (clElementXaml == null)
			{
				_SetLastError(nNUMERR.CHAMPNONTROUVE);
				return false;
			}

			// The runtime types of the arguments must match a public overload exactly. Arguments
			// {5} look up a method taking one Int32, and null arguments look up a parameterless
			// one.
			Type  clType = clElementXaml.GetType();

			// Choix de la surcharge selon le type des paramètres
			MethodInfo clMethodInfo	=	clType.GetMethod(sNomMethode, (TabParametres == null) ? Type.EmptyTypes : Type.GetTypeArray(TabParametres));
			if (clMethodInfo == null)
			{
				_SetLastError(nNUMERR.METHODENONTROUVE);
				return false;
			}

			try
			{
				if ((TabParametres == null) || (TabParametres.Length == 0))
				{
					clMethodInfo.Invoke(clElementXaml, null);
				}
				else
				{
					clMethodInfo.Invoke(clElementXaml, TabParametres);
				}
			}
			catch (Exception E)
			{
				_SetLastError(nNUMERR.METHODEEXECPTION, E.Message);
				XASSERT(false, E.Message);
				return false;
			}

			return true;
		}
		#endregion

		#region Gestion des événements
		protected void _onWPFEvent(object clSender, RoutedEventArgs clArgs)
		{
			// Any exception is swallowed here, including one from a sender that is not a
			// FrameworkElement, so nothing propagates back into WPF event routing.
			try
			{
				FrameworkElement clElement = clSender as FrameworkElement;

				string sNomChamp = clElement.Name;
				// The name reported is the routed event's own name taken from the arguments, not
				// the name used when subscribing.
				string sEventName = clArgs.RoutedEvent.Name;

				if (m_bMode64Bits)
				{
					onXAMLEvent64(m_pPrivateObjPrj, sNomChamp, sEventName);
				}
				else
				{
					onXAMLEvent(m_pPrivateObjPrj, sNomChamp, sEventName);
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
		#region Méthodes privées
		/// <summary>
		/// Reports an event to native code as if clChamp had raised it, using the caller's event
		/// name.
		/// </summary>
		public void SimuleXAMLEvent(FrameworkElement clChamp, string sNomEvent)
		{
			XASSERT(true);

			string sNomChamp = clChamp.Name;

			if (m_bMode64Bits)
			{
				onXAMLEvent64(m_pPrivateObjPrj, sNomChamp, sNomEvent);
			}
			else
			{
				onXAMLEvent(m_pPrivateObjPrj, sNomChamp, sNomEvent);
			}
		}

		/// <summary>
		/// Records an error code with an empty message; the overload below also keeps extra text.
		/// </summary>
		private void _SetLastError(nNUMERR nNumErr)
		{
			m_nLastError		= (int) nNumErr;
			m_sLastErrorMessage = "";
		}

		private void _SetLastError(nNUMERR nNumErr, String sMoreInfo)
		{
			m_nLastError		= (int) nNumErr;
			m_sLastErrorMessage = sMoreInfo;
		}


		private static void XASSERT(bool bCondition)
		{
		}

		private static void XASSERT(bool bCondition, String sMessage)
		{
		}
		#endregion
	}
}
