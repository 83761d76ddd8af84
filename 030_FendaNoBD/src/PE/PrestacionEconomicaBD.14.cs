/*
 * Reads and updates benefit records through the shared EF Core context `_contexto`. A join of each
 * benefit's pension row with its pension type supplies the type name and filing number and date.
 * Other methods test for allocation detail rows, store the response result and remarks on an aid
 * response, and delete detail rows by document number, with each write committed by its own
 * SaveChangesAsync call.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System.Data;
using System.Data.Common;

namespace FendaNo.BD.PE;

public partial class PrestacionEconomicaBD : BaseBD
{
    public async Task<PrestacionReconocidaXAuxilio?> ConsultarAuxiliosXPrestacion(decimal codPrestacion)
    {
        // Inner join: a pension row whose type code has no match in TipoPension_MPE yields
        // nothing.
        var data = (from pp in _contexto.PrestacionPension_MPE
                    join tp in _contexto.TipoPension_MPE on pp.CODTIPOPENSION equals tp.CODTIPOPENSION
                    where pp.CODPRESTACION == codPrestacion
                    select new PrestacionReconocidaXAuxilio
                    {
                        TipoPrestacion = tp.TIPOPENSION,
                        NumRadicado = pp.NUMERORADICADO,
                        FechaRadicado = pp.FECHARADICADO
                    });

        // Null when nothing matches; with no ordering, which of several matches is returned is
        // unspecified.
        return await data.FirstOrDefaultAsync();
    }

    public async Task ActualizarRadicadoRespuesta(RespuestaAuxilio respuesta)
    {
        // Only the first response row for the benefit is changed.
        var auxilioRespuesta = await _contexto.AuxilioRespuesta_MPE.FirstOrDefaultAsync(x => x.CODPRESTACION == respuesta.CodPrestacion);

        auxilioRespuesta.CODRESULTADOFOMAG = respuesta.CodGalbedexResultado;
        auxilioRespuesta.OBSERVACIONFOMAG = respuesta.ObservacionesGalbedex;

        await _contexto.SaveChangesAsync();
    }

    public async Task EliminarDeduccionesDemo(decimal numDocumento)
    {
        // Eliminar fnaDet
        List<FNADet_MCL> fnaDetDemo = await _contexto.FNADet_MCL.Where(x => x.NUMERODOCUMENTO == numDocumento).ToListAsync();
        // An empty list removes nothing, so the save then writes nothing.
        _contexto.FNADet_MCL.RemoveRange(fnaDetDemo);
        await _contexto.SaveChangesAsync();
    }

    public async Task<bool> ExisteAuxilioAsignacionDet(decimal codPrestacion, int codAuxilioAsignacion)
    {
        // True only when one row matches both the benefit and the allocation code.
        return await _contexto.AuxilioAsignacionDet_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOASIGNACION == codAuxilioAsignacion);
    }

    public async Task<bool> ExistePensionAsignacionDet(decimal codPrestacion, int codPensionAsignacion)
    {
        return await _contexto.PensionAsignacionDet_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion && x.CODPENSIONASIGNACION == codPensionAsignacion);
    }
}
