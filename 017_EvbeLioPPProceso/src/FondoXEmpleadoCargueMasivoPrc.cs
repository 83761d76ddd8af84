/*
 * Imports one delimited line of a bulk-load file as an employee-fund assignment. Procesar
 * deserializes the XML envelope into ParamProcesar, splits its record by the given separator and
 * checks the field count against the Columna nodes of the structure XML. For action "I" with
 * option bit 1 set, each field is validated through Validar, then employee, fund type and fund are
 * checked through ClasesGeneralesPrc before FondoXEmpleadoPrc inserts the row inside its own
 * transaction. Actions "U", "D" and "E" return without touching the database, and Dispose releases
 * the helpers built in the constructor.
 */
using System;
using System.Linq;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PP.Proceso
{
    public class FondoXEmpleadoCargueMasivoPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Helper process used to check that the employee, fund type and fund exist; built in the
        /// constructor on the same Motor and disposed with this object.
        /// </summary>
        private ClasesGeneralesPrc prcClasesGenerales;
        /// <summary>
        /// Helper process that performs the actual insert; shares the Motor, so its work runs
        /// inside the transaction opened here.
        /// </summary>
        private FondoXEmpleadoPrc prcFondoXEmpleado;
        /// <summary>
        /// Colocado por los errores que se van presentando durante el cargue masivo para el manejo del CODEMPLEADO
        /// se coloco esta bandera, el cual inicialmente pasa (debe tener este valor para el desarrollo), Solo se toma y heredan el Codempleado
        /// si es Initial, sino hay error en la linealverificar el tkt 4096
        /// </summary>
        public string sFlagCodEmpleado = "Initial";

        /// <summary>
        /// Definicion del constructor del controlador
        /// </summary>
        /// <param name="motor">Motor de la base de datos a utilizar</param>
        public FondoXEmpleadoCargueMasivoPrc(Motor motor)
            : base(motor)
        {
            this.prcClasesGenerales = new ClasesGeneralesPrc(motor);
            this.prcFondoXEmpleado = new FondoXEmpleadoPrc(motor);
            this.Herramientas = new Validar();
        }
        /// <summary>
        /// Field validator whose ValidarxEstrucXML2 checks and converts each field against the
        /// structure XML.
        /// </summary>
        private Validar Herramientas;
        /// <summary>
        /// Genera la destrucción del objeto
        /// </summary>
        /// <param name="disposing">Indica si los recursos se liberaran</param>
        protected override void Dispose(bool disposing)
        {
            // Helpers are disposed only on an explicit dispose, but their references are cleared
            // in both paths.
            if (disposing)
            {
                this.prcClasesGenerales.Dispose();
                this.prcFondoXEmpleado.Dispose();
            }
            this.prcClasesGenerales = null;
            this.prcFondoXEmpleado = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Procesa la informacion que llega, para ello almacena o borra segun sea el caso la informacion en la BD
        /// </summary>
        /// <param name="ParamXML">Datos en Formato XML a Almacenar en la BD</param>
        /// <param name="FlagTransaccion">Bandera para realizer o no transacciones</param>
        public void Procesar(string ParamXML, Boolean FlagTransaccion)
        {
            int columnas = 0,
            i = 0;

            ParamProcesar pp = (ParamProcesar)Xml.Deserializar(typeof(ParamProcesar), ParamXML);
            object[] ParametrosEntrada, PE;
            ParametrosEntrada = pp.Registro.Split(char.Parse(pp.Separador));
            PE = new object[ParametrosEntrada.Length];
            // Upper bound is the field count minus one, so a record without the separator (one
            // field) gives 0 and is rejected; seven fields give 6.
            columnas = PE.GetUpperBound(0);
            if (columnas == 0)
                throw new ApplicationException("Al parecer no tiene la estructura  correcta o Separador Incorrecto");

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(pp.EstructuraXML);
            XmlNode structura = doc.GetElementsByTagName("Estructura")[0];
            XmlNodeList columnasa = structura.SelectNodes("Columna");
            XmlNode componente;
            string sNombre, parametroCodEmpleado = "";
            // The record must have exactly one field per Columna node of the structure.
            if (ParametrosEntrada.Length != columnasa.Count)
                throw new ApplicationException($"Numero de Campos Requeridos'{columnasa.Count}' Numero de Campos del Registro '{ParametrosEntrada.Length}'");
            switch (pp.Accion)
            {
                case "I":
                    // Opciones is a bit mask; without bit 1 the insert is skipped silently, e.g.
                    // Opciones 2 gives 2 & 1 = 0 and returns.
                    if ((pp.Opciones & 1) != 1) return;
                    for (i = 0; i < ParametrosEntrada.Length; i++)
                    {
                        componente = structura.SelectNodes("Columna")[i];
                        sNombre = componente.Attributes["name"].InnerText;
                        // Once the CODEMPLEADO column is reached its value is passed to the
                        // validator for it and every later column; earlier columns receive an
                        // empty string.
                        if (sNombre == "CODEMPLEADO")
                            parametroCodEmpleado = ParametrosEntrada[i].ToString();
                        PE[i] = Herramientas.ValidarxEstrucXML2(pp.EstructuraXML, i, ParametrosEntrada[i].ToString(), parametroCodEmpleado);
                    }
                    string strCodEmpleado;
                    decimal iCodEmpleado, iCodFondo, iCodTipoFondo;
                    object dFechaNula = DBNull.Value;
                    object dFechaRetiro = DBNull.Value;
                    object dFechaEfecNovedad = DBNull.Value;
                    // Upper bound 6 means seven fields: employee, fund type, fund, start date,
                    // retirement date, effective date and change type.
                    if (columnas == 6)
                    {
                        strCodEmpleado = PE[0].ToString().Trim();
                        this.prcClasesGenerales.ValidarEmpleado(strCodEmpleado, true);
                        iCodEmpleado = Convert.ToDecimal(strCodEmpleado);

                        // The same string variable is reused as scratch for each text field, not
                        // only the employee code.
                        strCodEmpleado = PE[1].ToString().Trim();
                        this.prcClasesGenerales.ValidarFondoTipo(strCodEmpleado);
                        iCodTipoFondo = Convert.ToDecimal(strCodEmpleado);

                        strCodEmpleado = PE[2].ToString().Trim();
                        // The fund is checked against the fund type parsed just before, so these
                        // two steps must keep this order.
                        this.prcClasesGenerales.ValidarFondo(strCodEmpleado, iCodTipoFondo);
                        iCodFondo = Convert.ToDecimal(strCodEmpleado);

                        // Start date is required; an empty value raises an error naming the
                        // employee.
                        if (PE[3].ToString() != "")
                            dFechaNula = Convert.ToDateTime(PE[3]);
                        else
                            throw new ApplicationException($"La fecha inicial no válida. Valor actual {PE[3]}, CodEmpleado={iCodEmpleado.ToString()}");
                        // Retirement date is optional and stays DBNull when empty.
                        if (PE[4].ToString() != "")
                            dFechaRetiro = Convert.ToDateTime(PE[4]);
                        if (PE[5].ToString() != "")
                            dFechaEfecNovedad = Convert.ToDateTime(PE[5]);
                        else
                            throw new ApplicationException($"La fecha de Fecha Efectiva no válida. Valor actual {PE[5]}, CodEmpleado={iCodEmpleado.ToString()}");

                        strCodEmpleado = PE[6].ToString().Trim();
                        if (!strCodEmpleado.Equals("I") && !strCodEmpleado.Equals("T")) throw new ApplicationException($"El tipo de novedad deber ser I ó T (Ingreso o Traslado). Valor actual {strCodEmpleado}, CodEmpleado={iCodEmpleado.ToString()}");
                        // Change type maps "I" to 0 and "T" to 1; any other value was rejected on
                        // the previous line.
                        decimal iTipoCambio = strCodEmpleado.Equals("I") ? 0 : 1;

                        // Each record is committed on its own; on failure the transaction is
                        // rolled back only if still active and the original exception is rethrown.
                        try
                        {
                            this.Motor.BeginTransaction();
                            this.prcFondoXEmpleado.Insertar(iCodEmpleado, iCodFondo, iCodTipoFondo, Convert.ToDateTime(dFechaNula), dFechaRetiro, Convert.ToDateTime(dFechaEfecNovedad), iTipoCambio);
                            this.Motor.CommitTransaction();
                        }
                        catch
                        {
                            if (this.Motor.TransaccionActiva)
                                this.Motor.RollbackTransaction();
                            throw;
                        }
                    }
                    else
                        throw new ApplicationException("La linea del archivo no tiene los campos requeridos");
                    break;
                case "U":
                    return;

                case "D":
                    return;
                case "E":
                    return;
            }
        }
    }
}
