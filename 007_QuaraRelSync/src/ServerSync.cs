/*
 * Compares a client's file list with the files in the "res" folder under the application base
 * directory and returns a semicolon-separated list of NAME:ACTION entries. CompareRelease fills
 * mobileRelease from the incoming "name:build;name:build" string and serverRelease from the
 * folder. It then reports DELETE for client files the server lacks, UPDATE where builds differ,
 * and ADD for server files the client lacks. Names are uppercased in both dictionaries, so
 * matching ignores case. Both dictionaries are filled with Add and never reset, so a name seen
 * twice on one instance throws.
 */
using System;
using System.IO;

namespace QuaraRel.Sync
{
    public class ServerSync
    {
        private const string RELEASE_FOLDER = "res";

        private System.Collections.Generic.Dictionary<string, string> mobileRelease;
        private System.Collections.Generic.Dictionary<string, string> serverRelease;

        public string CompareRelease(string pSTRMobileRelease)
        {
            QuaraRel.Server.Log.Log.Write("ServerSync", "CompareRelease", "CompareRelease", "INICIO: " + pSTRMobileRelease + ";");
            string compareResult = string.Empty;

            LoadMobileRelease(pSTRMobileRelease);
            LoadServerRelease();

            // Names containing "exe.config" in any case never get DELETE or UPDATE, but the second
            // loop can still report them as ADD.
            foreach (string arq in mobileRelease.Keys)
            {
                if(!arq.ToLower().Contains("exe.config")){
                    // DELETE is tested first because ToUpdate indexes serverRelease and would
                    // throw for a missing key.
                    if (this.ToDelete(arq)) { compareResult = this.ConcatAction(compareResult, arq + ":DELETE"); }
                    else if (this.ToUpdate(arq, mobileRelease[arq])) { compareResult = this.ConcatAction(compareResult, arq + ":UPDATE"); }
                }
            }

            foreach (string arq in serverRelease.Keys)
            {
                if (this.ToAdd(arq)) { compareResult = this.ConcatAction(compareResult, arq + ":ADD"); }
            }
            QuaraRel.Server.Log.Log.Write("ServerSync", "CompareRelease", "CompareRelease", "FIM: " + compareResult + ";");
            return compareResult;
        }

        /// <summary>
        /// Responsável por carregar os arquivos passados como string
        /// </summary>
        private void LoadMobileRelease(string strMobileRelease)
        {
            foreach (string relFile in strMobileRelease.Split(';'))
            {
                if (this.mobileRelease == null) { this.mobileRelease = new System.Collections.Generic.Dictionary<string, string>(); }
                string fileName = relFile.Split(':')[0];
                string build = relFile.Split(':')[1];
                this.mobileRelease.Add(fileName.ToUpper(), build);
            }
        }

        private string ConcatAction(string destino, string valor)
        {
            QuaraRel.Server.Log.Log.Write("ServerSync", "ConcatAction", "ConcatAction", "INICIO: " + destino + "; " + valor + ";");
            // With an empty accumulator the value is returned alone, so "" then "A:ADD" then
            // "B:DELETE" yields "A:ADD;B:DELETE" with no leading semicolon.
            if (destino == "") { return valor; }
            else { return destino + ";" + valor; }
        }

        /// <summary>
        /// Carrega na release de servidor
        /// </summary>
        private void LoadServerRelease()
        {
            QuaraRel.Server.Log.Log.Write("ServerSync", "LoadServerRelease", "LoadServerRelease", "INICIO");
            string dirPath = System.AppDomain.CurrentDomain.BaseDirectory + RELEASE_FOLDER;
            string build = string.Empty;
            // Only files directly in the folder are read, and serverRelease is created only once
            // the folder yields a file.
            foreach (string strFile in System.IO.Directory.GetFiles(dirPath))
            {
                if (this.serverRelease == null) { this.serverRelease = new System.Collections.Generic.Dictionary<string, string>(); }
                FileInfo objFile = new FileInfo(strFile);
                try
                {
                    // Assemblies give their version string; for other files GetAssemblyName throws
                    // and the catch uses the 14-digit last-write timestamp, so the client must
                    // send builds in the same form.
                    build = GetFileVersion(strFile);
                    QuaraRel.Server.Log.Log.Write("ServerSync", "LoadServerRelease", "LoadServerRelease", build + "; " + strFile + ";");
                    if (string.IsNullOrEmpty(build))
                    {
                        build = string.Format("{0:yyyyMMddHHmmss}", objFile.LastWriteTime);
                    }
                }
                catch
                {
                    build = string.Format("{0:yyyyMMddHHmmss}", objFile.LastWriteTime);
                }
                this.serverRelease.Add(objFile.Name.ToUpper(), build);
            }
        }

        private string GetFileVersion(string strFile)
        {
            System.Reflection.AssemblyName assembName = System.Reflection.AssemblyName.GetAssemblyName(strFile);
            return assembName.Version.ToString();
        }

        #region "Métodos_Compare_Release"
        /// <summary>
        /// Verifica se o arquivo pode ser excluído
        /// </summary>
        private bool ToDelete(string fname)
        {
            return !this.serverRelease.ContainsKey(fname);
        }

        /// <summary>
        /// Verifica se o arquivo deve ser atualizado
        /// </summary>
        /// <param name="fname">Nome do arquivo</param>
        private bool ToUpdate(string fname, string build)
        {
            return !this.serverRelease[fname].Equals(build);
        }

        private bool ToAdd(string fname) { return !this.mobileRelease.ContainsKey(fname); }
        #endregion
    }
}
