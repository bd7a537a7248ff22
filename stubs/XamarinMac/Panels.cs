// Stand-in for Xamarin.Mac's AppKit alerts, open panels, workspace, images and colours: alerts print, answers come from typed commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Foundation;

namespace AppKit
{
	public enum NSAlertStyle : ulong { Warning = 0, Informational = 1, Critical = 2 }
	public enum NSImageName { Caution, Computer, Info, InfoTemplate, LockLockedTemplate, LockUnlockedTemplate, StopProgressTemplate }

	public class NSAlert : NSObject
	{
		readonly List<string> buttons = new List<string>();
		public NSAlertStyle AlertStyle { get; set; }
		public NSImage Icon { get; set; }
		public string MessageText { get; set; } = "";
		public string InformativeText { get; set; } = "";
		public NSButton AddButton(string title) { buttons.Add(title); return new NSButton { Title = title }; }

		// Prints the alert and returns the answer typed for it beforehand (1000 = first button, 1001 = second ...).
		public nint RunModal()
		{
			var answer = NSApplication.NextAnswer();
			var o = NSApplication.Out;
			o.WriteLine("alert: " + MessageText);
			if (!string.IsNullOrEmpty(InformativeText)) o.WriteLine("alert info: " + InformativeText);
			if (buttons.Count > 1)
			{
				var i = (int)answer - 1000;
				o.WriteLine("alert answer: " + answer + (i >= 0 && i < buttons.Count ? " (" + buttons[i] + ")" : ""));
			}
			return answer;
		}
	}

	public class NSSavePanel : NSObject
	{
		public string[] AllowedFileTypes { get; set; }
		public NSUrl Url { get; protected set; }

		// OK (1) with the path given by the next "choose PATH" command if the panel lets it be chosen, else Cancel (0).
		public nint RunModal()
		{
			var path = NSApplication.NextChoice();
			if (path != null && !Accepts(Path.GetFullPath(path)))
			{
				NSApplication.Out.WriteLine("open panel: cannot choose " + path);
				path = null;
			}
			NSApplication.Out.WriteLine("open panel: " + (path ?? "cancelled"));
			if (path == null) return 0;
			Url = NSUrl.FromFilename(path);
			return 1;
		}

		internal virtual bool Accepts(string path) =>
			AllowedFileTypes == null || AllowedFileTypes.Any(t => path.EndsWith("." + t, StringComparison.OrdinalIgnoreCase));
	}

	public class NSOpenPanel : NSSavePanel
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel();
		public bool CanChooseFiles { get; set; } = true;
		public bool CanChooseDirectories { get; set; }
		public bool AllowsMultipleSelection { get; set; }
		/// <summary>
		/// Gives at most one URL even when AllowsMultipleSelection is set, where the real panel can
		/// return several.
		/// </summary>
		public NSUrl[] Urls => Url == null ? new NSUrl[0] : new[] { Url };

		internal override bool Accepts(string path) =>
			Directory.Exists(path) ? CanChooseDirectories : File.Exists(path) && CanChooseFiles && base.Accepts(path);
	}

	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();
		/// <summary>
		/// Only prints and always returns true; the real workspace opens the URL.
		/// </summary>
		public bool OpenUrl(NSUrl url) { NSApplication.Out.WriteLine("open: " + url.AbsoluteString); return true; }
		public bool OpenFile(string fullPath) { NSApplication.Out.WriteLine("open: " + fullPath); return File.Exists(fullPath) || Directory.Exists(fullPath); }
	}

	// Images are not shipped: every named image is a blank one.
	public class NSImage : NSObject
	{
		NSImage(string name) { Name = name; }
		public string Name { get; }
		public static NSImage ImageNamed(string name) => new NSImage(name);
		public static NSImage ImageNamed(NSImageName name) => new NSImage("NSImageName" + name);
	}

	public class NSColor : NSObject
	{
		readonly string name;
		NSColor(string name) { this.name = name; }
		public override string ToString() => name;
		public static NSColor Blue => new NSColor("Blue");
		public static NSColor Clear => new NSColor("Clear");
		public static NSColor DarkGray => new NSColor("DarkGray");
		public static NSColor Gray => new NSColor("Gray");
		public static NSColor Green => new NSColor("Green");
		public static NSColor SystemGray => new NSColor("SystemGray");
		public static NSColor SystemGreen => new NSColor("SystemGreen");
		public static NSColor White => new NSColor("White");
		public static NSColor FromCalibratedRgb(double red, double green, double blue) =>
			new NSColor("Rgb(" + Math.Clamp(red, 0, 1) + "," + Math.Clamp(green, 0, 1) + "," + Math.Clamp(blue, 0, 1) + ")");
	}

	public static class NSStringAttributeKey
	{
		public static NSString ForegroundColor { get; } = new NSString("NSColor");
	}
}
