/*
 * Manages novelty documents, their monthly-payment variants and their observations. Database work
 * goes through a NovedadDocumentoBD instance built from the base class's Motor. File content lives
 * in a SharePoint document library named "Novedades". The Html region reads and writes document
 * rows and maps them into view models. The SharePoint region opens one lazily created
 * ClientContext and reuses it, builds the folder path {codNovedad}/{folder enum name} on demand,
 * and locates files through the NOMBRE and RUTA columns of the document row. Disposing the
 * instance releases both the database object and any open SharePoint context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using Microsoft.SharePoint.Client;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using DocumentoObservacionNovedad = FendaNo.Modelo.FM.DocumentoObservacionNovedad;
using NovedadDocumento = FendaNo.Modelo.FM.NovedadDocumento;
using NovedadDocumentoObs_MFM = FendaNo.Modelo.FM.NovedadDocumentoObs_MFM;
using NovedadDocumentoObservaciones = FendaNo.Modelo.FM.NovedadDocumentoObservaciones;
using NovedadDocumento_MFM = FendaNo.Modelo.FM.NovedadDocumento_MFM;
using NovedadDocumentoObservacion = FendaNo.Modelo.FM.NovedadDocumentoObservacion;

namespace EvbeLio.FM.Proceso
{
    public class NovedadDocumentoPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Created in the constructor with the Motor passed to the base class; every database call
        /// in this class goes through it.
        /// </summary>
        private BD.NovedadDocumentoBD _procesoDocumentoBD = null;
        /// <summary>
        /// Stays null until a SharePoint method runs CargarContextoSP; after that it is reused
        /// until Dispose.
        /// </summary>
        private ClientContext _sharepointContext = null;

        #region Constructor

        public NovedadDocumentoPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            _procesoDocumentoBD = new EvbeLio.FM.BD.NovedadDocumentoBD(Motor);
        }

        #endregion

        #region Metodos Base

        /// <summary>
        /// Disposes managed members only when disposing is true, but always clears the fields
        /// before chaining to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoDocumentoBD.Dispose();
                if(_sharepointContext != null) _sharepointContext.Dispose();
            }
            _procesoDocumentoBD = null;
            _sharepointContext = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Html

        public List<NovedadDocumento> CargarDocumentos(decimal codNovedad)
        {
            var lista = _procesoDocumentoBD.CargarDocumentos(codNovedad);
            return lista;
        }

        public List<NovedadDocumento> CargarDocumentos(decimal codNovedad, decimal fase)
        {
            var lista = _procesoDocumentoBD.CargarDocumentos(codNovedad, fase);
            return lista;
        }

        public List<DocumentoNovMensPago> CargarDocumentosMensualidad(decimal codNovedad, decimal fase, string periodoPago)
        {
            var lista = _procesoDocumentoBD.CargarDocumentosMensualidad(codNovedad, fase, periodoPago);
            return lista;
        }

        public List<DocumentoNovMensPago> CargarDocumentosPago(decimal codNovedad, string periodoPago, decimal consecutivo)
        {
            var lista = _procesoDocumentoBD.CargarDocumentosPago(codNovedad, periodoPago, consecutivo);
            return lista;
        }

        public NovedadDocumento_MFM Seleccionar(decimal codNovedad, decimal codTipoDocumento)
        {
            var documento = _procesoDocumentoBD.Seleccionar(codNovedad, codTipoDocumento);
            return documento;
        }

        /// <summary>
        /// Tries SeleccionarDocMP first and falls back to SeleccionarDocMP2 only when the first
        /// returns null; the result can still be null if both return nothing.
        /// </summary>
        public DocumentoNovMensPago_MFM SeleccionarMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            var documento = _procesoDocumentoBD.SeleccionarDocMP(codNovedad, codTipoDocumento, periodoPago);

            if (documento == null)
            {
                documento = _procesoDocumentoBD.SeleccionarDocMP2(codNovedad, codTipoDocumento, periodoPago);
            }

            return documento;
        }

        public List<NovedadDocumentoObs_MFM> SeleccionarObservaciones(decimal codNovedad, decimal codTipoDocumento)
        {
            var documento = _procesoDocumentoBD.SeleccionarObservaciones(codNovedad, codTipoDocumento);
            return documento;
        }

        public List<NovedadDocumentoObs_MFM> SeleccionarObservacionesMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            var documento = _procesoDocumentoBD.SeleccionarObservacionesMP(codNovedad, codTipoDocumento, periodoPago);
            return documento;
        }

        public void Insertar(decimal codNovedad, decimal codTipoDocumento, string nombreActual, string nuevoNombre, string ruta)
        {
            var documento = new NovedadDocumento_MFM()
            {
                CODNOVEDAD = codNovedad,
                CODTIPODOCUMENTO = codTipoDocumento,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.Insertar(documento);
        }

        public void InsertarDocMensPAgo(decimal codNovedad, decimal codTipoDocumento, string periodoPago, string nombreActual, string nuevoNombre, string ruta)
        {
            var documento = new DocumentoNovMensPago_MFM()
            {
                CODNOVEDAD = codNovedad,
                CODTIPODOCUMENTO = codTipoDocumento,
                PERIODOPAGO = periodoPago,
                NOMBRE = nuevoNombre,
                NOMBREORIGINAL = nombreActual,
                RUTA = ruta
            };
            _procesoDocumentoBD.InsertarDocMensPago(documento);
        }

        public void InsertarObservaciones(NovedadDocumentoObs_MFM modelo)
        {
            _procesoDocumentoBD.InsertarObservaciones(modelo);
        }

        /// <summary>
        /// Reads RUTA before the row is deleted so the caller still knows where the file lives; if
        /// no row matches, reading .RUTA throws before anything is deleted.
        /// </summary>
        public string Eliminar(decimal codNovedad, decimal codTipoDocumento)
        {
            string rutaCarpeta = Seleccionar(codNovedad, codTipoDocumento).RUTA;
            _procesoDocumentoBD.Eliminar(codNovedad, codTipoDocumento);
            return rutaCarpeta;
        }

        /// <summary>
        /// Same order as Eliminar, using the monthly-payment lookup with its fallback query.
        /// </summary>
        public string EliminarDocMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            string rutaCarpeta = SeleccionarMP(codNovedad, codTipoDocumento, periodoPago).RUTA;
            _procesoDocumentoBD.EliminarMP(codNovedad, codTipoDocumento, periodoPago);
            return rutaCarpeta;
        }

        /// <summary>
        /// Keeps the text after the last dot as the extension. For example, "informe.final.pdf"
        /// with codNovedad 15 and codTipoDocumento 3 gives "NOV-CN15-TD3.pdf"; a name with no dot,
        /// such as "archivo", gives "NOV-CN15-TD3.archivo".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codNovedad, decimal codTipoDocumento)
        {
            string[] splitNombreActual = nombreActual.Split('.');
            string extension = splitNombreActual[splitNombreActual.Length - 1];
            return string.Format("NOV-CN{0}-TD{1}.{2}", codNovedad, codTipoDocumento, extension);
        }

        /// <summary>
        /// Combines the document row and its observations into one view model. Only the code, type
        /// and route are copied from the document row.
        /// </summary>
        public NovedadDocumentoObservaciones CargarDocumento(decimal codNovedad, decimal codTipoDocumento)
        {
            var documento = Seleccionar(codNovedad, codTipoDocumento);
            var observaciones = SeleccionarObservaciones(codNovedad, codTipoDocumento);

            var modelo = new NovedadDocumentoObservaciones()
            {
                NovedadDocumento = new NovedadDocumento()
                {
                    CodNovedad = documento.CODNOVEDAD,
                    CodTipoDocumento = documento.CODTIPODOCUMENTO,
                    Ruta = documento.RUTA,
                },
                Observaciones = observaciones.Select(x => new NovedadDocumentoObservacion()
                {
                    CodNovedad = x.CODNOVEDAD,
                    CodTipoDocumento = x.CODTIPODOCUMENTO,
                    Observaciones = x.OBSERVACIONES,
                    Fecha = x.FECHA,
                    Usuario = x.USUARIO
                }).ToList()
            };

            return modelo;
        }

        /// <summary>
        /// Same as CargarDocumento but uses the monthly-payment lookups and also copies PeriodoPago
        /// onto the document and onto each observation.
        /// </summary>
        public NovedadDocumentoObservaciones CargarDocumentoMP(decimal codNovedad, decimal codTipoDocumento, string periodoPago)
        {
            var documento = SeleccionarMP(codNovedad, codTipoDocumento, periodoPago);
            var observaciones = SeleccionarObservacionesMP(codNovedad, codTipoDocumento, periodoPago);

            var modelo = new NovedadDocumentoObservaciones()
            {
                NovedadDocumento = new NovedadDocumento()
                {
                    CodNovedad = documento.CODNOVEDAD,
                    CodTipoDocumento = documento.CODTIPODOCUMENTO,
                    Ruta = documento.RUTA,
                    PeriodoPago = documento.PERIODOPAGO,
                },
                Observaciones = observaciones.Select(x => new NovedadDocumentoObservacion()
                {
                    CodNovedad = x.CODNOVEDAD,
                    CodTipoDocumento = x.CODTIPODOCUMENTO,
                    Observaciones = x.OBSERVACIONES,
                    Fecha = x.FECHA,
                    Usuario = x.USUARIO,
                    PeriodoPago = x.PERIODOPAGO
                }).ToList()
            };

            return modelo;
        }

        /// <summary>
        /// Copies only the code, type, text and period into the database model; FECHA and USUARIO
        /// are not set by this mapping.
        /// </summary>
        public void InsertarObservaciones(DocumentoObservacionNovedad documentoObservacion)
        {
            var documentoObservacionBD = new NovedadDocumentoObs_MFM()
            {
                CODNOVEDAD = documentoObservacion.CodNovedad,
                CODTIPODOCUMENTO = documentoObservacion.CodTipoDocumento,
                OBSERVACIONES = documentoObservacion.Observaciones,
                PERIODOPAGO = documentoObservacion.PeriodoPago
            };

            _procesoDocumentoBD.InsertarObservaciones(documentoObservacionBD);
        }

        #endregion

        #region Sharepoint

        /// <summary>
        /// Builds the context only once, from the SharepointUrlSitio, SharepointUsuario and
        /// SharepointClave settings; the password setting must be present or ToCharArray throws.
        /// </summary>
        private void CargarContextoSP()
        {
            if (_sharepointContext is null)
            {
                var serverURL = System.Configuration.ConfigurationManager.AppSettings["SharepointUrlSitio"];
                var username = System.Configuration.ConfigurationManager.AppSettings["SharepointUsuario"];
                var password = System.Configuration.ConfigurationManager.AppSettings["SharepointClave"];

                // A value of 0 is SecurityProtocolType.SystemDefault, so TLS 1.2 is forced only
                // when the protocol has not been left to the operating system.
                if (ServicePointManager.SecurityProtocol != 0)
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                _sharepointContext = new ClientContext(serverURL);
                var securePassword = new SecureString();
                foreach (char c in password.ToCharArray())
                    securePassword.AppendChar(c);
                _sharepointContext.Credentials = new SharePointOnlineCredentials(username, securePassword);
            }
        }

        /// <summary>
        /// Ensures the folder {codNovedad}/{folder enum name} exists under the root of the
        /// "Novedades" list, and returns it loaded with its name, files and subfolders. Each
        /// ExecuteQuery is a server round trip. After a folder is created, the parent is loaded
        /// again so that the following FirstOrDefault can see the new folder.
        /// </summary>
        private Folder ValidarCarpetaSP(decimal codNovedad, EnumPESharepointCarpeta sharepointCarpeta)
        {
            CargarContextoSP();

            var list = _sharepointContext.Web.Lists.GetByTitle("Novedades");
            var rootFolder = list.RootFolder;
            _sharepointContext.Load(rootFolder, r => r.Name, r => r.Folders);
            _sharepointContext.ExecuteQuery();

            // Folder names are compared against codNovedad.ToString(), so the numeric text of the
            // novelty code is the folder's identity.
            if (!rootFolder.Folders.Any(x => x.Name == codNovedad.ToString()))
            {
                rootFolder.Folders.Add(codNovedad.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(rootFolder, r => r.Name, r => r.Folders);
                _sharepointContext.ExecuteQuery();
            }

            var carpetaNovedad = rootFolder.Folders.FirstOrDefault(x => x.Name == codNovedad.ToString());
            _sharepointContext.Load(carpetaNovedad, r => r.Name, r => r.Folders);
            _sharepointContext.ExecuteQuery();

            if (!carpetaNovedad.Folders.Any(x => x.Name == sharepointCarpeta.ToString()))
            {
                carpetaNovedad.Folders.Add(sharepointCarpeta.ToString());
                _sharepointContext.ExecuteQuery();
                _sharepointContext.Load(carpetaNovedad, r => r.Name, r => r.Folders);
                _sharepointContext.ExecuteQuery();
            }

            var tipoCarpeta = carpetaNovedad.Folders.FirstOrDefault(x => x.Name == sharepointCarpeta.ToString());
            // Files is loaded here because callers search it by name right away, without another
            // query.
            _sharepointContext.Load(tipoCarpeta, r => r.Name, r => r.Files, r => r.Folders);
            _sharepointContext.ExecuteQuery();

            return tipoCarpeta;
        }

        /// <summary>
        /// RUTA is parsed case-insensitively as the folder enum, and Enum.Parse throws if it names
        /// no member. The file is then matched by the exact NOMBRE stored in the database row.
        /// </summary>
        public System.IO.Stream CargarDocumentoSP(decimal codNovedad, decimal codTipoDocumento)
        {
            CargarContextoSP();
            var prestacionDocumento = Seleccionar(codNovedad, codTipoDocumento);
            var sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionDocumento.RUTA, true);
            var tipoCarpeta = ValidarCarpetaSP(codNovedad, sharepointCarpeta);

            var archivo = tipoCarpeta.Files.FirstOrDefault(x => x.Name == prestacionDocumento.NOMBRE);
            // A database row without a matching SharePoint file is reported as an
            // ApplicationException carrying the stored name.
            if (archivo == null) throw new ApplicationException("No fue posible cargar el documento " + prestacionDocumento.NOMBRE);

            var pathArchivo = archivo.ServerRelativeUrl;
            // OpenBinaryDirect downloads the file through the current context; the returned stream
            // is handed to the caller.
            var fileInformation = Microsoft.SharePoint.Client.File.OpenBinaryDirect(_sharepointContext, pathArchivo);
            return fileInformation.Stream;
        }

        public void InsertarDocumentoSP(decimal codNovedad, EnumPESharepointCarpeta tipoCarpeta, string archivoNombre, System.IO.Stream stream)
        {
            CargarContextoSP();
            // Rejects empty names, names containing either slash and the name "..", so the upload
            // cannot escape the target folder.
            if (string.IsNullOrEmpty(archivoNombre) || archivoNombre.IndexOfAny(new[] { '/', '\\' }) >= 0 || archivoNombre.Trim() == "..")
                throw new ArgumentException("El nombre de archivo no es válido.", nameof(archivoNombre));
            var carpeta = ValidarCarpetaSP(codNovedad, tipoCarpeta);
            var fileUrl = System.IO.Path.Combine(carpeta.ServerRelativeUrl, archivoNombre);
            // overwriteIfExists is true, so uploading a second file with the same name replaces
            // the first.
            Microsoft.SharePoint.Client.File.SaveBinaryDirect(_sharepointContext, fileUrl, stream, overwriteIfExists: true);
        }

        /// <summary>
        /// Removes only the SharePoint file; the database row is left untouched, and a file that is
        /// already missing makes this a no-op.
        /// </summary>
        public void EliminarDocumentoSP(decimal codNovedad, decimal codTipoDocumento)
        {
            CargarContextoSP();
            var prestacionDocumento = Seleccionar(codNovedad, codTipoDocumento);
            var sharepointCarpeta = (EnumPESharepointCarpeta)Enum.Parse(typeof(EnumPESharepointCarpeta), prestacionDocumento.RUTA, true);
            var tipoCarpeta = ValidarCarpetaSP(codNovedad, sharepointCarpeta);

            var archivo = tipoCarpeta.Files.FirstOrDefault(x => x.Name == prestacionDocumento.NOMBRE);
            if (archivo != null)
            {
                // DeleteObject only queues the deletion; it takes effect when ExecuteQuery sends
                // it to the server.
                archivo.DeleteObject();
                _sharepointContext.ExecuteQuery();
            }
        }

        #endregion
    }
}
