// Stand-in for the platform's metadata components (Welririx.Core.Business, Welririx.MetaData,
// Welririx.MetaData.Data): they load from the METADATA tables of MetaData.sql with parameterised SQL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.MetaData.Data;

namespace Welririx.Core.Business
{
	public interface IComponent
	{
		object GetProperty(string name);
		string MonikerName { get; }
	}
}

namespace Welririx.MetaData.Data
{
	/// <summary>Reads METADATA rows for the components.</summary>
	public static class MetaDataStore
	{
		/// <summary>The rows of the query; parameters are given as name, value, name, value...</summary>
		public static DataRowCollection Query(IAccessUser user, string sql, params object[] parameters)
		{
			Dictionary<string, object> p = new Dictionary<string, object>();
			for (int i = 0; i + 1 < parameters.Length; i += 2)
				p[(string)parameters[i]] = parameters[i + 1];
			DataSet ds = null;
			DataServices.ExecSQL(user.UsersDefaultProvider, sql, p, ref ds);
			return ds.Tables[0].Rows;
		}

		internal static int Int(object value) { return value == DBNull.Value ? 0 : Convert.ToInt32(value); }
		internal static string Text(object value) { return value == DBNull.Value ? "" : value.ToString(); }
	}
}

namespace Welririx.MetaData
{
	public enum MetaDataTableStatus { Active = 1 }
	public enum ConstraintType { PrimaryKey, Unique, Foreign, Complex }
	public enum CardinalityRelation { ManyToOneOptional = 1, ManyToOneMandatory = 2 }

	public interface ITable : IComponent
	{
		int Key { get; set; }
		string CommonID { get; set; }
		ProductFamily ProductFamily { get; set; }
		MetaDataTableStatus TableStatus { get; }
		IEnumerable<IConstraint> Constraints { get; }
		Result Load();
		Result LoadByKey();
		Result LoadByID();
	}

	public interface IConstraint
	{
		ConstraintType Type { get; }
		CardinalityRelation CardinalityChild { get; }
		IEnumerable<IColumnConstraintLink> ColumnConstraintLinks { get; }
	}

	public interface IColumn
	{
		int Key { get; }
		string CommonID { get; }
		string Description { get; }
		ITable Table { get; }
		IColumnConstraintLinkCollection ColumnConstraintLinks { get; }
	}

	public interface IColumnCollection : IComponent, IEnumerable
	{
		int Table { get; set; }
		Result Load();
	}

	public interface IColumnConstraintLinkCollection : IEnumerable
	{
		Result GetDatabaseCount(ref int count);
	}

	public interface IColumnConstraintLink
	{
		IConstraint Constraint { get; }
		IColumn Column { get; }
		IColumn ReferencedColumn { get; }
	}

	public class ProductFamily
	{
		private readonly IAccessUser m_User;
		public int Key { get; set; }
		public string Name { get; set; }
		public string Owner { get; set; }

		public ProductFamily(IAccessUser user) { m_User = user; }

		/// <summary>Loads the family by its Name.</summary>
		public Result LoadByID()
		{
			return Fill(MetaDataStore.Query(m_User, "SELECT * FROM METADATA.PRODUCTFAMILY WHERE NAME = @name", "@name", Name));
		}

		internal Result LoadByKey()
		{
			return Fill(MetaDataStore.Query(m_User, "SELECT * FROM METADATA.PRODUCTFAMILY WHERE PRODFAMILYKEY = @key", "@key", Key));
		}

		private Result Fill(DataRowCollection rows)
		{
			if (rows.Count == 0) return Result.NoDataFound;
			Key = MetaDataStore.Int(rows[0]["PRODFAMILYKEY"]);
			Name = MetaDataStore.Text(rows[0]["NAME"]);
			Owner = MetaDataStore.Text(rows[0]["OWNER"]);
			return Result.Success;
		}
	}

	public class Table : ITable
	{
		private readonly IAccessUser m_User;
		public int Key { get; set; }
		public string CommonID { get; set; }
		public ProductFamily ProductFamily { get; set; }
		public MetaDataTableStatus TableStatus { get; private set; }

		public Table(IAccessUser user)
		{
			m_User = user;
			ProductFamily = new ProductFamily(user);
		}

		/// <summary>The table of "AGENCY.FAMILY.TABLE", or null when there is none.</summary>
		internal static Table FromMoniker(string moniker, IAccessUser user)
		{
			Table t = new Table(user);
			t.ProductFamily.Name = Moniker.GetFamilyName(moniker);
			t.CommonID = Moniker.GetCompName(moniker);
			return t.ProductFamily.LoadByID().IsNoDataFound || t.LoadByID().IsNoDataFound ? null : t;
		}

		internal static Table ByKey(IAccessUser user, int key)
		{
			Table t = new Table(user);
			t.Key = key;
			t.LoadByKey();
			return t;
		}

		public string MonikerName { get { return ProductFamily.Owner + "." + ProductFamily.Name + "." + CommonID; } }

		public Result Load() { return LoadByKey(); }

		public Result LoadByKey()
		{
			return Fill(MetaDataStore.Query(m_User, "SELECT * FROM METADATA.DBTABLE WHERE TABLEKEY = @key", "@key", Key));
		}

		/// <summary>Loads the table by its family's key and its CommonID.</summary>
		public Result LoadByID()
		{
			return Fill(MetaDataStore.Query(m_User, "SELECT * FROM METADATA.DBTABLE WHERE PRODFAMILYKEY = @family AND COMMONID = @id",
				"@family", ProductFamily.Key, "@id", CommonID));
		}

		private Result Fill(DataRowCollection rows)
		{
			if (rows.Count == 0) return Result.NoDataFound;
			Key = MetaDataStore.Int(rows[0]["TABLEKEY"]);
			CommonID = MetaDataStore.Text(rows[0]["COMMONID"]);
			TableStatus = (MetaDataTableStatus)MetaDataStore.Int(rows[0]["STATUS"]);
			ProductFamily = new ProductFamily(m_User);
			ProductFamily.Key = MetaDataStore.Int(rows[0]["PRODFAMILYKEY"]);
			return ProductFamily.LoadByKey();
		}

		public IEnumerable<IConstraint> Constraints
		{
			get
			{
				foreach (DataRow r in MetaDataStore.Query(m_User, "SELECT * FROM METADATA.DBCONSTRAINT WHERE TABLEKEY = @key ORDER BY CONSTRAINTKEY", "@key", Key))
					yield return new Constraint(m_User, r);
			}
		}

		/// <summary>The table that the foreign key of the named column refers to, or null.</summary>
		public object GetProperty(string name)
		{
			foreach (DataRow r in MetaDataStore.Query(m_User,
				"SELECT REF.TABLEKEY FROM METADATA.DBCOLUMN COL, METADATA.DBCOLUMNCONSTRAINTLINK LINK, METADATA.DBCONSTRAINT CST, METADATA.DBCOLUMN REF " +
				"WHERE COL.TABLEKEY = @key AND COL.COMMONID = @name AND LINK.COLUMNKEY = COL.COLUMNKEY AND CST.CONSTRAINTKEY = LINK.CONSTRAINTKEY " +
				"AND CST.TYPE = 'F' AND REF.COLUMNKEY = LINK.REFCOLUMNKEY", "@key", Key, "@name", name))
				return ByKey(m_User, MetaDataStore.Int(r[0]));
			return null;
		}
	}

	public class Constraint : IConstraint
	{
		private readonly IAccessUser m_User;
		private readonly int m_Key;
		public ConstraintType Type { get; private set; }
		public CardinalityRelation CardinalityChild { get; private set; }

		internal Constraint(IAccessUser user, DataRow r)
		{
			m_User = user;
			m_Key = MetaDataStore.Int(r["CONSTRAINTKEY"]);
			string type = MetaDataStore.Text(r["TYPE"]);
			Type = type == "P" ? ConstraintType.PrimaryKey : type == "U" ? ConstraintType.Unique : type == "F" ? ConstraintType.Foreign : ConstraintType.Complex;
			CardinalityChild = (CardinalityRelation)MetaDataStore.Int(r["CARDINALITYCHILD"]);
		}

		internal static Constraint ByKey(IAccessUser user, int key)
		{
			return new Constraint(user, MetaDataStore.Query(user, "SELECT * FROM METADATA.DBCONSTRAINT WHERE CONSTRAINTKEY = @key", "@key", key)[0]);
		}

		public IEnumerable<IColumnConstraintLink> ColumnConstraintLinks
		{
			get
			{
				foreach (DataRow r in MetaDataStore.Query(m_User, "SELECT * FROM METADATA.DBCOLUMNCONSTRAINTLINK WHERE CONSTRAINTKEY = @key ORDER BY COLORDER", "@key", m_Key))
					yield return new ColumnConstraintLink(m_User, r);
			}
		}
	}

	public class Column : IColumn
	{
		private readonly IAccessUser m_User;
		private readonly int m_TableKey;
		public int Key { get; private set; }
		public string CommonID { get; private set; }
		public string Description { get; private set; }

		internal Column(IAccessUser user, DataRow r)
		{
			m_User = user;
			Key = MetaDataStore.Int(r["COLUMNKEY"]);
			m_TableKey = MetaDataStore.Int(r["TABLEKEY"]);
			CommonID = MetaDataStore.Text(r["COMMONID"]);
			Description = MetaDataStore.Text(r["DESCRIPTION"]);
		}

		internal static Column ByKey(IAccessUser user, object key)
		{
			DataRowCollection rows = MetaDataStore.Query(user, "SELECT * FROM METADATA.DBCOLUMN WHERE COLUMNKEY = @key", "@key", key);
			return rows.Count == 0 ? null : new Column(user, rows[0]);
		}

		public ITable Table { get { return Welririx.MetaData.Table.ByKey(m_User, m_TableKey); } }

		public IColumnConstraintLinkCollection ColumnConstraintLinks { get { return new ColumnConstraintLinkCollection(m_User, Key); } }
	}

	public class ColumnCollection : IColumnCollection
	{
		private readonly IAccessUser m_User;
		private List<Column> m_Columns = new List<Column>();
		public int Table { get; set; }

		public ColumnCollection(IAccessUser user) { m_User = user; }

		public string MonikerName { get { return null; } }
		public object GetProperty(string name) { return null; }

		/// <summary>Loads the columns of the table whose key is Table.</summary>
		public Result Load()
		{
			m_Columns = new List<Column>();
			foreach (DataRow r in MetaDataStore.Query(m_User, "SELECT * FROM METADATA.DBCOLUMN WHERE TABLEKEY = @key ORDER BY COLUMNKEY", "@key", Table))
				m_Columns.Add(new Column(m_User, r));
			return m_Columns.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public IEnumerator GetEnumerator() { return m_Columns.GetEnumerator(); }
	}

	public class ColumnConstraintLinkCollection : IColumnConstraintLinkCollection
	{
		private readonly IAccessUser m_User;
		private readonly int m_ColumnKey;

		internal ColumnConstraintLinkCollection(IAccessUser user, int columnKey)
		{
			m_User = user;
			m_ColumnKey = columnKey;
		}

		private DataRowCollection Rows()
		{
			return MetaDataStore.Query(m_User, "SELECT * FROM METADATA.DBCOLUMNCONSTRAINTLINK WHERE COLUMNKEY = @key ORDER BY CONSTRAINTKEY", "@key", m_ColumnKey);
		}

		/// <summary>The number of constraint links of the column in the database.</summary>
		public Result GetDatabaseCount(ref int count)
		{
			count = Rows().Count;
			return Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			foreach (DataRow r in Rows())
				yield return new ColumnConstraintLink(m_User, r);
		}
	}

	public class ColumnConstraintLink : IColumnConstraintLink
	{
		private readonly IAccessUser m_User;
		private readonly DataRow m_Row;

		internal ColumnConstraintLink(IAccessUser user, DataRow r)
		{
			m_User = user;
			m_Row = r;
		}

		public IConstraint Constraint { get { return Welririx.MetaData.Constraint.ByKey(m_User, MetaDataStore.Int(m_Row["CONSTRAINTKEY"])); } }
		public IColumn Column { get { return Welririx.MetaData.Column.ByKey(m_User, m_Row["COLUMNKEY"]); } }
		public IColumn ReferencedColumn { get { return Welririx.MetaData.Column.ByKey(m_User, m_Row["REFCOLUMNKEY"]); } }
	}
}
