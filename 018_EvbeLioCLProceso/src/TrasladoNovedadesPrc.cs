/*
 * Copies the periodic novelties selected for one NumVinculacion onto another, inserting each one
 * through a new NovPeriodicaPrc. It also offers lookups that run a query in the shared
 * TrasladoNovedadesBD and return one of its tables. The three Vinculaciones methods each run a
 * different query, but all three return the VinculacionesOrigen table.
 */
using System;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;


namespace EvbeLio.CL.Proceso
{
    public class TrasladoNovedadesPrc : BasePrc
    {
        private TrasladoNovedadesBD bdTrasladoNov;

        public TrasladoNovedadesPrc(Motor MotorBD)
            : base(MotorBD)
        {
            this.bdTrasladoNov = new TrasladoNovedadesBD(MotorBD);
        }

        /// <summary>
        /// AplicarFiltro, CodConcepto and Secuencia are passed to Seleccionar as they are, and
        /// Seleccionar decides which source rows are loaded. An empty result throws before anything
        /// is inserted.
        /// </summary>
        public void ObtenerNovedades(decimal dNumVinculacion, decimal dNuevaNumVinculacion, string sObs, bool AplicarFiltro, string CodConcepto, decimal Secuencia)
        {
            this.bdTrasladoNov.Seleccionar(dNumVinculacion, AplicarFiltro, CodConcepto, Secuencia);
            if (this.bdTrasladoNov.NovedadesPeriodicas.Rows.Count == 0)
                throw new System.ApplicationException("No existen novedades a trasladar");

            foreach (NovPeriodicaDs.NovPeriodica_TCLRow rowNovPeriodica in this.bdTrasladoNov.NovedadesPeriodicas.Rows)
            {
                // A fresh NovPeriodicaPrc is created for each row and disposed right after its
                // insert.
                using (NovPeriodicaPrc prcNovPeriodica = new NovPeriodicaPrc(Motor))
                {
                    // The start date comes from FechaIngNuevaVinculacion for the target, queried
                    // again for every row. The fixed values 6 and "R" and the caller's sObs are
                    // the same for all copies. Each nullable column is checked with its Is...Null
                    // method first, and DBNull.Value is sent when it is null, so reading the typed
                    // property cannot throw.
                    prcNovPeriodica.Insertar(dNuevaNumVinculacion, rowNovPeriodica.CodConcepto, this.bdTrasladoNov.FechaIngNuevaVinculacion(dNuevaNumVinculacion), rowNovPeriodica.IsFechaFinNull() ? DBNull.Value : (object)rowNovPeriodica.FechaFin, rowNovPeriodica.Valor, 6, rowNovPeriodica.DetOrigen, rowNovPeriodica.IsValorTotalNull() ? DBNull.Value : (object)rowNovPeriodica.ValorTotal, rowNovPeriodica.IsValorAcumuladoNull() ? DBNull.Value : (object)rowNovPeriodica.ValorAcumulado, "R", rowNovPeriodica.IsCodActoAdministrativoNull() ? DBNull.Value : (object)rowNovPeriodica.CodActoAdministrativo, rowNovPeriodica.IsActoAdministrativoFechaNull() ? DBNull.Value : (object)rowNovPeriodica.ActoAdministrativoFecha, rowNovPeriodica.IsActoAdministrativoNumeroNull() ? DBNull.Value : (object)rowNovPeriodica.ActoAdministrativoNumero, sObs, rowNovPeriodica.IsFechaRadicacionNull() ? DBNull.Value : (object)rowNovPeriodica.FechaRadicacion);
                }
            }
        }

        public TrasladoNovedadesDs.Vinculacion_VIPPDataTable VinculacionesOrigen(decimal dCodEmpleado)
        {
            this.bdTrasladoNov.ObtenerVinculacionesOrigen(dCodEmpleado);
            return this.bdTrasladoNov.VinculacionesOrigen;
        }

        public TrasladoNovedadesDs.Vinculacion_VIPPDataTable VinculacionesDestino(decimal dCodEmpleado)
        {
            this.bdTrasladoNov.ObtenerVinculacionesDestino(dCodEmpleado);
            // Returns the VinculacionesOrigen property, the same table that VinculacionesOrigen
            // and VinculacionesTraslado return.
            return this.bdTrasladoNov.VinculacionesOrigen;
        }

        public TrasladoNovedadesDs.Vinculacion_VIPPDataTable VinculacionesTraslado(decimal dCodEmpleado)
        {
            this.bdTrasladoNov.ObtenerVinculacionesTraslado(dCodEmpleado);
            return this.bdTrasladoNov.VinculacionesOrigen;
        }

        public TrasladoNovedadesDs.NovedadesDataTable Novedades(decimal Numvinculacion)
        {
            this.bdTrasladoNov.ObtenerNovedades(Numvinculacion);
            return this.bdTrasladoNov.Novedades;
        }

    }
}
