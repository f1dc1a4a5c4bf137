// Stand-in for the application framework that hosts the applet: the maker's, which can't be had here.
// Only the members the applet calls, and the host's own part: start an applet, open its modal page, post a click back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Core.Business {}
namespace Welririx.Core.Data {}
namespace Welririx.Property {}

namespace Welririx.Core
{
	public enum ResultSeverity { Success, NoDataFound, Error }

	public class Result
	{
		public static readonly Result Success = new Result(null, 0, ResultSeverity.Success, "");
		public long Code { get; }
		public ResultSeverity Severity { get; }
		public String Message { get; }
		public bool IsSuccess => Severity < ResultSeverity.Error;
		public bool IsNoDataFound => Severity == ResultSeverity.NoDataFound;

		public Result(object objSource, long nCode, ResultSeverity severity, String strMessage) {
			Code = nCode; Severity = severity; Message = strMessage;
		}

		public static Result operator +(Result resLeft, Result resRight) => resRight.Severity > resLeft.Severity ? resRight : resLeft;
	}

	public static class NullDefault
	{
		public const String StringDefault = "";
	}
}

namespace Welririx.Core.Entity
{
	public class Employee { public int EmployeeID { get; set; } }
}

namespace Welririx.Core.AccessControl
{
	public class User { public Welririx.Core.Entity.Employee Employee { get; set; } }
}

namespace Welririx.Resources
{
	public static class Strings
	{
		public static Result LoadLocalString(ref String strValue, object objOwner, String strName) {
			String strLocal = new ResourceManager(objOwner.GetType().FullName, objOwner.GetType().Assembly).GetString(strName);
			if (strLocal == null) {
				return new Result(objOwner, 0, ResultSeverity.Error, "No local string " + strName + ".");
			}
			strValue = strLocal;
			return Result.Success;
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	public class Control { public String ID { get; set; } }
	public class EditBox : Control
	{
		public String Bind { get; set; }
		public String Text { get; set; } = "";
		public bool Required { get; set; }
	}
	public class GroupArea : Control { public String Title { get; set; } }
	public class Button : Control { public String OnClick { get; set; } }
}

namespace Welririx.UI.Web
{
	public class Page
	{
		public event EventHandler Load;
		public List<Control> Controls { get; } = new List<Control>();
		protected virtual void OnInit(EventArgs e) {}
		internal void Open() {
			OnInit(EventArgs.Empty);
			Load?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace Welririx.Core.ServerApplication
{
	public class ModalWindow
	{
		public String Title, ReturnValue;
		public int Width, Height;
		public bool IsOpen, Cancelled;
		public Page Page;
	}

	public class ComponentList
	{
		private readonly Dictionary<String, object> m_dictComponents = new Dictionary<String, object>();
		public void Add(object objComponent, String strID) => m_dictComponents[strID] = objComponent;
		public object GetByID(String strID) => m_dictComponents.GetValueOrDefault(strID);
	}

	public abstract class ChildVisualApplet
	{
		public ModalWindow Window { get; private set; }
		protected User CurrentUser { get; private set; }
		protected ComponentList CompList { get; } = new ComponentList();
		protected String PagePath => AppContext.BaseDirectory.TrimEnd('/');
		protected abstract String PageUrl { get; }

		/// <summary>Starts the applet for a signed-in user.</summary>
		public Result Start(User user) {
			CurrentUser = user;
			return SetDefaultValues();
		}

		protected virtual Result SetDefaultValues() => Result.Success;
		protected virtual Result InitialLoad() => Result.Success;
		protected virtual void CleanUpStateSettings() {}
		protected object NewComponent(String strMoniker, User user) => Activator.CreateInstance(Type.GetType(strMoniker));

		public Control FindControl(String strID) => Window?.Page.Controls.Find(ctrl => ctrl.ID == strID);
		public T FindControl<T>(String strID) where T : Control => FindControl(strID) as T;
		protected bool ValidatePageControls() => Window.Page.Controls.OfType<EditBox>().All(eb => !eb.Required || eb.Text != "");

		/// <summary>Reads the page at the URL, creates it and its controls, then runs its OnInit, Load and the applet's InitialLoad.</summary>
		protected Result OpenModalWindow(String strUrl, int nWidth, int nHeight, String strTitle) {
			String strAspx = File.ReadAllText(strUrl);
			Page page = (Page) Activator.CreateInstance(Type.GetType(Regex.Match(strAspx, "Inherits=\"([^\"]+)\"").Groups[1].Value));
			foreach (Match matchTag in Regex.Matches(strAspx, @"<w:(\w+)([^>]*)>")) {
				Control ctrl = (Control) Activator.CreateInstance(Type.GetType("Welririx.UI.Web.Controls." + matchTag.Groups[1].Value));
				foreach (Match matchAttribute in Regex.Matches(matchTag.Groups[2].Value, "(\\w+)=\"([^\"]*)\"")) {
					PropertyInfo prop = ctrl.GetType().GetProperty(matchAttribute.Groups[1].Value);
					prop?.SetValue(ctrl, Convert.ChangeType(matchAttribute.Groups[2].Value, prop.PropertyType));
				}
				page.Controls.Add(ctrl);
			}
			Window = new ModalWindow { Title = strTitle, Width = nWidth, Height = nHeight, IsOpen = true, Page = page };
			page.Open();
			return InitialLoad();
		}

		/// <summary>Posts a click back: each bound edit box writes its text into the component property its Bind names, then the button's handler runs.</summary>
		public Result Click(String strButtonID) {
			foreach (EditBox eb in Window.Page.Controls.OfType<EditBox>().Where(eb => eb.Bind != null)) {
				String[] astrPath = eb.Bind.Split('.');
				object objTarget = CompList.GetByID(astrPath[0]);
				for (int i = 1; i < astrPath.Length - 1; i++) {
					objTarget = objTarget.GetType().GetProperty(astrPath[i]).GetValue(objTarget);
				}
				objTarget.GetType().GetProperty(astrPath[^1]).SetValue(objTarget, eb.Text);
			}
			return (Result) GetType().GetMethod(FindControl<Button>(strButtonID).OnClick).Invoke(this, null);
		}

		protected Result CloseModalView() => CloseModalView(false, null);
		protected Result CloseModalView(bool bCancel, String strReturnValue) {
			Window.IsOpen = false;
			Window.Cancelled = bCancel;
			Window.ReturnValue = strReturnValue;
			CleanUpStateSettings();
			return Result.Success;
		}
	}
}
