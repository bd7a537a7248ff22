// Stand-in for the nib loader of Xamarin.Mac's AppKit: reads the plain Main.storyboard and builds the scenes' controllers.
// "Plain" storyboard: only these real element names are read, everything else (geometry, constraints, fonts) is ignored:
//   document[initialViewController] / scenes / scene / objects / viewController[id, customClass, storyboardIdentifier]
//   (or windowController with window[title] and a segue[relationship="window.shadowedContentViewController"]),
//   viewController/connections/outlet[property, destination] and segue[identifier, destination, kind];
//   controls by id anywhere below the viewController: hidden="YES", enabled="NO" (on the control or its key="cell"),
//   cell title / state="on|mixed" / type="check|radio", connections/action[selector] and segue[identifier, destination, kind],
//   popUpButton menu/items/menuItem[title] (cell selectedItem=menuItem id), comboBox objectValues/string,
//   tableView/outlineView tableColumns/tableColumn[identifier] with tableHeaderCell[title] and prototype tableCellView[identifier],
//   tabView tabViewItems/tabViewItem[label]; application scene customObject[customClass] for the application delegate.
// Outlets sharing a destination share one control; a control nested in another outlet's element is hidden with it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	internal static class Storyboard
	{
		static XDocument doc;
		static Assembly[] assemblies;
		internal static string WindowTitle;

		internal sealed class Scene
		{
			internal XElement Element;
			internal NSViewController Controller;
			internal readonly Dictionary<string, XElement> Elements = new Dictionary<string, XElement>();
			internal readonly Dictionary<string, NSObject> Objects = new Dictionary<string, NSObject>();

			internal NSObject Get(string id, Type type)
			{
				if (id != null && Objects.TryGetValue(id, out var o) && type.IsInstanceOfType(o)) return o;
				o = (NSObject)Create(type);
				if (id != null) Objects[id] = o;
				return o;
			}
		}

		internal static void Load(string path, Assembly[] search)
		{
			doc = XDocument.Load(path);
			assemblies = search;
		}

		static XElement ById(string id) => id == null ? null : doc.Descendants().FirstOrDefault(x => (string)x.Attribute("id") == id);

		internal static XElement InitialController()
		{
			var e = ById((string)doc.Root.Attribute("initialViewController")) ?? throw new InvalidDataException("storyboard has no initialViewController");
			return Content(e);
		}

		// A windowController stands for the view controller it shows.
		static XElement Content(XElement e)
		{
			if (e.Name.LocalName != "windowController") return e;
			WindowTitle = (string)e.Element("window")?.Attribute("title");
			var s = e.Descendants("segue").FirstOrDefault(x => (string)x.Attribute("relationship") == "window.shadowedContentViewController");
			return ById((string)s?.Attribute("destination")) ?? throw new InvalidDataException("window controller without content");
		}

		internal static NSApplicationDelegate CreateDelegate()
		{
			foreach (var o in doc.Descendants("customObject"))
			{
				var t = FindType((string)o.Attribute("customClass"));
				if (t != null && typeof(NSApplicationDelegate).IsAssignableFrom(t)) return (NSApplicationDelegate)Create(t);
			}
			return null;
		}

		// Searched in the caller, the entry assembly, the loaded ones, then the others next to the executable.
		internal static Type FindType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			return Find(name, assemblies.Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct())
				?? Find(name, Directory.GetFiles(AppContext.BaseDirectory, "*.dll").Select(LoadOrNull).Where(a => a != null));
		}

		static Assembly LoadOrNull(string file)
		{
			try { return Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (Exception) { return null; }
		}

		static Type Find(string name, IEnumerable<Assembly> search)
		{
			foreach (var a in search)
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				var t = types.FirstOrDefault(x => typeof(NSObject).IsAssignableFrom(x) && x.GetCustomAttribute<RegisterAttribute>()?.Name == name)
					?? types.FirstOrDefault(x => typeof(NSObject).IsAssignableFrom(x) && x.Name == name);
				if (t != null) return t;
			}
			return null;
		}

		// The nib loader's constructor is the (IntPtr handle) one; code-made objects use the parameterless one.
		static object Create(Type t)
		{
			var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr) }, null);
			return c != null ? c.Invoke(new object[] { IntPtr.Zero }) : Activator.CreateInstance(t, true);
		}

		internal static NSViewController Instantiate(XElement e)
		{
			e = Content(e);
			var name = (string)e.Attribute("customClass") ?? (string)e.Attribute("storyboardIdentifier");
			var type = name == null ? typeof(NSViewController) : FindType(name) ?? throw new InvalidDataException("class " + name + " of the storyboard not found");
			var vc = (NSViewController)Create(type);
			Fill(vc, e);
			return vc;
		}

		// For a controller made in code: the scene of its class, if the storyboard has one.
		internal static XElement SceneOf(NSViewController vc)
		{
			var t = vc.GetType();
			var names = new[] { t.GetCustomAttribute<RegisterAttribute>()?.Name, t.Name };
			return doc?.Descendants("viewController").FirstOrDefault(x => names.Contains((string)x.Attribute("customClass")));
		}

		static IEnumerable<PropertyInfo> Outlets(Type t)
		{
			for (; t != null && t != typeof(NSObject); t = t.BaseType)
				foreach (var p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (p.IsDefined(typeof(OutletAttribute)) && p.CanWrite) yield return p;
		}

		// Gives every outlet its control, applies the scene to them, then calls AwakeFromNib on them and the controller.
		internal static void Fill(NSViewController vc, XElement e)
		{
			var scene = new Scene { Element = e, Controller = vc };
			vc.Scene = scene;
			if (e != null)
				foreach (var x in e.DescendantsAndSelf())
					if ((string)x.Attribute("id") is string id) scene.Elements.TryAdd(id, x);
			var dest = new Dictionary<string, string>();
			foreach (var o in e?.Element("connections")?.Elements("outlet") ?? Enumerable.Empty<XElement>())
				dest[(string)o.Attribute("property")] = (string)o.Attribute("destination");
			var awake = new List<NSObject>();
			foreach (var p in Outlets(vc.GetType()))
			{
				dest.TryGetValue(p.Name, out var id);
				var o = scene.Get(id, p.PropertyType);
				p.SetValue(vc, o);
				if (!awake.Contains(o)) awake.Add(o);
			}
			foreach (var id in scene.Objects.Keys.ToList())
				if (scene.Elements.TryGetValue(id, out var x)) Configure(scene, scene.Objects[id], x);
			foreach (var (id, o) in scene.Objects)
			{
				if (o is NSView v && v.Container == null) v.Container = Enclosing(scene, scene.Elements.GetValueOrDefault(id));
				var c = scene.Elements.GetValueOrDefault(id)?.Element("connections");
				if (o is NSControl ctl && c != null)
				{
					ctl.Owner = vc;
					ctl.ActionSelector = (string)c.Element("action")?.Attribute("selector");
					ctl.Segue = c.Element("segue");
				}
			}
			foreach (var o in awake) o.AwakeFromNib();
			vc.AwakeFromNib();
		}

		static NSObject Enclosing(Scene scene, XElement x)
		{
			for (x = x?.Parent; x != null && x != scene.Element; x = x.Parent)
				if ((string)x.Attribute("id") is string id && scene.Objects.TryGetValue(id, out var o) && (o is NSView || o is NSTabViewItem)) return o;
			return null;
		}

		static XElement Cell(XElement e) => e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell");

		static void Configure(Scene scene, NSObject o, XElement e)
		{
			var cell = Cell(e);
			var title = (string)cell?.Attribute("title") ?? (string)e.Attribute("title");
			if (o is NSView v && (string)e.Attribute("hidden") == "YES") v.Hidden = true;
			if (o is NSControl ctl && ((string)e.Attribute("enabled") == "NO" || (string)cell?.Attribute("enabled") == "NO")) ctl.Enabled = false;
			switch (o)
			{
				case NSPopUpButton pop:
					var items = cell?.Descendants("menuItem").ToList() ?? new List<XElement>();
					pop.RemoveAllItems();
					pop.AddItems(items.Select(i => (string)i.Attribute("title") ?? "").ToArray());
					var sel = items.FindIndex(i => (string)i.Attribute("id") == (string)cell?.Attribute("selectedItem"));
					if (sel >= 0) pop.SelectItem(sel);
					break;
				case NSButton b:
					if (title != null) b.Title = title;
					var state = (string)cell?.Attribute("state");
					b.State = state == "on" ? NSCellStateValue.On : state == "mixed" ? NSCellStateValue.Mixed : NSCellStateValue.Off;
					var type = (string)cell?.Attribute("type");
					b.Toggles = type == "check" || type == "radio";
					break;
				case NSComboBox combo:
					combo.RemoveAll();
					foreach (var s in cell?.Descendants("objectValues").Elements("string") ?? Enumerable.Empty<XElement>()) combo.Add(new NSString(s.Value));
					if (title != null) combo.StringValue = title;
					break;
				case NSTextField field:
					if (title != null) field.StringValue = title;
					break;
				case NSTableView table:
					foreach (var ce in e.Descendants("tableColumn"))
					{
						var col = (NSTableColumn)scene.Get((string)ce.Attribute("id"), typeof(NSTableColumn));
						Configure(scene, col, ce);
						if (!table.Columns.Contains(col)) table.Columns.Add(col);
						foreach (var p in ce.Descendants().Where(p => p.Parent?.Name.LocalName == "prototypeCellViews"))
							if ((string)p.Attribute("identifier") is string pid) table.Prototypes[pid] = p;
					}
					break;
				case NSTabView tabs:
					foreach (var te in e.Element("tabViewItems")?.Elements("tabViewItem") ?? Enumerable.Empty<XElement>())
					{
						var item = (NSTabViewItem)scene.Get((string)te.Attribute("id"), typeof(NSTabViewItem));
						Configure(scene, item, te);
						if (item.TabView != tabs) tabs.Add(item);
					}
					break;
				case NSTableColumn column:
					column.Identifier = (string)e.Attribute("identifier") ?? "";
					column.Title = (string)e.Element("tableHeaderCell")?.Attribute("title") ?? column.Title;
					break;
				case NSTabViewItem tab:
					tab.Label = (string)e.Attribute("label") ?? "";
					break;
			}
		}

		internal static NSView MakeCellView(XElement proto)
		{
			switch (proto.Name.LocalName)
			{
				case "tableCellView":
					var cv = new NSTableCellView { Identifier = (string)proto.Attribute("identifier") };
					if (proto.Descendants("textField").Any()) cv.AddSubview(cv.TextField = new NSTextField());
					if (proto.Descendants("imageView").Any()) cv.AddSubview(cv.ImageView = new NSImageView());
					return cv;
				case "textField": return new NSTextField { Identifier = (string)proto.Attribute("identifier") };
				default: return null;
			}
		}

		// A segue: the destination scene's controller, PrepareForSegue on the source, then the presentation.
		internal static void Perform(NSViewController source, XElement segue, NSObject sender)
		{
			var dest = Instantiate(ById((string)segue.Attribute("destination")) ?? throw new InvalidDataException("segue without destination"));
			source.PrepareForSegue(new NSStoryboardSegue((string)segue.Attribute("identifier"), source, dest), sender);
			NSApplication.Present(dest, (string)segue.Attribute("kind") == "show" ? null : source);
		}
	}
}
