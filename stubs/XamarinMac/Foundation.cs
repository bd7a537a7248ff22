// Stand-in for Xamarin.Mac's Foundation: NSObject (with main-thread dispatch), strings, ranges, URLs and the registration attributes.
using System;
using System.Threading;
using AppKit;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name) { Name = name; }
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class OutletAttribute : Attribute
	{
		public OutletAttribute() { }
	}

	public class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector) { Selector = selector; }
		public string Selector { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ActionAttribute : ExportAttribute
	{
		public ActionAttribute(string selector) : base(selector) { }
	}

	public class NSObject : IDisposable
	{
		public NSObject() { }
		public NSObject(IntPtr handle) { Handle = handle; }

		public IntPtr Handle { get; }

		public virtual void AwakeFromNib() { }

		// Queued for the main loop, as AppKit posts it to the main run loop.
		public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

		// Runs inline on the main thread; from another thread it waits until the main loop has run it.
		public void InvokeOnMainThread(Action action) => MainLoop.Send(action);

		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		/// <summary>
		/// Does nothing here, where the real NSObject releases its native object.
		/// </summary>
		protected virtual void Dispose(bool disposing) { }
	}

	public class NSString : NSObject
	{
		readonly string value;
		public NSString() { value = ""; }
		public NSString(string str) { value = str ?? throw new ArgumentNullException(nameof(str)); }
		public override string ToString() => value;
	}

	public struct NSRange
	{
		public nint Location;
		public nint Length;
		public NSRange(nint start, nint len) { Location = start; Length = len; }
	}

	public class NSAttributedString : NSObject
	{
		public NSAttributedString(string str) { Value = str; }
		public string Value { get; }
	}

	public class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString(string str) : base(str) { }
		/// <summary>
		/// Checks the range but records no attribute, where the real class applies it to the
		/// string.
		/// </summary>
		public void AddAttribute(NSString attributeName, NSObject value, NSRange range)
		{
			if (range.Location < 0 || range.Length < 0 || range.Location + range.Length > Value.Length)
				throw new ArgumentOutOfRangeException(nameof(range));
		}
	}

	public class NSUrl : NSObject
	{
		public NSUrl(string urlString)
		{
			AbsoluteString = urlString;
			var uri = new Uri(urlString, UriKind.Absolute);
			Path = uri.IsFile ? uri.LocalPath : uri.AbsolutePath;
		}
		public static NSUrl FromFilename(string path) => new NSUrl(new Uri(System.IO.Path.TrimEndingDirectorySeparator(System.IO.Path.GetFullPath(path))).AbsoluteUri);
		public string AbsoluteString { get; }
		public string Path { get; }
		public override string ToString() => AbsoluteString;
	}

	public class NSNotification : NSObject
	{
		internal NSNotification(string name, NSObject obj) { Name = name; Object = obj; }
		public string Name { get; }
		public NSObject Object { get; }
	}
}
