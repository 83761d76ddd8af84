/*
 * Serves vinculación, ausencia and attached-document queries for one entity, reading from that
 * entity's own database. The constructor resolves the entity's connection string through Conexion,
 * builds one PEParticularContexto, and gives it to both the nombramientos and the homologación
 * data objects, so every query of an instance hits the same database. Most methods pass straight
 * through to NombramientosPBD. DetalleVinculacion also rewrites each novelty description through
 * HomologacionBD, and DescargarDocumento reads the file through OrigenVinculacionNasPrc instead of
 * the entity context.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.BD.Particular.PE;
using FendaNo.BD.PE;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FendaNo.Proceso.Particular.PE
{
    /// <summary>
    /// Implements IDisposable because it owns the data objects created in the constructor. Dispose
    /// each instance after use.
    /// </summary>
    public class NombramientosPPrc : BasePrc, IDisposable
    {
        #region Objetos de acceso a datos de Entidad

        private NombramientosPBD _nombramientosPBD;
        private HomologacionBD _homologacionBD;

        #endregion

        /// <summary>
        /// Connection resolution runs here and blocks on its lookups, so an unknown entity or
        /// connection makes construction throw before any query can run.
        /// </summary>
        public NombramientosPPrc(Motor motor, decimal codEntidad, object obj = null)
            : base(motor)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXEntidad(motor, codEntidad);
            PEParticularContexto peParticularContexto = new PEParticularContexto(cadenaConexion, motor.Settings);
            _nombramientosPBD = new NombramientosPBD(motor, peParticularContexto);
            _homologacionBD = new HomologacionBD(motor, peParticularContexto);
        }

        /// <summary>
        /// Releases the nombramientos data object. The homologación object was built over the same
        /// context instance.
        /// </summary>
        public void Dispose()
        {
            _nombramientosPBD?.Dispose();
        }

        #region Métodos selección

        public List<NombramientosFiltroItem> ListaVinculacionesDocente(NombramientosFiltroViewModel filtro)
        {
            return _nombramientosPBD.ListaVinculacionesDocente(filtro);
        }

        /// <summary>
        /// Keeps the data layer's row order and runs one homologación lookup per row. Each lookup
        /// gets the entity code, the row's codTipoNovedad and its current TipoNovedad text, and its
        /// result replaces that text.
        /// </summary>
        public List<DetalleVinculacionFiltroItem> DetalleVinculacion(decimal codEmpleado, decimal numvinculacion, decimal codEntidad, string entidad)
        {
            List<DetalleVinculacionFiltroItem> detalleVinculacionFiltroItems = new List<DetalleVinculacionFiltroItem>();
            foreach (var item in _nombramientosPBD.DetalleVinculacion(codEmpleado, numvinculacion, codEntidad, entidad))
            {
                item.TipoNovedad = _homologacionBD.DescripcionTipoNovedad(codEntidad, item.codTipoNovedad, item.TipoNovedad);
                detalleVinculacionFiltroItems.Add(item);
            }
            return detalleVinculacionFiltroItems;
        }

        public List<DetalleAusenciaFiltroItem> DetalleAusenciasVinculacion(decimal codEmpleado, decimal numvinculacion, decimal codEntidad, string entidad)
        {
            return _nombramientosPBD.DetalleAusenciasVinculacion(codEmpleado, numvinculacion, codEntidad, entidad);
        }

        public Empleado_M DatosBasicos(decimal codEmpleado)
        {
            return _nombramientosPBD.DatosBasicos(codEmpleado);
        }

        public Vinculacion_M DatosVinculacion(decimal codEmpleado, decimal numVinculacion)
        {
            return _nombramientosPBD.DatosVinculacion(codEmpleado, numVinculacion);
        }

        public VinculacionDet_M DatosVinculacionDet(decimal codEmpleado, decimal numVinculacion, decimal vinculacionDet)
        {
            return _nombramientosPBD.DatosVinculacionDet(codEmpleado, numVinculacion, vinculacionDet);
        }

        public Docente_M DatosOrigenVinculacion(decimal numVinculacion)
        {
            return _nombramientosPBD.DatosOrigenVinculacion(numVinculacion);
        }

        public Ausencia_M DatosAusencias(decimal codEmpleado, decimal numVinculacion, decimal secuencia)
        {
            return _nombramientosPBD.DatosAusencias(codEmpleado, numVinculacion, secuencia);
        }

        #endregion

        #region Documentos adjuntos NovedadesFM
        public async Task<OrigenVincDocumento_MPP> SeleccionarAsync(decimal codNovedad, decimal codTipoDocumento)
        {
            return await _nombramientosPBD.SeleccionarAsync(codNovedad, codTipoDocumento);
        }

        /// <summary>
        /// Returns a fresh object holding only NUMVINCULACION, CODTIPODOCORIGENVINC and RUTA copied
        /// from the stored row. Every other property keeps its default value.
        /// </summary>
        public async Task<OrigenVincDocumento_MPP> CargarDocumentoAsync(decimal codNovedad, decimal codTipoDocumento)
        {
            OrigenVincDocumento_MPP documento = await _nombramientosPBD.SeleccionarAsync(codNovedad, codTipoDocumento);
            OrigenVincDocumento_MPP OrigenDocumento = new OrigenVincDocumento_MPP()
            {
                NUMVINCULACION = documento.NUMVINCULACION,
                CODTIPODOCORIGENVINC = documento.CODTIPODOCORIGENVINC,
                RUTA = documento.RUTA

            };
            return OrigenDocumento;
        }

        /// <summary>
        /// Reads the file named by origenDocumento.NOMBRE from the Documento folder of the given
        /// vinculación. It uses a new OrigenVinculacionNasPrc bound to Motor rather than the entity
        /// context. The stream is returned undisposed, so the caller must close it.
        /// </summary>
        public Stream DescargarDocumento(decimal numVinculacion, OrigenVincDocumento_MPP origenDocumento)
        {
            OrigenVinculacionNasPrc origenVinculacionNasPrc = new OrigenVinculacionNasPrc(Motor);
            Stream stream = origenVinculacionNasPrc.DescargarDocumento(numVinculacion, EnumOrigenVinculacionCarpeta.Documento, origenDocumento.NOMBRE);
            return stream;
        }

        /// <summary>
        /// Pass-through list query, scoped by both vinculación and entity.
        /// </summary>
        public List<OrigenVinculacionDocumento_M> CargarDocumentos(decimal numVinculacion, decimal codEntidad)
        {
            return _nombramientosPBD.CargarDocumentos(numVinculacion, codEntidad);
        }
        #endregion
    }
}
