// Stand-in for the platform's users and data services (Welririx.Core.AccessControl, Welririx.Core.Data):
// SQL runs on the SQLite file named in the settings, attached as METADATA.
using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using Welririx.Core.Data;

namespace Welririx.Core.AccessControl
{
	public interface IAccessUser
	{
		DataProvider GetProvider();
		DataProvider UsersDefaultProvider { get; }
	}

	/// <summary>The signed-in user of the stand-in; every user reaches the one METADATA database.</summary>
	[Serializable]
	public class AccessUser : IAccessUser
	{
		public DataProvider GetProvider() { return UsersDefaultProvider; }
		public DataProvider UsersDefaultProvider { get { return new DataProvider(); } }
	}
}

namespace Welririx.Core.Data
{
	public enum PlatformVendor { Oracle }

	/// <summary>The database provider: its vendor comes from the PlatformVendor setting.</summary>
	[Serializable]
	public class DataProvider
	{
		public PlatformVendor PlatformVendor
		{
			get { return (PlatformVendor)Enum.Parse(typeof(PlatformVendor), ServerApplication.Setting("PlatformVendor")); }
		}

		public string DatabaseFile { get { return ServerApplication.MapPath(ServerApplication.Setting("MetaDataDatabase")); } }
	}

	public static class DataServices
	{
		/// <summary>Runs the SQL, with its named parameters, and fills the DataSet.</summary>
		public static Result ExecSQL(DataProvider provider, string sql, IDictionary<string, object> parameters, ref DataSet ds)
		{
			using (SqliteConnection cn = new SqliteConnection("Data Source=:memory:"))
			{
				cn.Open();
				using (SqliteCommand attach = new SqliteCommand("ATTACH DATABASE @file AS METADATA", cn))
				{
					attach.Parameters.AddWithValue("@file", provider.DatabaseFile);
					attach.ExecuteNonQuery();
				}
				using (SqliteCommand cmd = new SqliteCommand(sql, cn))
				{
					if (parameters != null)
						foreach (KeyValuePair<string, object> p in parameters)
							cmd.Parameters.AddWithValue(p.Key, p.Value);
					ds = new DataSet();
					new SqliteDataAdapter(cmd).Fill(ds);
				}
			}
			return Result.Success;
		}
	}
}
