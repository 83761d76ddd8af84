/*
 * Reads documents from SharePoint Online lists by case code. A ClientContext is built lazily from
 * appSettings and kept in one field. CargarDocumentoSP turns the section text into a folder enum,
 * ValidarCarpetaSP walks or creates the list-root, code and section folders, and the matching file
 * is opened as a binary stream. Dispose releases the context, so a later call builds a fresh one.
 */
using Microsoft.SharePoint.Client;
using EvbeLio.PE.Modelo;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;

namespace EvbeLio.PE.Proceso
{
    public class DocumentoSPPrc : IDisposable
    {
        /// <summary>
        /// Shared by every call on the instance; it is null until CargarContextoSP runs and again
        /// after Dispose.
        /// </summary>
        private ClientContext _sharepointContext;

        public DocumentoSPPrc()
        {
        }

        public void Dispose()
        {
            if (_sharepointContext != null) _sharepointContext.Dispose();
            _sharepointContext = null;
        }

        /// <summary>
        /// Builds the context once per instance from the site URL, user and password in
        /// appSettings. TLS 1.2 is forced unless the process protocol is SystemDefault. The
        /// password is copied char by char into a SecureString because SharePointOnlineCredentials
        /// takes it in that form.
        /// </summary>
        private void CargarContextoSP()
        {
            if (_sharepointContext == null)
            {
                string url = ConfigurationManager.AppSettings["SharepointUrlSitio"];
                string user = ConfigurationManager.AppSettings["SharepointUsuario"];
                string pass = ConfigurationManager.AppSettings["SharepointClave"];
                if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                _sharepointContext = new ClientContext(url);

                var securePassword = new SecureString();

                foreach (var car in pass.ToCharArray())
                    securePassword.AppendChar(car);
                _sharepointContext.Credentials = new SharePointOnlineCredentials(user, securePassword);
            }
        }

        /// <summary>
        /// Uses the list Prestaciones for tipoDocumento P and Novedades for any other value. It
        /// then ensures a folder named codigo.ToString() exists under the root, and a folder named
        /// by the enum value exists under that. Each missing folder is added, the query is executed
        /// and the parent reloaded, because FirstOrDefault only searches the loaded Folders
        /// collection. Since the name comes from a decimal, its scale counts: 15 and 15.0 name
        /// different folders.
        /// </summary>
        private Folder ValidarCarpetaSP(decimal codigo, EnumPESharepointCarpeta sharepointCarpeta, string tipoDocumento)
        {
            //Validar carpeta raíz
            CargarContextoSP();
            Folder root;

            if (tipoDocumento == "P")
            { root = _sharepointContext.Web.Lists.GetByTitle("Prestaciones").RootFolder; }
            else
            { root = _sharepointContext.Web.Lists.GetByTitle("Novedades").RootFolder; }

            _sharepointContext.Load(root, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            if (!root.Folders.Any(x => x.Name == codigo.ToString()))
            {
                root.Folders.Add(codigo.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(root, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            //Validar carpeta de prestación
            Folder prestacion = root.Folders.FirstOrDefault(x => x.Name == codigo.ToString());
            _sharepointContext.Load(prestacion, k => k.Name, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            if (!prestacion.Folders.Any(x => x.Name == sharepointCarpeta.ToString()))
            {
                prestacion.Folders.Add(sharepointCarpeta.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(prestacion, k => k.Name, k => k.Folders);
                _sharepointContext.ExecuteQuery();
            }

            //Validar carpeta de pestaña
            Folder folderPestana = prestacion.Folders.FirstOrDefault(x => x.Name == sharepointCarpeta.ToString());
            _sharepointContext.Load(folderPestana, k => k.Name, k => k.Files, k => k.Folders);
            _sharepointContext.ExecuteQuery();
            return folderPestana;
        }

        /// <summary>
        /// Parses ruta case-insensitively, so text with no matching enum member throws before any
        /// SharePoint call. The folder path is created before the file lookup, so it exists even
        /// when no file matches and the ApplicationException is thrown.
        /// </summary>
        public Stream CargarDocumentoSP(decimal codigo, string ruta, string archivoNombre, string tipoDocumento)
        {
            CargarContextoSP();
            EnumPESharepointCarpeta sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), ruta, true);
            Folder folderPestana = this.ValidarCarpetaSP(codigo, sharepointCarpeta, tipoDocumento);
            Microsoft.SharePoint.Client.File file = folderPestana.Files.FirstOrDefault(x => x.Name == archivoNombre);
            if (file == null) throw new ApplicationException("No fue posible cargar el documento " + archivoNombre);
            string serverUrl = file.ServerRelativeUrl;
            // Downloads by server-relative URL through the same context and hands the stream to
            // the caller.
            FileInformation fileInformation = Microsoft.SharePoint.Client.File.OpenBinaryDirect(_sharepointContext, serverUrl);
            return fileInformation.Stream;
        }
    }
}
