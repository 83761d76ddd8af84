#region Using

using EvbeLio.PE.BD;
using System.Collections.Generic;

#endregion

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Clase de negocio para manejar los archivos de la solicitud.
    /// </summary>
    /// <remarks>
    /// Clase de negocio creada para permitir guardar y obtener los archivos de la solicitud.
    /// <para>
    /// Versión    Fecha           Comentario
    /// 1.0.0      20/06/2019      Creación del archivo inicial
    /// </para>
    /// </remarks>
    public class ArchivoSolicitudPrc : EVROLIN.HG.Proceso.BasePrc
    {
        #region Atributos

        ArchivoSolicitudBD bdArchivoSolicitud;

        #endregion Atributos

        #region Constructor/Destructor

        public ArchivoSolicitudPrc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            bdArchivoSolicitud = new ArchivoSolicitudBD(Motor);
        }

        #endregion Constructor/Destructor

        #region Métodos Públicos

        /// <summary>
        /// Inserta un nuevo archivo solicitud.
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica a la altera el archivo.</param>
        /// <param name="archivoSolicitud">Nombre del archivo</param>
        /// <param name="archivoSolicitudDatos">Datos del archivo.</param>
        /// <returns>Valor secuencia del registro insertado.</returns>
        public decimal Insertar(decimal codPrestacionEconomica, string archivoSolicitud, byte[] archivoSolicitudDatos)
        {
            // The key comes from the sequence before the insert, so the value returned is the same
            // one stored with the row.
            decimal codArchivoSolicitud = (decimal)Motor.ValorSecuencia("ArchivoSolicitud_TPE");
            bdArchivoSolicitud.Insertar(codArchivoSolicitud,
                codPrestacionEconomica,
                archivoSolicitud,
                archivoSolicitudDatos
                );

            return codArchivoSolicitud;
        }

        /// <summary>
        /// Elimina el archivo que recibe.
        /// </summary>
        /// <param name="codArchivoSolicitud">Código del archivo a eliminar.</param>
        public void Eliminar(decimal codArchivoSolicitud)
        {
            bdArchivoSolicitud.Eliminar(codArchivoSolicitud);
        }

        /// <summary>
        /// Obtiene los archivos que fueron cargados para la solicitud.
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación para la que se están cargando archivos.</param>
        /// <returns>Lista de archivos de la solicitud.</returns>
        public List<ArchivoSolicitud> ObtenerArchivos(decimal codPrestacionEconomica)
        {
            var dtArchivosSolicitud = bdArchivoSolicitud.ObtenerArchivosSolicitud(codPrestacionEconomica);
            return ObtenerListaArchivos(dtArchivosSolicitud);
        }

        /// <summary>
        /// Obtiene los archivos de la solicitud a partir de la lista de códigos que recibe.
        /// </summary>
        /// <param name="codigosArchivo">Códigos de los archivos a obtener separados por comas.</param>
        /// <returns>Lista de los archivos de la solicitud.</returns>
        public List<ArchivoSolicitud> ObtenerArchivos(string codigosArchivo)
        {
            // The comma-separated codes are passed through unchanged; this class does not parse or
            // check them.
            var dtArchivosSolicitud = bdArchivoSolicitud.ObtenerArchivosSolicitud(codigosArchivo);
            return ObtenerListaArchivos(dtArchivosSolicitud);
        }

        #endregion Métodos Públicos

        #region Métodos Privados

        /// <summary>
        /// Método para convertir el datatable en lista de objeto.
        /// </summary>
        /// <param name="dt">DataTable a convertir.</param>
        /// <returns>Lista de objetos de archivos de la solicitud.</returns>
        private List<ArchivoSolicitud> ObtenerListaArchivos(ArchivoSolicitudDs.ArchivoSolicitud_TPEDataTable dt)
        {
            var listadoArchivos = new List<ArchivoSolicitud>();

            foreach (var item in dt)
            {
                // File bytes are left unset, so listed items never carry content; ObtenerArchivo
                // returns it. An empty table yields an empty list, never null.
                listadoArchivos.Add(new ArchivoSolicitud
                {
                    CodArchivoSolicitud = item.CodArchivoSolicitud,
                    CodPrestacionEconomica = item.CodPrestacionEconomica,
                    ArchivoSolicitudNombre = item.ArchivoSolicitud,
                });
            }

            return listadoArchivos;
        }

        #endregion Métodos Privados

        /// <summary>
        /// Obtiene la lista de bytes del archivo de la solicitud.
        /// </summary>
        /// <param name="codArchivoSolicitud">Código de la solicitud a obtener.</param>
        /// <returns>Datos del archivo.</returns>
        public byte[] ObtenerArchivo(decimal codArchivoSolicitud)
        {
            try
            {
                return bdArchivoSolicitud.ObtenerArchivo(codArchivoSolicitud);
            }
            catch (System.Exception ex)
            {
                // The failure is logged, then replaced by a generic message; the original
                // exception is not attached, so callers see only that message.
                EVROLIN.HG.Comun.UtilHG.EventoCatch(ex);
                throw new System.ApplicationException("No se pudo obtener el archivo seleccionado.");
            }
        }

        /// <summary>
        /// Método Dispose de la clase
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The data-access object is disposed only on the managed path; the reference is
            // dropped either way.
            if (disposing)
            {
                bdArchivoSolicitud.Dispose();
            }

            bdArchivoSolicitud = null;

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Objeto que contiene los datos de un archivo de la solicitud.
    /// </summary>
    public class ArchivoSolicitud
    {
        public decimal CodArchivoSolicitud { get; set; }

        public decimal CodPrestacionEconomica { get; set; }

        public string ArchivoSolicitudNombre { get; set; }

        /// <summary>
        /// Not filled by ObtenerListaArchivos.
        /// </summary>
        public byte[] ArchivoSolicitudDatos { get; set; }
    }
}
