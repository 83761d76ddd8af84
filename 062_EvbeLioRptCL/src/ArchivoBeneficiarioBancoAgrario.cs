/*
 * Builds a fixed-layout text file for a payroll bank group. It runs one parameterised query
 * joining employees, their payroll account (CuentaNomina = 1) and summed income and deduction
 * totals, then writes one padded line per row through HerramientasReportes. Inicializar must run
 * first, because it stores the parameter XML, the request code and the two flags that Ejecutar
 * reads. Ejecutar then opens a connection, starts the file, streams the rows, finishes and
 * registers the file, and sets the request to Terminado. Query values are read from the XML by
 * position through ResultadoParametro, and any exception leaves the request in Error without being
 * rethrown.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;
using DbType = System.Data.DbType;


namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos, so a caller hands it parameters with Inicializar and then runs
    /// it with either Ejecutar overload.
    /// </summary>
    public class ArchivoBeneficiarioBancoAgrario : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Writes the output file; Ejecutar starts it, writes each line, finishes it and registers
        /// it, in that order.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field because the using block in Ejecutar assigns it, and the finally block
        /// reads it to close the connection if it is still open.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Records progress on the request; it is created in the constructor and created again in
        /// Inicializar.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// Request identifier set by Inicializar; every status change and the final file
        /// registration use it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to both the file start and the file registration.
        /// </summary>
        private bool bArchivoBase;

        private UtilRptBD Util;
        /// <summary>
        /// Empty until Inicializar runs, and ResultadoParametro reparses it on every call. If
        /// Ejecutar runs first, LoadXml fails on the empty text and the request ends in Error.
        /// </summary>
        private string sParamXML = "";



        #region Constructores...

        public ArchivoBeneficiarioBancoAgrario(Motor MotorBD)
            : base(MotorBD)
        {
            //Inicializamos el Manejador de Reportes...
            prcHerramientas = new HerramientasReportes(this.Motor);
            //Peticiones
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        #endregion Constructores...


        #region IArchivosPLanos Members

        /// <summary>
        /// Ignores its argument and runs the same generation as the parameterless overload.
        /// </summary>
        public void Ejecutar(Object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            // Both names go to inicializarGeneracionArchivo.
            string RptName = "ArchivoBeneficiarioBancoAgrario";
            string FichaCatalogo = "ArchivoBeneficiarioBancoAgrario"; //Ninguna por defecto...
            StringBuilder Detalle = new StringBuilder();

            string @sValorTemp;
            // Row counter, used only to space out the progress updates.
            decimal decRegistro = 0;
            decimal decSueldoNeto = 0;
            try
            {
                //Abrir la conexi n a la base de datos
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    //Inicializar el manejador de archivos planos
                    prcHerramientas.inicializarGeneracionArchivo(RptName, FichaCatalogo, bArchivoBase);

                    using (IDbCommand cmd = Motor.CrearCommand())
                    {
                        #region Consulta Psersonalizada del Reporte Nomina por banco...

                        // CrearParam inserts each placeholder while the text is built, and the
                        // values are bound by name later. The cost-center value is joined to '%',
                        // so it matches as a prefix. SIE totals are summed per employee and
                        // account by the GROUP BY, which is appended after the optional date
                        // condition.
                        cmd.CommandText = " SELECT " + Motor.Sql.Owner() + " AliasNumero_FRTH('AGRARIOTIPODOC',Emp.CodTipoDocumento) AS TipoDocumento," +
                                          " Emp.NUMDOCUMENTO," +
                                          " Emp.Apellido1," +
                                          " Emp.Apellido2," +
                                          " Emp.Nombre1," +
                                          " Emp.Nombre2," +
                                          " " + Motor.Sql.Owner() + " AliasNumero_FRTH('BANAGRATIPOCUEN', i.CODCUENTATIPO) AS TipoCuenta," +
                                          " LBa.NumCuenta," +
                                          " Sum(SIE.SumaIngresos)," +
                                          " Sum(SIE.SumaEgresos)," +
                                          " Ban.codsuperbancaria" +
                                          " FROM " +
                                          "" +
                                          " Empleado_TPP Emp," +
                                          " LiquidacionBase_TCL LBa INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION=LBa.NUMVINCULACION AND VD.VINCULACIONDET = LBa.VINCULACIONDET," +
                                          " Banco_TH Ban," +
                                          " SumaIngresosEgresos_VICL SIE," +
                                          "  EsquemaGrupoDet_TCL EGD," +
                                          "  GrupoProcedenciaDet_TCL GPD," +
                                          "  BANCOGRUPODET_TCL BGD," +
                                          "  InformacionBancaria_TPP i" +
                                          " WHERE BGD.CodBanco  = Ban.CodBanco" +
                                          " AND LBa.CodNomina = SIE.CodNomina " +
                                          " AND LBa.NumVinculacion = SIE.NumVinculacion" +
                                          " AND Emp.CodEmpleado = SIE.CodEmpleado " +
                                          " AND Ban.CodBanco = LBa.CodBanco " +
                                          " AND EGD.CodEsquema = SIE.CodEsquema " +
                                          " AND GPD.CodProcedencia = SIE.CodProcedencia " +
                                          " AND i.CodEmpleado = Emp.CodEmpleado " +
                                          " AND i.CuentaNomina = 1 " +
                                          " And EGD.CodEsquemaGrupo =" + Motor.CrearParam(cmd, "Esquemas") +
                                          " And GPD.CodGrupoProcedencia =" + Motor.CrearParam(cmd, "Procedencias") +
                                          " AND BGD.CodBancoGrupo =" + Motor.CrearParam(cmd, "GrupoBanco") +
                                          " And vd.CodCentroCosto like " + Motor.CrearParam(cmd, "CentroCosto") + " " + Motor.Sql.Concat() + " '%'";

                        // Positions 5 and 6 of the Param list are the dates. The casts need their
                        // TipoDato to be F; otherwise an InvalidCastException reaches the catch.
                        DateTime FechaIni = (DateTime)ResultadoParametro(5);
                        DateTime FechaFin = (DateTime)ResultadoParametro(6);
                        // A condition on i.FECHAINI is added when neither date is in January, or
                        // else when both years are 2019 or later. Examples: 2024/03/01–2024/03/31
                        // takes the first branch, 2024/01/01–2024/01/31 takes the second, and
                        // 2018/01/01–2018/12/31 gets no date condition.
                        if (FechaIni.Month != 1 && FechaFin.Month != 1)
                        {
                            cmd.CommandText += "AND " + Motor.Sql.TruncDate("i.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin");
                            Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(5));
                            Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(6));
                        }
                        else if (!(FechaIni.Year < 2019) && !(FechaFin.Year < 2019))
                        {
                            cmd.CommandText += "AND " + Motor.Sql.TruncDate("i.FECHAINI") + " BETWEEN " + Motor.CrearParam(cmd, "FechaIni") + " AND " + Motor.CrearParam(cmd, "FechaFin");
                            Motor.ValorParam(cmd, "FechaIni", ResultadoParametro(5));
                            Motor.ValorParam(cmd, "FechaFin", ResultadoParametro(6));
                        }
                        //Periodo sin parametros de fechas, osea de enero a enero, todos los registros...

                        cmd.CommandText +=
                            " GROUP BY " +
                            " Emp.CodTipoDocumento," +
                            " Emp.NUMDOCUMENTO, " +
                            " Emp.Apellido1," +
                            " Emp.Apellido2," +
                            " Emp.Nombre1," +
                            " Emp.Nombre2, " +
                            " i.CODCUENTATIPO, " +
                            " LBa.NumCuenta, " +
                            " Ban.codsuperbancaria ";
                        // Positional mapping: index 0 feeds GrupoBanco, 1 Esquemas, 2 Procedencias
                        // and 3 CentroCosto.
                        Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(2));
                        Motor.ValorParam(cmd, "GrupoBanco", ResultadoParametro(0));
                        Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(3));
                        cmd.Connection = cnBD;

                        #endregion Consulta Psersonalizada del Reporte Nomina por banco...

                        using (IDataReader dr = cmd.ExecuteReader())
                        {
                            // Trailing text of every line: two configuration values joined by a
                            // hyphen, read once before the loop.
                            string _SC = Motor.LeerConfiguracion(6107, "") + "-" + Motor.LeerConfiguracion(6106, "");
                            while (dr.Read())
                            {
                                decRegistro++;
                                // Progress is written on row 1 and then on rows 500, 1000, and so
                                // on, which keeps status writes few on large results.
                                if (decRegistro == 1 || decRegistro % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + decRegistro.ToString());

                                // The builder is reused for every row, so it is emptied first. It
                                // is also reassigned below, because ReemplazarCaracteresEspeciales
                                // returns the builder to keep.
                                Detalle.Clear();
                                // Summed income (column 8) minus summed deductions (column 9),
                                // scaled by 100 and truncated rather than rounded. Example:
                                // 1500.456 − 200.10 = 1300.356, then 130035.6, then 130035. A
                                // DBNull column turns into an empty string, and decimal.Parse
                                // throws on it.
                                decSueldoNeto = decimal.Parse(dr.GetValue(8).ToString()) - decimal.Parse(dr.GetValue(9).ToString());
                                decSueldoNeto = decimal.Truncate(decSueldoNeto * 100);
                                // Column order in the line: bank code (10) width 4 filled with
                                // '0', document number (1) width 15 with spaces, document type
                                // alias (0) width 1, account number (7) width 17 with spaces, and
                                // account type alias (6) width 1.
                                Detalle.Append(Funcion.LPad(dr.GetValue(10).ToString(), 4, '0'));
                                Detalle.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, ' '));
                                Detalle.Append(Funcion.LPad(dr.GetValue(0).ToString(), 1, '0'));
                                Detalle.Append(Funcion.LPad(dr.GetValue(7).ToString(), 17, ' '));
                                Detalle.Append(Funcion.LPad(dr.GetValue(6).ToString(), 1, '0'));

                                // First names, then surnames, each trimmed and joined by single
                                // spaces. An empty second name leaves a double space: "ANA", "",
                                // "RUIZ", "DIAZ" gives "ANA  RUIZ DIAZ". The result is then padded
                                // to 30.
                                @sValorTemp = dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim() + " " + dr.GetValue(2).ToString().Trim() + " " + dr.GetValue(3).ToString().Trim();
                                Detalle.Append(Funcion.RPad(@sValorTemp, 30, ' '));
                                // The same 15-character literal follows the name on every row.
                                Detalle.Append("000000000000.00");
                                Detalle.Append(Funcion.RPad(_SC, 50, ' '));

                                //Reemplazo de Caracteres Especiales...
                                if (bCterEspeciales)
                                    Detalle = this.prcHerramientas.ReemplazarCaracteresEspeciales(Detalle);

                                //Agregar Nodo para enviar correo con esta informacion...
                                prcHerramientas.GenerarNodoGuia(dr);
                                // Runs after GenerarNodoGuia has taken the same reader row.
                                prcHerramientas.EscribirLinea(Detalle, true, false, 0);
                            }//while (dr.Read())...
                        }//Using...
                    }
                    //Terminar la generaci n del archivo
                    prcHerramientas.TerminarGeneracionArchivo();
                    //Insertar en la BD el registro del archivo plano generado
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    //Peticion...
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }//Try
            catch (Exception ex)
            {
                // The exception is logged, and its full text is stored on the request. Callers
                // learn of the failure only from the request state.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection if it is still open once the using block has ended.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();

            }
        }

        /// <summary>
        /// Procedimiento del IArchivosPLanos para entregarle los parametros que los reportes necesitan...
        /// </summary>
        /// <param name="ParamXML">Parametros del reporte</param>
        /// <param name="pCodPeticion">Codigo de la Peticion</param>
        /// <param name="CterEspeciales">Parametro especial para reemplazar cateres especiales</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Only stores the values. The XML is not checked here, so a bad document fails later,
            // when ResultadoParametro reads it.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;

            // Replaces the constructor's PeticionBD and marks the request as in process before any
            // file work.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");

        }

        #endregion IArchivosPLanos Members



        /// <summary>
        /// Procedimiento para obtener los valores de los parametros que vienen en el xml de parametros...
        /// </summary>
        /// <param name="iIndex"></param>
        /// <returns></returns>
        private object ResultadoParametro(int iIndex)
        {
            // Reloads the XML on each call, takes the first PeticionReporte element, and picks the
            // zero-based iIndex Param under Params. When TipoDato is F it returns Valor as a
            // DateTime in yyyy/MM/dd (e.g. "2024/03/31"); otherwise it returns the raw string. A
            // missing element or an index past the list gives a NullReferenceException, a
            // non-numeric Cod throws in decimal.Parse, and a date in another format throws
            // FormatException.
            decimal intCodigo;
            object oValor;
            string sTipoDato;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);
            XmlNode xmlPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xmlParam = xmlPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            intCodigo = decimal.Parse(xmlParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xmlParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(xmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = xmlParam.SelectSingleNode("Valor").InnerText.ToString();
            return oValor;
        }


    }
}
