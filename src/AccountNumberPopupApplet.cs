using System;
using Welririx.Core;

namespace Welririx.Billing
{
	/// <summary>
	/// The account number pop-up of the Refund Lookup: a search over the accounts that starts
	/// from the text it was handed; Select closes it with its grid's state.
	/// </summary>
	public class AccountNumberPopupApplet : Welririx.Search.SearchApplet
	{
		private const string m_ACCOUNTPOPUPPage = "AccountNumberPopup.ascx";
		private const string m_ACCOUNTEditBox = "ebAccountNumber";
		private bool m_bSearchOnLoad;

		protected override string PageUrl
		{
			get { return PagePath + "/" + m_ACCOUNTPOPUPPage; }
		}

		public override Result InitView(object p_objAccount)
		{
			Result result = InitView(false, this.PageUrl);
			result += SetControlValueContaining(m_ACCOUNTEditBox, p_objAccount);
			m_bSearchOnLoad = true;
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess && m_bSearchOnLoad)
			{
				m_bSearchOnLoad = false;
				result += PerformSearch();
			}
			return result;
		}
	}
}
