/*
 * Hosts a modal dialog for resolving one account delinquency, along with an empty page class it
 * shows. SetDefaultValues registers the AccountDelinquency and DelinquencyHistory components in
 * CompList, and the other methods look them up by ID. InitView loads the delinquency by key, picks
 * a localized title and opens the modal. InitialLoad records the resolving employee and binds the
 * resolution edit box to the lien, collections or plain history code. OnClickSave reads back the
 * code chosen by the same tests and passes it to Resolve before closing the modal.
 */
using System;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Entity;
using Welririx.Core.ServerApplication;
using Welririx.Property;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Code-behind for ResolveDelinquency.aspx; it only wires an empty Load handler, so the page's
	/// work happens in the applet below.
	/// </summary>
	public class ResolveDelinquency : Page
	{
		#region Methods
		private void Page_Load(object sender, System.EventArgs e) {			
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// base class raises any later page events.
		/// </summary>
		protected override void OnInit(EventArgs e) {
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
	
	public class ResolveDelinquencyApplet : ChildVisualApplet
	{
		#region Service Variables
		/// <summary>
		/// Resolves to the page path plus "/ResolveDelinquency.aspx"; InitView passes it to
		/// OpenModalWindow.
		/// </summary>
		protected override String PageUrl {
			get {return(base.PagePath + "/ResolveDelinquency.aspx");}
		}
		#endregion

		#region Component Variables
		/// <summary>
		/// Resource names for the modal title, read through Strings.LoadLocalString.
		/// </summary>
		private const string m_Title_Default = "TitleDefault";
		private const string m_Title_Collections = "TitleCollections";
		private const string m_Title_Lien = "TitleLien";
		private const string m_sProductFamily = "Billing";
		/// <summary>
		/// Monikers resolve to "Welririx.Billing.DelinquencyHistory" and
		/// "Welririx.Billing.AccountDelinquency" for NewComponent, while the CompId constants are
		/// the keys used with CompList.
		/// </summary>
		private const string m_Moniker_DelinquencyHistory = "Welririx." + m_sProductFamily + ".DelinquencyHistory";
		private const string m_CompId_DelinquencyHistory = "DelinquencyHistory";
		private const string m_Moniker_AccountDelinquency = "Welririx." + m_sProductFamily + ".AccountDelinquency";
		private const string m_CompId_AccountDelinquency = "AccountDelinquency";
		#endregion
		
		#region Methods
		public ResolveDelinquencyApplet() {}
		protected override void CleanUpStateSettings() {
			base.CleanUpStateSettings();
		}
		/// <summary>
		/// Start the ResolveDelinquency applet.
		/// </summary>
		/// <param name="nKey">The AccountDelinquencyKey that we are resolving.</param>
		/// <returns>A <c>Result</c> object indicating success or failure.</returns>
		public Result InitView(int nKey) {
			Result resSuccess = Result.Success;
			// The cast goes through an interface, so a missing entry gives null and falls to the
			// error branch at the end rather than throwing here.
			IAccountDelinquency compAccountDelinquency = (IAccountDelinquency) CompList.GetByID(m_CompId_AccountDelinquency);
			
			if(compAccountDelinquency != null) {
				compAccountDelinquency.AccountDelinquencyKey = nKey;
				resSuccess += compAccountDelinquency.LoadByKey();

				// The modal opens only when the load succeeded and found a row; if no data is
				// found, the window is never opened.
				if(resSuccess.IsSuccess && !resSuccess.IsNoDataFound) {
					String strModalTitle = NullDefault.StringDefault;
					
					// The default title is loaded first and stays in place when neither the
					// collections nor the lien test below matches.
					resSuccess += Strings.LoadLocalString(ref strModalTitle, this, m_Title_Default);
					
					// A key above 1 counts as present, so collections takes priority here and a
					// lien title is used only when collections fails that test.
					if(compAccountDelinquency.Collections.CollectionsKey > 1) {
						resSuccess += Strings.LoadLocalString(ref strModalTitle, this, m_Title_Collections);
					} else if (compAccountDelinquency.AddressLien.LienKey > 1 ||
						compAccountDelinquency.ParcelLien.LienKey > 1 ) {
						resSuccess += Strings.LoadLocalString(ref strModalTitle, this, m_Title_Lien);
					}
					
					resSuccess += OpenModalWindow(this.PageUrl, 400, 286, strModalTitle);
				}
			} else {
				// Reports a missing component through the result without throwing; the caller sees
				// an Error severity.
				resSuccess += new Result(this, ResultCodesApplet.NULLComponentInCompList,
					ResultSeverity.Error, "AccountDelinquency Object is null in InitView.");
			}
			return resSuccess;
		}		
		
		protected override Result SetDefaultValues() {
			Result resSuccess = Result.Success;

			resSuccess += base.SetDefaultValues();
			
			if (resSuccess.IsSuccess) {
				// Both components are added only when the base defaults succeed, so a base failure
				// leaves CompList without them and later lookups return null.
				CompList.Add(NewComponent(m_Moniker_AccountDelinquency, CurrentUser), m_CompId_AccountDelinquency);
				CompList.Add(NewComponent(m_Moniker_DelinquencyHistory, CurrentUser), m_CompId_DelinquencyHistory);
			}

			return resSuccess;
		}
		
		protected override Result InitialLoad() {
			Result resSuccess = Result.Success;

			resSuccess += base.InitialLoad();
			
			if (resSuccess.IsSuccess) {
				IDelinquencyHistory compDelinquencyHistory = (IDelinquencyHistory) CompList.GetByID(m_CompId_DelinquencyHistory);
				
				// If the DelinquencyHistory Object is not null
				if(compDelinquencyHistory != null) {
					// The resolving employee is fixed at load time, and OnClickSave reads its
					// EmployeeID from this same component.
					compDelinquencyHistory.ResolvedBy = CurrentUser.Employee;

					// If either control is missing, the binding is skipped silently and the edit
					// box keeps whatever binding it already had.
					EditBox objResolutionEditBox = (EditBox) FindControl("ebResolution");
					GroupArea objResolutionGroupArea = FindControl<GroupArea>("gaResolution");
					if (objResolutionEditBox != null && objResolutionGroupArea != null) {
						IAccountDelinquency compAccountDelinquency = (IAccountDelinquency) CompList.GetByID(m_CompId_AccountDelinquency);
						if (compAccountDelinquency != null) {
							// These tests use "> 1" as InitView does. The order must match the branch
							// order in OnClickSave so the code read on save is the one the edit
							// box was bound to.
							if (compAccountDelinquency.AddressLien.LienKey > 1) {
								objResolutionGroupArea.Title = "Liens Resolution";
								objResolutionEditBox.Bind = "DelinquencyHistory.AddressLien.Resolution.Code";
							} else if (compAccountDelinquency.ParcelLien.LienKey > 1) {
								objResolutionGroupArea.Title = "Liens Resolution";
								objResolutionEditBox.Bind = "DelinquencyHistory.ParcelLien.Resolution.Code";
							} else if (compAccountDelinquency.Collections.CollectionsKey > 1) {
								objResolutionGroupArea.Title = "Collections Resolution";
								objResolutionEditBox.Bind = "DelinquencyHistory.Collections.Resolution.Code";
							} else {
								// Example: AddressLien key 1, ParcelLien key 1 and CollectionsKey
								// 0 fail every test, so the code is taken from the history's own
								// Resolution.
								objResolutionEditBox.Bind = "DelinquencyHistory.Resolution.Code";
							}
						}
					}
				} else {
					resSuccess += new Result(this, ResultCodesApplet.NULLComponentInCompList,
						ResultSeverity.Error, "DelinquencyHistory Object is null in InitLoad.");
				}
			}
			
			return resSuccess;
		}

		/// <summary>
		/// The Save button was clicked.
		/// </summary>
		/// <returns>A <c>Result</c> object indicating success or failure.</returns>
		public Result OnClickSave() {
			Result resSuccess = Result.Success;
			// When validation fails, nothing is resolved, the modal stays open and Success is
			// returned.
			if(base.ValidatePageControls()) {
				// We check to see if it is null, just in case
				IAccountDelinquency compAccountDelinquency = (IAccountDelinquency) CompList.GetByID(m_CompId_AccountDelinquency);
				IDelinquencyHistory compDelinquencyHistory = (IDelinquencyHistory) CompList.GetByID(m_CompId_DelinquencyHistory);
				if (compDelinquencyHistory != null && compAccountDelinquency != null) {
					// Takes the same branch that InitialLoad used for binding; for example,
					// ParcelLien key 7 with AddressLien key 1 reads ParcelLien.Resolution.Code.
					String strResolutionCode = NullDefault.StringDefault;
					if (compAccountDelinquency.AddressLien.LienKey > 1) {
						strResolutionCode = compDelinquencyHistory.AddressLien.Resolution.Code;
					} else if (compAccountDelinquency.ParcelLien.LienKey > 1) {
						strResolutionCode = compDelinquencyHistory.ParcelLien.Resolution.Code;
					} else if (compAccountDelinquency.Collections.CollectionsKey > 1) {
						strResolutionCode = compDelinquencyHistory.Collections.Resolution.Code;
					} else {
						strResolutionCode = compDelinquencyHistory.Resolution.Code;
					}

					// Resolve the AccountDelinquency Object
					resSuccess += compAccountDelinquency.Resolve(compDelinquencyHistory.ResolvedBy.EmployeeID, strResolutionCode);
					
					// On success the modal closes normally; on failure it closes as if cancelled,
					// with the failed result still carried in resSuccess.
					if(resSuccess.IsSuccess) {
						resSuccess += CloseModalView();
					} else {
						resSuccess += CloseModalView(true, "Cancel");
					}
				} else {
					resSuccess += new Result(this, ResultCodesApplet.NULLComponentInCompList,
						ResultSeverity.Error, "DelinquencyHistory or Account Delinquency Object is null in OnClickSave.");
				}
			}
			
			return resSuccess;
		}

		/// <summary>
		/// The Cancel button was clicked.
		/// </summary>
		/// <returns>A <c>Result</c> object indicating success or failure.</returns>
		public Result OnClickClose() {
			Result resSuccess = Result.Success;

			// Closes through the same cancel path that OnClickSave uses after a failed resolve.
			resSuccess += CloseModalView(true, "Cancel");
			
			return resSuccess;
		}
		#endregion

		#region Code Tables
		#endregion

		#region Optional Features And Settings
		/// <summary>
		/// NULLComponentInCompList tags every missing-component error built in this applet.
		/// </summary>
		public struct ResultCodesApplet {
			public const Int64	NULLComponentInCompList =			0L;
			public const Int64	FAILEDOperation =					1L;
		}		
		#endregion
	}
}
