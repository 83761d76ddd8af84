using FendaNo.Comun;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE;

public partial class PrestacionOTBD : BaseBD
{
    /// <summary>
    /// Este metodo, busca lo datos necesarios para precargar el motivo de prestacion
    /// </summary>
    public async Task<List<PrestacionOTMotivo_VPE>> ObtenerParametrosMotivo(
        decimal codTipoPrestacionPadre,
        decimal codTipoPrestacion,
        decimal codTipoTramite)
    {
        return await _contexto.PrestacionOTMotivo_VPE
            .Where(PrestacionOTMotivo_VPE => PrestacionOTMotivo_VPE.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
            && PrestacionOTMotivo_VPE.CODTIPOPRESTACION == codTipoPrestacion
            && PrestacionOTMotivo_VPE.CODTIPOTRAMITE == codTipoTramite)
        .ToListAsync();
    }
    /// <summary>
    /// Este metodo, trae los datos del pensionado, de la prestacion en acto otorgado
    /// </summary>
    public async Task<PensionadoOTDatos> ObtenerPensionado(decimal identificador)
    {
        // This reads from the pension context, not from _contexto used by the other methods.
        var resultado = await _pensionadoContexto.Pension_MPP
            .FirstOrDefaultAsync(x => x.IDENTIFICADOR == identificador);

        if (resultado != null)
        {
            return new PensionadoOTDatos
            {
                NumeroRadicado = resultado.NUMERORADICACIONFER,
                NumeroActo = resultado.NUMERORESOLUCION
            };
        }
        // With no pension found, callers get an empty object with unset numbers, never null.
        return new PensionadoOTDatos();
    }
    /// <summary>
    /// Este metodo, buscar una prestacion de sustitucion existente por medio de la prestacion de origen
    /// </summary>
    public async Task<PensionSustitucion_MPE> ObtenerPrestacionSustitucionExistentePorOrigen(decimal codPrestacion, string origen)
    {
        // Returns null when no record matches both the claim and the origin.
        var resultado = await _contexto.PensionSustitucion_MPE
            .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion
            && x.ORIGEN == origen);

        return resultado;
    }
    /// <summary>
    /// Este metodo, buscar los datos de la sustitucion por medio de la prestacion
    /// </summary>
    public async Task<PensionSustitucion_MPE> ObtenerPrestacionSustitucionPorData(decimal codPrestacionRef)
    {
        // Returns null when none exists. If several match, only the first is returned.
        var resultado = await _contexto.PensionSustitucion_MPE
             .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacionRef);

        return resultado;
    }
    /// <summary>
    /// Este metodo, cambia el estado de la prestacion de cesantia
    /// </summary>
    public async Task ConsolidarPrestacionCesantia(decimal codPrestacion)
    {
        var resultado = await _contexto.PrestacionOTCes_MPE
            .FirstOrDefaultAsync(x => x.CODPRESTACION == codPrestacion);

        // When no severance record exists, nothing is saved and no error is raised. Only the first
        // matching record is updated.
        if (resultado != null)
        {
            resultado.CODESTADOPRESTACION = 26m;

            await _contexto.SaveChangesAsync();
        }
    }
    /// <summary>
    /// Este metodo, busca los registros de pago por prestacion
    /// </summary>
    public async Task<List<PrestacionLiquidacionDet_MPE>> ObtenerPrestacionLiquidacionDetPorPrestacion(decimal codPrestacion)
    {
        return await _contexto.PrestacionLiquidacionDet_MPE
            .Where(x => x.CODPRESTACION == codPrestacion)
            .ToListAsync();
    }
    /// <summary>
    /// Este metodo, busca los registros de pago por prestacion y factores
    /// </summary>
    public async Task<List<PrestacionLiquidacionDet_MPE>> ObtenerPrestacionLiquidacionDetPorPrestacionYFactores(
        decimal codPrestacion,
        List<string> codFactorLista)
    {
        IQueryable<PrestacionLiquidacionDet_MPE> query = _contexto.PrestacionLiquidacionDet_MPE
            .Where(x => x.CODPRESTACION == codPrestacion);

        // A null or empty factor list returns every payment row of the claim, unfiltered.
        if (codFactorLista != null && codFactorLista.Any())
        {
            // All rows for the claim are loaded and filtered in memory. A row matches when any
            // list entry contains its factor code as a substring, so the match is not exact
            // equality.
            var temp = query.AsEnumerable()
            .Where(x => codFactorLista.Any(y => y.Contains(x.CODFACTOR)))
            .ToList();

            return temp;
        }

        return await query.ToListAsync();
    }
}
