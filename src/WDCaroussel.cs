using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace wd190xaml
{
	// Carrousel : les fils sont répartis régulièrement sur une ellipse,
	// celui de devant en grand et au-dessus, ceux de derrière plus petits et dessous
	public class WDCaroussel : Panel
	{
		#region Mise en page
		protected override Size MeasureOverride(Size clTailleDispo)
		{
			foreach (UIElement clFils in InternalChildren)
			{
				clFils.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			}
			Size clTailleFils = _clTailleMaxFils();

			// Place pour le plus grand fils de chaque côté de l'ellipse
			return new Size(clTailleFils.Width * 3, clTailleFils.Height * 2);
		}

		protected override Size ArrangeOverride(Size clTailleFinale)
		{
			Size	clTailleFils	= _clTailleMaxFils();
			// The radius keeps half of the largest child inside each edge. Max stops it going
			// negative when space is short.
			double	dRayonX			= Math.Max(0, clTailleFinale.Width - clTailleFils.Width) / 2;
			double	dRayonY			= Math.Max(0, clTailleFinale.Height - clTailleFils.Height) / 2;
			int		nNbFils			= InternalChildren.Count;

			for (int i = 0; i < nNbFils; i++)
			{
				UIElement	clFils		= InternalChildren[i];
				// With no children the loop never runs, so there is no division by zero.
				double		dAngle		= 2 * Math.PI * i / nNbFils;
				// Profondeur : 1 devant (en bas de l'ellipse), 0 derrière
				double		dProfondeur	= (1 + Math.Cos(dAngle)) / 2;
				// Scale runs from 0.5 behind to 1 in front. With four children, depth is 1, 0.5,
				// 0, 0.5 and scale is 1, 0.75, 0.5, 0.75.
				double		dEchelle	= 0.5 + 0.5 * dProfondeur;

				// Depth is mapped to 0..1000 so the front child draws above the others.
				Panel.SetZIndex(clFils, (int) (dProfondeur * 1000));
				// Scaling about the centre keeps each child centred on its point of the ellipse.
				clFils.RenderTransformOrigin	= new Point(0.5, 0.5);
				clFils.RenderTransform			= new ScaleTransform(dEchelle, dEchelle);

				double dX = clTailleFinale.Width / 2 + dRayonX * Math.Sin(dAngle) - clFils.DesiredSize.Width / 2;
				double dY = clTailleFinale.Height / 2 + dRayonY * Math.Cos(dAngle) - clFils.DesiredSize.Height / 2;
				clFils.Arrange(new Rect(new Point(dX, dY), clFils.DesiredSize));
			}

			return clTailleFinale;
		}
		#endregion

		#region Méthodes privées
		// Taille souhaitée du plus grand fils
		private Size _clTailleMaxFils()
		{
			Size clTaille = new Size(0, 0);
			foreach (UIElement clFils in InternalChildren)
			{
				clTaille.Width	= Math.Max(clTaille.Width, clFils.DesiredSize.Width);
				clTaille.Height	= Math.Max(clTaille.Height, clFils.DesiredSize.Height);
			}
			return clTaille;
		}
		#endregion
	}
}
