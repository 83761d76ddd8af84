namespace EvbeLio.PP.Proceso
{
    using System;
    using System.Data;
    using System.Linq;
    using Comun = EVROLIN.HG.Comun;
    using BD = EVROLIN.HG.BD;
    using ProcHG = EVROLIN.HG.Proceso;
    using MPP = EvbeLio.PP.Modelo;
    using BDPP = EvbeLio.PP.BD;

    /// <summary>
    /// Proceso para la Administración de Información Bancaria del Empleado
    /// </summary>
    public class InformacionBancariaPrc : ProcHG.BasePrc
    {
        #region Variables
        private BDPP.InformacionBancariaBD bdInformacionBancaria;
        #endregion Variables

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public InformacionBancariaPrc(BD.Motor MotorBD)
            : base(MotorBD)
        {
            this.bdInformacionBancaria = new BDPP.InformacionBancariaBD(MotorBD);
        }

        #region Métodos
        /// <summary>
        /// Libera los recursos del sistema
        /// </summary>
        /// <param name="disposing">Indicador de liberación de recursos</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.bdInformacionBancaria.Dispose();
            this.bdInformacionBancaria = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inserta un registro de Información Bancaria
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        /// <param name="NumCuenta">Número de la Cuenta</param>
        /// <param name="CodBanco">Código del Banco</param>
        /// <param name="FechaIni">Fecha Inicial</param>
        /// <param name="FechaFin">Fecha Final</param>
        /// <param name="CuentaNomina">Indicador de Cuenta de Nómina</param>
        /// <param name="CodCuentaTipo">Código del Tipo de Cuenta</param>
        /// <param name="CodCiudad">Código de la Ciudad</param>
        public void Insertar(Decimal CodEmpleado, string NumCuenta, Decimal CodBanco, DateTime FechaIni, Object FechaFin, Decimal CuentaNomina, string CodCuentaTipo, Decimal CodCiudad, object CodBancoSucursal = null)
        {
            // The pattern key joins the account type and the bank code, so each bank and
            // account-type pair has its own number format; type "A" with bank 7 gives the suffix
            // "A7". The check runs before the try, so a format failure throws without rolling back
            // an open transaction.
            string CodPatron = ProcHG.UtilHGPrc.CrearCodClavePatron("PP", "INFBC", "NMCTA", CodCuentaTipo + CodBanco.ToString());

            // Crear la instancia del objeto de proceso HG
            using (ProcHG.UtilHGPrc ProcHGBD = new ProcHG.UtilHGPrc(base.Motor))
            {
                // Valida el campo numero de cuenta
                ProcHGBD.PatronValidar(CodPatron, NumCuenta);
            }

            // The duplicate-account check is also outside the try, so its ApplicationException
            // reaches the caller unchanged and without a rollback.
            AccionesPensionados(CodEmpleado, CodBanco, NumCuenta);
            try
            {
                // Only a payroll account (CuentaNomina == 1) is checked against the schedule and
                // closes the current payroll account; any other value is inserted without either
                // step.
                if (CuentaNomina == 1)
                {
                    // The schedule check must come before the current payroll account is closed,
                    // so a rejected date leaves that account untouched. The old account ends the
                    // day before the new start, so a start on the 1st closes it on the last day of
                    // the previous month.
                    this.VerificarCronograma(CodEmpleado, FechaIni);

                    //Actualiza la cuenta de nomina actual a cuenta de nomina en false
                    this.bdInformacionBancaria.ActualizaCuentaNomina(CodEmpleado, 0, FechaIni.AddDays(-1));
                }

                //* Inserta el registro de Información Bancaria
                bdInformacionBancaria.Insertar(CodEmpleado, NumCuenta, CodBanco, FechaIni, FechaFin, CuentaNomina, CodCuentaTipo, CodCiudad, CodBancoSucursal);
                // The audit entry is written only after the insert succeeds.
                bdInformacionBancaria.InsertarAuditoria(CodEmpleado, NumCuenta);
            }
            catch (ApplicationException e)
            {
                // Rollback happens only when a transaction is active. This method never opens one,
                // so the caller owns it. The ApplicationException is rethrown with its message
                // alone. Any other exception becomes a plain Exception whose message is the full
                // original text.
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw new ApplicationException(e.Message);
            }
            catch (Exception ex)
            {
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        ///     validar acciones de pensionados
        /// </summary>
        public void AccionesPensionados(decimal codEmpleado, decimal codBanco, string numCuenta)
        {
            // verificar numero cuenta
            if (base.Motor.LeerConfiguracion(6425, "S") == "S")
            {
                // This check runs only while setting 6425 reads "S". A match throws with the
                // account number in the message.
                using (var bdPersonaRepresentante = new BDPP.PensionadoRepresentanteBD(Motor))
                {
                    bool existe = bdPersonaRepresentante.ExisteBancoCuenta_InfoBancaria(codEmpleado, codBanco, numCuenta);
                    if (existe)
                        throw new ApplicationException("Otra persona ya esta usando el número de cuenta " + numCuenta);
                }
            }
        }

        /// <summary>
        /// Verificar si la cuenta ya existe en base de datos
        /// </summary>
        public bool VerificarCuentaExistente(string CodEmpleado, string NumCuenta, string CodBanco)
        {
            // The filter must be loaded before DataSourceFiltro is read. Any returned row, one or
            // many, counts as existing.
            bdInformacionBancaria.CargarFiltro(CodEmpleado, CodBanco, "", 1, NumCuenta);
            System.Data.DataTable dtInfoBancaria = bdInformacionBancaria.DataSourceFiltro;
            // ver repetidos
            if (dtInfoBancaria.Rows.Count >= 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Actualiza un registro de Información Bancaria
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        /// <param name="NumCuenta">Número de la Cuenta</param>
        /// <param name="CodBanco">Código del Banco</param>
        /// <param name="FechaIni">Fecha Inicial</param>
        /// <param name="FechaFin">Fecha Final</param>
        /// <param name="CuentaNomina">Indicador de Cuenta de Nómina</param>
        /// <param name="CodCuentaTipo">Código del Tipo de Cuenta</param>
        /// <param name="CodCiudad">Código de la Ciudad</param>
        public void Actualizar(Decimal CodEmpleado, string NumCuenta, Decimal CodBanco, System.DateTime FechaIni, Object FechaFin, Decimal CuentaNomina, string CodCuentaTipo, Decimal CodCiudad, object codBancoSucursal = null)
        {
            // Same key rule as Insertar: the account type text followed by the bank code.
            string CodPatron = ProcHG.UtilHGPrc.CrearCodClavePatron("PP", "INFBC", "NMCTA", CodCuentaTipo + CodBanco.ToString());

            // Crear la instancia del objeto de proceso HG
            using (ProcHG.UtilHGPrc ProcHGBD = new ProcHG.UtilHGPrc(base.Motor))
            {
                // Valida el campo numero de cuenta
                ProcHGBD.PatronValidar(CodPatron, NumCuenta);
            }

            AccionesPensionados(CodEmpleado, CodBanco, NumCuenta);

            try
            {
                if (CuentaNomina == 1)
                {
                    this.VerificarCronograma(CodEmpleado, FechaIni);

                    //Actualiza la cuenta de nomina actual a cuenta de nomina en false
                    this.bdInformacionBancaria.ActualizaCuentaNomina(CodEmpleado, 0, FechaIni.AddDays(-1));
                }

                //* Actualiza los datos de la Información Bancaria
                this.bdInformacionBancaria.Actualizar(CodEmpleado, NumCuenta, CodBanco, FechaIni, FechaFin, CuentaNomina, CodCuentaTipo, CodCiudad, codBancoSucursal, true);

                // Inserta el registro de auditoria
                this.bdInformacionBancaria.ActualizarAuditoria(CodEmpleado, NumCuenta);
            }
            catch (ApplicationException e)
            {
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw new ApplicationException(e.Message);
            }
            catch (Exception ex)
            {
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Borra un registro de Información Bancaria
        /// </summary>
        /// <param name="CodEmpleado">Código del Empleado</param>
        /// <param name="NumCuenta">Número de la Cuenta</param>
        public void Borrar(Decimal CodEmpleado, string NumCuenta)
        {
            // Deleting checks the schedule only when setting 6403 reads "S" in any letter case;
            // otherwise the row is deleted whatever the period state.
            if (Motor.LeerConfiguracion(6403, "N").ToUpper()=="S")
                this.VerificarCronograma();

            bdInformacionBancaria.Borrar(CodEmpleado, NumCuenta);
        }

        /// <summary>
        /// Verificar el cronograma
        /// </summary>
        public void VerificarCronograma()
        {
            using (BD.UtilHGBD ConsultasHGBD = new BD.UtilHGBD(base.Motor))
            {
                // No frequency is passed, so this is the general pensioner schedule, not the
                // employee's own frequency.
                BD.EstadoCronograma Estado = ConsultasHGBD.CronogramaNovedad(BD.enumNovedadTipo.PENSIONADOS, null, null);
                if (!Estado.ObtenerEstado())
                    throw new ApplicationException(Estado.ObtenerMensaje().ToString());
            }
        }

        /// <summary>
        /// Verificar el cronograma
        /// </summary>
        public void VerificarCronograma(Decimal codEmpleado, DateTime fecha)
        {
            using (BD.UtilHGBD ConsultasHGBD = new BD.UtilHGBD(base.Motor))
            using (BDPP.VinculacionBD bdVinculacion = new BDPP.VinculacionBD(Motor))
            using (BDPP.VinculacionDetBD bdVinculacionDet = new BDPP.VinculacionDetBD(Motor))
            {
                //vinculacion
                var vinculaciones = bdVinculacion.SeleccionarVinculacionLista(codEmpleado, false);
                // With several vinculaciones, the one with the latest company entry date is used.
                if (vinculaciones == null || !vinculaciones.Any())
                    throw new ApplicationException($"No se encontró una vinculación asociada al empleado {codEmpleado}");

                var vinculacion = vinculaciones.OrderBy(x => x.FECHAINGRESOEMPRESA).LastOrDefault();

                //vinculacion det
                var vinculacionesDet = bdVinculacionDet.SeleccionarVinculacionDetLista(vinculacion.NUMVINCULACION);
                // At least one detail must have a start date and TIPOREG 1, 2 or 4. The latest 1
                // or 2 is preferred, with the latest 4 as fallback, so vinculacionDet is never
                // null after this.
                if (vinculacionesDet == null || !vinculacionesDet.Any(x=> x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2 || x.TIPOREG == 4)))
                    throw new ApplicationException($"No se encontró una vinculación detalle asociada al empleado {codEmpleado}");

                var vinculacionDet = vinculacionesDet.Where(x => x.FECHAINI != null && (x.TIPOREG == 1 || x.TIPOREG == 2))?.OrderBy(x => x.FECHAINI)?.LastOrDefault();
                if(vinculacionDet == null)
                    vinculacionDet = vinculacionesDet.Where(x => x.FECHAINI != null && x.TIPOREG == 4)?.OrderBy(x => x.FECHAINI)?.LastOrDefault();

                //frecuencia detalle
                var frecuenciaIni = ConsultasHGBD.FrecuenciaFechaIni(vinculacionDet.CODFRECUENCIA);
                var frecuenciaFin = ConsultasHGBD.FrecuenciaFechaFin(vinculacionDet.CODFRECUENCIA);

                BD.EstadoCronograma estado;
                string permiteSeleccionarFecha;
                // Payroll entry on or after the frequency start means the employee joined in the
                // current period. The start date must then equal the company entry date unless
                // setting 6451 allows otherwise. An empty setting counts as "N", and any other
                // value allows a different date.
                if (vinculacion.FECHAINGRESONOMINA >= frecuenciaIni)
                {
                    estado = ConsultasHGBD.CronogramaNovedad(BD.enumNovedadTipo.PENSIONADOS, null, vinculacionDet.CODFRECUENCIA);
                    permiteSeleccionarFecha = Motor.LeerConfiguracion(6451, "");
                    if (vinculacion.FECHAINGRESOEMPRESA != fecha && (permiteSeleccionarFecha == string.Empty ? "N" : permiteSeleccionarFecha).ToUpper() == "N")
                    {
                        throw new ApplicationException("La fecha inicial del registro debe ser igual a la fecha de ingreso a empresa " + vinculacion.FECHAINGRESOEMPRESA.ToShortDateString());
                    }
                }
                else
                {
                    //validar fecha frecuencia
                    estado = ConsultasHGBD.CronogramaNovedad(BD.enumNovedadTipo.PENSIONADOS, null, vinculacionDet.CODFRECUENCIA);
                    // In an open period the date may not precede the frequency start. In a closed
                    // period it must fall after the frequency end, so a period ending on the 15th
                    // needs the 16th or later.
                    if (estado.ObtenerEstado())
                    {
                        if (fecha < frecuenciaIni)
                            throw new ApplicationException("No puede ingresar una novedad con fecha menor a la fecha inicial de frecuencia " + frecuenciaIni.ToShortDateString());
                    }
                    else
                    {
                        if (fecha <= frecuenciaFin)
                            throw new ApplicationException(estado.ObtenerMensaje().ToString() + ". " + $"Debe ingresar una fecha igual o superior a {frecuenciaFin.AddDays(1).ToShortDateString()}. Recuerde que en caso de reliquidar el periodo actual tomará la cuenta de nómina que se encuentre activa");
                    }
                }
            }
        }

        /// <summary>
        /// Verifica si el empleado existe
        /// </summary>
        /// <param name="CodEmpleado">id empleado</param>
        /// <returns></returns>
        public DateTime ExisteVinculacion(decimal CodEmpleado)
        {
            // A separate repository is used here and disposed on return; the field stays
            // untouched.
            using (BDPP.InformacionBancariaBD bdInformacionBancaria = new BDPP.InformacionBancariaBD(this.Motor))
            {
                return bdInformacionBancaria.ExisteVinculacion(CodEmpleado);
            }
        }

        /// <summary>
        /// Validar la fecha inicia con la fecha de vincula
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="FechaIni"></param>
        /// <returns></returns>
        public DateTime ValidarFechaXVinculacion(decimal CodEmpleado, DateTime FechaIni)
        {
            using (BDPP.InformacionBancariaBD bdInformacionBancaria = new BDPP.InformacionBancariaBD(this.Motor))
            {
                return bdInformacionBancaria.ValidarFechaXVinculacion(CodEmpleado, FechaIni);
            }
        }

        /// <summary>
        /// Validar la fecha inicia con la fecha de vincula
        /// </summary>
        /// <param name="CodEmpleado"></param>
        /// <param name="FechaIni"></param>
        /// <returns></returns>
        public DateTime ValidarFechaXVinculacionActualiza(decimal CodEmpleado, DateTime FechaIni)
        {
            using (BDPP.InformacionBancariaBD bdInformacionBancaria = new BDPP.InformacionBancariaBD(this.Motor))
            {
                return bdInformacionBancaria.ValidarFechaXVinculacionActualiza(CodEmpleado, FechaIni);
            }
        }

        #endregion Métodos
    }
}
