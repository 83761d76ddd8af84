/*
 * Reads benefit and pension data through three kinds of Entity Framework context: the shared
 * `_contexto`, the pension `_pensionadoContexto`, and a `PEParticularContexto` built on each call
 * from a caller-supplied connection string plus `Motor.Settings`. Each method runs one filtered
 * query and returns either a list, which is empty when nothing matches, or a single row or null.
 * The per-call contexts are disposed when their method returns, so their results are read in full
 * before that. Two methods catch any failure and rethrow it as `BDException` carrying only the
 * original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using FendaNo.Comun;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FendaNo.BD.Contexto;
using System.Data;
using Dapper;
using FendaNo.Modelo.Pensionado;
using Oracle.ManagedDataAccess.Client;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Oracle.EntityFrameworkCore.Infrastructure;
using Oracle.EntityFrameworkCore.Storage.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.SqlServer.Storage.Internal;
using VinculacionDet_MPP = FendaNo.Modelo.PE.PEParticular.VinculacionDet_MPP;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {
        public async Task<List<PrestacionOTMotivo_VPE>> PrestacionOTMotivoNumero(decimal codTipoPrestacionPadre
            , decimal codTipoPrestacion
            , decimal codTipoTramite)
        {
            // Rows must match all three codes at once, parent benefit type, benefit type and
            // procedure type.
            return await _contexto.PrestacionOTMotivo_VPE
                .Where(x => x.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                    && x.CODTIPOPRESTACION == codTipoPrestacion
                    && x.CODTIPOTRAMITE == codTipoTramite)
                .ToListAsync();
        }

        public async Task<PensionadoOTDatos> ActosPensionado(decimal identificador)
        {
            var datoPension = await _pensionadoContexto.Pension_MPP
                .FirstOrDefaultAsync(x => x.IDENTIFICADOR == (decimal?)identificador);

            // When no pension has this identifier, an empty `PensionadoOTDatos` is returned rather
            // than null, so callers get unset properties instead of a null reference.
            if (datoPension != null)
            {
                return new PensionadoOTDatos
                {
                    NumeroRadicado    = datoPension.NUMERORADICACIONFER,
                    NumeroActo        = datoPension.NUMERORESOLUCION
                };
            }

            return new PensionadoOTDatos();
        }

        public async Task<List<ProcesoPrestacion_MPE>> ConsultarTodaEstructuraPrestacion(decimal codPrestacion
            , string cadenaConexionParticular)
        {
            using var contextoPE = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);
            

            // `ToList` reads every row before the `using` disposes the private context at method
            // exit, so no query runs later on a disposed context.
            return contextoPE.ProcesoPrestacion_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
                .ToList();
        }

        public async Task<PensionSustitucion_MPE> ObtenerPensionSustitucion(decimal codPrestacion, string origen)
        {
            return await _contexto.PensionSustitucion_MPE
            .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion && x.ORIGEN == origen);
        }

        public async Task<PensionSustitucion_MPE> ObtenerPensionSustitucionPorRadicado(decimal codPrestacionRef)
        {
            // Matches on the benefit code alone with any `ORIGEN`, unlike
            // `ObtenerPensionSustitucion`, and yields null when no row exists.
            return await _contexto.PensionSustitucion_MPE
            .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacionRef);
        }

        public async Task<VinculacionDet_MPP> ConsultarVinculacionDet(decimal codEmpleado
            , string cadenaConexionParticular)
        {
            using var contextoPE = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);
            // The query is awaited inside the method because the context is disposed when the
            // method returns.
            return await contextoPE.VinculacionDet_MPP
                //El Empleado
                .Where(x => x.CODEMPLEADO == codEmpleado)
                //Primero la vinculación sin fecha fin, luego la más reciente
                .OrderByDescending(x => x.FECHAFIN == null).ThenByDescending(x => x.FECHAFIN)
                .FirstOrDefaultAsync();
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> ConsultarPrestacionLiquidacionDet(decimal codPrestacion)
        {
            try
            {
                // `Include` loads each row's payroll concept in the same query, so callers can
                // read it after the context has moved on.
                var prestacionLiquidacionDet_MPEList =  await _contexto.PrestacionLiquidacionDet_MPE
                    .Where(x => x.CODPRESTACION == codPrestacion)
                    .Include(x => x.CODCONCEPTONOMINAConNavigation)
                    .ToListAsync();
                return prestacionLiquidacionDet_MPEList;
            }catch (Exception Ex)
            {
                // Only the message is carried over, so the original exception type and stack are
                // not passed to the caller.
                throw new BDException(Ex.Message);
            }
        }

        public async Task<List<PrestacionLiquidacionDet_MPE>> ValoresLiquidacionPensionable(decimal codPrestacion)
        {
            // This setting is read outside the `try`, so a value that does not convert to decimal
            // throws its own exception rather than `BDException`.
            decimal codTipoConceptoAdd = Convert.ToDecimal(Motor.Settings[Constantes.CodigoTipoConceptoAdd]);

            try
            {
                // Keeps only rows of the configured concept type that have calculated origin and
                // income nature.
                return await _contexto.PrestacionLiquidacionDet_MPE
                .Where(x => x.CODPRESTACION == codPrestacion
                    && x.CODCONCEPTONOMINACon == codTipoConceptoAdd
                    && x.ORIGEN == Constantes.OrigenCalculado
                    && x.Naturaleza == Constantes.Ingreso)
                .ToListAsync();
                
            }
            catch (Exception e)
            {
                throw new BDException(e.Message);
            }

        }


    }
}
