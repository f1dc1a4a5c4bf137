/*
 * These tests drive the applet as a host would. Each one starts it for employee 42, opens a record
 * with InitView, types into the resolution box, clicks Save or Cancel, and then checks the window
 * and the data file. Each test instance points the static DataFile at a fresh temporary copy of
 * the built AccountDelinquency.csv, so saves never change the shared file. The expected records
 * fix the file's contents, for example key 4 as "4,1,1,8" and key 6 as "6,5,0,0".
 */
using System;
using System.IO;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Entity;
using Welririx.UI.Web.Controls;
using Xunit;

public class ResolveDelinquencyAppletTests
{
	private readonly ResolveDelinquencyApplet m_Applet = new ResolveDelinquencyApplet();

	public ResolveDelinquencyAppletTests() {
		// GetTempFileName creates an empty file, so the copy below must overwrite it, which is why
		// its last argument is true.
		AccountDelinquency.DataFile = Path.GetTempFileName();
		File.Copy(Path.Combine(AppContext.BaseDirectory, "AccountDelinquency.csv"), AccountDelinquency.DataFile, true);
	}

	private Result Open(int nKey) {
		m_Applet.Start(new User { Employee = new Employee { EmployeeID = 42 } });
		return m_Applet.InitView(nKey);
	}

	private Result Save(String strCode) {
		// The text is set directly. Click copies it into the property that the box's Bind names,
		// and only then runs the handler.
		m_Applet.FindControl<EditBox>("ebResolution").Text = strCode;
		return m_Applet.Click("btnSave");
	}

	/// <summary>
	/// The rows show that the window title and the bound part are chosen separately. For example,
	/// key 5 gets a collections title but a lien group and an AddressLien binding.
	/// </summary>
	[Theory]
	[InlineData(1, "Resolve Delinquency", "Resolution", "DelinquencyHistory.Resolution.Code")]
	[InlineData(2, "Resolve Collections", "Collections Resolution", "DelinquencyHistory.Collections.Resolution.Code")]
	[InlineData(3, "Resolve Lien", "Liens Resolution", "DelinquencyHistory.AddressLien.Resolution.Code")]
	[InlineData(4, "Resolve Lien", "Liens Resolution", "DelinquencyHistory.ParcelLien.Resolution.Code")]
	[InlineData(5, "Resolve Collections", "Liens Resolution", "DelinquencyHistory.AddressLien.Resolution.Code")]
	[InlineData(6, "Resolve Collections", "Collections Resolution", "DelinquencyHistory.Collections.Resolution.Code")]
	public void InitViewOpensTheWindowTitledAndBoundForTheRecord(int nKey, String strTitle, String strGroupTitle, String strBind) {
		Assert.True(Open(nKey).IsSuccess);
		Assert.Equal((strTitle, 400, 286, true), (m_Applet.Window.Title, m_Applet.Window.Width, m_Applet.Window.Height, m_Applet.Window.IsOpen));
		Assert.Equal(strGroupTitle, m_Applet.FindControl<GroupArea>("gaResolution").Title);
		Assert.Equal(strBind, m_Applet.FindControl<EditBox>("ebResolution").Bind);
	}

	[Fact]
	public void InitViewOfAnUnknownKeyOpensNoWindow() {
		Result resSuccess = Open(99);
		// An unknown key is reported as NoDataFound, which still counts as success, and no window
		// is opened.
		Assert.True(resSuccess.IsSuccess && resSuccess.IsNoDataFound);
		Assert.Null(m_Applet.Window);
	}

	[Fact]
	public void InitViewBeforeStartReportsTheMissingComponent() {
		Result resSuccess = m_Applet.InitView(2);
		Assert.False(resSuccess.IsSuccess);
		Assert.Equal(ResolveDelinquencyApplet.ResultCodesApplet.NULLComponentInCompList, resSuccess.Code);
	}

	[Theory]
	[InlineData(4, "4,1,1,8,42,PAID")]
	[InlineData(6, "6,5,0,0,42,PAID")]
	public void SaveResolvesTheRecordWithTheTypedCodeAndClosesTheWindow(int nKey, String strRecord) {
		Open(nKey);
		Assert.True(Save("PAID").IsSuccess);
		Assert.False(m_Applet.Window.IsOpen || m_Applet.Window.Cancelled);
		Assert.Contains(strRecord, File.ReadAllLines(AccountDelinquency.DataFile));
	}

	[Fact]
	public void SaveWithAnEmptyCodeResolvesNothingAndKeepsTheWindowOpen() {
		Open(2);
		Assert.True(Save("").IsSuccess);
		Assert.True(m_Applet.Window.IsOpen);
		// An empty code must leave the record unresolved and the window open, and the result is
		// still a success.
		Assert.Contains("2,5,1,1,,", File.ReadAllLines(AccountDelinquency.DataFile));
	}

	[Fact]
	public void SaveWhoseResolveFailsClosesAsCancelAndKeepsTheError() {
		Open(2);
		// The file is cut down to a header after the window has opened, so Resolve finds no
		// record. Save must then fail, and the window must close as Cancel.
		File.WriteAllText(AccountDelinquency.DataFile, "AccountDelinquencyKey\n");
		Result resSuccess = Save("PAID");
		Assert.False(resSuccess.IsSuccess);
		Assert.Equal((false, true, "Cancel"), (m_Applet.Window.IsOpen, m_Applet.Window.Cancelled, m_Applet.Window.ReturnValue));
	}

	[Fact]
	public void CancelClosesTheWindowAsCancel() {
		Open(3);
		Assert.True(m_Applet.Click("btnCancel").IsSuccess);
		Assert.Equal((false, true, "Cancel"), (m_Applet.Window.IsOpen, m_Applet.Window.Cancelled, m_Applet.Window.ReturnValue));
		// Cancel must leave the record's resolver and code empty.
		Assert.Contains("3,1,7,1,,", File.ReadAllLines(AccountDelinquency.DataFile));
	}
}
