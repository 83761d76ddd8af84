/*
 * Exports employee payroll-account rows as a semicolon-separated CSV file, one line per row, with
 * no header or trailer. Inicializar must run first to store the request XML, code and flags.
 * Ejecutar then reads four parameters through ResultadoParametro: bank code, cost-center prefix,
 * start date and end date. It runs one query and writes each row through HerramientasReportes. It
 * then stores the file as CSV, moving the request from Proceso to Terminado, or to Error on any
 * exception. ErrorControlado writes a free-text line through the same writer.
 */
using System;
using System.Text;
using System.Data;

using EVROLIN.HG.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
namespace EvbeLio.Rpt.CL
{
    public class ArchivoNovedadesCuentasBancolombia : EVROLIN.HG.BD.BaseBD, EVROLIN.HG.Proceso.IArchivosPLanos
    {
        /// <summary>
        /// Shared writer: Ejecutar starts the file on it, writes every row through it and stores
        /// the finished file, and ErrorControlado writes to it too.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;

        private UtilHG Funcion;
        private UtilRptBD Util;

        private long CodPeticion;
        /// <summary>
        /// Ejecutar replaces special characters in the employee name on every row, whatever this
        /// flag holds.
        /// </summary>
        private bool bCterEspeciales;
        private bool bArchivoBase;
        /// <summary>
        /// Empty until Inicializar runs; LoadXml fails on the empty string, so an early Ejecutar
        /// ends in the Error state.
        /// </summary>
        private string sParamXML = "";


        public ArchivoNovedadesCuentasBancolombia(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(this.Motor);
            bdPeticion = new PeticionBD(Motor);

            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sNomReporte = "ArchivoNovedadesCuentasBancolombia";
            string sModeloReporte = "ArchivoNovedadesCuentasBancolombia";

            string esp = "0";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(sNomReporte, sModeloReporte, bArchivoBase);
                    StringBuilder cadena = new StringBuilder();
                    using (IDbCommand cm = Motor.CrearCommand(cnBD))
                    {
                        // Each row pairs an employee's payroll account and active vinculación with
                        // company 1's BancosEmpresa account for the requested bank. The
                        // vinculación is the latest FECHAINGRESOEMPRESA among the active ones and
                        // must have a TIPOREG 2 detail. The employee link runs through
                        // v.CODEMPLEADO = ib.CODEMPLEADO and e.codempleado = v.codempleado.
                        // tiposolicitud is the fixed text 'Inscripción' and digitoverificacion a
                        // single space.
                        cm.CommandText = @"SELECT
                                                    'Inscripción' tiposolicitud,
                                                    pj.NitPersonaJuridica,
                                                    BE.CUENTA,
                                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('BANCOLONOVETIPOCUEN',BE.TIPOCUENTA) TIPOCUENTA,
                                                    ev.empleado,
                                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('BANCOLONOVEBANCO',ib.codbanco) banco,
                                                    " + Motor.Sql.Owner() + @"AliasNumero_FRTH('BANCOLONOVETIPODOC',e.codtipodocumento) tipodocumento,
                                                    e.numdocumento,
                                                    ' 'digitoverificacion,
                                                    ib.numcuenta,
                                                    " + Motor.Sql.Owner() + @"aliasnumero_frth('BANCOLONOVETIPOCUEN',ib.CODCUENTATIPO) tipocuenta
                                                FROM
                                                    empleado_tpp e
                                                    INNER JOIN PersonaJuridica_TPP pj ON pj.CodPersonaJuridica=1
                                                    INNER JOIN BancosEmpresa_TCL BE ON BE.CODEMPRESA=pj.CODPERSONAJURIDICA AND BE.CODBANCO=" + Motor.CrearParam(cm, "Banco") + @"
                                                    INNER JOIN empleado_vipp ev ON ev.codempleado = e.codempleado
                                                    INNER JOIN INFORMACIONBANCARIA_TPP ib ON ib.CUENTANOMINA=1
                                                    INNER JOIN vinculacion_tpp v ON v.CODEMPLEADO=ib.CODEMPLEADO and v.CODVINCULACIONESTADO=1 AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO=1)
                                                    INNER JOIN vinculaciondet_tpp vd ON vd.tiporeg=2 AND vd.NUMVINCULACION=v.NUMVINCULACION
                                                    INNER JOIN banco_th b ON ib.CODBANCO=b.CODBANCO 
                                                WHERE
                                                    1=1
                                                    AND   e.codempleado = v.codempleado
                                                    AND   vd.codcentrocosto LIKE CONCAT(" + Motor.CrearParam(cm, "CentroCosto") + ",'%')";

                        // Params 2 and 3 are cast to DateTime, so both need TipoDato F; a string
                        // value makes the cast throw and the run ends in Error.
                        DateTime FInicio = (DateTime)ResultadoParametro(2);
                        DateTime FFin = (DateTime)ResultadoParametro(3);
                        //Solo validar la fecha ingresada para las consultas q no sean del mes de enero

                        if (((FInicio.Month != 1) && (FFin.Month != 1)))
                        {
                            cm.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cm, "FechaIni") + " AND " + Motor.CrearParam(cm, "FechaFin");
                            Motor.ValorParam(cm, "FechaIni", ResultadoParametro(2));
                            Motor.ValorParam(cm, "FechaFin", ResultadoParametro(3));
                        }
                        else if ((FInicio.Year >= 2019) && (FFin.Year >= 2019))
                        {
                            // Together with the branch above, the range is left off only when a
                            // date is in January and a year is before 2019. So
                            // 2018/01/01–2018/02/28 returns accounts of any start date, while
                            // 2019/01/01–2019/01/31 is filtered.
                            cm.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(cm, "FechaIni") + " AND " + Motor.CrearParam(cm, "FechaFin");
                            Motor.ValorParam(cm, "FechaIni", ResultadoParametro(2));
                            Motor.ValorParam(cm, "FechaFin", ResultadoParametro(3));
                        }
                        // Parameters appear in the text in the order Banco, CentroCosto, FechaIni,
                        // FechaFin, and their values are set afterwards by name. CentroCosto is
                        // matched as a prefix, so '01' also selects '0123'.
                        Motor.ValorParam(cm, "CentroCosto", ResultadoParametro(1));
                        Motor.ValorParam(cm, "Banco", ResultadoParametro(0));

                        // IDbCommand.CommandTimeout is in seconds, so the query may run for about
                        // 16.7 minutes before it times out.
                        cm.CommandTimeout = 1000;
                        using (IDataReader dr = cm.ExecuteReader())
                        {
                            // Set once when the reader opens; no row count is reported while rows
                            // are read.
                            bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "En proceso Detalle...");
                            string nombre = "";
                            while (dr.Read())
                            {
                                cadena.Clear();

                                // Every field is trimmed and followed by ';' except the last,
                                // giving 11 fields and 10 separators per line. The one-space
                                // digitoverificacion trims to nothing and shows as two adjacent
                                // separators.
                                cadena.Append(dr.GetValue(0).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(1).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(2).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(3).ToString().Trim() + ";");
                                // Only the name column goes through
                                // ReemplazarCaracteresEspeciales, in its own StringBuilder, before
                                // it joins the line.
                                nombre = prcHerramientas.ReemplazarCaracteresEspeciales(new System.Text.StringBuilder(dr.GetValue(4).ToString().Trim())).ToString();
                                cadena.Append(nombre + ";");
                                cadena.Append(dr.GetValue(5).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(6).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(7).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(8).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(9).ToString().Trim() + ";");
                                cadena.Append(dr.GetValue(10).ToString().Trim());

                                prcHerramientas.GenerarNodoGuia(dr);
                                // Written with true, false and 0; the return value is not used and
                                // no row count is kept.
                                prcHerramientas.EscribirLinea(cadena, true, false, 0);
                            }
                        }
                    }
                    // The file is finished before it is stored as CSV, and the status moves to
                    // Terminado only after InsertarArchivoPlano returns.
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();

                    //inserta el archivo csv
                    this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    prcHerramientas.InsertarArchivoPlano(this.bArchivoBase, this.CodPeticion, "CSV");
                    this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // Any failure, such as bad XML, a missing Param or a failed date cast, goes to
                // EventoCatch, and its full text becomes the Error status.
                UtilHG.EventoCatch(e);
                this.bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                if (cnBD != null && cnBD.State == System.Data.ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Writes Mensaje as one line in the same form as a data row, with no special-character
        /// replacement; it calls neither inicializarGeneracionArchivo nor
        /// TerminarGeneracionArchivo.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder cadenaLinea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(cadenaLinea, true, false, 0);
        }

        /// <summary>
        /// Must run before Ejecutar; it replaces the constructor's PeticionBD and marks the request
        /// as Proceso with 'Iniciando...'.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            this.sParamXML = ParamXML;
            this.CodPeticion = pCodPeticion;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;

            this.bdPeticion = new PeticionBD(Motor);
            this.bdPeticion.CambiarEstado(this.CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reloads the XML on each call and takes the iIndex-th Param of the first PeticionReporte.
        /// It returns a DateTime parsed as yyyy/MM/dd when TipoDato is 'F', and the Valor text
        /// otherwise. An index past the last Param gives a null node and a NullReferenceException.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object oValor;
            string sTipoDato;

            System.Xml.XmlDocument oXMLDoc = new System.Xml.XmlDocument();
            oXMLDoc.LoadXml(sParamXML);

            System.Xml.XmlNode nodo = oXMLDoc.GetElementsByTagName("PeticionReporte")[0];
            System.Xml.XmlNode oParam = nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // A non-numeric Cod throws FormatException before Valor is read.
            iCod = decimal.Parse(oParam.SelectSingleNode("Cod").InnerText);

            //Validación Tipo de Dato, en el XML viene como Parámetro los atributos Cod, TipoDato, y Valor.
            sTipoDato = oParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(oParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = oParam.SelectSingleNode("Valor").InnerText.ToString();

            return oValor;
        }
    }
}
