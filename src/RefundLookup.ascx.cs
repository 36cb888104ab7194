/*
 * Code-behind for the refund lookup user control. It declares protected fields that ASP.NET binds
 * by ID to the control's markup: a search layout, a lookup group with account, reason, line item
 * and adjustment edit boxes and two drop-downs, and a results grid with eight columns. Page_Load
 * does nothing.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
    /// <summary>
    /// Summary description for RefundLookup.
    /// </summary>
    public class RefundLookup : UserControl
    {
        protected SearchGridLayout sglContainer;
        protected GroupArea gaLookup;
        /// <summary>
        /// RefundLookupApplet finds this box by the ID ebAccount, so renaming its ID breaks the
        /// account popup.
        /// </summary>
        protected EditBox ebAccount;
        protected EditBox ebReason;
        protected EditBox ebLineItem;
        protected EditBox ebAdjustmentType;
        protected EditBox ebAdjustmentDate;
        /// <summary>
        /// RefundLookupApplet reads this box as the refund status filter, and a blank selection
        /// adds no filter.
        /// </summary>
        protected DropDownBox ddStatus;
        protected DropDownBox ddAdjustment;
        protected GroupArea gaAdjustmentResults;
        protected Grid gdAdjustmentResults;
        protected GridColumn gcAdjustmentKey;
        protected GridColumn gcAdjustedDate;
        protected GridColumn gcAdjustmentStatus;
        protected GridColumn gcAmount;
        protected GridColumn gcReason;
        protected GridColumn gcAccount;
        protected GridColumn gcLineItem;
        protected GridColumn gcDesignator;

        /// <summary>
        /// Page Load 
        /// </summary>
        protected void Page_Load(System.Object sender, System.EventArgs e)
        {
        }
    }
}
