/*
 * Data-access methods for traslado records, each working on its own through the shared EF Core
 * context `_contexto`: they read private-fund history and document observations, record a
 * process-step state, check whether a bono asignacion detail exists, and fetch the latest
 * affiliation date. Only InsertarEstadoPrestacionxCodPrgPaso writes, and it saves at once, so
 * callers need no extra save step.
 */
using Dapper;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class TrasladoAporteBD : BaseBD
    {
        public async Task<List<HistoriaFondoPrivado_M>> ObtenerHistoriaFondo_PrivadoPorCodPrestacion(decimal codPrestacion, DateTime? fechaDesde)
        {
            // The inner join drops pension rows that have no matching fund. A null fechaDesde
            // turns off the date filter; otherwise only periods whose FECHAFIN is later than
            // fechaDesde are kept.
            var query =
                 from pf in _contexto.PensionFondoPrivado_MPE
                 join f in _contexto.FondoPrivado_MPE on pf.CODFONDOPRIVADO equals f.CODFONDOPRIVADO
                 where pf.CODPRESTACION == codPrestacion && (fechaDesde == null || pf.FECHAFIN > fechaDesde)
                 select new HistoriaFondoPrivado_M
                 {
                     CodPensionFondoPrivado = pf.CODPENSIONFONDOPRIVADO,
                     CodPrestacion = pf.CODPRESTACION,
                     CodFondoPrivado = pf.CODFONDOPRIVADO,
                     FechaIni = pf.FECHAINI,
                     FechaFin = pf.FECHAFIN,
                     Dias = pf.DIAS,
                     FondoPrivado = f.FONDOPRIVADO
                 };
            // The query runs in the database only here, when ToListAsync materializes it.
            return await query.ToListAsync();
        }

        public async Task<TrasladoDocumentoObservacion> ObtenerObservacionDocumentoTrasladoPorCodPrestacionCodTipoDocumento(decimal codTraslado, decimal codTipoDocumento)
        {
            // The wrapper carries both keys even when nothing matches, and Observaciones is then
            // an empty list.
            var resultado = new TrasladoDocumentoObservacion()
            {
                CodPrestacion = codTraslado,
                CodTipoDocumento = codTipoDocumento
            };
            // Ordering by descending key puts the highest-numbered observation first.
            var consulta = _contexto.PrestacionDocObs_MPE
                .Where(o => o.CODPRESTACION == codTraslado &&
                            o.CODTIPODOCUMENTOPRE == codTipoDocumento)
                .Select(o => new ObservacionDocumentoTraslado
                {
                    CodTrasladoDocObs = o.CODPRESTACIONDOCOBS,
                    CodTraslado = o.CODPRESTACION,
                    CodTipoDocumento = o.CODTIPODOCUMENTOPRE,
                    Observacion = o.OBSERVACIONES,
                    Fecha = o.FECHA,
                    Usuario = o.USUARIO
                }).OrderByDescending(x => x.CodTrasladoDocObs);
            resultado.Observaciones = await consulta.ToListAsync();
            return resultado;
        }

        public async Task InsertarEstadoPrestacionxCodPrgPaso(decimal codPrestacion, decimal codProcesoPaso, decimal codEstadoPrestacion)
        {
            // The new key is the current maximum plus one, so a table whose highest key is 41 gets
            // a row with 42.
            decimal MaxCodEstado = await _contexto.ProcesoPrestacionTraslado_MPE.MaxAsync(x => x.CODPROCESOPRESTACIONTRASLADO);
            decimal codEstado = MaxCodEstado + 1;
            ProcesoPrestacionTraslado_MPE modeloEntidad = new ProcesoPrestacionTraslado_MPE
            {
                CODPROCESOPRESTACIONTRASLADO = codEstado,
                CODPRESTACION = codPrestacion,
                CODPROCESOPASOTRASLADO = codProcesoPaso,
                CODESTADOPASO = 1,
                CODESTADOPRESTACIONTRASLADO = codEstadoPrestacion,
                FECHA = DateTime.Now,
                USUARIO = Motor.Usuario
            };

            await _contexto.ProcesoPrestacionTraslado_MPE.AddAsync(modeloEntidad);
            // SaveChangesAsync commits right away, along with any other changes the shared context
            // is already tracking.
            await _contexto.SaveChangesAsync();
        }

        public async Task<bool> ExisteBonoAsignacion(decimal codPrestacion, int codBonoAsignacion)
        {
            // True only when one detail row matches both the prestacion and the asignacion code.
            return await _contexto.TrasladoAsignacionDet_MPE.AnyAsync
                (x => x.CODPRESTACION == codPrestacion
                && x.CODTRASLADOASIGNACION == codBonoAsignacion);
        }

        public async Task<DateTime?> ValidarPeriodoMatriculadoDesglose(decimal codEntidad, decimal codEmpleado, decimal numVinculacion, decimal CodPeriodoLiquidacion)
        {
            // The most recent affiliation for this entity, employee and vinculacion comes first
            // after the descending sort, and its date is returned.
            var resultado = await _contexto.AfiliacionFondo_MFM
                .Where(x => x.CODENTIDAD == codEntidad &&
                     x.CODEMPLEADO == codEmpleado &&
                     x.NUMVINCULACION == numVinculacion)
                    .OrderByDescending(x => x.FECHAAFILIACION)
                                    .FirstOrDefaultAsync();
            return resultado.FECHAAFILIACION;
        }
    }
}
