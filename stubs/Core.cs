// Stand-in for the maker's framework core: results, conversions, the signed-in user's rights,
// business component lists and string tables. Sign-in is not part of it: the user's rights
// come from the site's "UserRights" setting.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Welririx.Core
{
	public enum ResultSeverity { Error, LOGERROR }

	/// <summary>The outcome of a call: success, or the messages of what failed.</summary>
	public class Result
	{
		public readonly List<string> Messages = new List<string>();

		private Result() { }

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			Messages.Add(message);
			if (severity == ResultSeverity.LOGERROR)
				System.Diagnostics.Trace.TraceError("{0} ({1}): {2}", source, code, message);
		}

		public static Result Success { get { return new Result(); } }

		public bool IsSuccess { get { return Messages.Count == 0; } }

		public static Result operator +(Result first, Result second)
		{
			Result sum = new Result();
			sum.Messages.AddRange(first.Messages);
			if (second != null) sum.Messages.AddRange(second.Messages);
			return sum;
		}
	}

	public static class NullDefault
	{
		public const int IntDefault = Int32.MinValue;
	}

	public static class Converter
	{
		public static string CastToString(object value)
		{
			return Convert.ToString(value, CultureInfo.CurrentCulture) ?? String.Empty;
		}

		/// <summary>The value as an integer, or NullDefault.IntDefault when it is none.</summary>
		public static int CastToInt(object value)
		{
			int result;
			if (value is int) return (int)value;
			return Int32.TryParse(CastToString(value).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : NullDefault.IntDefault;
		}
	}

	public static class Extensions
	{
		public static bool IsNullOrWhitespace(this string text) { return String.IsNullOrWhiteSpace(text); }

		public static string ToCurrencyString(this decimal amount, int decimalPlaces = 2)
		{
			return amount.ToString("C" + decimalPlaces, CultureInfo.GetCultureInfo("en-US"));
		}
	}

	public enum ResourceAccess : long { RefundLookup = 8484 }

	/// <summary>The signed-in user and the rights granted to it.</summary>
	public class WebUser
	{
		private readonly HashSet<long> m_rights;

		/// <param name="rights">Right numbers separated by commas.</param>
		public WebUser(string rights)
		{
			m_rights = new HashSet<long>((rights ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(r => Int64.Parse(r.Trim())));
		}

		public static WebUser FromSettings() { return new WebUser(ConfigurationManager.AppSettings["UserRights"]); }

		public bool HasAccess(long right) { return m_rights.Contains(right); }
	}
}

namespace Welririx.Core.Business
{
	/// <summary>A business component that loads itself by its key.</summary>
	public interface IBusinessComponent
	{
		object Key { get; set; }
		Result LoadByKey();
	}

	/// <summary>The business components of an applet, by ID.</summary>
	public class ComponentList
	{
		private readonly Dictionary<string, object> m_components = new Dictionary<string, object>();

		public void Add(object component, string id) { m_components[id] = component; }

		public object GetByID(string id)
		{
			object component;
			m_components.TryGetValue(id, out component);
			return component;
		}

		public IEnumerable<object> Components { get { return m_components.Values; } }
	}
}

namespace Welririx.Resources
{
	public class StringTable
	{
		/// <summary>The string under key in the Strings.resx of the owner's namespace, filled with args.</summary>
		public string LoadLocalString(string key, object owner, params object[] args)
		{
			Type type = owner.GetType();
			string text = new ResourceManager(type.Namespace + ".Strings", type.Assembly).GetString(key, CultureInfo.CurrentUICulture);
			return String.Format(text ?? key, args);
		}
	}

	public static class ServerApplication
	{
		public static readonly StringTable Strings = new StringTable();
	}
}
