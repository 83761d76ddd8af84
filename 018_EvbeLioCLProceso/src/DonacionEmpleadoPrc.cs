/*
 * Computes salary figures used for employee donations and records a donation as an occasional
 * payroll novelty. Both public methods first resolve the employee's current vinculación and its
 * current detail, and both read the concept code from configuration 6242, throwing when it is
 * blank. Insertar gets its liquidation date from ObtenerFechaLiquidacionNovOcasional. That method
 * starts from the current liquidation period, consults the cronograma and calls
 * ObtenerSiguienteFechaLiqDisponible to step past dates that already hold a novelty for the
 * concept.
 */
using System;
using System.Data;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.Proceso
{
    public class DonacionEmpleadoPrc : BasePrc
    {
        public DonacionEmpleadoPrc(Motor motor) : base(motor) { }

        /// <summary>
        /// Returns the salary worth iDias days, counting every month as 30 days. Through the out
        /// parameters it also returns the monthly basic, the amount already donated in the current
        /// liquidation period and the salary still available. Example: a basic of 3,000,000 with
        /// iDias 5 returns 3,000,000 / 30 * 5 = 500,000. The outs are set to 0 first.
        /// </summary>
        public decimal ObtenerValorDiasSalario(decimal dCodEmpleado, int iDias, out decimal dSalarioBasico, out decimal dSalarioDisponible, out decimal dSalarioDonado)
        {
            decimal dSalarioBasicoMes;
            decimal dNumVinculacion;
            decimal dVinculacionDet;

            dSalarioBasico = 0;
            dSalarioDisponible = 0;
            dSalarioDonado = 0;
            dSalarioBasicoMes = 0;
            decimal dPorcentajeRetencion;
            string sPorcentajeRetencion;

            using (UtilCLBD bdUtilidades = new UtilCLBD(Motor))
            {
                dNumVinculacion = bdUtilidades.ObtieneVinculacionActual2(dCodEmpleado);
            }

            using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
            {
                bdVinculacionDet.bEsHumanoEL = true;
                // The detail number is looked up first because Seleccionar needs both the
                // vinculación and the detail to load the row whose Basico becomes the monthly
                // salary.
                dVinculacionDet = Convert.ToDecimal(bdVinculacionDet.BuscarVinculacionDetActual(dNumVinculacion));
                bdVinculacionDet.Seleccionar(dNumVinculacion, dVinculacionDet);

                // With no detail row the basic stays 0, so the method returns 0 and the available
                // salary becomes the negative of the donated amount.
                if (bdVinculacionDet.TablaVinculacionDetalle.Rows.Count > 0)
                {
                    VinculacionDetDs.VinculacionDet_TPPRow drVinculacionDet;

                    drVinculacionDet = (VinculacionDetDs.VinculacionDet_TPPRow)bdVinculacionDet.TablaVinculacionDetalle.Rows[0];
                    dSalarioBasicoMes = drVinculacionDet.Basico;
                }
            }

            using (NovOcasionalBD bdNovOcasional = new NovOcasionalBD(Motor))
            {
                string sCodConcepto;

                sCodConcepto = Motor.LeerConfiguracion(6242, string.Empty);
                if (string.IsNullOrWhiteSpace(sCodConcepto)) throw new Exception("No se ha configurado un concepto para insertar las novedades de donaciónes, configuración: 6242");

                using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
                {
                    DateTime dtFechaLiqIni;
                    DateTime dtFechaLiqFin;
                    decimal dCodFrecuencia;

                    // The donated amount is read only between the start and end dates of the
                    // liquidation period given by this vinculación's frequency.
                    dCodFrecuencia = bdUtilHG.CodFrecuencia(dNumVinculacion, dVinculacionDet);
                    dtFechaLiqIni = bdUtilHG.FrecuenciaFechaIni(dCodFrecuencia);
                    dtFechaLiqFin = bdUtilHG.FrecuenciaFechaFin(dCodFrecuencia);

                    dSalarioDonado = bdNovOcasional.ObtenerValorConcepto(dNumVinculacion, sCodConcepto, 13, dtFechaLiqIni, dtFechaLiqFin);
                }
            }

            dSalarioBasico = dSalarioBasicoMes;
            dPorcentajeRetencion = 0;
            // Configuration 6244 holds the retention percentage. It defaults to "0", and a value
            // that fails TryParse also leaves 0, so no retention is taken.
            sPorcentajeRetencion = Motor.LeerConfiguracion(6244, "0");
            decimal.TryParse(sPorcentajeRetencion, out dPorcentajeRetencion);
            // Example: basic 3,000,000, donated 100,000 and retention 10 give 3,000,000 - 100,000
            // - 300,000 = 2,600,000; decimal.Round then removes decimals with banker's rounding.
            dSalarioDisponible = dSalarioBasico - dSalarioDonado - ((dSalarioBasico * dPorcentajeRetencion) / 100);
            dSalarioDisponible = decimal.Round(dSalarioDisponible);
            return decimal.Round(dSalarioBasico / 30 * iDias);
        }
        /// <summary>
        /// Records a donation of dValor on the employee's current vinculación. A value of zero or
        /// less adds a required entry for "valor" before Validar runs. A value typed by hand sends
        /// 0 days with the novelty; otherwise dDiasSalario is sent.
        /// </summary>
        public void Insertar(decimal dCodEmpleado, decimal dValor, decimal dDiasSalario, bool bEsValorIngresadoManualmente)
        {
            Validacion.Limpiar();
            if (dValor <= 0) Validacion.AgregarRequerido("valor");
            Validacion.Validar();

            string sCodConcepto;

            sCodConcepto = Motor.LeerConfiguracion(6242, string.Empty);
            if (string.IsNullOrWhiteSpace(sCodConcepto)) throw new Exception("No se ha configurado un concepto para insertar las novedades de donaciónes, configuración: 6242");

            decimal dNumVinculacion = 0;

            using (EvbeLio.CL.BD.UtilCLBD bdUtilidades = new EvbeLio.CL.BD.UtilCLBD(this.Motor))
            {
                dNumVinculacion = bdUtilidades.ObtieneVinculacionActual2(dCodEmpleado);
            }

            decimal dVinculacionDet;

            using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
            {
                bdVinculacionDet.bEsHumanoEL = true;
                dVinculacionDet = Convert.ToDecimal(bdVinculacionDet.BuscarVinculacionDetActual(dNumVinculacion));
            }

            DateTime dtOcurrencia;
            string sObs;

            dtOcurrencia = DateTime.Now.Date;
            sObs = "Novedad ingresada desde Humano en línea, mediante la acción directa del funcionario en la funcionalidad de donación llamada \"Tu lado Humano\"";

            using (NovOcasionalPrc prcNovOcasional = new NovOcasionalPrc(Motor))
            {
                prcNovOcasional.bdNovOcasional.EsHumanoEL = true;

                DateTime dtLiquidacion;

                dtLiquidacion = ObtenerFechaLiquidacionNovOcasional(prcNovOcasional, dNumVinculacion, dVinculacionDet, sCodConcepto, dtOcurrencia);

                prcNovOcasional.Insertar(dNumVinculacion, sCodConcepto, "VN", dtLiquidacion, dtOcurrencia, "R", dValor, 13, bEsValorIngresadoManualmente ? 0 : dDiasSalario, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", sObs, DBNull.Value, enumNovedadTipo.Donacion, "", "", "");
            }

            // Two action rows follow the novelty: DONACION_EXITOSA with ACCION "S", and
            // DONACION_MOSTRAR_MENSAJE with ACCION "N", whose description says the donation
            // message is no longer shown.
            using (EmpleadoAccionPrc prcEmpleadoAccion = new EmpleadoAccionPrc(Motor))
            {
                prcEmpleadoAccion.bEsHumanoEl = true;

                EmpleadoAccion_MTH drAccion;

                drAccion = new EmpleadoAccion_MTH();
                drAccion.CODEMPLEADO = dCodEmpleado;
                drAccion.CODACCION = "DONACION_EXITOSA";
                drAccion.ACCION = "S";
                drAccion.DESCRIPCION = "HumanoEL Donación: El empleado realizó una donación exitosamente.";
                drAccion.FECHA = DateTime.Now;
                prcEmpleadoAccion.Insertar(drAccion);
                drAccion = new EmpleadoAccion_MTH();
                drAccion.CODEMPLEADO = dCodEmpleado;
                drAccion.CODACCION = "DONACION_MOSTRAR_MENSAJE";
                drAccion.ACCION = "N";
                drAccion.DESCRIPCION = "HumanoEL Donación: El empleado realizó una donación exitosamente, por lo tanto ya no se muestra más el mensaje";
                drAccion.FECHA = DateTime.Now;
                prcEmpleadoAccion.Insertar(drAccion);
            }
        }

        /// <summary>
        /// Starts at the current period start, or at the occurrence date when that is later, and
        /// takes the date ValidarCronograma returns for it. It then skips taken days. Example:
        /// period 1 to 15, occurrence 10, day 10 taken gives 11. Because 11 is inside the period,
        /// Cronograma_TH is checked; with no match the date jumps to 16 and is again moved past
        /// taken days.
        /// </summary>
        private DateTime ObtenerFechaLiquidacionNovOcasional(NovOcasionalPrc prcNovOcasional, decimal dNumVinculacion, decimal dVinculacionDet, string sCodConcepto, DateTime dtFechaOcurrencia)
        {
            using (UtilHGBD bdUtilHG = new UtilHGBD(Motor))
            {
                using (NovOcasionalBD bdNovOcasional = new NovOcasionalBD(Motor))
                {
                    DateTime dtFechaLiq;
                    DateTime dtFechaLiqIni;
                    DateTime dtFechaLiqFin;
                    decimal dCodFrecuencia;

                    dCodFrecuencia = bdUtilHG.CodFrecuencia(dNumVinculacion, dVinculacionDet);
                    dtFechaLiqFin = bdUtilHG.FrecuenciaFechaFin(dCodFrecuencia);
                    dtFechaLiqIni = bdUtilHG.FrecuenciaFechaIni(dCodFrecuencia);
                    // Rebuilding from year, month and day drops any time part, so the comparison
                    // with the occurrence date works on whole days.
                    dtFechaLiq = new DateTime(dtFechaLiqIni.Year, dtFechaLiqIni.Month, dtFechaLiqIni.Day);
                    
                    if (dtFechaLiq < dtFechaOcurrencia) dtFechaLiq = dtFechaOcurrencia;

                    DateTime dtFechaLiqFinalDisponible;

                    prcNovOcasional.ValidarCronograma("R", dNumVinculacion, dtFechaLiq, out dtFechaLiqFinalDisponible, enumNovedadTipo.Donacion);
                    dtFechaLiqFinalDisponible = ObtenerSiguienteFechaLiqDisponible(bdNovOcasional, dNumVinculacion, sCodConcepto, dtFechaLiqFinalDisponible);

                    // Only a date still inside the current period is checked against
                    // Cronograma_TH; a later date is returned as it is.
                    if (dtFechaLiqFinalDisponible >= dtFechaLiqIni && dtFechaLiqFinalDisponible <= dtFechaLiqFin)
                    {
                        object oResultado = DBNull.Value;

                        IDbConnection conn = Motor.CrearConnection();
                        using (IDbCommand comm = Motor.CrearCommand(conn))
                        {
                            // Looks for any row with the given type and state codes whose FechaIni
                            // to FechaFin range contains the candidate date. The date is written
                            // into the SQL text by Motor.Sql.Fecha, while the codes are sent as
                            // parameters.
                            comm.CommandText = "SELECT 'X' FROM Cronograma_TH " +
                                               " WHERE CodNovedadTipo = " + Motor.CrearParam(comm, "CodNovedadTipo", 10m) +
                                               " AND " + Motor.Sql.Fecha(dtFechaLiqFinalDisponible) + " BETWEEN FechaIni AND FechaFin" +
                                               " AND CodCronogramaEstado = " + Motor.CrearParam(comm, "CodCronogramaEstado", 1);

                            oResultado = Motor.LeerEscalar(comm, DBNull.Value);
                        }

                        // The skip runs again after the jump because the day after the period end
                        // may itself be taken.
                        if (oResultado == DBNull.Value) dtFechaLiqFinalDisponible = dtFechaLiqFin.AddDays(1);
                        dtFechaLiqFinalDisponible = ObtenerSiguienteFechaLiqDisponible(bdNovOcasional, dNumVinculacion, sCodConcepto, dtFechaLiqFinalDisponible);
                    }

                    return dtFechaLiqFinalDisponible;
                }
            }
        }

        /// <summary>
        /// Moves the date forward one day at a time while ExisteNovOcasional finds a novelty for
        /// this vinculación and concept, making one lookup per day; a free date comes back
        /// unchanged.
        /// </summary>
        private DateTime ObtenerSiguienteFechaLiqDisponible(NovOcasionalBD bdNovOcasional, decimal dNumVinculacion, string sCodConcepto, DateTime fechaLiquidacionFinal)
        {
            bool exiteNovOcasional = true;
            while (exiteNovOcasional)
            {
                if (bdNovOcasional.ExisteNovOcasional(dNumVinculacion, sCodConcepto, fechaLiquidacionFinal))
                {
                    fechaLiquidacionFinal = fechaLiquidacionFinal.AddDays(1);
                }
                else
                {
                    exiteNovOcasional = false;
                }
            }
            return fechaLiquidacionFinal;
        }
    }
}
