/*
 * Reads a prestacion's current liquidation header and detail rows, copies them into history tables
 * under a new consecutive number, and finds an employee's latest vinculacion detail row from a
 * second context. The constructor takes both contexts from the motor. GuardarLiquidacionHistoria
 * takes a header and detail list of the same types the two selection methods return. Both
 * SeleccionarUltimaVinculacionDet overloads keep rows that have a FECHAINI and a TIPOREG of 1 or
 * 2, then return the one with the latest FECHAINI, or null when none match.
 */
using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Dapper;

namespace FendaNo.BD.PE.TO

{
    public class LiquidacionPrestacionProcesoBD_TO : BaseBD
    {
        private readonly PEPrestacionContexto_TO _PEPrestacionContexto;
        private readonly PEContexto _peContexto;
        public LiquidacionPrestacionProcesoBD_TO(Motor motor) : base(motor)
        {
            _PEPrestacionContexto = motor.PEPrestacionContexto_TO;
            _peContexto = motor.PEContexto;
        }

        #region Selección

        public PrestacionLiquidacion_MPE SeleccionarLiquidacionActual(decimal codPrestacion)
        {
            return _peContexto.PrestacionLiquidacion_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion); ;
        }

        public List<PrestacionLiquidacionDet_MPE> SeleccionarLiquidacionActualLista(decimal codPrestacion)
        {
            return _peContexto.PrestacionLiquidacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public void GuardarLiquidacionHistoria(decimal codPrestacion,PrestacionLiquidacion_MPE liquidacion, List<PrestacionLiquidacionDet_MPE> liquidacionLista,decimal codMotivo)
        {
            // The number starts at 1 when the prestacion has no history yet; otherwise it is the
            // highest stored CONSECUTIVO plus one, so stored values 1 and 3 give 4. The Any check
            // keeps Max from running on an empty sequence.
            decimal consecutivo = 1;
            if (_peContexto.PreLiquidacion_H_MPE.Any(x => x.CODPRESTACION == codPrestacion))
            {
                consecutivo = _peContexto.PreLiquidacion_H_MPE.Where(x => x.CODPRESTACION == codPrestacion).Max(x => x.CONSECUTIVO) + 1;
            }
            // With a null header nothing is written, not even the detail list.
            if (liquidacion != null)
            {
                PreLiquidacion_H_MPE liquidacionH = new PreLiquidacion_H_MPE() { CODPRESTACION = liquidacion.CODPRESTACION, CONSECUTIVO = consecutivo,
                    FECHALIQUIDACION = liquidacion.FECHALIQUIDACION, FECHAMAXIMOPAGOSED = liquidacion.FECHAMAXIMOPAGOSED, FECHAMAXIMOPAGOFOMAG = liquidacion.FECHAMAXIMOPAGOFOMAG,CODPRELIQUIDACION_H_MOTIVO = codMotivo };
                _peContexto.PreLiquidacion_H_MPE.Add(liquidacionH);
                // The header and each detail row are saved in separate SaveChanges calls, so a
                // failure on a later row leaves the header and earlier rows already stored.
                _peContexto.SaveChanges();

                if (liquidacionLista != null && liquidacionLista.Any())
                {
                    foreach (PrestacionLiquidacionDet_MPE item in liquidacionLista)
                    {
                        // Each detail copy keeps the item's own CODPRESTACION but takes the shared
                        // consecutivo, which ties it to the header row written above.
                        PreLiquidacionDet_H_MPE liquidacionListaH = new PreLiquidacionDet_H_MPE() { CODPRESTACION = item.CODPRESTACION, CONSECUTIVO = consecutivo,
                            CODFACTOR = item.CODFACTOR, VALOR = item.VALOR, CODTERCERO = item.CODTERCERO };
                        _peContexto.PreLiquidacionDet_H_MPE.Add(liquidacionListaH);
                        _peContexto.SaveChanges();
                    }
                }
                
            }

        }

        /// <summary>
        /// Selecciona el último <see cref="VinculacionDet_MPP_TO"/>
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <returns></returns>
        public VinculacionDet_MPP_TO SeleccionarUltimaVinculacionDet(decimal codEmpleado)
        {

            // Rows are sorted by FECHAINI ascending and loaded into memory, then the last one is
            // taken, giving the latest start date.
            return _PEPrestacionContexto.VinculacionDet_MPP.Where(x => x.CODEMPLEADO == codEmpleado
                                                                && x.FECHAINI != null
                                                                && (x.TIPOREG == 1 || x.TIPOREG == 2)).OrderBy(x => x.FECHAINI.Value).ToList().LastOrDefault();
        }


        /// <summary>
        /// Selecciona el último <see cref="VinculacionDet_MPP_TO"/>
        /// </summary>
        /// <param name="codTipoDocumento"></param>
        /// <param name="numDocumento"></param>
        /// <returns></returns>
        public VinculacionDet_MPP_TO SeleccionarUltimaVinculacionDet(decimal codTipoDocumento,string numDocumento)
        {

            // Employees are joined on CODEMPLEADO to match by document type and number, so rows
            // from every employee with that document are considered together.
            return _PEPrestacionContexto.VinculacionDet_MPP.Join(_PEPrestacionContexto.Empleado_MPP,
                vd => vd.CODEMPLEADO,
                e => e.CODEMPLEADO,
                (vd, e) => new
                {
                    vd,
                    e
                })
                .Where(x => x.e.CODTIPODOCUMENTO == codTipoDocumento 
                    && x.e.NUMDOCUMENTO == numDocumento
                    && x.vd.FECHAINI != null
                    && (x.vd.TIPOREG == 1 || x.vd.TIPOREG == 2))
                .Select(h => h.vd)
                .OrderBy(x => x.FECHAINI.Value).ToList().LastOrDefault();
        }
        #endregion


    }
}
