// Plays the host's part: dotnet run --project example -- EMPLOYEE_ID DELINQUENCY_KEY [CODE]
using System;
using Welririx.Billing;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Entity;
using Welririx.UI.Web.Controls;

// The applet must be started with a user before InitView is called, because the tests expect
// InitView without Start to fail with a missing-component code.
ResolveDelinquencyApplet applet = new ResolveDelinquencyApplet();
// The employee ID comes from the first argument; int.Parse throws if it is not a whole number, and
// args[0] throws if no argument was given.
applet.Start(new User { Employee = new Employee { EmployeeID = int.Parse(args[0]) } });
Result resSuccess = applet.InitView(int.Parse(args[1]));
// A null Window means InitView opened no page, for example for a key with no record, so only its
// result is printed.
if (applet.Window == null) {
	Console.WriteLine($"No window opened: {resSuccess.Severity} {resSuccess.Message}");
	return;
}
EditBox ebResolution = applet.FindControl<EditBox>("ebResolution");
Console.WriteLine($"Window \"{applet.Window.Title}\" {applet.Window.Width} x {applet.Window.Height}");
Console.WriteLine($"Group area \"{applet.FindControl<GroupArea>("gaResolution").Title}\", edit box bound to {ebResolution.Bind}");
if (args.Length > 2) {
	ebResolution.Text = args[2];
}
// Given a code as a third argument, the program types it into the edit box and clicks Save;
// without one, it clicks Cancel.
resSuccess = applet.Click(args.Length > 2 ? "btnSave" : "btnCancel");
Console.WriteLine(applet.Window.IsOpen ? "Window stayed open" : "Window closed" + (applet.Window.Cancelled ? " as " + applet.Window.ReturnValue : ""));
Console.WriteLine($"Result: {resSuccess.Severity} {resSuccess.Message}");
