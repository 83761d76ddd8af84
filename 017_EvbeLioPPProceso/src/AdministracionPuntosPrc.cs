/*
 * Applies employee points to salary and bonus records and changes the point value, as long-running
 * processes that report through a process-state record. IniciarAplicarPuntos or
 * IniciarCambiarValorPunto must be called first on the same instance. Each checks permission and
 * creates that record, and the second also stores the new date, value and validation flag that
 * CambiarValorPunto reads. AplicarNuevosPuntos sends each employee with pending points to
 * AplicarPuntosSalario or AplicarPuntosBonificacion according to point type. CambiarValorPunto may
 * record the new point value, splits vinculación detail rows that start before the new date and
 * then reruns AplicarPuntosSalario for each employee. Values such as the current point value and
 * the new basic pay are kept in instance fields shared by these methods, so each call overwrites
 * them.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.CL.BD;
using EvbeLio.AH.BD;
using EVROLIN.NTF.MD;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Administración de Puntos
    /// </summary>
    public class AdministracionPuntosPrc : BasePrc
    {
        decimal dValorPunto = 0;
        decimal dTotalPuntosPendientes = 0;
        /// <summary>
        /// Highest existing VinculacionDet number, read just before a split; the new detail row
        /// gets this number plus one.
        /// </summary>
        decimal dUltimaVincDet = 0;

        decimal dNuevoBasico;
        decimal dNumVinculacion;
        decimal dUltimoValor = 0;
        decimal dNuevaVinculacionDet = 0;
        /// <summary>
        /// Filled by InsertarNovRetroactivo with the next sequence for the vinculación it is given.
        /// </summary>
        decimal dSecuenciaNovRetroactivo = 0;

        DateTime dtFechaMenorAplicacion;       
        DateTime dtFechaAplicacion;
        DateTime dtFechaFinNovRetroactivo;
        DateTime dtUltimaFecha;

        /// <summary>
        /// Copied from IniciarCambiarValorPunto; when false, CambiarValorPunto also writes the new
        /// point value before repricing.
        /// </summary>
        bool bValidarUltimaFecha;
      
        string sError;

        PuntoEmpleadoBD bdPuntoEmpleado;
        VinculacionDetBD bdVinculacionDet;
        PuntoEmpleadoDs dsEmpleadoTipoPunto;
        VinculacionDetDs dsVinculacionDet;
        /// <summary>
        /// Created in the constructor and used by AplicarNuevosPuntos and InsertarNovRetroactivo;
        /// AplicarPuntosSalario, AplicarPuntosBonificacion and CambiarValorPunto each declare a
        /// local instance with this same name.
        /// </summary>
        AdministracionPuntosBD bdAdministracionPuntos;

        long lCodProcesoEstado;
        /// <summary>
        /// Null until one of the Iniciar methods runs; the process methods write progress, end and
        /// error states through it.
        /// </summary>
        ProcesoEstadoPrc prcProcesoEstado;

        public AdministracionPuntosPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdPuntoEmpleado = new PuntoEmpleadoBD(MotorBD);
            bdAdministracionPuntos = new AdministracionPuntosBD(MotorBD);
        }

        #region              Aplicar Puntos        
        /// <summary>
        /// An overload with the shape of a thread or thread-pool callback; the argument is ignored.
        /// </summary>
        public void AplicarNuevosPuntos(object o)
        {
            AplicarNuevosPuntos();
        }

        /// <summary>
        /// Iniciar Turno de Aplicar Puntos
        /// </summary>
        public long IniciarAplicarPuntos()
        {
            // Checks the "AplicarPuntos" permission, and AplicarNuevosPuntos checks
            // "AdministracionPuntos" again when it runs.
            Motor.Seguridad.Permiso("AplicarPuntos", "E");   

            prcProcesoEstado = new ProcesoEstadoPrc(Motor);
            lCodProcesoEstado = prcProcesoEstado.Nuevo("Aplicar Puntos", "AP");
            // State "P" at zero percent makes the record visible before any work starts.
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", decimal.Zero, false);

            return lCodProcesoEstado;
        }
        #endregion

        #region Cambiar Valor Punto
        public void CambiarValorPunto(object o)
        {
            CambiarValorPunto();
        }

        /// <summary>
        /// Iniciar Turno de Cambiar Valor Punto
        /// </summary>
        public long IniciarCambiarValorPunto(DateTime UltimaFecha, decimal UltimoValor, bool ValidarFecha)
        {
            Motor.Seguridad.Permiso("AplicarPuntos", "E");

            prcProcesoEstado = new ProcesoEstadoPrc(Motor);            

            // Kept in fields because CambiarValorPunto takes no parameters.
            dtUltimaFecha = UltimaFecha;
            dUltimoValor = UltimoValor;
            bValidarUltimaFecha = ValidarFecha;
            
            lCodProcesoEstado = prcProcesoEstado.Nuevo("Cambiar Valor Punto", "CP");
            prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Proceso configurado", decimal.Zero, false);

            return lCodProcesoEstado;
        }
        #endregion Cambiar Valor Punto

        #region Actualizar Puntos (Salario - Bonificación)

        public void AplicarNuevosPuntos()
        {
            int iPos = 0;

            try
            {
                Motor.Seguridad.Permiso("AdministracionPuntos", "E");
                // Loads the employees and their point types into the EmpleadoTipoPunto table of
                // the shared BD field.
                bdAdministracionPuntos.ObtenerEmpleadoPuntos();                
                int iTotReg;
                PuntoEmpleadoDs.EmpleadoTipoPuntoDataTable dtempleadotipopunto = (PuntoEmpleadoDs.EmpleadoTipoPuntoDataTable)bdAdministracionPuntos.EmpleadoTipoPunto;
                iTotReg = dtempleadotipopunto.Rows.Count;

                var InfoNom = new { Estado = "Inicia Proceso", Proceso = "Aplicar Nuevos Puntos" };
                string sjson = Motor.Auditoria.SerializarObjetoJson(InfoNom);
                Motor.Auditoria.Pista("PP", "AdministracionPuntos", "E", sjson);
                foreach (PuntoEmpleadoDs.EmpleadoTipoPuntoRow dr in dtempleadotipopunto)
                {
                    iPos++;
                    // The percent uses integer division, e.g. employee 2 of 3 gives 200 / 3 = 66;
                    // the loop body runs only when iTotReg is above zero.
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Aplicando Puntos Empleado = " + dr.CodEmpleado + " (" + iPos + " de " + iTotReg + ")", iPos * 100 / iTotReg, false);
                    // "S" goes to the salary path and any other type goes to the bonus path.
                    if (dr.TipoPunto == "S")
                    { //Salario
                        AplicarPuntosSalario(dr.CodEmpleado);
                    }
                    else
                    { //Bonificación
                        AplicarPuntosBonificacion(dr.CodEmpleado);
                    }
                }
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", "Proceso Terminado", 100, false);
                InfoNom = new { Estado = "Termina Proceso", Proceso = "Aplicar Nuevos Puntos" };
                sjson = Motor.Auditoria.SerializarObjetoJson(InfoNom);
                Motor.Auditoria.Pista("PP", "AdministracionPuntos", "E", sjson);
            }
            catch (ApplicationException ex)
            {
                // Any error stops the remaining employees, and the text returned by EventoCatch
                // becomes the "E" state message; both catch blocks do the same.
                sError = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AdministracionPuntosPrc");
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sError, decimal.Zero, false);
            }
            catch (Exception ex)
            {
                sError = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AdministracionPuntosPrc");
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sError, decimal.Zero, false);
            }
        }
        #endregion

        public void AplicarPuntosSalario(decimal CodEmpleado)
        {
            // dtMenor and dtMayor bound the detail rows repriced for each pending point row: each
            // pass moves the previous dtMenor into dtMayor and the row's FechaAplicacion into
            // dtMenor. The first row's range therefore ends at the fixed date parsed here; e.g.
            // rows dated B and then an earlier A give the ranges B to that date, then A to B.
            DateTime dtMenor = Fecha.ParseFecha("01/01/2099");
            DateTime dtMayor;
            using (AdministracionPuntosBD bdAdministracionPuntos = new AdministracionPuntosBD(Motor))
            {
                // A zero result throws an ApplicationException, which the calling process turns
                // into its error state.
                dNumVinculacion = bdAdministracionPuntos.ObtenerNumVinculacion(CodEmpleado);
                if (dNumVinculacion == decimal.Zero)
                    throw new ApplicationException(string.Format("No existe vinculacion activa que Maneje Puntos para el empleado: {0} ", CodEmpleado));

                dtFechaMenorAplicacion = ObtenerMenorFechaAplicacion(CodEmpleado);
                // When ObtenerMenorFechaAplicacion returns the fixed date parsed here, nothing is
                // done for the employee.
                if (dtFechaMenorAplicacion != Fecha.ParseFecha("01/01/1900"))
                {
                    //Actualiza el punto empleado (Fecha Aplicación Mayor a la parametrizado)
                    bdAdministracionPuntos.ActualizarPuntoEmpleadoSalario(CodEmpleado, dtFechaMenorAplicacion);
                    //Obtener Puntos Pendientes con Fecha de Aplicación Menor a la parametrizada
                    bdAdministracionPuntos.ObtenerPuntosPendientesSalario(CodEmpleado);
                    PuntoEmpleadoDs.PuntosPendientesSalarioDataTable dtPuntos = (PuntoEmpleadoDs.PuntosPendientesSalarioDataTable)bdAdministracionPuntos.PuntosPendientesSalario;
                    foreach (PuntoEmpleadoDs.PuntosPendientesSalarioRow drpuntos in dtPuntos)
                    {
                        // The point value is taken as of each row's application date.
                        dValorPunto = bdAdministracionPuntos.ObtenerValorPunto(drpuntos.FechaAplicacion);
                        dtMayor = dtMenor;
                        dtMenor = drpuntos.FechaAplicacion;
                        bdAdministracionPuntos.ObtenerVincDetFecha(dNumVinculacion, drpuntos.FechaAplicacion);
                        VinculacionDetDs.VinculacionDet_TPPDataTable dtvvinculaciondet = (VinculacionDetDs.VinculacionDet_TPPDataTable)bdAdministracionPuntos.VinculacionDetalle;
                        // With no detail row in effect on that date the whole employee fails; if
                        // there are several, only the first row returned is used.
                        if (dtvvinculaciondet.Rows.Count == 0)
                            throw new ApplicationException("No existen registros de Vinculacion Detalle para el Empleado: " + CodEmpleado);
                        VinculacionDetDs.VinculacionDet_TPPRow drvvdet = (VinculacionDetDs.VinculacionDet_TPPRow)dtvvinculaciondet.Rows[0];
                        // New basic pay is point value times summed points times worked hours,
                        // divided by 240 and rounded to two decimals; e.g. a value of 1000, 12
                        // points and 120 hours give 1000 × 12 × 120 / 240 = 6000.00.
                        dNuevoBasico = decimal.Round((dValorPunto * drpuntos.SumPuntos * drvvdet.HorasTrab / 240), 2);
                        // A detail row that starts on the application date is updated in place,
                        // and only if the amount differs; otherwise the row is split at that date.
                        if (drvvdet.FechaIni == drpuntos.FechaAplicacion)
                        {
                            if (drvvdet.Basico != dNuevoBasico)
                            {
                                bdAdministracionPuntos.ActualizarBasicoEnVinculacion(dNumVinculacion, drvvdet.VinculacionDet, dNuevoBasico);
                            }
                        }
                        else
                        {
                            // The split row gets the highest existing VinculacionDet plus one,
                            // e.g. 4 becomes 5, read by a separate query just before the insert.
                            dUltimaVincDet = Convert.ToDecimal(Motor.LeerEscalar("Select Max(VinculacionDet) From VinculacionDet_Tpp Where NumVinculacion = " + dNumVinculacion, 0));
                            dNuevaVinculacionDet = dUltimaVincDet + 1;
                            bdAdministracionPuntos.InsertarVinculacionDetalle(dNumVinculacion, drvvdet.VinculacionDet, dNuevaVinculacionDet, drpuntos.FechaAplicacion, dNuevoBasico);
                            // The old detail row is closed on the day before the new one starts,
                            // so the two periods do not overlap.
                            bdAdministracionPuntos.ActualizarVinculacionDetalle(dNumVinculacion, drvvdet.VinculacionDet, drpuntos.FechaAplicacion.AddDays(-1));
                            // Records a retroactive novelty from the old row's start date when a
                            // historical liquidation already goes past it.
                            InsertarNovRetroactivo(dNumVinculacion, drpuntos.FechaAplicacion, drvvdet.FechaIni);
                        }
                        // Reprices every detail row in the dtMenor to dtMayor range, using the
                        // point value at that row's start date but the summed points and hours of
                        // the current point row.
                        bdAdministracionPuntos.SeleccionarInfoEmpleadoVinculacion(dNumVinculacion, dtMenor, dtMayor);
                        PuntoEmpleadoDs.DatosEmpleadoVinculacionDataTable dtinfoempleado = (PuntoEmpleadoDs.DatosEmpleadoVinculacionDataTable)bdAdministracionPuntos.DatosEmpleadoVinculacion;
                        foreach (PuntoEmpleadoDs.DatosEmpleadoVinculacionRow drinfoempleado in dtinfoempleado)
                        {
                            dValorPunto = bdAdministracionPuntos.ObtenerValorPunto(drinfoempleado.FechaIni);
                            dNuevoBasico = decimal.Round((dValorPunto * drpuntos.SumPuntos * drvvdet.HorasTrab/240), 2);
                            if (drinfoempleado.Basico != dNuevoBasico)
                            {
                                bdAdministracionPuntos.ActualizarBasicoEnVinculacion(drinfoempleado.NumVinculacion, drinfoempleado.VinculacionDet, dNuevoBasico);
                            }
                        }                       
                        // The pending flag is updated with type "S" only after the split and
                        // repricing for this date have run.
                        bdAdministracionPuntos.ActualizarPendientePuntoEmpleado(CodEmpleado, dtMenor, "S");
                    }
                }
            }            
        }

        /// <summary>
        /// Turns each pending bonus point row into an occasional novelty on the employee's
        /// vinculación, then updates that row's pending flag with type "B".
        /// </summary>
        public void AplicarPuntosBonificacion(decimal CodEmpleado)
        {
            decimal secue;
            decimal CodConcepto = 23; //PUNTOS
            object NumActoAdministrativo = DBNull.Value;
            object FechaActoAdministrativo = DBNull.Value;            
            using (AdministracionPuntosBD bdAdministracionPuntos = new AdministracionPuntosBD(Motor))
            {
                dNumVinculacion = bdAdministracionPuntos.ObtenerNumVinculacion(CodEmpleado);
                using (NovOcasionalBD bdNovOcasional = new NovOcasionalBD(Motor))
                {
                    bdAdministracionPuntos.ObtenerPuntosBonificacion(CodEmpleado);
                    PuntoEmpleadoDs.PuntoEmpleado_TPPDataTable dtpuntoempleado = (PuntoEmpleadoDs.PuntoEmpleado_TPPDataTable)bdAdministracionPuntos.PuntoEmpleado;
                    foreach (PuntoEmpleadoDs.PuntoEmpleado_TPPRow dr in dtpuntoempleado)
                    {
                        // Reset on every row so that an act number or date from an earlier row is
                        // not carried into a row where that column is null.
                        NumActoAdministrativo = DBNull.Value;
                        FechaActoAdministrativo = DBNull.Value;
                        if (!dr.IsNumActoAdministrativoNull())
                        {
                            NumActoAdministrativo = dr.NumActoAdministrativo;
                        }

                        if (!dr.IsFechaActoAdministrativoNull())
                        {
                            FechaActoAdministrativo = dr.FechaActoAdministrativo;
                        }

                        // The next novelty sequence for this vinculación is read per row, so each
                        // insert gets its own number.
                        secue = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", dNumVinculacion);

                        // Uses the row's points as the value and its application date for the
                        // start date, the end date and the last date argument.
                        bdNovOcasional.Insertar(dNumVinculacion, dr.CodConcepto, "VN", dr.FechaAplicacion, dr.FechaAplicacion, "R", dr.Puntos, CodConcepto, 0, dr.CodActoAdministrativo, FechaActoAdministrativo, NumActoAdministrativo, dr.FechaAplicacion, "ND", secue, "", "N", null, null);
                        bdAdministracionPuntos.ActualizarPendientePuntoEmpleado(CodEmpleado, dr.FechaAplicacion, "B");
                    }
                }
            }            
        }

        /// <summary>
        /// Runs on its own thread, as AplicarNuevosPuntos does, so its errors go to the process
        /// state as "E" instead of reaching the caller.
        /// </summary>
        public void CambiarValorPunto()
        {  
            
            decimal dSecuenciaVar;
            dSecuenciaVar = 0;
            try
            {
                using (AdministracionPuntosBD bdAdministracionPuntos = new AdministracionPuntosBD(Motor))
                {
                    int iPos = 0;

                
                    // When the flag is false, the current point value is closed at dtUltimaFecha
                    // and a new one is inserted with the next sequence; when true, these writes
                    // are skipped and only the per-employee pass runs.
                    if (!bValidarUltimaFecha)
                    {
                        //Actualizar fecha fin Variable Esquema - Valor Punto
                        bdAdministracionPuntos.ActualizarFechaFinVariableEsquema(dtUltimaFecha);
                        //Obtener secuencia Variable Esquema
                        dSecuenciaVar = Motor.SecuenciaCodigo("VariableEsquema_TCL", "CodVariable", "Secuencia", "VALPT");
                        //Insertar Variable Esquema
                        bdAdministracionPuntos.InsertarVariableEsquema(dtUltimaFecha, dUltimoValor, dSecuenciaVar);

                    }
                    //Obtener fecha mínima vinculacionDet cercana a fecha ingresada
                    bdAdministracionPuntos.ObtenerVinculacionDetMinimaCercana(dtUltimaFecha);
                    // The detail rows are chosen relative to dtUltimaFecha; an empty result throws
                    // and ends in state "E".
                    PuntoEmpleadoDs.DatosEmpleadoDataTable dtempleadotipopunto = (PuntoEmpleadoDs.DatosEmpleadoDataTable)bdAdministracionPuntos.DatosEmpleado;
                    if (dtempleadotipopunto.Rows.Count==0)
                        throw new ApplicationException("No existen registros para Cambiar Valor Punto");
                    int iTotReg; 
                
                    var InfoNom = new
                    {
                        Estado = "Inicia Proceso",
                        Proceso = "Cambiar Valor Punto",
                        UltimaFecha = dtUltimaFecha.ToShortDateString(),
                        UltimoValor = dUltimoValor.ToString(),
                        ValidarUltimaFecha = bValidarUltimaFecha.ToString()
                    };

                    string sjson = Motor.Auditoria.SerializarObjetoJson(InfoNom);
                    Motor.Auditoria.Pista("PP", "AdministracionPuntos", "E", sjson);
                    foreach (PuntoEmpleadoDs.DatosEmpleadoRow dr in dtempleadotipopunto)
                    {
                        iTotReg = dtempleadotipopunto.Rows.Count;
                        iPos++;
                        prcProcesoEstado.EstadoSet(lCodProcesoEstado, "P", "Cambiando Valor Puntos Empleado = " + dr.CodEmpleado + " (" + iPos + " de " + iTotReg + ")", iPos * 100 / iTotReg, false);
                        // A detail row that started before the new date is split: a retroactive
                        // novelty is recorded first, then a new row numbered max plus one starts
                        // on dtUltimaFecha and the old row ends the day before.
                        if (dr.FechaIni < dtUltimaFecha)
                        {
                            dUltimaVincDet = Convert.ToDecimal(Motor.LeerEscalar("Select Max(VinculacionDet) From VinculacionDet_Tpp Where NumVinculacion = " + dr.NumVinculacion, 0));
                            dNuevaVinculacionDet = dUltimaVincDet + 1;
                            InsertarNovRetroactivo(dr.NumVinculacion, dtUltimaFecha, dr.FechaIni);
                            bdAdministracionPuntos.InsertarVinculacionDetalle(dr.NumVinculacion, dtUltimaFecha, dNuevaVinculacionDet, dr.VinculacionDet);
                            bdAdministracionPuntos.ActualizarVinculacionDetalle(dr.NumVinculacion, dr.VinculacionDet, dtUltimaFecha.AddDays(-1));
                        }
                        // ActualizarPuntoEmpleado runs with the detail row's start date before
                        // AplicarPuntosSalario reprices the employee; an exception from either
                        // stops the remaining employees.
                        bdAdministracionPuntos.ActualizarPuntoEmpleado(dr.CodEmpleado, dr.FechaIni);
                        AplicarPuntosSalario(dr.CodEmpleado);
                    }
                    prcProcesoEstado.EstadoSet(lCodProcesoEstado, "T", " Proceso Terminado", 100, false);

                    InfoNom = new
                    {
                        Estado = "Termina Proceso",
                        Proceso = "Cambiar Valor Punto",
                        UltimaFecha = dtUltimaFecha.ToShortDateString(),
                        UltimoValor = dUltimoValor.ToString(),
                        ValidarUltimaFecha = bValidarUltimaFecha.ToString()
                    };
                    sjson = Motor.Auditoria.SerializarObjetoJson(InfoNom);
                    Motor.Auditoria.Pista("PP", "AdministracionPuntos", "E", sjson);
                }
            }
            catch (Exception ex)
            {
                // A single catch covers every exception here, with no separate
                // ApplicationException branch.
                sError = UtilHGPrc.EventoCatch(Motor, ex, "PP", "AdministracionPuntosPrc");
                prcProcesoEstado.EstadoSet(lCodProcesoEstado, "E", sError, decimal.Zero, false);
            }
        }

        /// <summary>
        /// Menor fecha para aplicar puntos
        /// </summary>
        public DateTime ObtenerMenorFechaAplicacion(decimal CodEmpleado)
        {
            // Uses its own BD instance, disposed on return, and only forwards the employee code.
            using (AdministracionPuntosBD bdAdministracionPuntos = new AdministracionPuntosBD(Motor))
            {
                return bdAdministracionPuntos.ObtenerMenorFechaAplicacion(CodEmpleado);
            }
        }

        #region Ajuste Retroactivo
        /// <summary>
        /// Inserta Novedad Retroactiva informativa
        /// </summary>
        public void InsertarNovRetroactivo(decimal NumVinculacion, DateTime UltimaFecha, DateTime FechaIni)
        {            
            DateTime dtUltimaLiquidacionHistorica;
            using (AdministracionPuntosBD bdAdministracion = new AdministracionPuntosBD(Motor))
            {
                // The sequence number is read before the checks below, whether or not a novelty
                // ends up inserted.
                dSecuenciaNovRetroactivo = Motor.SecuenciaCodigo("NovRetroactivo_TCL", "NumVinculacion", "SecuenciaNovRetroactivo", NumVinculacion);
                // Reads through the bdAdministracionPuntos field, not through the bdAdministracion
                // instance created above; the insert below uses the field too.
                dtUltimaLiquidacionHistorica = bdAdministracionPuntos.MaxFechaLiqHistorica(NumVinculacion);
                // When the fixed date parsed here comes back, the method inserts nothing.
                if (dtUltimaLiquidacionHistorica != Fecha.ParseFecha("01/01/1900"))
                {
                    // A novelty is inserted only when the last historical liquidation is later
                    // than FechaIni, spanning UltimaFecha to that liquidation date with status
                    // "P".
                    if (dtUltimaLiquidacionHistorica > FechaIni)
                    {
                        bdAdministracionPuntos.InsertarNovRetroactivo(NumVinculacion, dSecuenciaNovRetroactivo, UltimaFecha, dtUltimaLiquidacionHistorica, "P");
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds the same three values that IniciarCambiarValorPunto takes, as public fields.
    /// </summary>
    public class ParamCambiarValorPunto
    {
        public DateTime UltimaFecha;
        public decimal UltimoValor;
        public bool ValidarUltimaFecha;

        public ParamCambiarValorPunto()
        {
        }

        public ParamCambiarValorPunto(DateTime UltimaFecha, decimal UltimoValor, bool ValidarUltimaFecha)
        {
            this.UltimaFecha = UltimaFecha;
            this.UltimoValor = UltimoValor;
            this.ValidarUltimaFecha = ValidarUltimaFecha;
        }
    }

}
