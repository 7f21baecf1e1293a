/*
 * Records the files of a configured update directory in the table AG5RFVER, one row per file and
 * module, and reports the files and versions of a program folder under that directory. The
 * constructor reads the directory and module code from application settings and refuses to build
 * the object if either is missing. VerifyVersions creates the table if needed, marks every row of
 * the module 'D', then re-marks each file still present as 'A' with its current version, so rows
 * for removed files stay 'D'. A file's version is its assembly version, or its last-write time
 * when it cannot be read as an assembly.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Reflection;
using System.Configuration;
using QuaraRel.Server.Log;
using QuaraRel.DataBase;

namespace QuaraRel.Server.Update
{
	/// <summary>
	/// Summary description for WMUpdate.
	/// </summary>
	public class WMUpdate
	{
		private string gDirRes;
		/// <summary>
		/// Module code that filters and tags every row this class reads or writes.
		/// </summary>
		private string gModulo;

		public WMUpdate()
		{
			gDirRes = ConfigurationSettings.AppSettings["update"];
			gModulo = ConfigurationSettings.AppSettings["modulo"];
			Log.Log.Write("WMUpdate", "WMUpdate", "WMUpdate", "gDirRes:" + gDirRes + "; gModulo:" + gModulo + ";");
			if ((gDirRes == null) || (gModulo == null))
			{
				throw(new Exception("Problemas ao carregar configuracoes do atualizador."));
			}
		}

		private static string SqlText(string pValue)
		{
			// Doubling quotes lets the value sit inside a '...' SQL literal; null is returned
			// unchanged.
			return (pValue == null ? pValue : pValue.Replace("'", "''"));
		}

		private string GetProgramDirectory(string pPrograma)
		{
			// A null or empty program name yields the root directory itself and skips the checks
			// below.
			string lPath = gDirRes + pPrograma;
			if (!String.IsNullOrEmpty(pPrograma))
			{
				if (Path.IsPathRooted(pPrograma))
				{
					throw (new ArgumentException("Programa invalido.", "pPrograma"));
				}
				// Splits on both separators; a segment made only of two or more dots, such as ".."
				// or " ... ", is rejected, while a single "." is allowed.
				foreach (string lPart in pPrograma.Split('\\', '/'))
				{
					string lSegment = lPart.Trim();
					if ((lSegment.Length > 1) && (lSegment.TrimEnd('.').Length == 0))
					{
						throw (new ArgumentException("Programa invalido.", "pPrograma"));
					}
				}
				string lBase = Path.GetFullPath(gDirRes.Length == 0 ? "." : gDirRes);
				string lFull = Path.GetFullPath(lPath.Length == 0 ? "." : lPath);
				// The resolved path must start with the resolved root, but the unresolved lPath is
				// what gets returned.
				if (!lFull.StartsWith(lBase, StringComparison.OrdinalIgnoreCase))
				{
					throw (new ArgumentException("Programa invalido.", "pPrograma"));
				}
			}
			return (lPath);
		}

		private string GetFileVersion(string strFile)
		{
			// Throws for files that are not assemblies; both callers catch this and fall back to
			// the file time.
			string lResult = AssemblyName.GetAssemblyName(strFile).Version.ToString();
			Log.Log.Write("WMUpdate", "GetFileVersion", "GetFileVersion", "lResult:" + lResult + ";");
			return(lResult);
		}

		public string GetVersionFiles(string pPrograma)
		{
			string name;
			string extension;
			string version;
			StringBuilder buffer = new StringBuilder();
			
			// Lists only the top level of the folder, without subfolders.
			foreach(string fullName in Directory.GetFiles(GetProgramDirectory(pPrograma)))
			{
				FileInfo fileInfo = new FileInfo(fullName);
				name = fileInfo.Name;
				extension = fileInfo.Extension;
				try
				{
					version = GetFileVersion(fullName);
				}
				catch
				{
					version = String.Format("{0:yyyyMMddHHmmss}", fileInfo.LastWriteTime);
				}
				if (buffer.ToString().Length <= 0)
				{
					buffer = buffer.Append(name).Append(";").Append(extension).Append(";").Append(version);
				}
				else
				{
					buffer = buffer.Append("#").Append(name).Append(";").Append(extension).Append(";").Append(version);
				}
			}
			return(buffer.ToString());
		}

		public void VerifyVersions()
		{
			string name;
			string extension;
			string version;

			// Garante a existencia da tabela AG5RFVER
			this.LoadTable();

			// Desmarca todos os objetos
			this.UncheckAllObjects();

			// Scans the root directory, not a program subfolder.
			foreach (string fullName in Directory.GetFiles(gDirRes))
			{
				FileInfo fileInfo = new FileInfo(fullName);
				name = fileInfo.Name;
				extension = fileInfo.Extension;
				try
				{
					version = this.GetFileVersion(fullName);
				}
				catch
				{
					version = String.Format("{0:yyyyMMddHHmmss}", fileInfo.LastWriteTime);
				}

				this.UpdateVersion(name, extension, version);
			}
		}

		public DataSet LoadVersions()
		{
			SQLBuilder sbd = new SQLBuilder();
			sbd.Field("*");
			sbd.Table("AG5RFVER");
			sbd.Condition("VRF_MODULO", gModulo);
			try
			{
				return (DBConnection.ExecuteQuery(sbd.ToString()));
			}
			catch (Exception)
			{
				// Any query failure yields null, so callers must check for it.
				return (null);
			}
		}

		private void LoadTable()
		{
			SQLBuilder sbd = new SQLBuilder();
			sbd.Field("*");
			sbd.Table("AG5RFVER");
			try
			{
				// A successful select shows the table exists; an exception sends control to the
				// CREATE branch.
				DBConnection.ExecuteQuery(sbd.ToString());
				// Adaptação temporária para inclução do campo VRF_MODULO em baseado já em uso
				try
				{
					string sql = "";
					sql = "ALTER TABLE AG5RFVER ADD (" +
						"VRF_MODULO VARCHAR(3) DEFAULT 'WMS')";
					// Any failure of this ALTER is ignored, so it is attempted on every call.
					DBConnection.ExecuteQuery(sql);
				}
				catch (Exception)
				{}
			}
			catch
			{
				string sql = "";
				// The created table includes VRF_MODULO with the same definition the ALTER path
				// adds.
				sql += "VRF_OBJETO VARCHAR(50) NOT NULL," +
					"VRF_TIPO VARCHAR(50) NOT NULL," +
					"VRF_VERSAO VARCHAR(50) NOT NULL," +
					"VRF_STATUS VARCHAR(1) DEFAULT 'A'," +
					"VRF_MODULO VARCHAR(3) DEFAULT 'WMS'";
				sql = "CREATE TABLE AG5RFVER (" + sql + ")";
				try
				{
					DBConnection.ExecuteQuery(sql);
				}
				catch (Exception)
				{
					// The database error is replaced by a generic message.
					throw (new Exception("Erro ao criar tabela AG5RFVER"));
				}
			}
		}

		private void UncheckAllObjects()
		{
			Log.Log.Write("WMUpdate", "UncheckAllObjects", "UncheckAllObjects", "INICIO");
			try
			{
				string sql = "UPDATE AG5RFVER SET " + 
				  "VRF_STATUS = 'D' ";
				sql = sql + "WHERE VRF_MODULO = '" + SqlText(gModulo) + "'";
				DBConnection.ExecuteNonQuery(sql);
			}
			catch (Exception){}
			Log.Log.Write("WMUpdate", "UncheckAllObjects", "UncheckAllObjects", "FIM");
		}

		private void UpdateVersion(string pName, string pType, string pVersion)
		{
			string sql;
			Log.Log.Write("WMUpdate", "UpdateVersion", "UpdateVersion", "INICIO: pName:" + pName + "; pType:" + pType + "; pVersion:" + pVersion + ";");
			sql = "UPDATE AG5RFVER SET " + 
			  "VRF_STATUS = 'A', VRF_VERSAO = '" + SqlText(pVersion) + "' WHERE " +
			  "VRF_OBJETO = '" + SqlText(pName) + "'";
			sql = sql + " AND VRF_MODULO = '" + SqlText(gModulo) + "'";
			// Rows are matched by name and module only, not by type. This UPDATE is not guarded,
			// so its errors stop VerifyVersions; zero affected rows means no row exists yet, and
			// the INSERT omits VRF_STATUS so the column default 'A' applies.
			if (DBConnection.ExecuteNonQuery(sql) == 0)
			{
				sql = "INSERT INTO AG5RFVER (VRF_OBJETO, VRF_TIPO, VRF_VERSAO, VRF_MODULO) VALUES ('" + SqlText(pName) + "', '" +
					SqlText(pType) + "', '" + SqlText(pVersion) + "', '" + SqlText(gModulo) + "')";
				try
				{
					DBConnection.ExecuteNonQuery(sql);
				}
				catch (Exception e)
				{
					Log.Log.Write("WMUpdate", "UpdateVersion", "ERRO ***", e.Message);
				}
			}
			Log.Log.Write("WMUpdate", "UpdateVersion", "UpdateVersion", "FIM");
		}
	}
}
