/*
 * Runs three independent async read queries over the shared _contexto and projects the results
 * into view models. Each method builds its own query and awaits it, so there is no shared state
 * between calls and no required call order.
 */
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.VisualBasic;

namespace FendaNo.BD.PE
{
    public partial class PrestacionEconomicaEntidadBD : BaseBD, IDisposable
    {


        public async Task<List<VinculacionIntCesantias>> ObtenerFechaIncialInterCensatias(decimal codEmpleado, decimal codEntidad, string entidad)
        {
            // Inner join, so a vinculacion whose CODVINCULACIONESTADO has no matching state row is
            // dropped. Every vinculacion of the employee is returned, whatever its state.
            var query =
              from v in _contexto.Vinculacion_MPP
              join ve in _contexto.VinculacionEstado_MPP
                  on v.CODVINCULACIONESTADO equals ve.CODVINCULACIONESTADO
              where v.CODEMPLEADO == codEmpleado

              select new VinculacionIntCesantias
              {
                  NumVinculacion = v.NUMVINCULACION,
                  CodEmpleado = v.CODEMPLEADO,
                  CodEntidad = codEntidad,                    // lo que venga de fuera
                  Entidad = entidad,                          // lo que venga de fuera
                  FechaIngresoEmpresa = v.FECHAINGRESOEMPRESA,
                  FechaPosesion = v.POSESIONFECHA,
                  FechaRetiro = v.RETIROFECHA,
                  CodEstadoVinculacion = v.CODVINCULACIONESTADO,
                  EstadoVinculacion = ve.VINCULACIONESTADO
              };


            // Returns an empty list when the employee has no joined vinculaciones.
            return await query.ToListAsync();
        }

        public async Task<AfiliacionFondo_MFM?> ObtenerCesantiasConsignadasAsync(decimal codEmpleado)
        {
            // With no ordering, which row comes back is not fixed when an employee has several
            // affiliations. The result is null when none exist.
            return await _contexto.AfiliacionFondo_MFM.FirstOrDefaultAsync(a => a.CODEMPLEADO == codEmpleado);
        }

        public async Task<List<ActualizarConsultaPrestacion>> ConsultarDatosPrestacion(decimal codPrestacionEconomica) {

            // Only beneficiaries with CODTIPODOCUMENTO equal to 1 are kept. An empty list means
            // none matched.
            var query = from bs in _contexto.BeneficiarioSolicitud_MPE
                        where bs.CODPRESTACIONECONOMICA == codPrestacionEconomica && bs.CODTIPODOCUMENTO == 1
                        select new ActualizarConsultaPrestacion()
                        {
                            NumeroDocumento = bs.NUMDOCUMENTO,
                            CodPrestacion = bs.CODPRESTACIONECONOMICA
                        };
            
         return await query.ToListAsync();
        }
    }
}
