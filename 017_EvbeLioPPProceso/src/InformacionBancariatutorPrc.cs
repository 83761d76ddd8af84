namespace EvbeLio.PP.Proceso
{
    using System;
    using ProcHG = EVROLIN.HG.Proceso;
    using Comun = EVROLIN.HG.Comun;
    using BD = EVROLIN.HG.BD;
    using BDPP = EvbeLio.PP.BD;

    /// <summary>
    /// Proceso para la Administración de Información Bancaria del tutor del Empleado
    /// </summary>
    public class InformacionBancariaTutorPrc : ProcHG.BasePrc
    {
        #region Variables
        private BDPP.InformacionBancariaTutorBD bdInformacionBancariaTutor;
        #endregion Variables

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public InformacionBancariaTutorPrc(BD.Motor MotorBD)
            : base(MotorBD)
        {
            this.bdInformacionBancariaTutor = new BDPP.InformacionBancariaTutorBD(MotorBD);
        }

        #region Métodos
        /// <summary>
        /// Libera los recursos del sistema
        /// </summary>
        /// <param name="disposing">Indicador de liberación de recursos</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                this.bdInformacionBancariaTutor.Dispose();
            this.bdInformacionBancariaTutor = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Insertar Información Bancaria del Tutor
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado pensionado</param>
        /// <param name="NumCuenta">Número de la cuenta bancaria</param>
        /// <param name="CedulaTutor">Cédula del tutor</param>
        /// <param name="Nombre1">Primer nombre del tutor</param>
        /// <param name="Nombre2">Segundo Nombre del tutor</param>
        /// <param name="Apellido1">Primer apellido del tutor</param>
        /// <param name="Apellido2">Segundo apellido del tutor</param>
        /// <param name="Parentesco">Parentesco del Tutor</param>
        /// <param name="CodBanco">Código del banco</param>
        /// <param name="CodCiudad">Código de la ciudad</param>
        /// <param name="FechaIni">Fecha inicial</param>
        /// <param name="FechaFin">Fecha final</param>
        /// <param name="CodCuentaTipo">Código del tipo de cuenta</param>
        /// <param name="ActoAdministrativoTipo">Acto Adminsitrativo</param>
        /// <param name="ActoAdministrativoFecha">fecha del Acto Adminsitrativo</param>
        /// <param name="ActoAdministrativoNumero">numero del Acto Adminsitrativo</param>
        /// <param name="CodTipoDocumento">Código del tipo de documento</param>
        public void Insertar(Decimal CodEmpleado, string NumCuenta, string CedulaTutor, string Nombre1, string Nombre2, string Apellido1, string Apellido2, string Parentesco, Decimal CodBanco, Decimal CodCiudad, DateTime FechaIni, Object FechaFin, Decimal CodCuentaTipo, Decimal ActoAdministrativoTipo, DateTime ActoAdministrativoFecha, string ActoAdministrativoNumero, Decimal CodTipoDocumento)
        {
            // The account type is a decimal here, so type 2 with bank 7 gives "27", the same key
            // text that a pensioner account with type "2" produces. Format validation is outside
            // the try and does not roll back.
            string CodPatron = ProcHG.UtilHGPrc.CrearCodClavePatron("PP", "INFBC", "NMCTA", CodCuentaTipo.ToString() + CodBanco.ToString());

            // Crear la instancia del objeto de proceso HG
            using (ProcHG.UtilHGPrc ProcHGBD = new ProcHG.UtilHGPrc(base.Motor))
            {
                // Valida el campo numero de cuenta
                ProcHGBD.PatronValidar(CodPatron, NumCuenta);
            }
            try
            {
                // The tutor and date validation runs before the end-date comparison, and both run
                // before the insert.
                bdInformacionBancariaTutor.ValidarInsertar(FechaIni, FechaFin, CedulaTutor, CodEmpleado);

                // An empty text form means an open-ended account, and DBNull.Value gives an empty
                // string. An end date equal to the start passes; an earlier one throws.
                if (!string.IsNullOrEmpty(FechaFin.ToString()))
                {
                    if (FechaIni > Comun.Fecha.ParseFecha(FechaFin.ToString()))
                        throw new ApplicationException("La fecha final no puede ser menor a la fecha inicial");
                }

                // Inserta el registro de Información Bancaria del Tutor
                bdInformacionBancariaTutor.Insertar(CodEmpleado, NumCuenta, CedulaTutor, Nombre1, Nombre2, Apellido1, Apellido2, Parentesco, CodBanco, CodCiudad, FechaIni, FechaFin, CodCuentaTipo, ActoAdministrativoTipo, ActoAdministrativoFecha, ActoAdministrativoNumero, CodTipoDocumento);

                // Inserta el registro de auditoria
                this.bdInformacionBancariaTutor.InsertarAuditoria(CodEmpleado, NumCuenta);
            }
            catch (ApplicationException e)
            {
                // Rollback only when a transaction is active. The caller owns it, and only the
                // message is kept on rethrow.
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
        /// Borrar información bancaria de tutor
        /// </summary>
        /// <param name="CodEmpleado">Código del empleado</param>
        /// <param name="NumCuenta">Número de la cuenta bancaria</param>
        public void Borrar(Decimal CodEmpleado, string NumCuenta)
        {
            // Same rule as for pensioner accounts: the schedule is checked only when setting 6403
            // reads "S".
            if (Motor.LeerConfiguracion(6403, "N").ToUpper()=="S")
                this.VerificarCronograma();

            bdInformacionBancariaTutor.Borrar(CodEmpleado, NumCuenta);
        }

        /// <summary>
        /// Verificar el cronograma
        /// </summary>
        public void VerificarCronograma()
        {
            using (BD.UtilHGBD ConsultasHGBD = new BD.UtilHGBD(base.Motor))
            {
                // General pensioner schedule with no frequency; a closed period blocks the delete
                // with the schedule's own message.
                BD.EstadoCronograma Estado = ConsultasHGBD.CronogramaNovedad(BD.enumNovedadTipo.PENSIONADOS, null, null);
                if (!Estado.ObtenerEstado())
                    throw new ApplicationException(Estado.ObtenerMensaje().ToString());
            }
        }

        /// <summary>
        /// Actualizar la informacion bancaria del tutor
        /// </summary>
        /// <param name="CodEmpleado"> código del empleado</param>
        /// <param name="NumCuenta">número de cuenta</param>
        /// <param name="CedulaTutor">cedula del tutor</param>
        /// <param name="Nombre1">primer nombre de tutor</param>
        /// <param name="Nombre2">segundo nombre de tutor</param>
        /// <param name="Apellido1">Primer apellido del tutor</param>
        /// <param name="Apellido2">Segundo apellido del tutor</param>
        /// <param name="Parentesco">parentesco del tutor</param>
        /// <param name="CodBanco">Código del banco</param>
        /// <param name="CodCiudad">Código de ciudad</param>
        /// <param name="FechaIni">Fecha inicial de la informacion bancaria</param>
        /// <param name="FechaFin">Fecha final de la informacion bancaria</param>
        /// <param name="CodCuentaTipo">código del tipo de cuenta</param>
        /// <param name="ActoAdministrativoTipo">tipo de acto administrativo para la informacion bancaria</param>
        /// <param name="ActoAdministrativoFecha">fecha del acto administrativo</param>
        /// <param name="ActoAdministrativoNumero">numero del acto administrativo</param>
        /// <param name="CodTipoDocumento">
        /// Código del tipo de documento
        /// </param>
        public void Actualizar(Decimal CodEmpleado, string NumCuenta, string CedulaTutor, string Nombre1, string Nombre2, string Apellido1, string Apellido2, string Parentesco, Decimal CodBanco, Decimal CodCiudad, System.DateTime FechaIni, Object FechaFin, Decimal CodCuentaTipo, Decimal ActoAdministrativoTipo, DateTime ActoAdministrativoFecha, string ActoAdministrativoNumero, Decimal CodTipoDocumento)
        {
            string CodPatron = ProcHG.UtilHGPrc.CrearCodClavePatron("PP", "INFBC", "NMCTA", CodCuentaTipo.ToString() + CodBanco.ToString());

            // Crear la instancia del objeto de proceso HG
            using (ProcHG.UtilHGPrc ProcHGBD = new ProcHG.UtilHGPrc(base.Motor))
            {
                // Valida el campo numero de cuenta
                ProcHGBD.PatronValidar(CodPatron, NumCuenta);
            }
            try
            {
                // Update uses its own validation but the same end-not-before-start rule as insert.
                bdInformacionBancariaTutor.ValidarActualizar(FechaIni, FechaFin, CedulaTutor, CodEmpleado);

                if (!string.IsNullOrEmpty(FechaFin.ToString()))
                {
                    if (FechaIni > Comun.Fecha.ParseFecha(FechaFin.ToString()))
                        throw new ApplicationException("La fecha final no puede ser menor a la fecha inicial");
                }

                // Actualiza los datos de Información Bancaria del Tutor
                this.bdInformacionBancariaTutor.Actualizar(CodEmpleado, NumCuenta, CedulaTutor, Nombre1, Nombre2, Apellido1, Apellido2, Parentesco, CodBanco, CodCiudad, FechaIni, FechaFin, CodCuentaTipo, ActoAdministrativoTipo, ActoAdministrativoFecha, ActoAdministrativoNumero, CodTipoDocumento, false);

                // Inserta el registro de auditoria
                this.bdInformacionBancariaTutor.ActualizarAuditoria(CodEmpleado, NumCuenta);
            }
            catch (ApplicationException e)
            {
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw new ApplicationException(e.Message);
            }
            catch (Exception ex)
            {
                // Unlike Insertar, unexpected errors here surface as ApplicationException carrying
                // the full original text, so a caller catching ApplicationException receives both
                // kinds.
                if (this.Motor.TransaccionActiva)
                    this.Motor.RollbackTransaction();
                throw new ApplicationException(ex.ToString());
            }
        }

        #endregion Métodos
    }
}
