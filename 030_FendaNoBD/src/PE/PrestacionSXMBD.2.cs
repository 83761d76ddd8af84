/*
 * Data-access queries for one benefit record, keyed by codPrestacion. Most reads go through the
 * shared _contexto EF Core context, a few open their own PEParticularContexto from a connection
 * string, and one reads through a Dapper connection. The previous-liquidation readers first ask
 * UltimoConsecutivoLiquidacion for the consecutive to use, then filter the history tables by it.
 * The process methods follow the benefit's CODPROCESOLIQFOMAG into Proceso_MH, and
 * ActualizarProceso writes that field. Embargo observations are listed newest first and numbered
 * per benefit from the current maximum plus one.
 */
using System.Linq;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using Dapper;
using FendaNo.BD.Contexto;

namespace FendaNo.BD.PE;

public partial class PrestacionSXMBD : BaseBD
{
    #region Liquidación

    public async Task<PreLiquidacion_H_MPE> SeleccionarLiquidacionItemAnterior(decimal codPrestacion)
    {
        // When UltimoConsecutivoLiquidacion yields 0, the query looks for consecutive 0, and the
        // method returns null if no such header exists.
        var consecutivo = await UltimoConsecutivoLiquidacion(codPrestacion);

        var resultado = await _contexto.PreLiquidacion_H_MPE
            .Where(l => l.CODPRESTACION == codPrestacion && l.CODCONSECUTIVO == consecutivo)
            .FirstOrDefaultAsync();

        return resultado ;
    }

    public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDetAnterior(decimal codPrestacion, List<string> codFactorLista)
    {
        var consecutivo = await UltimoConsecutivoLiquidacion(codPrestacion);

        // Only factors named in codFactorLista are kept, so an empty list matches no rows. The
        // result is ordered by CODDETALLE.
        var resultado = await _contexto.PreLiquidacion_Det_H_MPE
            .Where(d => d.CODPRESTACION == codPrestacion && d.CODCONSECUTIVO == consecutivo && codFactorLista.Contains(d.CODFACTORSALARIAL))
            .OrderBy(d => d.CODDETALLE)
            .Select(d => new PrestacionLiquidacionDet_MPE
            {
                CODDETALLE = d.CODDETALLE,
                CODCONSECUTIVO = d.CODCONSECUTIVO,
                CODFACTORSALARIAL = d.CODFACTORSALARIAL,
                VALOR = d.VALOR,
                FECHAALTERNATIVA = d.FECHAALTERNATIVA,
                OBSERVACIONCALCULOVALOR = d.OBSERVACIONCALCULOVALOR
            })
            .ToListAsync();

        return resultado;
    }

    public async Task<decimal> UltimoConsecutivoLiquidacion(decimal codPrestacion)
    {
        // Reads the PrestacionOTCesAnterior navigation of the benefit row. The result is null both
        // when the benefit has no row and when it has no previous-record link.
        var anteriores = await _contexto.PrestacionOTCes_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .Select(x=> x.PrestacionOTCesAnterior)
            .FirstOrDefaultAsync();

        // Without a previous record the method answers 0 and never looks at the history table.
        if (anteriores is null)
            return 0;

        // The cast to decimal? makes Max return null on an empty set instead of throwing, and null
        // becomes 0. For example, stored consecutives 1, 2 and 3 give 3. This Max runs
        // synchronously.
        var ultimo = _contexto.PreLiquidacion_H_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .Max(x => (decimal?)x.CODCONSECUTIVO) ?? 0;

        return ultimo;
    }

    #endregion

    #region Procesar

    public ProcesoLiqGalbedex_M SeleccionarProcesoLiqGalbedex(decimal codPrestacion)
    {
        // The inner join drops benefits whose process code matches no Proceso_MH row, so the
        // method returns null in that case or when the code is null.
        var resultado = _contexto.PrestacionOTCes_MPE
            .Join(_contexto.Proceso_MH, pot => pot.CODPROCESOLIQFOMAG, p => p.CODPROCESO, (pot, p) => new { pot, p })
            .Where(h => h.pot.CODPRESTACION == codPrestacion && h.pot.CODPROCESOLIQFOMAG != null)
            .Select(h => new ProcesoLiqGalbedex_M
            {
                CodProceso = h.p.CODPROCESO,
                Estado = h.p.ESTADO,
                EstadoDescripcion = h.p.ESTADODESCRIPCION
            })
            .FirstOrDefault();

        return resultado;
    }

    #endregion

    #region Particular

    public async Task<List<Banco_MH>> CargarBancos(string cadenaConexion)
    {
        // Crear contexto con la cadena de conexion
        await using var contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
        
        return await contexto.Banco_MH
            .ToListAsync();
    }

    public async Task<List<PrestacionLiquidacionDet_MPE>> SeleccionarLiquidacionDet(decimal codPrestacion)
    {
        var resultado = await _contexto.PrestacionLiquidacionDet_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .OrderBy(x => x.CODDETALLE)
            .ToListAsync();

        return resultado;
    }

    public async Task<List<CuotasPartes_M>> ObtenerListaFondosCuotaparte(decimal codPrestacion)
    {
        IEnumerable<dynamic> resultado;

        // The SQL is built with the given filter, which binds :codPrestacion from the anonymous
        // parameter object below.
        var sqlMaestro = sqlConsultaFondoHistorico("THE_CODPRESTACIONECONOMICA = :codPrestacion");

        using (var con = new CartaGenerales().establecerConexionMaestro())
        {
            // Finds the highest THE_ORDEN recorded for the benefit. The filter that follows keeps
            // only rows of that order, so orders 1 and 2 leave just the rows with order 2.
            var ordenMaximo = (await con.QueryAsync<dynamic>("SELECT MAX(THE_ORDEN) ORDEN  FROM SERVIDORESPUBLICOS.THO_HISTORICOENTIDAD WHERE THE_CODPRESTACIONECONOMICA = :codPrestacion", new { codPrestacion })
                .ConfigureAwait(false)).SingleOrDefault()?.ORDEN;

            resultado = (await con.QueryAsync<dynamic>(sqlMaestro, new { codPrestacion })
                .ConfigureAwait(false))
                .Where(data => (int)data.ORDEN == (int)ordenMaximo);
        }

        // An empty result returns null, not an empty list, so callers must check for null.
        if (!resultado.Any()) return null!;

        var listaCuotaParticipes = resultado.Select(x => new CuotasPartes_M
        {
            CODPARTICIPE = x.P_CODPARTICIPE,
            IDENTIFICACION = x.O_IDENTIFICACION,
            DESCRIPCION = x.RAZON_SOCIAL,
            PORCENTAJE = x.PORCENTAJE_CUOTAPARTE,
            ESTADOPREST = x.ESTADO
        }).ToList();

        // The list is already built, so Task.FromResult only wraps it.
        return await Task.FromResult(listaCuotaParticipes);
    }

    public PrestacionDocOT_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
    {
        //Traer docuemntos según código
        var documento = _contexto.PrestacionDocOT_MPE
            .FirstOrDefault(x => x.CODPRESTACION == codPrestacion
                                 && x.CODTIPODOCUMENTOPRE == codTipoDocumento);
        return documento;
    }

    public async Task<VinculacionDet_MPP> ObtenerUltimaVinculacionDocente(decimal codEmpleado, string cadenaConexionParticular)
    {
        using var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);      

        // Returns the payroll row with the latest FECHAFINAL for the employee, or null if there is
        // none.
        var resultado = await contexto.PlanillaGeneral_MPP
            .Where(x => x.CODEMPLEADO == codEmpleado)
            .OrderByDescending(x => x.FECHAFINAL)
            .FirstOrDefaultAsync();

        return resultado;
    }

    public async Task<List<ProcesoPrestacion_MPE>> ObtenerProcesoPrestacionXCod(decimal codPrestacion, string cadenaConexionParticular)
    {
        using var contexto = new PEParticularContexto(cadenaConexionParticular, Motor.Settings);      

        var resultado = await contexto.ProcesoPrestacion_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .ToListAsync();

        return resultado;
    }

    #endregion

    #region Log Proceso

    public async Task ActualizarProceso(decimal codPrestacion, decimal codProceso)
    {
        var modelo = await SeleccionarPrestacionOTCes(codPrestacion);
        // Assigns the process code to the loaded benefit row and persists it with a synchronous
        // SaveChanges on the shared context.
        modelo.CODPROCESOLIQFOMAG = codProceso;
        _contexto.SaveChanges();
    }

    public ProcesoLiqSXM_M SeleccionarProcesoLiqSXM(decimal codPrestacion)
    {
        // Runs the same join and filter as SeleccionarProcesoLiqGalbedex, but fills a
        // ProcesoLiqSXM_M.
        var resultado = _contexto.PrestacionOTCes_MPE
            .Join(_contexto.Proceso_MH, f => f.CODPROCESOLIQFOMAG, p => p.CODPROCESO, (f, p) => new { f, p })
            .Where(h => h.f.CODPRESTACION == codPrestacion && h.f.CODPROCESOLIQFOMAG != null)
            .Select(h => new ProcesoLiqSXM_M
            {
                CodProceso = h.p.CODPROCESO,
                Estado = h.p.ESTADO,
                EstadoDescripcion = h.p.ESTADODESCRIPCION
            })
            .FirstOrDefault();

        return resultado;
    }

    #endregion

    #region Observaciones Embargo

    public async Task<List<ObservacionEmbargoSXM_MPE>> CargarObservacionesEmbargo(decimal codPrestacion)
    {
        // A zero or negative code returns an empty list without querying.
        if (codPrestacion <= 0)
            return new List<ObservacionEmbargoSXM_MPE>();

        var embargos = await _contexto.ObservacionEmbargoSXM_MPE
            .Where(e => e.CODPRESTACIONECONOMICA == codPrestacion)
            .OrderByDescending(e => e.FECHA)
            .ToListAsync();

        return embargos;
    }

    public async Task InsertarObservacionEmbargo(ObservacionEmbargoVM modelo)
    {
        // CODOBSERVACION is the next number for this benefit. FECHA takes local time and USUARIO
        // comes from Motor.
        var observacion = new ObservacionEmbargoSXM_MPE
        {
            CODOBSERVACION = await ObtenerConsecutivoObsEmbargo(modelo.CODPRESTACIONECONOMICA),
            CODPRESTACIONECONOMICA = modelo.CODPRESTACIONECONOMICA,
            OBSERVACION = modelo.OBSERVACION,
            FECHA = DateTime.Now,
            USUARIO = Motor.Usuario
        };

        await _contexto.ObservacionEmbargoSXM_MPE.AddAsync(observacion);
        await _contexto.SaveChangesAsync();
    }

    private async Task<decimal> ObtenerConsecutivoObsEmbargo(decimal codPrestacion)
    {
        // The nullable cast turns an empty set into 0, so the first observation gets 1. With a
        // current maximum of 4, the next one gets 5.
        var Maximo = await _contexto.ObservacionEmbargoSXM_MPE
            .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
            .MaxAsync(x => (decimal?)x.CODOBSERVACION) ?? 0;

        return Maximo + 1;
    }

    #endregion
}
