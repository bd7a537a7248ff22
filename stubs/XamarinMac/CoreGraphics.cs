// Stand-in for Xamarin.Mac's CoreGraphics geometry: plain CGRect and CGSize values.
namespace CoreGraphics
{
	public struct CGSize
	{
		public double Width, Height;
		public CGSize(double width, double height) { Width = width; Height = height; }
	}

	public struct CGRect
	{
		public double X, Y, Width, Height;
		public CGRect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
		public CGSize Size => new CGSize(Width, Height);
	}
}
