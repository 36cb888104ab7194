// Stand-in for the maker's data layer: the database is the data file App_Data/Billing.xml of
// the site, read once into a DataSet; operatives select a table's rows by comparing values.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equals, StartsWith, SameDate }

	public static class Database
	{
		private static readonly Lazy<DataSet> m_data = new Lazy<DataSet>(() =>
		{
			DataSet data = new DataSet();
			data.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Billing.xml"));
			return data;
		});

		public static DataTable Table(string name) { return m_data.Value.Tables[name]; }
	}

	public abstract class DBOperative
	{
		public abstract bool Matches(DataRow row);
	}

	/// <summary>Compares a field of each row with a value.</summary>
	public class ValueOperative : DBOperative
	{
		private readonly string m_field;
		private readonly ComparisonOperator m_operator;
		private readonly object m_value;

		public ValueOperative(string field, ComparisonOperator comparison, object value)
		{
			m_field = field;
			m_operator = comparison;
			m_value = value;
		}

		public override bool Matches(DataRow row)
		{
			if (m_value == null || !row.Table.Columns.Contains(m_field)) return false;
			string stored = Converter.CastToString(row[m_field]), wanted = Converter.CastToString(m_value);
			DateTime storedDate, wantedDate;
			switch (m_operator)
			{
				case ComparisonOperator.StartsWith:
					return stored.StartsWith(wanted, StringComparison.OrdinalIgnoreCase);
				case ComparisonOperator.SameDate:
					return DateTime.TryParse(stored, out storedDate) && DateTime.TryParse(wanted, out wantedDate) && storedDate.Date == wantedDate.Date;
				default:
					return String.Equals(stored, wanted, StringComparison.OrdinalIgnoreCase);
			}
		}
	}

	/// <summary>Compares a field with the stored ID that a common ID stands for, in the
	/// CommonCode table, within a product family and field; an unknown common ID matches nothing.</summary>
	public class IDOperativeByCommonID : ValueOperative
	{
		public IDOperativeByCommonID(string productFamily, string field, ComparisonOperator comparison, string commonId)
			: base(field, comparison, StoredID(productFamily, field, commonId)) { }

		private static object StoredID(string productFamily, string field, string commonId)
		{
			foreach (DataRow code in Database.Table("CommonCode").Rows)
			{
				if ((string)code["ProductFamily"] == productFamily && (string)code["Field"] == field && (string)code["CommonID"] == commonId)
					return code["ID"];
			}
			return null;
		}
	}

	public class DBOperativeCollection : List<DBOperative>
	{
		/// <summary>The rows of the table that every operative matches, as a new table.</summary>
		public DataTable Select(string tableName)
		{
			DataTable source = Database.Table(tableName), result = source.Clone();
			foreach (DataRow row in source.Rows)
			{
				if (TrueForAll(operative => operative.Matches(row))) result.ImportRow(row);
			}
			return result;
		}
	}
}
