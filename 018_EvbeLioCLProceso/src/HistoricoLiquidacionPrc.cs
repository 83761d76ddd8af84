/*
 * Records a manual historical payroll liquidation line for a vinculación.
 * InsertarLiquidacionHitorica first runs AsignarValores, which fills the instance fields: the
 * detail record, scheme, cost centre, cut date, month-end payroll date and state. It then
 * optionally checks the history date, creates the base liquidation if it is missing, inserts the
 * line and applies a third party when one is given. The two BD objects built in the constructor
 * and the derived fields are shared by every call on one instance and are overwritten on each
 * insert. EliminarLiquidacionHistorica deletes by keys with an optional date.
 */
using System;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.PP.BD;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.Proceso
{
    public class HistoricoLiquidacionPrc: BasePrc
    {

        #region Variables

        private LiquidacionBD bdLiq;
        private HistoricoLiquidacionBD bdHistoricoLiquidacion;

        #region Valores  Iniciales a Asignar

        /// <summary>
        /// Never reassigned in the shown code, so every inserted line carries the clave "Manual".
        /// </summary>
        private string sClaveLiquidacion="Manual";
        private decimal dCodEsquema;
        private enumProcedenciaL CodProcedencia;
        private int Secuencia;
        private decimal VinculacionDet;
        private decimal ValorIni;
        private DateTime FechaNomina;
        private DateTime FechaIni;
        private DateTime FechaFin;
        private string sEstado;
        private string sCodCentroCosto;
        private int iPeriodo = 0;
        private int iMes = 0;

        private bool bVinculacionActiva = false;

        #endregion

        #endregion

        /// <summary>
        /// These stay DBNull.Value and are passed unchanged as the account, bank, message and
        /// observation values of every base liquidation created here.
        /// </summary>
        private object oTipoCuenta = DBNull.Value;
        private object oCodBanco = DBNull.Value;
        private object oNumCuenta = DBNull.Value;
        private object oMensaje = DBNull.Value;
        private object oObs = DBNull.Value;

        #region Constructor

        
        public HistoricoLiquidacionPrc(Motor MotorBD) : base(MotorBD)
	    {
            bdLiq = new LiquidacionBD(Motor);
            bdHistoricoLiquidacion = new HistoricoLiquidacionBD(Motor);
	    }

        #endregion

        #region Métodos

        /// <summary>
        /// Throws ApplicationException when the vinculación state does not fit the process, when no
        /// detail is found, or when SinHistorico is false and no matching historical record exists.
        /// </summary>
        public void InsertarLiquidacionHitorica( 
            string CodNomina,
            enumProcesoL CodProceso,
            decimal CodEmpleado,
            decimal NumVinculacion,
            decimal Valor,
            string TipoConcepto,
            string ClaseConcepto,
            Object CodTercero,
            DateTime Fecha,
            string CodConcepto,
            bool SinHistorico
            )
        {
             AsignarValores(CodNomina, CodProceso, CodEmpleado, NumVinculacion, Valor, TipoConcepto, ClaseConcepto, CodTercero, Fecha);

             if (!SinHistorico)
             {
                 if (!bdHistoricoLiquidacion.ValidarFechaHistorico(NumVinculacion,
                                                         CodConcepto, Fecha))
                     throw new ApplicationException("No se encontro registro Historico con los datos Ingresados");
             }

            // The base liquidation is created only the first time for a given vinculación and
            // payroll code; later lines reuse it.
            if (!bdHistoricoLiquidacion.ExisteLiquidacionBase(NumVinculacion, CodNomina))
                bdLiq.InsertarLiquidacionBase(CodNomina, NumVinculacion, VinculacionDet, FechaIni, FechaFin, sEstado, oTipoCuenta, oCodBanco, oNumCuenta, oMensaje, oObs);

            bdLiq.InsertarLiquidacion(
                      CodConcepto,
                      Fecha,
                      dCodEsquema,
                      CodProcedencia,
                      CodNomina,
                      Secuencia,
                      VinculacionDet,
                      ClaseConcepto,
                      TipoConcepto,
                      CodProceso,
                      Valor,
                      ValorIni,
                      FechaNomina,
                      FechaIni,
                      sEstado,
                      sClaveLiquidacion,
                      sCodCentroCosto);
            
            // Callers pass DBNull.Value to mean no third party; any other value must be a boxed
            // decimal for the cast to succeed.
            if(CodTercero != System.DBNull.Value)
                bdHistoricoLiquidacion.AplicarTercero(NumVinculacion,CodConcepto,Fecha,(int)CodProcedencia,CodNomina,ClaseConcepto,Secuencia,(decimal)CodTercero);       
        
        }
        
        public void EliminarLiquidacionHistorica(string CodNomina,
                                                 decimal NumVinculacion,
                                                 decimal CodProceso,
                                                 string CodConcepto,
                                                 string FechaLiq = "")
        {
            // A null, empty or whitespace FechaLiq is sent as DateTime.MinValue; otherwise it is
            // parsed with Fecha.ParseFecha.
            bdHistoricoLiquidacion.EliminarLiquidacion(NumVinculacion,
                                                       CodNomina,
                                                       CodProceso,
                                                       CodConcepto,
                                                       String.IsNullOrWhiteSpace(FechaLiq)? DateTime.MinValue: Fecha.ParseFecha(FechaLiq));
        }

        #region Método  Privado

        private void AsignarValores(   string CodNomina,
                                        enumProcesoL CodProceso,
                                        decimal CodEmpleado,
                                        decimal NumVinculacion,
                                        decimal Valor,
                                        string TipoConcepto,
                                        string ClaseConcepto,
                                        Object CodTercero,
                                        DateTime Fecha
                                    )
        {
            // CodNomina must start with a four-digit year and a two-digit month: "202402..." gives
            // iPeriodo 2024 and iMes 2. A code shorter than six characters throws
            // ArgumentOutOfRangeException, and non-digits throw FormatException.
            iPeriodo = int.Parse(CodNomina.Substring(0,4));
            iMes =int.Parse(CodNomina.Substring(4,2));

            bdLiq.NumVinculacion = NumVinculacion;
            bdLiq.CodEmpleado = CodEmpleado;
            #region Validar Vinculación Activa
            using (VinculacionDetBD bdVinculacionDet = new VinculacionDetBD(Motor))
            {
                using (ProcesosBD bdProcesos = new ProcesosBD(Motor))
                {
                    using (ProcesoLiquidacionDetBD bdProcesoLiqDet= new  ProcesoLiquidacionDetBD(Motor))
                    {

                        bVinculacionActiva = bdVinculacionDet.VinculacionActiva(NumVinculacion);
                        // RegresoNomina is accepted only for inactive vinculaciones.
                        if (CodProceso == enumProcesoL.RegresoNomina && bVinculacionActiva)
                            throw new ApplicationException("El Detalle del Proceso es para Vinculaciones Inactivas");


                        #region Obtener VinculacionDet
                        // An active vinculación uses its current detail, parsed from a string; an
                        // inactive one uses the last detail found by ProcesosBD. A result of 0 is
                        // rejected just below.
                        if (bVinculacionActiva)
                            VinculacionDet = decimal.Parse(bdVinculacionDet.BuscarVinculacionDetActual(NumVinculacion));
                        else
                            VinculacionDet = bdProcesos.BuscarUltimaVinculacionDet(NumVinculacion);

                        if (VinculacionDet == 0)
                            throw new ApplicationException("No se encontro detalle de vinculacion");

                        dCodEsquema = bdVinculacionDet.ObtenerCodEsquema(NumVinculacion, VinculacionDet);
                        sCodCentroCosto = bdVinculacionDet.ObtenerCentroCosto(NumVinculacion, VinculacionDet);
                        // Start and end date are both the cut date of this payroll code for the
                        // given process.
                        FechaIni = bdProcesoLiqDet.ObtenerFechaCorte(CodNomina, (int)CodProceso);
                        FechaFin = FechaIni;
                        #endregion


                    }
                }
            }
            #endregion

            // The payroll date is the last day of the coded month: 2024 and 2 give 29 February
            // 2024. A month outside 1 to 12 throws ArgumentOutOfRangeException.
            FechaNomina = new DateTime(iPeriodo, iMes, DateTime.DaysInMonth(iPeriodo, iMes));


            // The process value is reused as the procedencia by its numeric value, so both enums
            // must share the same numbers.
            CodProcedencia = (enumProcedenciaL)CodProceso;
            Secuencia = 0;
            ValorIni = Valor;
            sEstado = "H";            
        }

        /// <summary>
        /// These three lookups pass straight through to HistoricoLiquidacionBD and do not use the
        /// fields set by AsignarValores.
        /// </summary>
        public string ObtenerTipoConcepto(string codConcepto){
            return bdHistoricoLiquidacion.ObtenerTipoConcepto(codConcepto);
        }

        public string ObtenerNomina(string codNomina)
        {
            return bdHistoricoLiquidacion.ObtenerNomina(codNomina);
        }

        public string ObtenerVinculacion(string numVinculacion)
        {
            return bdHistoricoLiquidacion.ObtenerVinculacion(numVinculacion);
        }

        #endregion
  
        #endregion
    }
}
