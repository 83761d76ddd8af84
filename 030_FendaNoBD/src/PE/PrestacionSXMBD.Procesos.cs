/*
 * Runs async queries on the shared context _contexto for records keyed by a CODPRESTACION or
 * CODTIPOPRESTACION value, and returns lists, single rows, a user name, a description, a maximum
 * consecutive number or an existence flag. Each method is independent, needs no call order and
 * only reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using System.Security.Cryptography;
using Oracle.ManagedDataAccess.Types;
using FendaNo.Modelo;
using Dapper;
using System.Data;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using System.Data.Common;
using Oracle.EntityFrameworkCore.Metadata;

namespace FendaNo.BD.PE
{
    public partial class PrestacionSXMBD : BaseBD
    {

        public async Task<List<ProcesoPrestacionOT_MPE>> ObtenerProcesosPrestacion(decimal codPrestacion)
        {
            return await _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToListAsync();
        }
        public async Task<ProcesoPrestacionOT_MPE> ObtenerProcesosPrestacionXId(decimal codProcesoPrestacion)
        {
            return await _contexto.ProcesoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
        }
        public async Task<string> ObtenerUsuarioAsignacionPrestacion(decimal codPrestacion)
        {
            // Takes only the first detail row whose CODASIGNACION is 3, and returns null when no
            // such row exists.
            var asignacion = await _contexto.PresOTAsignacionDet_MPE.Where(a => a.CODPRESTACION == codPrestacion && a.CODASIGNACION == 3).FirstOrDefaultAsync();
            return asignacion?.USUARIO;

        }
        public async Task<string> ObtenerDescTipoPrestacionXCodPrestacion(decimal codTipoPrestacion)
        {

            var tipoPres = await _contexto.TipoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODTIPOPRESTACION == codTipoPrestacion);
            // The method returns TIPOPRE of the parent type found through CODTIPOPRESTACIONPADRE,
            // not of the type passed in.
            decimal? codTipoPrestacionPadre = tipoPres.CODTIPOPRESTACIONPADRE;
            var tipoPrePadre = await _contexto.TipoPrestacionOT_MPE.FirstOrDefaultAsync(x => x.CODTIPOPRESTACION == codTipoPrestacionPadre);
            return tipoPrePadre.TIPOPRE;
        }
        public async Task<decimal> ObtenerSeguimientoXPrestacionFormaPago(decimal codPrestacion)
        {
            decimal consecutivo = default;
            // The AnyAsync check comes first because MaxAsync over no rows of a non-nullable
            // decimal throws. With no rows the result stays 0, and with consecutives 1, 2 and 5 it
            // is 5.
            var tieneRegistro = await _contexto.PreLiquidacion_H_MPE.AnyAsync(x => x.CODPRESTACION == codPrestacion);
            if (tieneRegistro)
            {
                consecutivo = await _contexto.PreLiquidacion_H_MPE.Where(x => x.CODPRESTACION == codPrestacion).MaxAsync(x => x.CONSECUTIVO);
            }
            return consecutivo;
        }

        public async Task<bool> ExisteTipoPrestacion(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // Loads every link for the procedure type, then checks the benefit type in memory.
            List<TipoOTXTipoTramite_MPE> lstTipo = await _contexto.TipoOTXTipoTramite_MPE.Where(x => x.CODTIPOTRAMITE == codTipoTramite).ToListAsync();
            var existe = lstTipo.Any(x => x.CODTIPOPRESTACION == codTipoPrestacion);
            return existe;
        }
    }
}
