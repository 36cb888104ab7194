using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Devices;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for Refund Information Viewer Applet.
	/// </summary>
	public class RefundInfoviewerApplet : InfoViewerApplet
	{
		#region private

		#region MemberVariables
		/// <summary>
		/// Component name of the Refund object.
		/// </summary>
        private const String m_REFUND = "Refund";
        /// <summary>
        /// Default Refund Moniker.
        /// </summary>
        private const String m_REFUNDMoniker = "Welririx.Billing.Refund";
		/// <summary>
		/// Default INFOVIEWER MONIKER.
		/// </summary>
        private const String REFUND_INFOVIEWER_MONIKER = "Welririx.Billing.RefundInfoviewerApplet";
		/// <summary>
		/// Page this Infoviewr uses.
		/// </summary>
        private const string m_PAGE = "RefundInfoviewer.aspx";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDAPPROVALHISTORYTABPage = "/RefundApprovalHistoryTab.ascx";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDPAYMENTSTABPage = "/RefundPaymentsTab.ascx";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDINFORMATIONPage = "/RefundInformation.ascx";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDHTMLCOMMENTSPage = "/RefundHTMLComments.ascx";
        /// <summary>
        /// UI contstants
        /// </summary>
        private const String m_REFUNDINFOGroupArea = "gaRefundInfo";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_APPROVALHISTORYGrid = "grdApprovalHistory";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDPAYMENTSGrid = "grdRefundPayments";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDDETAILSTabPane = "tpRefundDetails";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDINFORMATIONUserControlContainer = "uccRefundInformation";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_REFUNDCOMMENTSUserControlContainer = "uccHTMLComments";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const String m_APPROVALHISTORYTabPage = "tPageApprovalHistory";
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const Int32 m_HEIGHT = 600;
        /// <summary>
        /// UI contstants.
        /// </summary>
        private const Int32 m_WIDTH = 750;
        /// <summary>
        /// UI Contstants.
        /// </summary>
        private const String m_REFUNDIcon = @"Billing\32x32_Refund.gif";
		#endregion

		#endregion private

		#region protected
       
        /// <summary>
        /// Result Codes from base class which extends the result codes.
        /// </summary>
        public new struct ResultCodesApplet
        {
            /// <summary>
            /// PRA is null.
            /// </summary>
            public const Int64 NULLComponent = 0L;
            /// <summary>
            /// Could not find a control.
            /// </summary>
            public const Int64 NOTFOUNDControl = 1L;
            /// <summary>
            /// Null Object in a method.
            /// </summary>
            public const Int64 NULLObject = 2L;
            /// <summary>
            /// The user may not view refunds.
            /// </summary>
            public const Int64 ACCESSDenied = 3L;
        }
        #endregion protected

		#region public
		
		/// <summary>
		/// Use the path of the default Page.
		/// </summary>
		protected override string PageUrl {
			get {
                // PagePath is joined with a slash, so PagePath must not end in one or the URL gets
                // a double slash.
                return base.PagePath + @"/" + m_PAGE;
            }
		}
		/// <summary>
		/// Set the defaults for the Refund Info viewer
		/// </summary>
		protected override Result SetDefaultValues() {
			Result result = Result.Success;
			// Base defaults must run first so CompList exists before the Refund component is added
			// to it.
			result += base.SetDefaultValues();
			IRefund objRefund = NewComponent( m_REFUNDMoniker ) as IRefund;
			if (objRefund != null){
				// Every later lookup by m_REFUND depends on this entry; if NewComponent fails,
				// those lookups log NULLComponent instead of throwing.
				CompList.Add(objRefund, m_REFUND );
			}
			return result;
		}
		/// <summary>
		/// No Refund state settings variables to clean.
		/// </summary>
		protected override void CleanUpStateSettings(){
			base.CleanUpStateSettings();
		}
		/// <summary>
		/// Initialize the view for the given refund key.
		/// </summary>
		/// <param name="objKey">
		/// </param>
		/// <returns></returns>
		public override Result InitView(Object objKey){
            // Non-integer keys are passed on as whatever CastToInt returns for them, not rejected
            // here.
            return InitView(Converter.CastToInt(objKey));
		}
		/// <summary>
		/// Initialize the view for the given refund key and open the window.
		/// </summary>
		/// <param name="p_iRefundKey">
		/// </param>
		/// <returns></returns>
        public Result InitView(Int32 p_iRefundKey){
            Result result = Result.Success;

            // Without access nothing is opened and the denial is reported.
            if (CurrentUser.HasAccess(8485))
            {
                //set the search keys for the search key component of the component list
                IRefund objSearchKeys = this.CompList.GetByID(m_REFUND) as IRefund;
                if (objSearchKeys != null)
                {
                    // The key must be on the component before InitInfoViewer and the later
                    // LoadByKey in InitialLoad, which loads by this key.
                    objSearchKeys.RefundKey = p_iRefundKey;
                }
                else
                {
                    //Base the Result off the existing Result + LOGERROR.
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.LOGERROR,
                        "NULL Refund object in COMPLIST in InitView().");
                }
                //initialize the view
                if (result.IsSuccess)
                {
                    // Each step runs only if all earlier steps succeeded, so a missing component
                    // means no view setup and no window.
                    result += base.InitInfoViewer(p_iRefundKey, m_REFUND);
                }
                //open the window
                if (result.IsSuccess)
                {
                    result += base.OpenWindow(this.PageUrl, m_WIDTH, m_HEIGHT);
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.ACCESSDenied, ResultSeverity.LOGERROR,
                    "You do not have access to refund information.");
            }
            return result;
        }
		/// <summary>
		/// Determine if the Refund is a valid object in this environment
		/// based on the view keys, then load the UI.
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad(){
            Result result = Result.Success;
			// Base loading runs before the refund loads so the view keys it restores are in place.
			result += base.InitialLoad();
            IRefund objRefund = this.CompList.GetByID(m_REFUND) as IRefund;
            if (objRefund != null)
            {
                //load the actual refund
                result += objRefund.LoadByKey();
            }
            else
            {
                //Base the Result off the existing Result + LOGERROR.
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.LOGERROR,
                    "NULL Refund object in COMPLIST in InitialLoad().");
            }
            // Rendering is skipped on any earlier failure, so a failed LoadByKey never shows a
            // half-loaded refund.
            if (result.IsSuccess)
            {
                //render the dynamic controls
                result += RenderRefundInfoViewerPage();
            }   
            return result;
        }
        /// <summary>
        /// Next Button was clicked in the info viewer.
        /// </summary>
        /// <param name="p_objRefundKey">
        /// The search key of the next Refund</param>
        /// <param name="p_bWindowClosed">
        /// if the window is closed or not
        /// </param>
        /// <returns></returns>
        public override Result InfoNextButtonClicked(Object p_objRefundKey, Boolean p_bWindowClosed)
        {

            Result result = Result.Success;
            if (p_objRefundKey != null)
            {
                // The base call moves the viewer to the new key before re-rendering reads the
                // refund from CompList.
                result += base.InfoNextButtonClicked(p_objRefundKey, p_bWindowClosed);
                Int32 iRefundKey = Converter.CastToInt(p_objRefundKey);
                // A key that converts to the null default is treated as no next refund, and the
                // page is left as it was.
                if (result.IsSuccess && (iRefundKey != NullDefault.IntDefault))
                {
                    result += RenderRefundInfoViewerPage();
                }
            }
            else
            {
                // set Result
                result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.LOGERROR,
                    "NULL p_objRefundKey in InfoNextButtonClicked().");
            }
            return result;
        }
        /// <summary>
        /// Previous Button was clicked in the info viewer.
        /// </summary>
        /// <param name="p_objRefundKey">
        /// The search key of the previous Refund</param>
        /// <param name="p_bWindowClosed">
        /// if the window is closed or not
        /// </param>
        public override Result InfoPreviousButtonClicked(Object p_objRefundKey, Boolean p_bWindowClosed)
        {
            Result result = Result.Success;
            if (p_objRefundKey != null)
            {
                result += base.InfoPreviousButtonClicked(p_objRefundKey, p_bWindowClosed);
                Int32 iRefundKey = Converter.CastToInt(p_objRefundKey);
                // Same rule as for Next: only a real key after a successful base call triggers a
                // re-render.
                if (result.IsSuccess && iRefundKey != NullDefault.IntDefault)
                {
                    result += RenderRefundInfoViewerPage();
                }
            }
            else
            {
                // set Result
                result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.LOGERROR,
                    "NULL p_objRefundKey in InfoPreviousButtonClicked().");
            }
            return result;
        }
        /// <summary>
        /// Called when the Approval History Tab is clicked.
        /// </summary>
        /// <returns></returns>
        public Result OnClickApprovalHistoryTab()
        {
            Result result = Result.Success;
            // The tab content must be loaded before binding, because the grid control exists only
            // after FillTab.
            result += base.FillTab(this.VContext.SourceID, m_APPROVALHISTORYTabPage, PagePath + m_REFUNDAPPROVALHISTORYTABPage);
            if (result.IsSuccess)
            {
                result += BindRefundApprovalDetails();
            }
            return result;
        }
        /// <summary>
        /// Called when the Refund Payments Tab is clicked.
        /// </summary>
        /// <returns></returns>
        public Result OnClickRefundPaymentsTab()
        {
            Result result = Result.Success;
            // Columns are added to the grid on each call; nothing here checks whether they already
            // exist.
            result += DisplayRefundItemChildGrid();
            return result;
        }
        #endregion public

		#region private
        /// <summary>
        /// Method to bind the refund approval history data to the Approval History grid.
        /// </summary>
        /// <returns></returns>
        private Result BindRefundApprovalDetails()
        {
            Result result = Result.Success;
            IRefund objRefund = this.CompList.GetByID(m_REFUND) as IRefund;
            if (objRefund != null)
            {
                DataTable dtApprovalDetails = new DataTable();
                //Create Data Table
                result += CreateApprovalHistoryDataTable(dtApprovalDetails);
                if (result.IsSuccess)
                {
                    // Rows are added in collection order and sorted later by the default view, not
                    // here.
                    foreach (IRefundApproval objRefundApproval in objRefund.RefundApprovals)
                    {
                        //Get data from RefundApprovalinformation and Bind it to the table.
                        result += GetRefundApprovalHistoryData(objRefundApproval, dtApprovalDetails);
                    }
                }
                if (result.IsSuccess)
                {
                    //Bind the grid to the filled approval data table.
                    dtApprovalDetails.DefaultView.Sort = "gcStatusDate Desc";
                    Grid gridApprovalHistory = FindControl(m_APPROVALHISTORYGrid) as Grid;
                    if (gridApprovalHistory != null)
                    {
                        result += gridApprovalHistory.AddData(dtApprovalDetails);
                    }
                    else
                    {
                        // When the grid control is not on the page, the data goes to its stored
                        // state, and if neither is found the data is silently dropped.
                        GridState grid = GetControlValueContaining(m_APPROVALHISTORYGrid) as GridState;
                        if (grid != null)
                        {
                            grid.AddData(dtApprovalDetails);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Create the Approval Table for Refund Approvals grid.
        /// </summary>
        /// <param name="p_dtRefundApproval"></param>
        /// <returns></returns>
        private Result CreateApprovalHistoryDataTable(DataTable p_dtRefundApproval)
        {
            Result result = Result.Success;
            // Column order must match the argument order of the Rows.Add calls in
            // GetRefundApprovalHistoryData, because those rows are added by position.
            p_dtRefundApproval.Columns.Add(new DataColumn("gcStatus", typeof(String)));
            p_dtRefundApproval.Columns.Add(new DataColumn("gcRefundApprovalKey", typeof(Int32)));
            p_dtRefundApproval.Columns.Add(new DataColumn("gcStatusBy", typeof(String)));
            p_dtRefundApproval.Columns.Add(new DataColumn("gcStatusDate", typeof(DateTime)));
            p_dtRefundApproval.Columns.Add(new DataColumn("gcComments", typeof(String)));
            p_dtRefundApproval.Columns.Add(new DataColumn("gcApprovalLevel", typeof(String)));
            return result;
        }
        /// <summary>
        /// Method to bind custom child grid component to Refund Payments grid.
        /// </summary>
        /// <returns></returns>
        private Result DisplayRefundItemChildGrid()
        {
            Result result = Result.Success;
            result += base.FillTab(m_REFUNDDETAILSTabPane,
                                   "tPageRefundPayments", PagePath + m_REFUNDPAYMENTSTABPage);  
            if (result.IsSuccess)
            {
                // A direct cast throws for a control of another type; only a missing control
                // reaches the NOTFOUNDControl branch.
                Grid gridRefundDetails = (Grid)FindControl(m_REFUNDPAYMENTSGrid);
                if (gridRefundDetails != null) 
                {
                    //GridSubColumnBind custom component with GridSubColumnLink as the container.
                    GridSubColumnBind sColRefundPayment = new GridSubColumnBind();
                    sColRefundPayment.ID = "gscbRefundPayment";
                    // Sub-columns bind to each RefundItems entry, so the field paths below are
                    // relative to one refund item.
                    sColRefundPayment.Bind = "RefundItems";
                    gridRefundDetails.Columns.Add(sColRefundPayment);

                    //Add Refund ItemKey.
                    GridColumn gcRefundItemKey = new GridColumn("gcRefundItemKey", "Refund ItemKey", "RefundItem.RefundItemKey");
                    gcRefundItemKey.ToolTip = "RefundItemKey";
                    // Hidden key columns stay in the grid because the zoom columns and
                    // PrimaryColumn look rows up by them.
                    gcRefundItemKey.HideAlways = true;
                    //set the columns to be added in the GridSubColumnLink
                    sColRefundPayment.Columns.Add(gcRefundItemKey);
                    sColRefundPayment.PrimaryColumn = "gcRefundItemKey";

                    //Add Refund Item Amount.
                    GridColumn gcRefundItemAmount = new GridColumn("gcRefundItemAmount", "Item Amount", "RefundItem.Amount");
                    gcRefundItemAmount.ToolTip = "Refund Item Amount";
                    gcRefundItemAmount.Format = EditBox.TextFormats.Currency;
                    gcRefundItemAmount.DecimalPlaces = 2;
                    //set the columns to be added in the GridSubColumnLink
                    sColRefundPayment.Columns.Add(gcRefundItemAmount);

                    //Add Refund Item Type.
                    GridColumn gcRefundItemType = new GridColumn("gcRefundItemType", "Type", "RefundItem.RefundItemType");
                    gcRefundItemType.ToolTip = "Refund Item Type";
                    gcRefundItemType.Width = Unit.Pixel(85);
                    //set the columns to be added in the GridSubColumnLink
                    sColRefundPayment.Columns.Add(gcRefundItemType);

                    //Add Adjustment key to the Column.
                    //set the columns to be added in the GridSubColumnLink
                    GridColumn gcAdjustmentKey = new GridColumn("gcAdjustmentKey", "Adjustment Key", "RefundItem.Adjustment.AdjustmentKey");
                    gcAdjustmentKey.ToolTip = "Adjustment Key";
                    gcAdjustmentKey.Format = EditBox.TextFormats.Integer;
                    gcAdjustmentKey.HideAlways = true;
                    sColRefundPayment.Columns.Add(gcAdjustmentKey);

                    //Add Adjustment column.
                    //set the columns to be added in the GridSubColumnLink
                    GridColumn gcAdjustment = new GridColumn("gcAdjustment", "Adjustment", "RefundItem.AdjustmentNumber");
                    gcAdjustment.ToolTip = "Adjustment";
                    gcAdjustment.Format = EditBox.TextFormats.Integer;
                    gcAdjustment.DataType = DataType.NUMBER;
                    // Zoom opens the named info viewer applet with this column's value as its key.
                    gcAdjustment.ZoomColumn = "gcAdjustment";
                    gcAdjustment.Width = Unit.Pixel(90);
                    gcAdjustment.Zoom = "Welririx.Billing.AdjustmentInfoviewerApplet";
                    sColRefundPayment.Columns.Add(gcAdjustment);

                    //Add Payment key column.
                    //set the columns to be added in the GridSubColumnLink
                    GridColumn gcPaymentKey = new GridColumn("gcPaymentKey", "Over PaymentKey", "RefundItem.Payment.PaymentKey");
                    gcPaymentKey.ToolTip = "Over Payment";
                    gcPaymentKey.Format = EditBox.TextFormats.Integer;
                    gcPaymentKey.HideAlways = true;
                    sColRefundPayment.Columns.Add(gcPaymentKey);

                    //Add Payment column.
                    //set the columns to be added in the GridSubColumnLink
                    GridColumn gcPayment = new GridColumn("gcPayment", "OverPayment", "RefundItem.PaymentNumber");
                    gcPayment.ToolTip = "Over Payment";
                    gcPayment.Format = EditBox.TextFormats.Integer;
                    gcPayment.ZoomColumn = "gcPayment";
                    gcPayment.DataType = DataType.NUMBER;
                    gcPayment.Width = Unit.Pixel(100);
                    gcPayment.Zoom = "Welririx.Billing.PaymentInfoviewerApplet";
                    sColRefundPayment.Columns.Add(gcPayment);

                    //Add Deposit Charge key column.
                    //set the columns to be added in the GridSubColumnLink
                    GridColumn gcDepositChargeKey = new GridColumn("gcDepositChargeKey", "Deposit Charge Key", "RefundItem.DepositCharge.DepositChargeKey");
                    gcDepositChargeKey.ToolTip = "Deposit Charge Key";
                    gcDepositChargeKey.Format = EditBox.TextFormats.Integer;
                    gcDepositChargeKey.HideAlways = true;
                    sColRefundPayment.Columns.Add(gcDepositChargeKey);

                    //Add Deposit Charge column.
                    //set the columns to be added in the GridSubColumnLink
                    GridColumn gcDeposit = new GridColumn("gcDeposit", "Deposit", "RefundItem.DepositChargeNumber");
                    gcDeposit.ToolTip = "Deposit Charge";
                    gcDeposit.Format = EditBox.TextFormats.Text;
                    // Unlike the adjustment and payment columns, the deposit zoom key is the
                    // hidden key column, not the displayed number.
                    gcDeposit.ZoomColumn = "gcDepositChargeKey";
                    gcDeposit.DataType = DataType.NUMBER;
                    gcDeposit.Width = Unit.Pixel(90);
                    gcDeposit.Zoom = "Welririx.Billing.DepositChargeInfoViewerApplet";
                    sColRefundPayment.Columns.Add(gcDeposit);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.LOGERROR,
                        "NOT FOUND Grid Control in DisplayRefundItemChildGrid().");
                }
            }
            return result;
        }
        /// <summary>
        /// This method gets the data from RefundApproval Information and fills the passed table with data.
        /// It does not bind grid with data.
        /// </summary>
        /// <param name="refundApproval"></param>
        /// <param name="refundApprovalTable"></param>
        /// <returns></returns>
        private Result GetRefundApprovalHistoryData(IRefundApproval refundApproval, DataTable refundApprovalTable)
        {
            Result result = Result.Success;
            // Statuses other than these four add no row, so they never show in the history.
            switch (refundApproval.Status)
            {
                case ApprovalStatus.Approved:
                    {
                        refundApprovalTable.Rows.Add(
                            LoadLocalString("ApprovalStatusApproved"),
                            refundApproval.RefundDetailApprovalKey,
                            refundApproval.ApprovalBy.Name,
                            refundApproval.ApprovalDateTime,
                            refundApproval.ApprovalComments.Text,
                            refundApproval.ApprovalLevel.ApprovalLevelName);       
                        break;
                    }
                case ApprovalStatus.PreApproved:
                    {
                        refundApprovalTable.Rows.Add(
                            LoadLocalString("ApprovalStatusPreApproved"),
                            refundApproval.RefundDetailApprovalKey,
                            refundApproval.ApprovalBy.Name,
                            refundApproval.ApprovalDateTime,
                            refundApproval.ApprovalComments.Text,
                            refundApproval.ApprovalLevel.ApprovalLevelName); 
                        break;
                    }
                case ApprovalStatus.Submitted:
                    {
                        // Submitted rows show submitter, submission time and submission comments
                        // instead of approval fields.
                        refundApprovalTable.Rows.Add(
                            LoadLocalString("ApprovalStatusSubmitted"),
                            refundApproval.RefundDetailApprovalKey,
                            refundApproval.SubmittedBy.Name,
                            refundApproval.SubmissionDateTime,
                            refundApproval.SubmissionComments.Text,
                            refundApproval.ApprovalLevel.ApprovalLevelName); 
                        break;
                    }
                case ApprovalStatus.Rejected:
                    {
                        refundApprovalTable.Rows.Add(
                            LoadLocalString("ApprovalStatusRejected"),
                            refundApproval.RefundDetailApprovalKey,
                            refundApproval.ApprovalBy.Name,
                            refundApproval.ApprovalDateTime,
                            refundApproval.ApprovalComments.Text,
                            refundApproval.ApprovalLevel.ApprovalLevelName);
                        break;
                    }
            }
            return result;
        }
        /// <summary>
        /// Method to render refund info viewer.
        /// </summary>
        /// <returns></returns>
        private Result RenderRefundInfoViewerPage()
        {
            Result result = Result.Success;
            // The information control must be swapped in first so RenderRefundDynamicControls can
            // find its group area.
            result += SwapView(m_REFUNDINFORMATIONUserControlContainer, PagePath + m_REFUNDINFORMATIONPage);
            if (result.IsSuccess)
            {
                //Render the basic information.
                result += RenderRefundDynamicControls();
            }
            if (result.IsSuccess)
            {
                //render the approval history child grid
                result += BindRefundApprovalDetails();
            }
            if (result.IsSuccess)
            {
                //Display the refund items child grid.
                result += DisplayRefundItemChildGrid();
            }
            //Set the UI to specific tab.
            IRefund objRefund = this.CompList.GetByID(m_REFUND) as IRefund;
            if (objRefund != null)
            {
                result += Page.AddCommand(new CmdShowTab(GetDecoratedName(m_REFUNDDETAILSTabPane),
                                                                "tPageRefundPayments", true));
            }
            else
            {
                //Base the Result off the existing Result + LOGERROR.
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.LOGERROR,
                  "NULL Refund object in COMPLIST in RenderAdjustmentDynamicControls().");
            }
           
            return result;
        }
        /// <summary>
        /// Method to render the dynamic controls.
        /// </summary>
        /// <returns></returns>
        private Result RenderRefundDynamicControls()
        {
            Result result = Result.Success;
            IRefund objRefund = this.CompList.GetByID(m_REFUND) as IRefund;
            if (objRefund != null)
            {
                GroupArea gaRefundInfo = this.FindControl(m_REFUNDINFOGroupArea) as GroupArea;
                if (gaRefundInfo != null)
                {
                    gaRefundInfo.IconUrl = m_REFUNDIcon;
                    gaRefundInfo.Title = "REFUND # " + objRefund.RefundKey;
                    // Clearing first keeps a Next or Previous re-render from stacking a second
                    // summary on the old one.
                    gaRefundInfo.Controls.Clear();
                    DynamicGUI objDynamicGui = new DynamicGUI(gaRefundInfo);
                    // A constructor never returns null, so this else branch cannot run.
                    if (objDynamicGui != null)
                    {
                        objDynamicGui.SetToDefaultParent();
                        result += RenderRefundSummaryInfo(objDynamicGui, objRefund);
                    }
                    else
                    {
                        //Base the Result off the existing Result + LOGERROR.
                        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.LOGERROR,
                            "DynamicGUI object is NULL in RenderAdjustmentDynamicControls().");
                    }
                }
                else
                {
                    //Base the Result off the existing Result + LOGERROR.
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.LOGERROR,
                        "Parent GroupArea cannot be found in RenderAdjustmentDynamicControls().");
                }
            }
            else
            {
                //Base the Result off the existing Result + LOGERROR.
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.LOGERROR,
                    "NULL Refund object in COMPLIST in RenderAdjustmentDynamicControls().");
            }
            return result;
        }
        /// <summary>
        /// Method to render refund summary dynamic gui count containers.
        /// </summary>
        /// <param name="p_objDynamicGui"></param>
        /// <param name="p_objRefund"></param>
        /// <returns></returns>
        private Result RenderRefundSummaryInfo(DynamicGUI p_objDynamicGui, IRefund p_objRefund)
        {
            Result result = Result.Success;
            //Reason
            if (!(p_objRefund.Reason.Code.IsNullOrWhitespace()))
            {
                p_objDynamicGui.SetToDefaultParent();
                result += p_objDynamicGui.AddTextTemplate("ttReason", "{0}", m_HEIGHT, true, "BulletImage.gif");
                if (result.IsSuccess)
                {
                    p_objDynamicGui.SetParent("ttReason");
                    result += p_objDynamicGui.AddLabel("lblReason",
                        ServerApplication.Strings.LoadLocalString("REASONDynamicCaption", this,
                                    Converter.CastToString(p_objRefund.Reason.Code),
                                    Converter.CastToString(p_objRefund.Reason.Description)));
                }
            }
            //Refund Amount and/or Line Item
            if (result.IsSuccess)
            {
                StringBuilder sbRefundAmount = new StringBuilder();
                string sDelimiter = " ";
                // The amount row is always shown; e.g. 25.00 with line item code X and description
                // Y gives "$25.00 X Y " with a trailing space, the currency text coming from
                // ToCurrencyString.
                sbRefundAmount.Append(p_objRefund.RefundAmount.ToCurrencyString());
                sbRefundAmount.Append(sDelimiter);
                if (!(p_objRefund.RefundLineItemSetup.Code.IsNullOrWhitespace()))
                {
                    sbRefundAmount.Append(Converter.CastToString(p_objRefund.RefundLineItemSetup.Code));
                    sbRefundAmount.Append(sDelimiter);
                    sbRefundAmount.Append(Converter.CastToString(p_objRefund.RefundLineItemSetup.Description));
                    sbRefundAmount.Append(sDelimiter);
                }
                p_objDynamicGui.SetToDefaultParent();
                result += p_objDynamicGui.AddTextTemplate("ttHeading", "{0}", m_HEIGHT, true, "BulletImage.gif");
                if (result.IsSuccess)
                {
                    p_objDynamicGui.SetParent("ttHeading");
                    result += p_objDynamicGui.AddLabel("lblHeading",
                                                       sbRefundAmount.ToString());
                }
            }
            //Priority
            if (result.IsSuccess 
                && !p_objRefund.Priority.Code.IsNullOrWhitespace())
            {
                p_objDynamicGui.SetToDefaultParent();
                // Priority, refunded-by and pending rows use a width of 500 and comments 400,
                // while the other rows use m_HEIGHT, which is 600.
                result += p_objDynamicGui.AddTextTemplate("ttPriority", "{0}", 500, true, "BulletImage.gif");
                if (result.IsSuccess)
                {
                    p_objDynamicGui.SetParent("ttPriority");
                    result += p_objDynamicGui.AddLabel("lblPriority", 
                        ServerApplication.Strings.LoadLocalString("PRIORITYDynamicCaption", this,
                                    Converter.CastToString(p_objRefund.Priority.Code)));
                }
            }
            //Refunded By: by <name> on <date>
            if (result.IsSuccess)
            {
                p_objDynamicGui.SetToDefaultParent();
                result += p_objDynamicGui.AddTextTemplate("ttRefundedBy", "{0}", 500, true, "BulletImage.gif");
                if (result.IsSuccess)
                {
                    String sRefundedByInfo = ServerApplication.Strings.LoadLocalString("REFUNDEDBYDynamicCaption", this,
                                    Converter.CastToString(p_objRefund.RefundedBy.Contact.Identity.FullName),
                                    Converter.CastToString(p_objRefund.RefundedDateTime));
                    p_objDynamicGui.SetParent("ttRefundedBy");
                    result += p_objDynamicGui.AddLabel("lblRefundedBy", sRefundedByInfo);
                }
            }
            //Status By: by <name> on <date>
            if (result.IsSuccess)
            {
                // Pending refunds needing advanced approval show the level still due instead of
                // who last set the status.
                if ((p_objRefund.Status == ApprovalStatus.Submitted ||
                    p_objRefund.Status == ApprovalStatus.PreApproved)
                    && p_objRefund.IsAdvancedApprovalRequired)
                {
                    p_objDynamicGui.SetToDefaultParent();
                    result += p_objDynamicGui.AddTextTemplate("ttPendingApprovalBy", "{0}", 500, true, "BulletImage.gif");
                    // The level name is preferred; the description is the fallback when the name
                    // is blank.
                    String sApprovalLevelDescription = p_objRefund.ApprovalLevel.ApprovalLevelName.IsNullOrWhitespace() ?
                        p_objRefund.ApprovalLevel.Description :
                        p_objRefund.ApprovalLevel.ApprovalLevelName;
                    if (result.IsSuccess)
                    {
                        p_objDynamicGui.SetParent("ttPendingApprovalBy");
                        result += p_objDynamicGui.AddLabel("lblPendingApprovalBy",
                            LoadLocalString("PendingApprovalByDynamicCaption", sApprovalLevelDescription));
                    }
                }
                else
                {
                    p_objDynamicGui.SetToDefaultParent();
                    result += p_objDynamicGui.AddTextTemplate("ttStatusBy", "{0}", m_HEIGHT, true, "BulletImage.gif");
                    if (result.IsSuccess)
                    {
                        p_objDynamicGui.SetParent("ttStatusBy");
                        result += p_objDynamicGui.AddLabel("lblStatusBy",
                                                           ServerApplication.Strings.LoadLocalString("STATUSBYDynamicCaption", this,
                                                                                   Converter.CastToString(p_objRefund.Status),
                                                                                   Converter.CastToString(p_objRefund.StatusBy.Contact.Identity.FullName),
                                                                                   Converter.CastToString(p_objRefund.StatusDateTime)));
                    }
                }
            }
            //Comments
            if (result.IsSuccess
                && !p_objRefund.Comments.Text.IsNullOrWhitespace())
            {
                p_objDynamicGui.SetToDefaultParent();
                result += p_objDynamicGui.AddTextTemplate("ttComment", "{0}", 400, true, "BulletImage.gif");
                if (result.IsSuccess)
                {
                    String sComments = ServerApplication.Strings.LoadLocalString("COMMENTSDynamicCaption", this,
                                                                                    Converter.CastToString(p_objRefund.Comments.Text));
                    p_objDynamicGui.SetParent("ttComment");
                    // Only the comment label uses this longer overload; the other labels pass just
                    // an ID and text.
                    result += p_objDynamicGui.AddLabel("lblComment", sComments, String.Empty, true);
                }
            }
            return result;      
        }
        #endregion private
    }
}
