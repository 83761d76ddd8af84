/*
 * Imports one delimited record of an employee's bank account. Procesar checks the record against
 * the structure XML and, for action "I" with option bit 1 set, converts six fields and passes them
 * to InsertarInformacionBancaria. That method validates employee, account number, bank, start
 * date, account type and city. It then verifies the schedule, closes the current payroll account
 * on the day before the new start date when ValidarEmpleado reports one, and inserts the new
 * account. ValidarTransaccion opens a transaction and tracks the last employee code across calls
 * in sFlagCodEmpleado.
 */
using System;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Xml;
using EvbeLio.PP.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;
namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Works on the Motor held by BasePrc, which every validation object created below shares.
    /// </summary>
    public class ImportarInformacionBancaria : BasePrc, IArchivoImportacion
    {

        /// <summary>
        /// Owned by this instance and released in Dispose; the insert path opens separate
        /// InformacionBancariaBD objects in using blocks for each lookup.
        /// </summary>
        private InformacionBancariaBD bdInformabd;
        private EVROLIN.HG.Comun.Validar Herramientas;
        /// <summary>
        /// Starts as "Initial" so that the first ValidarTransaccion call sees a different employee.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        public ImportarInformacionBancaria(Motor MotorBD) : base(MotorBD)
        {
            this.bdInformabd = new InformacionBancariaBD(MotorBD);
            this.Herramientas = new EVROLIN.HG.Comun.Validar();
        }

        /// <summary>
        /// Only an explicit Dispose releases the BD object; the reference is cleared on both paths
        /// before BasePrc runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdInformabd.Dispose();
            }
            bdInformabd = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Actions other than "I" pass the structure checks and then return without writing.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {

            int ivUBound;
            int ivReg = 0;


            ParamProcesar gobjParametro = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] gobjReg;
            // Requires a one-character separator; each resulting element is one field, in record
            // order.
            object[] gobjDato = gobjParametro.Registro.Split(char.Parse(gobjParametro.Separador));
            gobjReg = new object[gobjDato.Length];


            #region [ Valida Contenido del Registro y Estructura XML ] ...
            // A record without the separator splits into a single element, upper bound 0, and is
            // rejected as having the wrong structure.
            ivUBound = gobjDato.GetUpperBound(0);
            if (ivUBound == 0)
                throw new System.ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.LoadXml(gobjParametro.EstructuraXML);
            // Each Columna under Estructura describes one field; the count must equal the number
            // of split fields exactly.
            System.Xml.XmlNode root = xdoc.GetElementsByTagName("Estructura")[0];
            System.Xml.XmlNodeList xnl = root.SelectNodes("Columna");

            // Si No Corresponde Datos con Estructura
            if (gobjDato.Length != xnl.Count)
                throw new System.ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", xnl.Count, gobjDato.Length));

            #endregion

            switch (gobjParametro.Accion)
            {
                #region [ Insertar ]
                // Inserts happen only when bit 1 of Opciones is set: 5 & 1 = 1 proceeds, while 4 &
                // 1 = 0 skips the record.
                case "I":
                    // Valida Opción 
                    if ((gobjParametro.Opciones & 1) != 1)
                        break;

                    // Convierte y Valida Datos según Estructura XML
                    for (ivReg = 0; ivReg < gobjDato.Length; ivReg++)
                    {
                        // Converted values keep their index, and the call below relies on
                        // positions 0 to 5 being employee, account number, bank, start date,
                        // account type and city.
                        gobjReg[ivReg] = Herramientas.ValidarxEstrucXML2(gobjParametro.EstructuraXML, ivReg, gobjDato[ivReg].ToString(), "");
                    }

                    // Insertar
                    InsertarInformacionBancaria(gobjReg[0], gobjReg[1], gobjReg[2], gobjReg[3], gobjReg[4], gobjReg[5]);

                    break;
                #endregion
                #region [ Modificar ]
                case "U":
                    break;
                #endregion
                #region [ Eliminar ]
                case "D":
                    break;
                #endregion
                #region [ Limpiar ]
                case "E":
                    break;
                #endregion
                default: break;

            }
        }

        /// <summary>
        /// Opens a transaction unless the provider is ODBC, and refuses a second record for the
        /// same employee when FlagTransaccion is false; the employee code is remembered after the
        /// check.
        /// </summary>
        public void ValidarTransaccion(string CodEmpleado, bool FlagTransaccion)
        {
            if (!(Motor.Certificado.ProveedorBD == EnumProveedorBD.Odbc))
                Motor.BeginTransaction();

            if (this.sFlagCodEmpleado == CodEmpleado && !FlagTransaccion)
                throw new System.ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");

            if (this.sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;

            this.sFlagCodEmpleado = CodEmpleado;
        }

        /// <summary>
        /// Every field is required and checked in parameter order; the first failure throws
        /// ApplicationException before anything is written.
        /// </summary>
        public void InsertarInformacionBancaria(object oCodEmpleado, object oNumCuenta,
                                              object oCodBanco, object oFechaIni,
                                              object oCuentaTipo, object oCodCiudad)
        {
            decimal decCodEmpleado = 0;
            decimal decCodBanco = 0;
            decimal decCodCiudad = 0;
            decimal cuentaNomina = 1;
            DateTime dtFechaIni, dtfechafinalAnt;
            String vTipoCuenta = "";
            String strNumCuenta = "";
            #region [ Validacion Empleado ] ...

            if (oCodEmpleado != null && oCodEmpleado != DBNull.Value)
            {
                using (EvbeLio.PP.BD.InformacionBancariaBD bdEmpleado = new InformacionBancariaBD(Motor))
                {
                    bool existeEmpleado = bdEmpleado.ValidarExistenciaEmpleados(System.Convert.ToDecimal(oCodEmpleado));
                    if (existeEmpleado)
                    {
                        if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodEmpleado.ToString()))
                        {
                            throw new System.ApplicationException("El codigo del empleado debe ser numerico.");
                        }
                        decCodEmpleado = System.Convert.ToDecimal(oCodEmpleado);
                    }
                    else
                    {
                        throw new System.ApplicationException("El empleado no existe.");
                    }
                }
            }
            else
                throw new System.ApplicationException("El codigo del empleado es obligatorio.");
            #endregion


            #region [ Validacion Numero Cuenta ] ...

			// The account number only has to pass EsNumero; it is kept as text rather than
			// converted to decimal.
			if (oNumCuenta != null && oNumCuenta != DBNull.Value)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(oNumCuenta.ToString()))
                {
                    throw new System.ApplicationException("El numero la cuenta debe ser numerico.");
                }
                strNumCuenta = System.Convert.ToString(oNumCuenta);
            }
            else
                throw new System.ApplicationException("El numero de cuenta es obligatorio.");
	    #endregion


		    #region [ Validacion Banco] ...
                if (oCodBanco != null && oCodBanco != DBNull.Value)
                {
                    using (EvbeLio.PP.BD.InformacionBancariaBD bdbanco = new InformacionBancariaBD(Motor))
                    {
                        bool existeCodBanco = bdbanco.ValidarExistenciaCodBanco(System.Convert.ToDecimal(oCodBanco));
                        if (existeCodBanco)
                        {
                            if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodBanco.ToString()))
                            {
                                throw new System.ApplicationException("El codigo del banco debe ser numerico.");
                            }
                            decCodBanco = System.Convert.ToDecimal(oCodBanco);
                        }
                        else
                        {
                            throw new System.ApplicationException("El codigo del banco no existe.");
                        }
                    }
                }
                else
                    throw new System.ApplicationException("El codigo del banco es obligatorio.");
		    #endregion


		    #region [ Validacion Fecha Inicio ] ...

			if (oFechaIni != null && oFechaIni != DBNull.Value)
            {
                dtFechaIni = (System.DateTime)System.Convert.ToDateTime(oFechaIni);
            }
            else
                throw new System.ApplicationException("La fecha inicial es obligatoria.");

	    #endregion


		    #region [ Validacion Cuenta Tipo] ...
      			// The account type must exist in the database and also be 1, 2 or 3. A value of 4
      			// fails with "debe ser 1 o 2 o 3" even if a row for it exists, and a valid value
      			// is stored as its original text.
      			if (oCuentaTipo != null && oCuentaTipo != DBNull.Value)
                {
                    using (EvbeLio.PP.BD.InformacionBancariaBD bdinfoBancaria = new InformacionBancariaBD(Motor))
                    {
                        bool existeTipoCuenta = bdinfoBancaria.ValidarExistenciaCuentaTipo(System.Convert.ToString(oCuentaTipo));
                        if (existeTipoCuenta)
                        {
                            if (!EVROLIN.HG.Comun.Validar.EsNumero(oCuentaTipo.ToString()))
                            {
                                throw new System.ApplicationException("El numero la cuenta tipo debe ser numerico.");
                            }
                            else if ((System.Convert.ToDecimal(oCuentaTipo) == 1) || (System.Convert.ToDecimal(oCuentaTipo) == 2) || (System.Convert.ToDecimal(oCuentaTipo) == 3))
                            {
                                vTipoCuenta = System.Convert.ToString(oCuentaTipo);
                            }
                            else
                            {
                                throw new System.ApplicationException("El numero cuenta tipo no es valido, debe ser 1 o 2 o 3");
                            }
                        }
                        else
                        {
                            throw new System.ApplicationException("El numero cuenta tipo no existe");
                        }
                    }
                }
                else
                    throw new System.ApplicationException("El codigo de la cuenta tipo es obligatoria.");
            #endregion

		    #region [ Validacion Codigo Ciudad ] ...
      			// The city code follows the same pattern as the bank: it is required, must exist,
      			// must pass EsNumero, and is then stored in decCodCiudad.
      			if (oCodCiudad != null && oCodCiudad != DBNull.Value)
                {
                    using (EvbeLio.PP.BD.InformacionBancariaBD bdciudad = new InformacionBancariaBD(Motor))
                    {
                        bool existeCodCiudad = bdciudad.ValidarExistenciaCodCiudad(System.Convert.ToDecimal(oCodCiudad));
                        if (existeCodCiudad)
                        {
                            if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodCiudad.ToString()))
                            {
                                throw new System.ApplicationException("El codigo de la ciudad debe ser numerico.");
                            }
                            decCodCiudad = System.Convert.ToDecimal(oCodCiudad);
                        }
                        else
                        {
                            throw new System.ApplicationException("El codigo de la ciudad no existe.");
                        }
                    }
                }
                else
                    throw new System.ApplicationException("El codigo de la ciudad es obligatoria.");
		    #endregion

            // End date for the previous payroll account, one day before the new start; a start on
            // the 1st closes the old account on the last day of the month before.
            dtfechafinalAnt = dtFechaIni.AddDays(-1);

		    #region [ Verifica y Adiciona Datos ] ...
            // cuentaNomina is set to 1 above and not changed, so this block runs for every record
            // that passes validation, and each new account is stored as a payroll account.
            if (cuentaNomina == 1)
            {
                using (var bdInfoBac = new InformacionBancariaPrc(Motor))
                {

                    // The schedule check runs on its own InformacionBancariaPrc, which is disposed
                    // before the update and insert start.
                    bdInfoBac.VerificarCronograma(decCodEmpleado, dtFechaIni);
                }

                using (EvbeLio.PP.BD.InformacionBancariaBD bdinfoBancaria = new InformacionBancariaBD(Motor))
                {
                    // Only when ValidarEmpleado returns 1 is the current payroll account closed
                    // with dtfechafinalAnt; the insert follows in either case.
                    decimal dCuentaNomina = bdinfoBancaria.ValidarEmpleado(decCodEmpleado);

                    if (dCuentaNomina == 1)
                        bdinfoBancaria.ActualizarCuentaNominaInfoBan(decCodEmpleado, dtfechafinalAnt);
                    // The new row gets DateTime.MinValue as its end date and a payroll flag of 1;
                    // the argument order must match InformacionBancariaBD.Insertar.
                    bdinfoBancaria.Insertar(decCodEmpleado, strNumCuenta, decCodBanco, dtFechaIni, DateTime.MinValue, cuentaNomina, vTipoCuenta, decCodCiudad, null);
                }
            }
            #endregion

        }

        #region [ Conversión / Validación ]

        /// <summary>
        /// Uses the same fixed-position parser as the fund importer: positions 0-1, 3-4 and 6-9
        /// give day, month and year, and any parse or range failure becomes "La fecha no es
        /// correcta."
        /// </summary>
        public DateTime ConvertirFecha(string Dato)
        {
            try
            {
                int intDia = 0;
                int intMes = 0;
                int intAno = 0;
                if ((Validar.EsNumero(Dato.Substring(0, 2))))
                    intDia = int.Parse(Dato.Substring(0, 2));
                if ((Validar.EsNumero(Dato.Substring(3, 2))))
                    intMes = int.Parse(Dato.Substring(3, 2));
                if ((Validar.EsNumero(Dato.Substring(6, 4))))
                    intAno = int.Parse(Dato.Substring(6, 4));
                DateTime datFec = new DateTime(intAno, intMes, intDia);
                return datFec;
            }
            catch (Exception)
            {
                throw new System.ApplicationException("La fecha no es correcta.");
            }
        }

        #endregion

    }
}
