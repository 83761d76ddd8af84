/*
 * Builds a comma-separated file of employee bank accounts from a single query and hands it to
 * HerramientasReportes for storage under a request code. Inicializar must run before Ejecutar,
 * because it stores the parameter XML, the request code and the two flags that Ejecutar and
 * ResultadoParametro read later. Ejecutar opens a connection and starts the file. It filters the
 * query by a cost-centre prefix and, in some cases, by a date range, then writes one line per row
 * with each column cut to a fixed width. Progress, the final state and any error are all recorded
 * through PeticionBD under the same request code.
 */
using System;
using System.Linq;
using System.Text;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using System.Data;
using System.Xml;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos over the shared Motor. Each run reassigns the connection field,
    /// and the finally block of that run closes it.
    /// </summary>
    public class ArchivoInscripcionCuentasBancolombia : BaseBD, IArchivosPLanos
    {
        #region variables

        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request code used in every status change. It stays zero until Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted, so both calls see the same
        /// value.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Raw parameter XML. ResultadoParametro parses it again on every call, and it stays empty
        /// until Inicializar runs.
        /// </summary>
        private string sParamXML = "";

        #endregion

        #region constructor

        public ArchivoInscripcionCuentasBancolombia(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }

        #endregion

        #region metodos EJECUTAR

        /// <summary>
        /// Ignores its argument and runs the same generation as the overload without parameters.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            string sTipoReporte = "ArchivoInscripcionCuentasBancolombia";
            string sNomReporte = "ArchivoInscripcionCuentasBancolombia";

            // One builder is reused for every line and cleared at the start of each row.
            StringBuilder sbCadena = new StringBuilder();           
            string sSep = ",";
            int iRegist = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before any EscribirLinea call, since every later write goes into
                    // the file started here.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoReporte, sNomReporte, bArchivoBase);

                    sbCadena = new StringBuilder();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En proceso Encabezado...");

                    using (IDbCommand dbCommand = Motor.CrearCommand(cnBD))
                    {
                        // For each employee, the vinculacion join keeps only the active link with
                        // the latest entry date. The cost-centre parameter is concatenated with
                        // '%', so it matches as a prefix.
                        dbCommand.CommandText = @"SELECT
                                                    ib.numcuenta,
                                                    " + Motor.Sql.Owner() + @"aliasnumero_frth('BANCOLOINSCTIPOCUEN',ib.CODCUENTATIPO) tipocuenta,
                                                    ev.empleado,
                                                    b.codach,
                                                    b.CODSUPERBANCARIA,
                                                    ib.codbanco,
                                                    e.numdocumento,
                                                    " + Motor.Sql.Owner() + @"aliasnumero_frth('BANCOLOINSCTIPODOC',e.codtipodocumento),
                                                    'Si' TITULARIDAD,
                                                    e.DIRECCION,
                                                    C.CIUDAD,
                                                    e.EMAIL,
                                                    e.MOVIL ,
                                                    E.TELEFONO,
                                                    1 TOPE,
                                                    b.codbancolombia
                                                FROM
                                                    empleado_tpp e
                                                    INNER JOIN empleado_vipp ev ON ev.codempleado = e.codempleado
                                                    INNER JOIN INFORMACIONBANCARIA_TPP ib ON ib.CUENTANOMINA=1
                                                    INNER JOIN vinculacion_tpp v ON v.CODEMPLEADO=ib.CODEMPLEADO and v.CODVINCULACIONESTADO=1 AND V.FECHAINGRESOEMPRESA=(SELECT MAX(V2.FECHAINGRESOEMPRESA) FROM VINCULACION_TPP V2 WHERE V2.CODEMPLEADO=E.CODEMPLEADO AND V2.CODVINCULACIONESTADO=1)
                                                    INNER JOIN vinculaciondet_tpp vd ON vd.tiporeg=2 AND vd.NUMVINCULACION=v.NUMVINCULACION
                                                    INNER JOIN banco_th b ON ib.CODBANCO=b.CODBANCO 
                                                    INNER JOIN personajuridica_tpp pj ON pj.codpersonajuridica =1 
                                                    INNER JOIN CIUDAD_TH C ON C.CODCIUDAD=e.CODCIUDADRESIDENCIA
                                                WHERE
                                                    1=1
                                                    AND   e.codempleado = v.codempleado
                                                    AND   vd.codcentrocosto LIKE (" + Motor.CrearParam(dbCommand, "CentroCosto") + @" " + Motor.Sql.Concat() + @" '%')";

                        // Parameters 1 and 2 must have TipoDato "F" to come back as DateTime. Any
                        // other type makes this cast throw, and the catch block then marks the
                        // request as Error.
                        DateTime FIni = (DateTime)ResultadoParametro(1), FFin = (DateTime)ResultadoParametro(2);

                        // The date filter is added when neither month is January, or when both
                        // years are 2019 or later. For example, a range that starts in January of
                        // a year before 2019 gets no date filter and lists every matching account.
                        if (FIni.Month != 1 && FFin.Month != 1)
                        {
                            dbCommand.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(dbCommand, "FechaIni") + " AND " + Motor.CrearParam(dbCommand, "FechaFin");
                            Motor.ValorParam(dbCommand, "FechaIni", ResultadoParametro(1));
                            Motor.ValorParam(dbCommand, "FechaFin", ResultadoParametro(2));
                        }

                        else if (FIni.Year >=2019 && FFin.Year >= 2019)
                        {
                            dbCommand.CommandText += "AND " + Motor.Sql.TruncDate("IB.FECHAINI") + " BETWEEN " + Motor.CrearParam(dbCommand, "FechaIni") + " AND " + Motor.CrearParam(dbCommand, "FechaFin");

                            Motor.ValorParam(dbCommand, "FechaIni", ResultadoParametro(1));
                            Motor.ValorParam(dbCommand, "FechaFin", ResultadoParametro(2));
                        }

                        // Parameter 0 is the cost-centre prefix. It is bound after all
                        // placeholders exist, because CrearParam above creates them.
                        Motor.ValorParam(dbCommand, "CentroCosto", ResultadoParametro(0));

                        // CommandTimeout is in seconds in ADO.NET, so the query may run for up to
                        // 1000 seconds.
                        dbCommand.CommandTimeout = 1000;

                        using (IDataReader drdr = dbCommand.ExecuteReader())
                        {
                            string txtvalor = "";
                            while (drdr.Read())
                            {
                                iRegist++;

                                // Updates the status on row 1 and on every 500th row after it
                                // (500, 1000, …), which keeps database writes few on large runs.
                                if (iRegist == 1 || iRegist % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iRegist.ToString());

                                // The output field order differs from the query's column order: 0,
                                // 1, 2, 15, 6, 7, 8, 9, 10, 11, 12, 13, 14. Each value is cut
                                // before it is written; account number to 17, account type to 1,
                                // and so on.
                                sbCadena.Clear();
                                txtvalor = drdr.GetValue(0).ToString();
                                if (txtvalor.Length > 17) txtvalor = txtvalor.Substring(0, 17);
                                sbCadena.Append(txtvalor + sSep);

                                txtvalor = drdr.GetValue(1).ToString();
                                if (txtvalor.Length > 1) txtvalor = txtvalor.Substring(0, 1);
                                sbCadena.Append(txtvalor + sSep);

                                // The name is cut to 30 characters and then cleaned. Cleaning
                                // swaps one character for one character, so the width stays at 30
                                // or less, and commas become spaces, so the quoted value cannot
                                // add a separator.
                                txtvalor = drdr.GetValue(2).ToString();
                                if (txtvalor.Length > 30) txtvalor = txtvalor.Substring(0, 30);
                                txtvalor = ReemplazarCaracteresEspeciales(new StringBuilder(txtvalor)).ToString();
                                sbCadena.Append("\"" + txtvalor + "\"" + sSep);

                                // Column 15 is written fourth, after the name, and cut to 9
                                // characters.
                                txtvalor = drdr.GetValue(15).ToString();
                                if (txtvalor.Length > 9) txtvalor = txtvalor.Substring(0, 9);
                                sbCadena.Append(txtvalor + sSep);

                                txtvalor = drdr.GetValue(6).ToString();
                                if (txtvalor.Length > 15) txtvalor = txtvalor.Substring(0, 15);
                                sbCadena.Append(txtvalor + sSep);

                                txtvalor = drdr.GetValue(7).ToString();
                                if (txtvalor.Length > 1) txtvalor = txtvalor.Substring(0, 1);
                                sbCadena.Append(txtvalor + sSep);

                                // Column 8 is the constant 'Si' from the query, quoted and cut to
                                // 2 characters.
                                txtvalor = drdr.GetValue(8).ToString();
                                if (txtvalor.Length > 2) txtvalor = txtvalor.Substring(0, 2);
                                sbCadena.Append("\"" + txtvalor + "\"" + sSep);

                                txtvalor = drdr.GetValue(9).ToString();
                                if (txtvalor.Length > 30) txtvalor = txtvalor.Substring(0, 30);
                                txtvalor = ReemplazarCaracteresEspeciales(new StringBuilder(txtvalor)).ToString();
                                sbCadena.Append("\"" + txtvalor + "\"" + sSep);

                                txtvalor = drdr.GetValue(10).ToString();
                                if (txtvalor.Length > 30) txtvalor = txtvalor.Substring(0, 30);
                                txtvalor = ReemplazarCaracteresEspeciales(new StringBuilder(txtvalor)).ToString();
                                sbCadena.Append("\"" + txtvalor + "\"" + sSep);

                                // The email is quoted and cut to 80 characters but not cleaned, so
                                // any comma inside it stays in place.
                                txtvalor = drdr.GetValue(11).ToString();
                                if (txtvalor.Length > 80) txtvalor = txtvalor.Substring(0, 80);
                                sbCadena.Append("\"" + txtvalor + "\"" + sSep);

                                txtvalor = drdr.GetValue(12).ToString();
                                if (txtvalor.Length > 15) txtvalor = txtvalor.Substring(0, 15);
                                sbCadena.Append(txtvalor + sSep);

                                txtvalor = drdr.GetValue(13).ToString();
                                if (txtvalor.Length > 15) txtvalor = txtvalor.Substring(0, 15);
                                sbCadena.Append(txtvalor + sSep);

                                // Column 14 is the constant 1 from the query. As the last field it
                                // has no trailing separator.
                                txtvalor = drdr.GetValue(14).ToString();
                                if (txtvalor.Length > 1) txtvalor = txtvalor.Substring(0, 1);
                                sbCadena.Append(txtvalor);

                                // When the flag is set, a second whole-line replacement is done by
                                // the helper.
                                if (bCterEspeciales) sbCadena = prcHerramientas.ReemplazarCaracteresEspeciales(sbCadena);

                                // The guide node is built from the current reader row before the
                                // line is written.
                                prcHerramientas.GenerarNodoGuia(drdr);
                                prcHerramientas.EscribirLinea(sbCadena, true, false);
                            }
                        }
                    }

                    // Order matters: the file is finished first, then stored with extension "txt",
                    // and only then is the request marked Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "txt", null);
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex) {

                // The exception is not rethrown. It is logged, and its full text becomes the
                // request's Error message.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection only if it is still open when Ejecutar exits, whether it
                // succeeded or failed.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as its own line into the file currently being generated, so
        /// inicializarGeneracionArchivo must already have run.
        /// </summary>
        public void ErrorControlado(string Mensaje){
            StringBuilder sb_Cadena = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sb_Cadena, true, false);
        }

        /// <summary>
        /// Copies the flags into the fields that Ejecutar reads and replaces the PeticionBD
        /// instance. It then sets the request to Proceso with the message "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            this.bCterEspeciales = CterEspeciales;
            this.bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        #endregion

        #region metodos

        /// <summary>
        /// Parses sParamXML, takes the first PeticionReporte and its Params element, and picks the
        /// Param at the zero-based iIndex. When TipoDato is "F", Valor must be in yyyy/MM/dd form
        /// and is returned as a DateTime; otherwise its text is returned. A missing node or index
        /// throws here.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object Valor;
            string sTipoDato;

            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);

            XmlNode peticion = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode prm = peticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            iCod = Decimal.Parse(prm.SelectSingleNode("Cod").InnerText);
            sTipoDato = prm.SelectSingleNode("TipoDato").InnerText.ToString();

            if (sTipoDato == "F") Valor = DateTime.ParseExact(prm.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else Valor = prm.SelectSingleNode("Valor").InnerText.ToString();
            
            return Valor;
        }

        /// <summary>
        /// Replaces ñ with n and Ñ with N, turns commas into spaces, and then turns every remaining
        /// character with a code above 127 into a space. Length is kept; for example "Peña, José"
        /// becomes "Pena  Jos ". The builder passed in is changed in place and also returned.
        /// </summary>
        public StringBuilder ReemplazarCaracteresEspeciales( StringBuilder sbCadena)
        {
            char sCaracter;
            char cCaracterRemplazo = ' ';
            sbCadena.Replace("ñ","n");
            sbCadena.Replace("Ñ", "N");
            sbCadena.Replace(",", " ");
            for (int i = 0; i < sbCadena.Length; i++)
            {
                
                sCaracter =  Convert.ToChar(sbCadena.ToString().Substring(i, 1));
                if (  Convert.ToInt16(sCaracter) > 127)
                {
                    // StringBuilder.Replace with a char changes every occurrence in the builder,
                    // not just position i, so later positions already hold spaces.
                    sbCadena.Replace(sCaracter, cCaracterRemplazo);
                }
            }

            return sbCadena;
        }

        #endregion
    }
}
