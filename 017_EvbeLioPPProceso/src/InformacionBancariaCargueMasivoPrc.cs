/*
 * Imports one delimited record of a bulk upload as a bank account for an employee. Procesar
 * deserializes the parameters, checks the field count against the structure XML and converts each
 * field with ValidarxEstrucXML2. Fields are read by fixed position: employee, account number,
 * bank, start date, end date, payroll flag, account type and city. ValidarTransaccion runs first
 * and uses sFlagCodEmpleado, kept across calls on the same instance, to reject further records of
 * an employee when FlagTransaccion is false. Only action "I" with option bit 1 set inserts; the
 * record ends with a commit of any active transaction.
 */
using System;
using System.Linq;
using System.Xml;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    public class InformacionBancariaCargueMasivoPrc : BasePrc, IArchivoImportacion
    {

        private ClasesGeneralesPrc prcClasesGenerales;
        private Validar Herramientas;
        private InformacionBancariaPrc prcInformacionBancaria;
        /// <summary>
        /// Holds the employee code of the last record seen by ValidarTransaccion, and "Initial"
        /// before the first one.
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        public InformacionBancariaCargueMasivoPrc(EVROLIN.HG.BD.Motor motor)
        : base(motor)
        {
            prcClasesGenerales = new ClasesGeneralesPrc(motor);
            prcInformacionBancaria = new InformacionBancariaPrc(motor);
            Herramientas = new Validar();
            

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                prcClasesGenerales.Dispose();
                prcInformacionBancaria.Dispose();
            }

            prcClasesGenerales = null;
            prcInformacionBancaria = null;

            base.Dispose(disposing);
        }

        public void Procesar(string ParamXML, bool FlagTransaccion)
        {
            int iNoColumnasTemp = 0;
            int i = 0;
            ParamProcesar objParam = (EVROLIN.HG.Proceso.ParamProcesar)EVROLIN.HG.Comun.Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            // char.Parse needs Separador to be exactly one character. An upper bound of 0 below
            // means only one field was produced.
            object[] arreglo = objParam.Registro.Split(char.Parse(objParam.Separador));
            object[] aValoresRegistro = arreglo;
            object[] aValoresRegistrov = new object[aValoresRegistro.Length];
            iNoColumnasTemp = aValoresRegistro.GetUpperBound(0);
            if (iNoColumnasTemp == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");
            //Estructura de comparación
            XmlDocument docEstructuraXML = new XmlDocument();
            docEstructuraXML.LoadXml(objParam.EstructuraXML);
            XmlNode nodeRoot = docEstructuraXML.GetElementsByTagName("Estructura")[0];
            XmlNodeList nodeColumnas = nodeRoot.SelectNodes("Columna");
            string sCodEmpleado = "";
            if (aValoresRegistro.Length != nodeColumnas.Count)
                throw new ApplicationException(string.Format("Numero de Campos Requeridos'{0}' Numero de Campos del Registro '{1}'", nodeColumnas.Count, aValoresRegistro.Length));
            switch (objParam.Accion)
            {
                case "I":
                    if ((objParam.Opciones & 1) == 1)
                    {
                        // This check uses the raw first field, before trimming or conversion, and
                        // runs ahead of all other validation.
                        ValidarTransaccion(aValoresRegistro[0].ToString(), FlagTransaccion);
                        for (i = 0; i < aValoresRegistro.Length; i++)
                        {
                            XmlNode nodeColActual;
                            string sName;
                            nodeColActual = nodeRoot.SelectNodes("Columna")[i];
                            sName = nodeColActual.Attributes["name"].InnerText;
                            if (sName == "CODEMPLEADO")
                                sCodEmpleado = aValoresRegistro[i].ToString();
                            aValoresRegistrov[i] = Herramientas.ValidarxEstrucXML2(objParam.EstructuraXML, i, aValoresRegistro[i].ToString(), sCodEmpleado);
                        }


                        #region Validaciones
                        string sCodEmpleadov, sCodCuentaBanco, sCodBancov, sCodCuentaTipov;
                        decimal dCodEmpleado, dCodBancov, dEsCuentaNomina;
                        DateTime dFechaIniv;
                        object oFechaFinv = DBNull.Value;
                        sCodEmpleadov = aValoresRegistrov[0].ToString().Trim();
                        prcClasesGenerales.ValidarEmpleado(sCodEmpleadov, true);
                        dCodEmpleado = Convert.ToDecimal(sCodEmpleadov);

                        sCodCuentaBanco = aValoresRegistrov[1].ToString().Trim();
                        // The account number must pass EsNumero.
                        if (!EVROLIN.HG.Comun.Validar.EsNumero(sCodCuentaBanco))
                            throw new ApplicationException("El numero de cuenta no es válido. Valor actual " + sCodCuentaBanco + ", CodEmpleado=" + dCodEmpleado.ToString());

                        sCodBancov = aValoresRegistrov[2].ToString().Trim();
                        prcClasesGenerales.ValidarBanco(sCodBancov, false);
                        dCodBancov = Convert.ToDecimal(sCodBancov);

                        // The start date is required; an empty converted field is rejected.
                        if (aValoresRegistrov[3].ToString() != "")
                            dFechaIniv = Convert.ToDateTime(aValoresRegistrov[3]);
                        else
                            throw new ApplicationException(string.Format("La fecha inicial no es válida. Valor actual {0}, CodEmpleado=", aValoresRegistrov[3]) + dCodEmpleado.ToString());

                        if (aValoresRegistrov[4].ToString() != "")
                            oFechaFinv = Convert.ToDateTime(aValoresRegistrov[4]);

                        // After trimming, the payroll-account flag must be exactly "0" or "1"; it
                        // is then stored as a decimal.
                        sCodEmpleadov = aValoresRegistrov[5].ToString().Trim();
                        if (!sCodEmpleadov.Equals("0") && !sCodEmpleadov.Equals("1"))
                            throw new ApplicationException("El campo de cuenta de nomina debe marcarse con 1 ó 0. Valor actual " + sCodEmpleadov + ", CodEmpleado=" + dCodEmpleado.ToString());

                        dEsCuentaNomina = Convert.ToDecimal(sCodEmpleadov);

                        sCodEmpleadov = aValoresRegistrov[6].ToString().Trim();
                        prcClasesGenerales.ValidarCuentaTipo(sCodEmpleadov);
                        sCodCuentaTipov = sCodEmpleadov;

                        sCodEmpleadov = aValoresRegistrov[7].ToString().Trim();
                        prcClasesGenerales.ValidarCiudad(sCodEmpleadov);
                        decimal codCiudad = Convert.ToDecimal(sCodEmpleadov);
                        #endregion

                        // An account number already registered for the same bank is rejected
                        // unless the account type is "3".
                        if (prcInformacionBancaria.VerificarCuentaExistente(string.Empty, sCodCuentaBanco, dCodBancov.ToString()) && !sCodCuentaTipov.Equals("3"))
                            throw new ApplicationException("El numero de cuenta bancaria ya existe para esta entidad bancaria, CodEmpleado=" + dCodEmpleado.ToString());


                        // AccionesPensionados runs with the employee, bank and account before the
                        // insert.
                        prcInformacionBancaria.AccionesPensionados(dCodEmpleado, dCodBancov, sCodCuentaBanco);

                        prcInformacionBancaria.Insertar(dCodEmpleado, sCodCuentaBanco, dCodBancov, dFechaIniv, oFechaFinv, dEsCuentaNomina, sCodCuentaTipov, codCiudad, null);

                        // The transaction is committed only if one is active, whether it was
                        // opened by ValidarTransaccion or elsewhere.
                        if (Motor.TransaccionActiva)
                            Motor.CommitTransaction();

                    }
                    break;
                case "U":
                    break;
                case "D":
                    break;
                case "E":
                    break;
            }
        }

        public void ValidarTransaccion(string CodEmpleado, bool FlagTransaccion)
        {
            // A transaction is opened here only for database providers other than SqlClient.
            if (Motor.Certificado.ProveedorBD != EVROLIN.HG.BD.EnumProveedorBD.SqlClient)
                Motor.BeginTransaction();


            // A record whose employee code matches the previous record's is rejected when
            // FlagTransaccion is false. For example, after "100" another "100" with false is
            // rejected, while "200" passes.
            if (sFlagCodEmpleado == CodEmpleado && FlagTransaccion == false)
                throw new ApplicationException("Rechazo. Por Registros Anteriores con error del Mismo Empleado");


            if (sFlagCodEmpleado != CodEmpleado)
                FlagTransaccion = true;



            // The code is remembered for the next call, including when it differs from the
            // previous one.
            sFlagCodEmpleado = CodEmpleado;
        }

    }
}
