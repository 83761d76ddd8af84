using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using System.Collections.Generic;
using System.Linq;
using VinculacionDet_MPP = FendaNo.Modelo.PE.PEParticular.VinculacionDet_MPP;

namespace FendaNo.BD.Particular.PE
{
    /// <summary>
    /// Lo que NombramientosPPrc (002) lee de la base de la entidad y que ninguna otra pieza de la clase tiene:
    /// la lista de vinculaciones, el detalle de una vinculacion y sus documentos de origen.
    /// </summary>
    public partial class NombramientosPBD
    {
        /// <summary>
        /// Vinculaciones del empleado del filtro (todas si no trae empleado), con la entidad del filtro.
        /// </summary>
        public List<NombramientosFiltroItem> ListaVinculacionesDocente(NombramientosFiltroViewModel filtro)
        {
            return _contexto.Vinculacion_M
                .Where(x => filtro.CodEmpleado == null || x.CODEMPLEADO == filtro.CodEmpleado)
                .ToList()
                .Select(x => new NombramientosFiltroItem
                {
                    CodEmpleado = x.CODEMPLEADO,
                    Empleado = x.EMPLEADO,
                    NumVinculacion = x.NUMVINCULACION,
                    FechaNombramiento = x.NOMBRAMIENTOFECHA,
                    FechaPosesion = x.POSESIONFECHA,
                    FechaRetiro = x.RETIROFECHA,
                    VinculacionEstado = x.VINCULACIONESTADO,
                    CodEntidad = filtro.CodEntidad ?? 0,
                    Entidad = filtro.Entidad
                }).ToList();
        }

        /// <summary>
        /// Detalles de la vinculacion con el tipo de novedad de cada uno, el mas reciente primero.
        /// </summary>
        public List<DetalleVinculacionFiltroItem> DetalleVinculacion(decimal codEmpleado, decimal numvinculacion, decimal codEntidad, string entidad)
        {
            var consulta = from det in _contexto.VinculacionDet_MPP
                           join nov in _contexto.VinculacionNovedad_MPP on det.CODVINCULACIONNOVEDAD equals nov.CODVINCULACIONNOVEDAD into novedades
                           from nov in novedades.DefaultIfEmpty()
                           where det.CODEMPLEADO == codEmpleado && det.NUMVINCULACION == numvinculacion
                           select new DetalleVinculacionFiltroItem
                           {
                               CodEmpleado = det.CODEMPLEADO,
                               NumVinculacion = det.NUMVINCULACION,
                               VinculacionDet = det.VINCULACIONDET,
                               FechaIni = det.FECHAINI,
                               FechaFin = det.FECHAFIN,
                               codTipoNovedad = det.CODVINCULACIONNOVEDAD,
                               TipoNovedad = nov != null ? nov.VINCULACIONNOVEDAD : null,
                               Basico = det.BASICO,
                               CodEntidad = codEntidad,
                               Entidad = entidad
                           };
            return consulta.ToList().OrderByDescending(x => x.FechaIni).ToList();
        }

        /// <summary>
        /// Cada tipo de documento de origen de vinculacion, con el documento cargado para la vinculacion si existe.
        /// </summary>
        public List<OrigenVinculacionDocumento_M> CargarDocumentos(decimal numVinculacion, decimal codEntidad)
        {
            var consulta = from tipo in _contexto.TipoDocOrigenVinculacion_MPP
                           join doc in _contexto.OrigenVincDocumento_MPP.Where(x => x.NUMVINCULACION == numVinculacion)
                               on tipo.CODTIPODOCORIGENVINC equals doc.CODTIPODOCORIGENVINC into documentos
                           from doc in documentos.DefaultIfEmpty()
                           select new OrigenVinculacionDocumento_M
                           {
                               NumVinculacion = numVinculacion,
                               CodTipoDocOrigenVinc = tipo.CODTIPODOCORIGENVINC,
                               TipoDocOrigenVinc = tipo.TIPODOCORIGENVINC,
                               EsObbligatorio = tipo.ESOBLIGATORIO,
                               NombreOriginal = doc != null ? doc.NOMBREORIGINAL : null,
                               Ruta = doc != null ? doc.RUTA : null,
                               EsValido = doc != null ? doc.ESVALIDO : null,
                               Observaciones = tipo.OBSERVACIONES,
                               Existe = doc != null ? 1 : 0,
                               CodEntidad = codEntidad
                           };
            return consulta.ToList();
        }
    }
}
