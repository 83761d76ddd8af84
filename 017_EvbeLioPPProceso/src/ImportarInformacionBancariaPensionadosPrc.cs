/*
 * Imports a bank account for a pensioner or a pensioner's representative, identified by document
 * type and number rather than by employee code. Procesar requires at least seven fields, converts
 * them through the structure XML and passes eight values to InsertarInformacionBancaria, which
 * validates each field through the single _db object. It then writes one or both targets. For an
 * employee it closes any existing account and inserts a new InformacionBancaria_MPP; for a
 * representative it updates that representative's bank data. Error messages are prefixed with the
 * document number so a failed record can be traced.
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
    public class ImportarInformacionBancariaPensionadosPrc : BasePrc, IArchivoImportacion
    {
        #region [ Atributos / Constructor ] ...

        /// <summary>
        /// One BD object serves every lookup and write in this class; it lives until Dispose
        /// releases it.
        /// </summary>
        private InformacionBancariaPensionadosBD _db;

        public readonly Validar Herramientas;
        /// <summary>
        /// Exact, case-sensitive texts accepted in the account type field; they map to codes 1, 2
        /// and 3 in that order.
        /// </summary>
        public const string TIPOCUENTA_AHORROS = "AHORROS";
        public const string TIPOCUENTA_CORRIENTE = "CORRIENTE";
        public const string TIPOCUENTA_VENTANILLA = "VENTANILLA";
        /// <summary>
        /// Holds the last employee code passed to ValidarTransaccion; its initial value makes the
        /// first call count as a new employee.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        public ImportarInformacionBancariaPensionadosPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _db = new InformacionBancariaPensionadosBD(MotorBD);
            Herramientas = new Validar();
        }

        /// <summary>
        /// Releases _db only on explicit disposal and clears it in both cases before calling
        /// BasePrc.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _db.Dispose();
            }
            _db = null;
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Only action "I" with option bit 1 set reaches the insert; all other actions end after
        /// the structure checks.
        /// </summary>
        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
            int ivUBound;
            int ivReg = 0;


            ParamProcesar gobjParametro = (ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), PamamXML);
            object[] gobjReg;
            // The separator must be one character; a record without it produces one element and
            // fails the check below.
            object[] gobjDato = gobjParametro.Registro.Split(char.Parse(gobjParametro.Separador));


            #region [ Valida Contenido del Registro y Estructura XML ] ...
            ivUBound = gobjDato.GetUpperBound(0);
            if (ivUBound == 0)
                throw new System.ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
            xdoc.LoadXml(gobjParametro.EstructuraXML);
            System.Xml.XmlNode root = xdoc.GetElementsByTagName("Estructura")[0];
            System.Xml.XmlNodeList xnl = root.SelectNodes("Columna");
            // gobjReg is sized by the number of Columna nodes, not by the field count, and the
            // check below only asks for at least seven fields. In a seven-field record read with
            // an eight-column structure, gobjReg[7] stays null, so the payroll flag is taken as
            // absent and stored as false.
            gobjReg = new object[xnl.Count];

            // Si No Corresponde Datos con Estructura
            if (gobjDato.Length < 7)
                throw new System.ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", xnl.Count, gobjDato.Length));

            #endregion

            switch (gobjParametro.Accion)
            {
                #region [ Insertar ]
                case "I":
                    // Valida Opción 
                    if ((gobjParametro.Opciones & 1) != 1)
                        break;

                    // Convierte y Valida Datos según Estructura XML
                    for (ivReg = 0; ivReg < gobjDato.Length; ivReg++)
                    {
                        // Fields keep their index: document type, document number, start date,
                        // bank, branch, account number, account type and payroll flag, matching
                        // the parameters of InsertarInformacionBancaria.
                        gobjReg[ivReg] = Herramientas.ValidarxEstrucXML2(gobjParametro.EstructuraXML, ivReg, gobjDato[ivReg].ToString(), "");
                    }

                    // Insertar
                    InsertarInformacionBancaria(gobjReg[0], gobjReg[1], gobjReg[2], gobjReg[3], gobjReg[4], gobjReg[5], gobjReg[6], gobjReg[7]);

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
        /// Checks run in dependency order: the account number comes before the bank because the
        /// bank check validates its length, and the bank comes before the branch, which must be
        /// linked to it. Every failure throws before any write.
        /// </summary>
        public void InsertarInformacionBancaria(object oCodTipoDocumento, object oNumeroDocumento, object oFechaIni,
                                                object oCodBanco, object oCodSucursal, object oNumCuenta,
                                                object oCuentaTipo, object oCuentaNomina)
        {
            decimal decCodEmpleado = 0;
            decimal decCodBanco = 0;
            decimal decCodTipoCuenta = 0;
            decimal decCodTipoDocumento = 0;
            decimal decNumeroDocumento = 0;
            bool cuentaNomina = false;
            bool validarRepresentante = false;
            decimal? decCodBancoSucursal = null;



            DateTime dtFechaIni;
            string NumCuenta = "";
            string existenCombinaciones = " " + oNumeroDocumento.ToString() + " -> ";

            #region [ Validacion Tipo Documento ] ...
            // The document type is optional; when it is missing, decCodTipoDocumento stays 0, and
            // that 0 is what the employee and representative lookups receive.
            if (oCodTipoDocumento != null && oCodTipoDocumento != DBNull.Value)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodTipoDocumento.ToString()))
                {
                    throw new System.ApplicationException(existenCombinaciones + "El tipo de documento del empleado debe ser numérico.");
                }

                bool existeTipoDocumento = _db.ValidarExistenciaTipoDocumento(System.Convert.ToDecimal(oCodTipoDocumento));
                if (!existeTipoDocumento)
                {
                    throw new System.ApplicationException(existenCombinaciones + "El tipo de documento no existe.");
                }

                decCodTipoDocumento = System.Convert.ToDecimal(oCodTipoDocumento);
            }
            #endregion

            #region [ Validacion Numero Documento ] ...

            if (oNumeroDocumento != null && oNumeroDocumento != DBNull.Value)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(oNumeroDocumento.ToString()))
                {
                    throw new System.ApplicationException(existenCombinaciones + "El número de documento del empleado debe ser numérico.");
                }

                decNumeroDocumento = System.Convert.ToDecimal(oNumeroDocumento);
                // A document may match an employee, a representative or both. validarRepresentante
                // is kept for the write at the end, and only an employee match yields
                // decCodEmpleado, which is looked up by the number alone.
                bool existeEmpleado = _db.ValidarExistenciaEmpleados(decNumeroDocumento, decCodTipoDocumento);
                validarRepresentante = _db.ValidarExistenciaRepresentante(decNumeroDocumento, decCodTipoDocumento);
                if (!existeEmpleado && !validarRepresentante)
                {
                    throw new System.ApplicationException(existenCombinaciones + "El empleado o representante no existe.");
                }

                if (existeEmpleado)
                    decCodEmpleado = _db.ObtenerCodEmpleado(oNumeroDocumento.ToString());

            }
            else
            {
                throw new System.ApplicationException(existenCombinaciones + "El número de documento del empleado es obligatorio.");
            }
            #endregion

            #region [ Validacion Numero Cuenta ] ...

            if (oNumCuenta != null && oNumCuenta != DBNull.Value)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(oNumCuenta.ToString()))
                {
                    throw new System.ApplicationException(existenCombinaciones + "El número de cuenta debe ser numérico.");
                }

                NumCuenta = System.Convert.ToString(oNumCuenta);

            }
            else
            {
                throw new System.ApplicationException(existenCombinaciones + "El número de cuenta es obligatorio.");
            }

            #endregion

            #region [ Validacion Banco ] ...

            if (oCodBanco != null && oCodBanco != DBNull.Value)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodBanco.ToString()))
                {
                    throw new System.ApplicationException(existenCombinaciones + "El código del banco debe ser numérico.");
                }
                bool existeCodBanco = _db.ValidarExistenciaCodBanco(System.Convert.ToDecimal(oCodBanco));
                if (!existeCodBanco)
                {
                    throw new System.ApplicationException(existenCombinaciones + "El código del banco no existe.");
                }
                decCodBanco = System.Convert.ToDecimal(oCodBanco);

                // The valid account length depends on the bank, so this check needs both NumCuenta
                // and decCodBanco already validated.
                if (!_db.ValidarLongitudPorBanco(decCodBanco, NumCuenta))
                    throw new System.ApplicationException(String.Format("{0}El número de cuenta no cumple con las longitudes válidas para el banco con código {1}.", existenCombinaciones, decCodBanco));
            }
            else
            {
                throw new System.ApplicationException(existenCombinaciones + "El código del banco es obligatorio.");
            }


            #endregion

            #region [ Validacion Cuenta Nomina ] ...

            // The payroll flag is optional: missing means false, 0 means false, 1 means true, and
            // any other number, such as 2, is rejected.
            if (oCuentaNomina != null && oCuentaNomina != DBNull.Value)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(oCuentaNomina.ToString()))
                {
                    throw new System.ApplicationException(existenCombinaciones + "Para identificar si la cuenta es de nomina el campo debe ser numérico.");
                }
                else if (System.Convert.ToDecimal(oCuentaNomina.ToString()) == 0)
                {
                    cuentaNomina = false;
                }
                else if (System.Convert.ToDecimal(oCuentaNomina.ToString()) == 1)
                {
                    cuentaNomina = true;
                }
                else
                {
                    throw new System.ApplicationException(existenCombinaciones + "Para identificar si la cuenta es de nomina el valor debe ser 1 ó 0.");
                }

            }
            else
            {
                cuentaNomina = false;
            }

            #endregion

            #region [ Validacion Tipo Cuenta ] ...

            if (oCuentaTipo != null && oCuentaTipo != DBNull.Value)
            {
                decimal tipocuenta = 0;
                // Compares the raw text with the constants, so "ahorros" in lower case is
                // rejected. The mapped code, not the text, is then checked in the database and
                // stored.
                if (oCuentaTipo.ToString() == TIPOCUENTA_AHORROS)
                {
                    tipocuenta = 1;
                }
                else if (oCuentaTipo.ToString() == TIPOCUENTA_CORRIENTE)
                {
                    tipocuenta = 2;
                }
                else if (oCuentaTipo.ToString() == TIPOCUENTA_VENTANILLA)
                {
                    tipocuenta = 3;
                }
                else
                {
                    throw new System.ApplicationException(existenCombinaciones + "El número de cuenta tipo no es válido; debe ser AHORROS, VENTANILLA o CORRIENTE");
                }

                bool existeTipoCuenta = _db.ValidarExistenciaCuentaTipo(System.Convert.ToString(tipocuenta));
                if (!existeTipoCuenta)
                {
                    throw new System.ApplicationException(existenCombinaciones + "El número de cuenta tipo no existe.");
                }

                decCodTipoCuenta = tipocuenta;
            }
            else
            {
                throw new System.ApplicationException(existenCombinaciones + "El código de la cuenta tipo es obligatorio.");
            }

            #endregion

            #region [ Validacion Codigo Sucursal] ...

            // The branch is optional and stays null when missing. When present it must be numeric,
            // at most four characters long, and linked to decCodBanco.
            if (oCodSucursal != null && oCodSucursal != DBNull.Value)
            {
                if (!EVROLIN.HG.Comun.Validar.EsNumero(oCodSucursal.ToString()))
                {
                    throw new System.ApplicationException(existenCombinaciones + "El código de la sucursal debe ser numérico.");
                }
                bool existeCodSucursal = _db.ValidarExistenciaCodSucursal(System.Convert.ToDecimal(oCodSucursal), decCodBanco);
                if (oCodSucursal.ToString().Length > 4)
                    throw new System.ApplicationException(existenCombinaciones + "El código de la sucursal no puede ser mayor a 4 dígitos");
                if (!existeCodSucursal)
                {
                    throw new System.ApplicationException(String.Format("{0}El código de la sucursal no existe o no se encuentra vinculado al CodBanco: {1}.", existenCombinaciones, decCodBanco));
                }
                decCodBancoSucursal = System.Convert.ToDecimal(oCodSucursal);
            }

            #endregion

            // decCodEmpleado is nonzero only when the document matched an employee, so this block
            // is the pensioner path; the representative path below can still run for the same
            // record.
            if (decCodEmpleado != decimal.Zero)
            {

                // Rejects an account number already registered among pensioners for the same bank
                // before any change is made.
                if (_db.ExisteNumeroCuentaPensionado(NumCuenta, decCodBanco))
                    throw new System.ApplicationException(String.Format("{0}El numero de cuenta {1} con código banco {2} ya existe.", existenCombinaciones, NumCuenta, decCodBanco));

                #region [ Validacion Fecha Inicio ] ...

                // The start date is required only on this path; a record that matches only a
                // representative may leave it empty.
                if (oFechaIni != null && oFechaIni != DBNull.Value)
                {
                    dtFechaIni = (System.DateTime)System.Convert.ToDateTime(oFechaIni);
                }
                else
                {
                    throw new System.ApplicationException(existenCombinaciones + "La fecha inicial es obligatoria.");
                }

                #endregion

                var infoBancaria = _db.ObtenerInformacionBancaria(decCodEmpleado, NumCuenta);

                DateTime dtFechaFin = dtFechaIni.AddDays(-1);

                // When a row already exists for this employee and account, the schedule is
                // verified for the new start date. Actualizar then closes the employee's record on
                // the day before it and passes the payroll flag.
                if (infoBancaria != null)
                {
                    using (var pcl = new InformacionBancariaPrc(Motor))
                    {
                        pcl.VerificarCronograma(decCodEmpleado, dtFechaIni);
                    }
                    _db.Actualizar(decCodEmpleado, dtFechaFin, cuentaNomina);
                }

                // The variable is reused for the new row. Both timestamps take the local time at
                // insertion, and the payroll flag is stored as 1 or 0.
                infoBancaria = new FendaNo.Modelo.Pensionado.InformacionBancaria_MPP
                {
                    CODEMPLEADO = decCodEmpleado,
                    NUMCUENTA = NumCuenta,
                    CODBANCO = decCodBanco,
                    CODCUENTATIPO = decCodTipoCuenta.ToString(),
                    CODBANCOSUCURSAL = decCodBancoSucursal,
                    FECHAINI = dtFechaIni,
                    CUENTANOMINA = cuentaNomina ? 1 : 0,
                    FECHACREACION = DateTime.Now,
                    FECHAMODIFICACION = DateTime.Now
                };

                _db.Insertar(infoBancaria);
            }


            // Runs after the employee path rather than instead of it, so a document matching both
            // an employee and a representative gets both writes.
            if (validarRepresentante)
            {
                if (_db.ExisteNumeroCuentaRepresentante(NumCuenta, decCodBanco))
                    throw new System.ApplicationException(String.Format("{0}El numero de cuenta {1} con código banco {2} ya existe.", existenCombinaciones, NumCuenta, decCodBanco));

                // Updates the representative's bank data in place instead of inserting a row; the
                // start date and the payroll flag are not passed.
                _db.ActualizarRepresentante(decNumeroDocumento, decCodTipoDocumento, decCodBancoSucursal, decCodBanco, NumCuenta, decCodTipoCuenta);
            }

        }
    }
}
