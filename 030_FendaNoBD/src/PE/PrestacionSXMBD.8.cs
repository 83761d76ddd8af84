/*
 * Reads the records tied to one prestacion code through the EF Core context `_contexto`, using one
 * entity set per method. Each single-record method filters on CODPRESTACION and awaits
 * FirstOrDefaultAsync, so an absent record gives null rather than an exception. The list method
 * returns the process rows with the highest consecutive first.
 */
using FendaNo.BD;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.PE;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {
        public async Task<PrestacionLiquidacion_MPE> PrestacionLiquidacionConsultar(decimal codPrestacion)
        {
            IQueryable<FendaNo.Modelo.PE.PrestacionLiquidacion_MPE> consulta = _contexto.PrestacionLiquidacion_MPE.Where(l => l.CODPRESTACION == codPrestacion);
            return await consulta.FirstOrDefaultAsync();
        }

        public async Task<PreLiquidacion_H_MPE> PreLiquidacionHConsultar (decimal codPrestacion)
        {
            decimal CodPreliquidacion;
            // The consecutive only decides whether to query. The filter below matches on
            // codPrestacion alone. A result of 0 or less returns null without reading
            // PreLiquidacion_H_MPE.
            CodPreliquidacion = await UltimoConsecutivoLiquidacion(codPrestacion);
            if (CodPreliquidacion > 0)
            {
                IQueryable<FendaNo.Modelo.PE.PreLiquidacion_H_MPE> consulta = _contexto.PreLiquidacion_H_MPE.Where(l => l.CODPRESTACION == codPrestacion);
                return await consulta.FirstOrDefaultAsync();
            }
            return null;

        }

        public async Task<PrestacionOTFallo_M> PrestacionOTFalloConsultar(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTFallo_M.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

        }

        public async Task<Prestacion_MPE> PrestacionConsultar(decimal codPrestacion)
        {
            return await _contexto.Prestacion_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

        }

        public async Task<PrestacionOT_VPE> PrestacionOTVConsultar(decimal codPrestacion)
        {
            return await _contexto.PrestacionOT_VPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

        }
        public async Task<PrestacionOTAux_MPE> PrestacionOTAuxConsultar(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTAux_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

        }

        public async Task<PrestacionOTCes_MPE> PrestacionOTCesConsultar(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTCes_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

        }

        public async Task<PrestacionOTPen_MPE> PrestacionOTPenConsultar(decimal codPrestacion)
        {
            return await _contexto.PrestacionOTPen_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefaultAsync();

        }

        public async Task<List<ProcesoPrestacionOT_MPE>> ProcesoPrestacionOTConsultar(decimal codPrestacion)
        {
            try
            {
                // Descending CONSECUTIVO orders the rows from highest to lowest, for example
                // consecutives 3, 2 and 1 come back as 3, 2, 1. A prestacion with no process rows
                // still yields an empty list here.
                return await _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderByDescending(x => x.CONSECUTIVO).ToListAsync();
            }catch(Exception)
            {
            }
            // Execution reaches this line only when the query threw, because the catch discards
            // the exception. Callers must therefore handle null as well as an empty list.
            return null;

        }
    }
}
