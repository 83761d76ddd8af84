/*
 * Reads a BASICO value for an employee at a date and moves the CuotasPartesOT_MPE rows of a
 * CODPRESTACION into CuotasPartesOT_H_MPE. ResetearCuotasPartes copies the rows through
 * GuardarCuotasPartesHistorico, deletes them and clears CODPETICIONCP on the matching
 * PrestacionOTPen_MPE row, all inside one transaction. Each history row gets its key from
 * ObtenerConsecutivoCuotaParteHistorico, which reads the table's current maximum, so rows are
 * saved one at a time.
 */
using LinqKit;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : EVROLIN.HG.BD.BaseBD
    {

        /// <summary>
        /// Keeps the employee's VinculacionDet_MPP rows of TIPOREG 1 or 2 whose FECHAINI equals the
        /// latest FECHAINI among rows covering fecha, meaning they start on or before it and have
        /// no FECHAFIN or one on or after it. For example, rows starting at t1 &lt; t2, both open
        /// at fecha, give the t2 row's BASICO.
        /// </summary>
        public decimal ObtenerBasico(string numDocumento, decimal codTipoDocumento, DateTime fecha)
        {
            var tipoReg = new List<decimal>() { 1, 2 };

            var query = _contexto.VinculacionDet_MPP.Join(
                _contexto.Empleado_MPP,
                vd => vd.CODEMPLEADO,
                e => e.CODEMPLEADO,
                (vd, e) => new { vd, e })
                .Where(x => x.e.NUMDOCUMENTO == numDocumento &&
                            x.e.CODTIPODOCUMENTO == codTipoDocumento &&
                            x.vd.FECHAINI != null &&
                            tipoReg.Contains(x.vd.TIPOREG) &&
                            x.vd.FECHAINI ==
                                _contexto.VinculacionDet_MPP.Where(v =>
                                          v.CODEMPLEADO == x.vd.CODEMPLEADO
                                          &&
                                          v.FECHAINI != null &&
                                          tipoReg.Contains(v.TIPOREG) &&
                                          v.FECHAINI <= fecha &&
                                          (v.FECHAFIN == null || v.FECHAFIN >= fecha))
                                .Max(v => v.FECHAINI))
                .Select(h => h.vd.BASICO);
            // With no matching row the default, 0, is returned. If several rows share the latest
            // FECHAINI, one is taken with no ordering.
            return query.FirstOrDefault();

        }

        public void ResetearCuotasPartes(decimal codPrestacion)
        {
            // If any step throws before Commit, disposing the transaction rolls back the history
            // inserts and deletes together.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                var registros = _contexto.CuotasPartesOT_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
                GuardarCuotasPartesHistorico(registros);

                _contexto.CuotasPartesOT_MPE.RemoveRange(registros);
                _contexto.SaveChanges();

                var prestacionFin = _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
                if (prestacionFin != null)
                {
                    prestacionFin.CODPETICIONCP = null;
                    _contexto.SaveChanges();
                }

                transaction.Commit();
            }

        }

        private void GuardarCuotasPartesHistorico(List<CuotasPartesOT_MPE> lista)
        {
            foreach (var item in lista)
            {
                var registroHistorico = new CuotasPartesOT_H_MPE()
                {
                    CODCUOTASPARTESOT = ObtenerConsecutivoCuotaParteHistorico(),
                    CODFONDO = item.CODFONDO,
                    CODPRESTACION = item.CODPRESTACION,
                    ESTADO = item.ESTADO,
                    METODOENVIO = item.METODOENVIO,
                    FECHAENTREGA = item.FECHAENTREGA,
                    RADICADO = item.RADICADO,
                    FECHARADICADO = item.FECHARADICADO,
                    OBSERVACION = item.OBSERVACION,
                    SOPORTENOMBRE = item.SOPORTENOMBRE,
                    SOPORTENOMBREORIGINAL = item.SOPORTENOMBREORIGINAL,
                    SOPORTERUTA = item.SOPORTERUTA
                };

                _contexto.CuotasPartesOT_H_MPE.Add(registroHistorico);
                // Saving inside the loop lets the next key lookup see this row. Without it, every
                // row in the batch would get the same CODCUOTASPARTESOT.
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Returns the highest CODCUOTASPARTESOT plus one, or 1 for an empty table; a maximum of 7
        /// gives 8.
        /// </summary>
        private decimal ObtenerConsecutivoCuotaParteHistorico()
        {
            decimal codCuotaPartesOT;

            codCuotaPartesOT = 0;
            if (_contexto.CuotasPartesOT_H_MPE.Any())
                codCuotaPartesOT = _contexto.CuotasPartesOT_H_MPE.Max(x => x.CODCUOTASPARTESOT);

            return codCuotaPartesOT + 1;
        }

        /// <summary>
        /// Deletes the row with this CODPENSIONFONDOPRIVADO and saves at once, outside any explicit
        /// transaction.
        /// </summary>
        public void EliminarPresOTFondosPrivado(decimal codPensionFondoPrivado)
        {
            var item = _contexto.PresOTFondoPrivado_MPE.FirstOrDefault(x => x.CODPENSIONFONDOPRIVADO == codPensionFondoPrivado);
            _contexto.PresOTFondoPrivado_MPE.Remove(item);
            _contexto.SaveChanges();
        }
    }
}
