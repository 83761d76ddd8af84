/*
 * Builds a semicolon-separated accounting file from payroll liquidation data for one request. The
 * caller must run Inicializar first, which stores the request XML, the request id and two flags
 * and marks the request as in process. Ejecutar then reads its filters from that XML through
 * ResultadoParametro and runs one UNION ALL query over the debit and credit postings. It writes a
 * header plus one line per grouped row through HerramientasReportes, and reports progress,
 * completion or failure to the request record through PeticionBD.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;
using System.Linq;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Clase para la interfaz helisa.
    /// </summary>
    public class InterfazContableHelisa : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Handles the output file: it starts the file, writes each line, finishes the file and
        /// stores it. The same instance is used for every step of Ejecutar.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using block in Ejecutar; the finally block closes it only if it is still
        /// open.
        /// </summary>
        private IDbConnection cnBD = null;
        /// <summary>
        /// Reports the request state. It is created in the constructor and created again in
        /// Inicializar, so status calls have an instance whichever of the two ran last.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Id of the request whose status is updated; it stays zero until Inicializar sets it.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, the header and every detail line go through ReemplazarCaracteresEspeciales
        /// before being written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both when the file is started and when it is inserted, so the two calls see the
        /// same value.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Request parameter XML. ResultadoParametro parses it again on every call, so it must hold
        /// a PeticionReporte element with Params/Param children before Ejecutar runs.
        /// </summary>
        private string sParamXML = "";



        /// <summary>
        /// Constructor 
        /// </summary>
        public InterfazContableHelisa(Motor MotorBD) : base(MotorBD)
        {
            // The helpers are built on the same Motor as the base class, so they share its
            // database engine.
            this.prcHerramientas = new HerramientasReportes(this.Motor);
            this.bdPeticion = new PeticionBD(Motor);
            this.Funcion = new UtilHG();
            this.Util = new UtilRptBD(Motor);
        }


        /// <summary>
        /// Generar el archivo de texto plano
        /// </summary>
        public void Ejecutar(Object o)
        {
            // Ignores its argument and runs the overload without parameters.
            this.Ejecutar();
        }


        /// <summary>
        /// Generar el archivo de texto plano
        /// </summary>
        public void Ejecutar()
        {
            string sAplicacion = "InterfazContableHelisa";
            string sProceso = "InterfazContableHelisa";
            // Counts detail rows only, not the header, and drives the progress messages.
            decimal nFila = 0;
            // Separator placed between every field of the header and detail lines.
            string psSeparadorCampos = ";";
            object pvPeriodo;
            string vano, psCorteFinMes, psCodNomina;
            // One builder is reused for the header and every row and is cleared before each line.
            // If ReemplazarCaracteresEspeciales returns a builder, that builder becomes the reused
            // one.
            StringBuilder sbLinea = new StringBuilder();


            try
            {
                // The connection is opened here, but parameters are read from the stored XML, not
                // from the database.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Starts the output file before any line is written; every EscribirLinea call
                    // below depends on it.
                    this.prcHerramientas.inicializarGeneracionArchivo(sAplicacion, sProceso, bArchivoBase);

                    // Parameter 0 is the cut flag, 1 is the period and 4 is the payroll code
                    // written into every detail line. Parameters 2 and 3 are read later as query
                    // values.
                    psCorteFinMes = ResultadoParametro(0).ToString();
                    pvPeriodo = ResultadoParametro(1).ToString();
                    psCodNomina = ResultadoParametro(4).ToString();

                    // With flag C the period is cut to its first six characters, so an eight-digit
                    // period keeps its first six. Any other flag uses the whole period. vano then
                    // serves as the document number, as the LIKE prefix for CodNomina and, with C,
                    // as the base of the month-end date.
                    vano = psCorteFinMes == "C" ? Funcion.Substr(pvPeriodo.ToString(), 0, 6) : pvPeriodo.ToString();

                    // vano and psCorteFinMes are placed straight into the SQL text rather than
                    // bound as parameters. A period with a non-digit or a flag with a quote stops
                    // the run here, and the exception reaches the catch, which sets the request to
                    // Error.
                    if (!vano.All(char.IsDigit) || psCorteFinMes.Contains("'"))
                        throw new ArgumentException("Parámetros de periodo no válidos");

                    sbLinea.Clear();
                    // The header names fifteen columns in the order the detail lines follow. Clase
                    // Movimiento is filled with the payroll code from parameter 4, not with a
                    // query column.
                    sbLinea.Append("Tipo Doc." + psSeparadorCampos);
                    sbLinea.Append("Número Doc." + psSeparadorCampos);
                    sbLinea.Append("Fecha" + psSeparadorCampos);
                    sbLinea.Append("Cuenta" + psSeparadorCampos);
                    sbLinea.Append("Concepto" + psSeparadorCampos);
                    sbLinea.Append("CentroCosto" + psSeparadorCampos);
                    sbLinea.Append("Valor" + psSeparadorCampos);
                    sbLinea.Append("Cuenta Tipo" + psSeparadorCampos);
                    sbLinea.Append("Identidad del Tercero" + psSeparadorCampos);
                    sbLinea.Append("D.V." + psSeparadorCampos);
                    sbLinea.Append("Nombre del Tercero" + psSeparadorCampos);
                    sbLinea.Append("Base" + psSeparadorCampos);
                    sbLinea.Append("Clase Movimiento" + psSeparadorCampos);
                    sbLinea.Append("CodEmpleado" + psSeparadorCampos);
                    sbLinea.Append("NumVinculacion");

                    if (bCterEspeciales)
                        sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                    // The header is written once before the query runs, so the file has it even
                    // when no rows match.
                    this.prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                    using (IDbCommand cmQuery = Motor.CrearCommand(this.cnBD))
                    {
                        // This is the first half of a UNION ALL and yields one row per group of
                        // lines posted to the debit account. TipoDoc comes from configuration 6901
                        // and NumDoc is vano as a bare number. With flag C every row is dated the
                        // last day of the month built from vano plus 01; otherwise the liquidation
                        // date is used. Valor adds absolute amounts, while CuentaTipo uses the
                        // sign of the raw sum: 300 and -100 give Valor 400 and D, and a single
                        // -500 gives 500 and C.
                        cmQuery.CommandText = "SELECT " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6901) TipoDoc," +
                                        vano + " as NumDoc, " +
                                        "Case when '" + psCorteFinMes + "' = 'C' then " + Motor.Sql.Last_day(Motor.Sql.Fecha2("'" + vano + "01'")) + " else l.FechaNomina end as Fecha, " +
                                        "l.Ctadebito as Cuenta, " +
                                        "c.Concepto," + Motor.Sql.SubStr("cc.codalterno", 1, Motor.LeerConfiguracion(6902, "0")) + " centrocosto,  " +
                                        "SUM(CASE WHEN l.valor < 0 THEN l.Valor * ( -1 ) ELSE l.Valor END ) Valor, " +
                                        "CASE WHEN SUM(l.valor) < 0 THEN 'C' ELSE 'D' END CuentaTipo, " +
                                        "CASE WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONINGINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'I' THEN " + Motor.Sql.ConvChar("T.NIT") +
                                            "\t\t WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONDEDINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto in ('D', 'F') THEN " + Motor.Sql.ConvChar("e.numdocumento") +
                                            "\t\t WHEN l.TipoConcepto in ('A', 'P', 'I', 'F') THEN " + Motor.Sql.ConvChar("e.numdocumento") +
                                            "\t\t WHEN l.TipoConcepto = 'D' THEN " + Motor.Sql.ConvChar("T.NIT") + " END idtercero, " +
                                        " CASE WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONINGINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'I' THEN T.DV \t" +
                                            "  WHEN NOT EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONDEDINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'D' THEN T.DV " +
                                        " END dv, " +
                                        " CASE WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONINGINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'I' THEN T.TERCERO \t\t" +
                                        " WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONDEDINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto in ('D', 'F') THEN " + Motor.Sql.Capitalizar("e.EMPLEADO") +
                                            "\t\t WHEN l.TipoConcepto = 'D' THEN T.TERCERO " +
                                            "\t\t WHEN l.TipoConcepto in ('A','P', 'I', 'F') THEN " + Motor.Sql.Capitalizar("e.EMPLEADO") + " END tercero, " +
                                        "SUM(" + Motor.Sql.SiNulo("b.Valor", "0") + ") Base, " +
                                        "l.CODEMPLEADO as CodEmpleado, " +
                                        "l.NumVinculacion, " +
                                        " CASE WHEN l.TIPOCONCEPTO LIKE 'I%' THEN 1  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'D%' THEN 2  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'F%' THEN 3  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'A%' THEN 4  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'P%' THEN 5 ELSE 6 END as TipoConcepto " +
                                        "FROM ";

                        // The joins link each liquidation line to its payroll process, contract
                        // detail, employee and concept. The cost center is codcentrocostoencargo
                        // when vd.codencargo is set, otherwise codcentrocosto, and its code is cut
                        // to the length in configuration 6902. Terceros is a LEFT JOIN, so lines
                        // without a third party still appear, with null NIT, DV and name.
                        cmQuery.CommandText += "ProcesoLiquidacion_TCL pl ";
                        cmQuery.CommandText += "INNER JOIN LiquidacionBase_TCL lb on pl.CodNomina = lb.CodNomina ";
                        cmQuery.CommandText += "INNER JOIN VinculacionDet_TPP vd on vd.NumVinculacion = lb.NumVinculacion ";
                        cmQuery.CommandText += "       AND vd.VinculacionDet = lb.VinculacionDet ";
                        cmQuery.CommandText += "INNER JOIN VinculacionCargoEmpresa_VIPP vc on vc.NumVinculacion = vd.NumVinculacion ";
                        cmQuery.CommandText += "        AND vc.VinculacionDet = vd.VinculacionDet ";
                        cmQuery.CommandText += "INNER JOIN Liquidacion_TCL l on l.CodNomina = lb.CodNomina and l.NumVinculacion = lb.NumVinculacion ";
                        cmQuery.CommandText += "INNER JOIN CentroCosto_tpp cc on cc.CodCentroCosto = Case when vd.codencargo is null then vd.codcentrocosto else vd.codcentrocostoencargo end ";
                        cmQuery.CommandText += "inner join Concepto_tcl c on c.CodConcepto = l.codconcepto ";
                        cmQuery.CommandText += "INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = L.CODEMPLEADO ";
                        cmQuery.CommandText += "LEFT JOIN Terceros_TCL t ON t.CodTercero = l.CodTercero ";
                        // Subquery b holds liquidation amounts whose concept is an output code of
                        // alias HELISACONBASE. Each amount is matched to the line of the same
                        // contract whose concept is the paired input code, and Base sums those
                        // amounts, or 0 when none match. The subquery applies the same three
                        // filters as the main WHERE. Its parameter names come from CrearParam on
                        // cmQuery, and later references use NombreParam.
                        cmQuery.CommandText += "LEFT JOIN (Select l2.Valor, a.codentrada, a.codsalida, l2.NumVinculacion from liquidacion_tcl l2 " +
                                               "inner join aliasnumerodet_th a on a.codaliasnumero = 'HELISACONBASE' and l2.codconcepto = a.codsalida" +
                                               "               INNER JOIN VinculacionDet_TPP vd2 on vd2.NumVinculacion = l2.NumVinculacion AND vd2.VinculacionDet = l2.VinculacionDet" +
                                               "              where l2.CodNomina LIKE " + Motor.CrearParam(cmQuery, "Liquidacion") + "" +
                                               "              AND EXISTS (" +
                                               "                   SELECT 'X' FROM EsquemaGrupoDet_TCL eg, GrupoProcedenciaDet_TCL gp" +
                                               "                   WHERE eg.CodEsquema = vd2.CodEsquema" +
                                               "                   And eg.CodEsquemaGrupo =" + Motor.CrearParam(cmQuery, "Esquemas") + "" +
                                               "                  AND gp.CodProcedencia = l2.CodProcedencia" +
                                                   "                   AND gp.CodGrupoProcedencia =" + Motor.CrearParam(cmQuery, "Procedencias") + " )) b ON b.numvinculacion = l.numvinculacion and b.codentrada = l.codconcepto ";
                        // Keeps only concept types I, D, F, A and P from payrolls whose code
                        // starts with vano and that have a debit account, and only when the
                        // contract's scheme and the line's origin belong to the groups given in
                        // parameters 2 and 3.
                        cmQuery.CommandText += "WHERE ";
                        cmQuery.CommandText += "    l.TipoConcepto IN ('I','D','F','A','P')" +
                                                " AND l.CodNomina LIKE " + Motor.NombreParam("Liquidacion") + " " +
                                                "AND l.ctadebito IS NOT NULL " +
                                                "AND EXISTS (" +
                                                "  SELECT 'X' FROM EsquemaGrupoDet_TCL eg, GrupoProcedenciaDet_TCL gp" +
                                                "  WHERE " +
                                                "  eg.CodEsquema = vd.CodEsquema" +
                                                "  And eg.CodEsquemaGrupo =" + Motor.NombreParam("Esquemas") + " " +
                                                "  AND gp.CodProcedencia = l.CodProcedencia" +
                                              " AND gp.CodGrupoProcedencia =" + Motor.NombreParam("Procedencias") +  " ) ";
                        // The grouping repeats the date and cost-center expressions exactly as
                        // selected, so one output line covers one date, account, concept, cost
                        // center, third party and employee contract.
                        cmQuery.CommandText += "GROUP BY ";
                        cmQuery.CommandText += "Case when '" + psCorteFinMes + "' = 'C' then " + Motor.Sql.Last_day(Motor.Sql.Fecha2("'" + vano + "01'")) + " else l.FechaNomina end, ";
                        cmQuery.CommandText += "l.Ctadebito, ";
                        cmQuery.CommandText += "c.Concepto," + Motor.Sql.SubStr("cc.codalterno", 1, Motor.LeerConfiguracion(6902, "0")) + ", ";
                        cmQuery.CommandText += " l.CODCONCEPTO,l.TipoConcepto, T.NIT, E.NUMDOCUMENTO,T.DV,T.TERCERO,e.EMPLEADO,l.CODEMPLEADO,l.NumVinculacion";


                        // UNION ALL keeps every row of both halves, so a group that has both a
                        // debit and a credit account produces two output lines.
                        cmQuery.CommandText += " UNION ALL";
                        cmQuery.CommandText += " SELECT " + Motor.Sql.Owner() + "CONFIGURACION_FRH(6901) TipoDoc," + vano + " as NumDoc, " +
                                               "Case when '" + psCorteFinMes + "' = 'C' then " + Motor.Sql.Last_day(Motor.Sql.Fecha2("'" + vano + "01'")) + " else l.FechaNomina end as Fecha, " +
                                                "l.ctacredito as Cuenta, " +
                                                "c.Concepto, " + Motor.Sql.SubStr("cc.codalterno", 1, Motor.LeerConfiguracion(6902, "0")) + " centrocosto,  " +
                                                "SUM(CASE WHEN l.valor < 0 THEN l.Valor * ( -1 ) ELSE l.Valor END ) Valor, " +
                                                "CASE WHEN SUM(l.valor) < 0 THEN 'D' ELSE 'C' END CuentaTipo, " +
                                                "CASE WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONINGINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'I' THEN " + Motor.Sql.ConvChar("T.NIT") +
                                                    "\t\t WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONDEDINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto in ('D', 'F') THEN " + Motor.Sql.ConvChar("e.numdocumento") +
                                                    "\t\t WHEN l.TipoConcepto in ('A','P', 'I', 'F') THEN " + Motor.Sql.ConvChar("e.numdocumento") +
                                                    "\t\t WHEN l.TipoConcepto = 'D' THEN " + Motor.Sql.ConvChar("T.NIT") + " END idtercero, " +
                                        " CASE WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONINGINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'I' THEN T.DV \t" +
                                            "  WHEN NOT EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONDEDINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'D' THEN T.DV " +
                                        " END dv, " +
                                        " CASE WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONINGINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto = 'I' THEN T.TERCERO \t\t" +
                                        " WHEN EXISTS(Select cc.CODCONCEPTO from COLECCIONCONCEPTO_TCL cc where cc.CODCOLECCION = 'CONDEDINTHELISA' and cc.CODCONCEPTO = l.CODCONCEPTO) and l.TipoConcepto in ('D', 'F') THEN " + Motor.Sql.Capitalizar("e.EMPLEADO") +
                                            "\t\t WHEN l.TipoConcepto = 'D' THEN T.TERCERO " +
                                            "\t\t WHEN l.TipoConcepto in ('A','P', 'I', 'F') THEN " + Motor.Sql.Capitalizar("e.EMPLEADO") + " END tercero, " +
                                        "SUM(" + Motor.Sql.SiNulo("b.Valor", "0") + ") Base, " +
                                        "l.CODEMPLEADO as CodEmpleado, " +
                                        "l.NumVinculacion, " +
                                        " CASE WHEN l.TIPOCONCEPTO LIKE 'I%' THEN 1  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'D%' THEN 2  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'F%' THEN 3  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'A%' THEN 4  \t" +
                                        "    WHEN l.TIPOCONCEPTO LIKE 'P%' THEN 5 ELSE 6 END as TipoConcepto " +
                                            "FROM ";

                        cmQuery.CommandText += "ProcesoLiquidacion_TCL pl ";
                        cmQuery.CommandText += "INNER JOIN LiquidacionBase_TCL lb on pl.CodNomina = lb.CodNomina ";
                        cmQuery.CommandText += "INNER JOIN VinculacionDet_TPP vd on vd.NumVinculacion = lb.NumVinculacion ";
                        cmQuery.CommandText += "       AND vd.VinculacionDet = lb.VinculacionDet ";
                        cmQuery.CommandText += "INNER JOIN VinculacionCargoEmpresa_VIPP vc on vc.NumVinculacion = vd.NumVinculacion ";
                        cmQuery.CommandText += "        AND vc.VinculacionDet = vd.VinculacionDet ";
                        cmQuery.CommandText += "INNER JOIN Liquidacion_TCL l on l.CodNomina = lb.CodNomina and l.NumVinculacion = lb.NumVinculacion ";
                        cmQuery.CommandText += "INNER JOIN CentroCosto_tpp cc on cc.CodCentroCosto = Case when vd.codencargo is null then vd.codcentrocosto else vd.codcentrocostoencargo end ";
                        cmQuery.CommandText += "inner join Concepto_tcl c on c.CodConcepto = l.codconcepto ";
                        cmQuery.CommandText += "INNER JOIN EMPLEADO_VIPP E ON E.CODEMPLEADO = L.CODEMPLEADO ";
                        cmQuery.CommandText += "LEFT JOIN Terceros_TCL t ON t.CodTercero = l.CodTercero ";
                        cmQuery.CommandText += "LEFT JOIN (Select l2.Valor, a.codentrada, a.codsalida, l2.NumVinculacion from liquidacion_tcl l2 " +
                                               "inner join aliasnumerodet_th a on a.codaliasnumero = 'HELISACONBASE' and l2.codconcepto = a.codsalida" +
                                               "               INNER JOIN VinculacionDet_TPP vd2 on vd2.NumVinculacion = l2.NumVinculacion AND vd2.VinculacionDet = l2.VinculacionDet" +
                                               "              where l2.CodNomina LIKE " + Motor.NombreParam("Liquidacion") + "" +
                                               "              AND EXISTS (" +
                                               "                   SELECT 'X' FROM EsquemaGrupoDet_TCL eg, GrupoProcedenciaDet_TCL gp" +
                                               "                   WHERE eg.CodEsquema = vd2.CodEsquema" +
                                               "                   And eg.CodEsquemaGrupo =" + Motor.NombreParam("Esquemas") + "" +
                                               "                  AND gp.CodProcedencia = l2.CodProcedencia" +
                                                   "                   AND gp.CodGrupoProcedencia =" + Motor.NombreParam("Procedencias") + " )) b ON b.numvinculacion = l.numvinculacion and b.codentrada = l.codconcepto ";
                        cmQuery.CommandText += "WHERE ";
                        // Applies the same filters as the debit half but requires a credit
                        // account; l.CodNomina = lb.CodNomina repeats the join condition.
                        cmQuery.CommandText += "    l.TipoConcepto IN ('I','D','F','A','P')" +
                            " AND l.CodNomina = lb.CodNomina " +
                                               "AND l.CodNomina LIKE " + Motor.NombreParam("Liquidacion") + " " +
                                               "AND l.ctacredito IS NOT NULL " +
                                               "AND EXISTS ( " +
                                                " SELECT 'X' FROM EsquemaGrupoDet_TCL eg, GrupoProcedenciaDet_TCL gp " +
                                                " WHERE " +
                                                " eg.CodEsquema = vd.CodEsquema " +
                                                 " And eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") +
                                            " AND gp.CodProcedencia = l.CodProcedencia " +
                                            "AND gp.CodGrupoProcedencia = " + Motor.NombreParam("Procedencias") + " ) ";
                        cmQuery.CommandText += "GROUP BY ";
                        cmQuery.CommandText += "Case when '" + psCorteFinMes + "' = 'C' then " + Motor.Sql.Last_day(Motor.Sql.Fecha2("'" + vano + "01'")) + " else l.FechaNomina end, ";
                        cmQuery.CommandText += "l.ctacredito, ";
                        cmQuery.CommandText += "c.Concepto," + Motor.Sql.SubStr("cc.codalterno", 1, Motor.LeerConfiguracion(6902, "0")) + ", ";
                        cmQuery.CommandText += " l.CODCONCEPTO,l.TipoConcepto, T.NIT, E.NUMDOCUMENTO,T.DV,T.TERCERO,e.EMPLEADO,l.CODEMPLEADO,l.NumVinculacion";
                        // The order applies to the combined result: by employee code, then by the
                        // rank column, where I=1, D=2, F=3, A=4 and P=5. The rank column is never
                        // written to the file.
                        cmQuery.CommandText += " ORDER BY CodEmpleado, TipoConcepto ASC";

                        // Payroll codes are matched by prefix, vano plus %. With flag C and a
                        // six-digit vano, every payroll code starting with those six digits is
                        // included.
                        Motor.ValorParam(cmQuery, "Liquidacion", vano + "%");
                        // Values are bound only after the whole text is built. Parameters 2 and 3
                        // are passed as returned, which is a string unless their TipoDato is F.
                        Motor.ValorParam(cmQuery, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmQuery, "Procedencias", ResultadoParametro(3));

                        using (IDataReader dr = cmQuery.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                nFila++;

                                // Progress is reported at row 1 and then at every multiple of 500
                                // (500, 1000, ...), not on every row.
                                if (nFila == 1 || nFila % 500 == 0)
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + nFila.ToString());

                                sbLinea.Clear();
                                // Columns 0 to 11 are written in query order, and the date is
                                // reformatted as day/month/year. Text that DateTime.Parse cannot
                                // read throws, and the request ends in Error.
                                sbLinea.Append((dr.GetValue(0) == null ? "" : dr.GetValue(0).ToString()) + psSeparadorCampos);
                                sbLinea.Append((dr.GetValue(1) == null ? "" : dr.GetValue(1).ToString()) + psSeparadorCampos);
                                sbLinea.Append(DateTime.Parse(dr.GetValue(2).ToString()).ToString("dd/MM/yyyy") + psSeparadorCampos);
                                sbLinea.Append((dr.GetValue(3) == null ? "" : dr.GetValue(3).ToString()) + psSeparadorCampos);

                                sbLinea.Append(dr.GetValue(4).ToString() + psSeparadorCampos);
                                sbLinea.Append(dr.GetValue(5).ToString() + psSeparadorCampos);

                                // Valor is already non-negative from the query; Truncate drops the
                                // decimals without rounding, so 1234.99 becomes 1234.
                                sbLinea.Append(Math.Truncate(decimal.Parse(dr.GetValue(6).ToString())).ToString() + psSeparadorCampos);


                                sbLinea.Append(dr.GetValue(7).ToString() + psSeparadorCampos);

                                sbLinea.Append((dr.GetValue(8) == null ? "" : dr.GetValue(8).ToString()) + psSeparadorCampos);
                                sbLinea.Append((dr.GetValue(9) == null ? "" : dr.GetValue(9).ToString()) + psSeparadorCampos);


                                sbLinea.Append(dr.GetValue(10).ToString() + psSeparadorCampos);


                                // Base is truncated the same way and is 0 when no HELISACONBASE
                                // amount matched.
                                sbLinea.Append(Math.Truncate(decimal.Parse(dr.GetValue(11).ToString())).ToString() + psSeparadorCampos);

                                // The payroll code parameter fills the Clase Movimiento column. It
                                // is followed by columns 12 and 13, the employee code and the
                                // contract number.
                                sbLinea.Append(psCodNomina);
                                sbLinea.Append(psSeparadorCampos + dr.GetValue(12).ToString());
                                sbLinea.Append(psSeparadorCampos + dr.GetValue(13).ToString());

                                if (bCterEspeciales)
                                    sbLinea = this.prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                                // The reader is passed to GenerarNodoGuia while positioned on the
                                // current row, before that row's line is written.
                                this.prcHerramientas.GenerarNodoGuia(dr);
                                this.prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                            }
                        }
                    }



                    // After the last row the steps run in order: finish the file, insert it as TXT
                    // with the same bArchivoBase flag used when starting it, and only then mark
                    // the request Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");
                    this.prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");
                    this.prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere, from parameter parsing through the query to the file insert,
                // is logged here. The request is then set to Error with the full exception text.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes the connection field if it is still open when the method ends, on both
                // the success and error paths.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar. It stores the parameter XML, the request id and both flags,
        /// builds a new PeticionBD and marks the request as in process.
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion,
                           bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);

            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        /// <summary>
        /// Reads parameter iIndex, counted from zero, from the stored XML: the first
        /// PeticionReporte element, its Params node, then the Param at that index. TipoDato F
        /// returns a DateTime; any other type returns the Valor text as a string.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {

            XmlDocument doc = new XmlDocument();
            Object _Valor;
            string _TipoDato;
            decimal _Cod;
            // The XML is parsed again on each call; Ejecutar calls this method five times.
            doc.LoadXml(sParamXML);
            XmlNode Parametros = doc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode NodoParam = Parametros.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be numeric text or Decimal.Parse throws. An iIndex past the last Param
            // leaves NodoParam null, and this lookup then fails.
            _Cod = Decimal.Parse(NodoParam.SelectSingleNode("Cod").InnerText);
            _TipoDato = NodoParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // A date Valor that is not in yyyy/MM/dd form makes ParseExact throw a
            // FormatException.
            if (_TipoDato == "F")
                _Valor = DateTime.ParseExact(NodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                _Valor = NodoParam.SelectSingleNode("Valor").InnerText.ToString();

            return _Valor;

        }
    }
}
