/*
 * Builds a comma-delimited flat file with one line per row of the severance tables (Cesantia_TCL,
 * CesantiaDet_TCL) joined to employee, hiring, city and company data, and picks the line layout
 * from a numeric option. Callers must call Inicializar before Ejecutar: Inicializar stores the
 * request XML, the request code and the two flags, and Ejecutar reads its filters back from that
 * XML by position through ResultadoParametro. Ejecutar opens a connection, streams the query
 * result and formats each row. It passes each line to HerramientasReportes and then stores the
 * finished file against the request. PeticionBD records progress, completion or the exception text
 * as the request's status.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System.Xml;
using EVROLIN.HG.Comun;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Each instance serves one request, because CodPeticion, both flags and sParamXML are instance
    /// fields that Inicializar writes and Ejecutar reads.
    /// </summary>
    public class CesantiasArchivoV2 : BaseBD, IArchivosPLanos
    {
        HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can see the connection that the using
        /// statement assigns.
        /// </summary>
        private IDbConnection cnBD;
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        /// <summary>
        /// Used only for the AliasNumero lookup that turns the stored document type into its output
        /// code.
        /// </summary>
        private UtilRptBD Util;

        /// <summary>
        /// Request whose status every CambiarEstado call updates. It stays 0 until Inicializar
        /// runs.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, every built line is passed through ReemplazarCaracteresEspeciales before it
        /// is written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged both when the file is started and when it is stored.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Stays empty until Inicializar runs, so any ResultadoParametro call before that fails in
        /// LoadXml and lands in the catch.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Creates the helpers with the engine from the base class. No connection opens here;
        /// Ejecutar opens one per run.
        /// </summary>
        public CesantiasArchivoV2(Motor MotorBD) : base (MotorBD) 
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        /// <summary>
        /// Object-parameter overload whose shape fits thread-start style callbacks. The argument is
        /// ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation for the request stored by Inicializar. Any exception is
        /// recorded as the request's Error status with the full exception text rather than
        /// rethrown.
        /// </summary>
        public void Ejecutar()
        {
            string sTipoReporte = "CesantiasArchivo";
            string sNombreArchivo = "CesantiasArchivo";
            // Joins every field within a line. Options 1 to 4 put no delimiter after the last
            // field; option 5 does.
            string sDelimitador = ",";
            StringBuilder sbArchivo;

            // Parameter 5 of the request XML overwrites this before it is used.
            int iOpcion = 0;
            // Counts rows read. It only drives progress messages and is not written to the file.
            decimal dTotalRegsArchivo;
            dTotalRegsArchivo = 0;

            // These three are recomputed for every row before the line is built, so no value
            // carries over from a previous row.
            string sFechaRetiro = "";
            string sFechaLimMax = "";
            string sMes = "";

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Must run before any line is written, including the error line that
                    // ErrorControlado writes for an unknown option.
                    prcHerramientas.inicializarGeneracionArchivo(sTipoReporte, sNombreArchivo, bArchivoBase);

                    // The sixth Param node selects the layout. Text that is not an integer throws
                    // FormatException, which ends the run in the catch with Error status.
                    iOpcion = int.Parse(ResultadoParametro(5).ToString());

                    // Only options 1 to 5 have layouts. Any other value skips the query and leaves
                    // a one-line message as the file's content.
                    if (iOpcion == 1 || iOpcion == 2 || iOpcion == 3 || iOpcion == 4 || iOpcion == 5)
                    {
                        using (IDbCommand cmdArchivo = Motor.CrearCommand(cnBD))
                        {
                            // The loop reads columns by ordinal, so the select list order is
                            // binding: 0 document type, 1 document number, 2–5 surnames and names,
                            // 6 department, 7 city, 8 Basico, 9 payroll entry date, 10 company
                            // NIT, 11 CodNomina, 12 Base, 13 Aporte, 14 FechaRetiro, 15 Estado, 16
                            // Consolidadas, 17 Aplicadas, 18 Ajuste, 19 SignoAjuste, 20 check
                            // digit, 21 company entry date, 22 Continuidad, 23 the configuration
                            // subquery value. The Exists clause keeps only rows whose hiring
                            // scheme belongs to the requested scheme group.
                            cmdArchivo.CommandText = " Select e.CodTipoDocumento, e.NumDocumento, e.Apellido1, e.Apellido2, e.Nombre1, e.Nombre2, c.CodDepartamento, c.CodCiudad, vd.Basico, v.FechaIngresoNomina, ep.NitEmpresa, Cs.CodNomina, Csd.Base, Csd.Aporte, CsD.FechaRetiro, CsD.Estado, CsD.Consolidadas, CsD.Aplicadas, CsD.Ajuste, CsD.SignoAjuste, ep.DigitoVerificacion, v.FechaIngresoEmpresa, v.Continuidad, (SELECT configuracion FROM configuracion_th WHERE codconfiguracion = '6460') AS CodCobis" +
                                                     " from Cesantia_TCL Cs, CesantiaDet_TCL CsD, Empleado_TPP e, Vinculacion_TPP v, VinculacionDet_TPP vd, Ciudad_TH c, Empresa_TPP ep" +
                                                     " Where CsD.CodNomina=Cs.CodNomina and CsD.CodFondo=Cs.CodFondo and CsD.TipoProceso=Cs.TipoProceso and CsD.Procedencias=Cs.Procedencias" +
                                                     " And v.NumVinculacion=CsD.NumVinculacion And vd.NumVinculacion=CsD.NumVinculacion And vd.VinculacionDet=CsD.VinculacionDet" +
                                                     " And e.CodEmpleado=v.CodEmpleado And c.CodCiudad=vd.CodCiudadUbicacionLaboral And ep.CodEmpresa=1" +
                                                     " and Cs.CodNomina=" + Motor.CrearParam(cmdArchivo, "Liquidacion") +
                                                     " and Cs.CodFondo=" + Motor.CrearParam(cmdArchivo, "CodFondo") +
                                                     " and Cs.TipoProceso=" + Motor.CrearParam(cmdArchivo, "TipoProceso") +
                                                     " and Cs.Procedencias=" + Motor.CrearParam(cmdArchivo, "Procedencias") +
                                                     " and Exists(" +
                                                     "  Select 'X' From EsquemaGrupoDet_TCL e " +
                                                     " Where e.CodEsquema = vd.CodEsquema " +
                                                     " and e.CodEsquemaGrupo=" + Motor.CrearParam(cmdArchivo, "Esquemas") +
                                                     " )";

                            // Values bind by parameter name, so binding order need not match
                            // placeholder order. XML positions 0 to 4 map to payroll, fund,
                            // process type, scheme group and origins; note that 3 is Esquemas and
                            // 4 is Procedencias.
                            Motor.ValorParam(cmdArchivo, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmdArchivo, "CodFondo", ResultadoParametro(1));
                            Motor.ValorParam(cmdArchivo, "TipoProceso", ResultadoParametro(2));
                            Motor.ValorParam(cmdArchivo, "Esquemas", ResultadoParametro(3));
                            Motor.ValorParam(cmdArchivo, "Procedencias", ResultadoParametro(4));

                            using (IDataReader dr = cmdArchivo.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // The status is written on row 1 and then on every 500th row
                                    // (500, 1000, 1500 …), which limits status writes on large
                                    // results.
                                    dTotalRegsArchivo = dTotalRegsArchivo + 1;
                                    if (dTotalRegsArchivo == 1 || dTotalRegsArchivo % 500 == 0)
                                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + dTotalRegsArchivo.ToString());

                                    // Continuidad is read with GetString, so a null value there
                                    // throws and ends the run as Error. Only a value of "N" can
                                    // yield a limit date.
                                    if (dr.GetString(22) == "N")
                                    {
                                        // The first four characters of CodNomina are compared with
                                        // the company entry year, and the next two with its month
                                        // (below). The date is kept in MM/dd/yyyy only when both
                                        // match; otherwise the field is blanks.
                                        if (int.Parse(Funcion.Substr(dr.GetValue(11).ToString(), 1, 4)) == DateTime.Parse(dr.GetValue(21).ToString()).Year)
                                        {
                                            if (int.Parse(Funcion.Substr(dr.GetValue(11).ToString(), 5, 2)) == DateTime.Parse(dr.GetValue(21).ToString()).Month)
                                                sFechaLimMax = DateTime.Parse(dr.GetValue(21).ToString()).ToString("MM/dd/yyyy");
                                            else
                                                sFechaLimMax = Funcion.LPad(" ", 10, ' ');
                                        }
                                        else
                                            sFechaLimMax = Funcion.LPad(" ", 10, ' ');
                                    }
                                    else
                                        sFechaLimMax = Funcion.LPad(" ", 10, ' ');

                                    // A null retirement date becomes a blank field of width 10 so
                                    // that the column keeps its position in every layout.
                                    if (!dr.IsDBNull(14))
                                        sFechaRetiro = DateTime.Parse(dr.GetValue(14).ToString()).ToString("MM/dd/yyyy");
                                    else
                                        sFechaRetiro = Funcion.LPad(" ", 10, ' ');

                                    // The month comes from characters 5–6 of CodNomina, not from
                                    // any date column.
                                    sMes = Funcion.Substr(dr.GetValue(11).ToString(), 5, 2);
                                    // When TipoProceso is "2" the month is written as "13". A
                                    // parameter of type F comes back as a DateTime and never
                                    // equals "2".
                                    if (ResultadoParametro(2).Equals("2"))
                                        sMes = "13";

                                    // Basico goes through its string form and is then truncated
                                    // toward zero. For example, 1234.56 becomes 1234 and -7.9
                                    // becomes -7.
                                    decimal dValor = decimal.Parse(dr.GetValue(8).ToString());
                                    dValor = decimal.Truncate(dValor);

                                    // A new builder per row, because each line is written and then
                                    // discarded.
                                    sbArchivo = new StringBuilder();


                                    // Option 1 is the only layout that splits the payroll entry
                                    // date into three delimited fields.
                                    if (iOpcion == 1)
                                    {
                                        // The NIT and check digit are joined before padding, so
                                        // the width of 14 applies to the combined string.
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(10).ToString() + dr.GetValue(20).ToString(), 14, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(1).ToString(), 11, '0') + sDelimitador);
                                        // The stored document type is mapped through the
                                        // CESANTIPODOC alias list before being padded to 2.
                                        sbArchivo.Append(Funcion.RPad(Util.AliasNumero("CESANTIPODOC", dr.GetValue(0).ToString(), " "), 2, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(2).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(3).ToString(), 25, ' ') + sDelimitador);
                                        // The first and second names are trimmed separately and
                                        // joined with one space. An empty second name leaves a
                                        // trailing space, which the padding then absorbs.
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim(), 64, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(6).ToString(), 2, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(7).ToString(), -3) + sDelimitador);
                                        // In options 1 and 2, Basico, Base and Aporte are padded
                                        // with spaces. Options 3 to 5 use zeros instead.
                                        sbArchivo.Append(Funcion.LPad(dValor.ToString(), 12, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(12).ToString(), 12, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(13).ToString(), 12, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(11).ToString(), 1, 4) + sDelimitador);
                                        sbArchivo.Append(sMes + sDelimitador);
                                        // The date is written as three fields, "MM/", "dd/" and
                                        // "yyyy", each followed by the delimiter, so the slash and
                                        // the comma both appear.
                                        sbArchivo.Append(Funcion.LPad(DateTime.Parse(dr.GetValue(9).ToString()).ToString("MM"), 2, '0') + "/" + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(DateTime.Parse(dr.GetValue(9).ToString()).ToString("dd"), 2, '0') + "/" + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(DateTime.Parse(dr.GetValue(9).ToString()).ToString("yyyy"), 4, '0') + sDelimitador);
                                        sbArchivo.Append(sFechaRetiro + sDelimitador);
                                        // GetValue returns DBNull for a null Estado, and its text
                                        // form is empty, so the field is empty rather than an
                                        // error.
                                        sbArchivo.Append(dr.GetValue(15)?.ToString() + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(16).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(17).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(18).ToString(), 12, '0') + sDelimitador);
                                        // In options 1 to 4 the adjustment sign ends the line with
                                        // no delimiter after it.
                                        sbArchivo.Append(dr.GetValue(19));

                                    }
                                    // Option 2 matches option 1 except that the payroll entry date
                                    // is one MM/dd/yyyy field.
                                    if (iOpcion == 2)
                                    {
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(10).ToString() + dr.GetValue(20).ToString(), 14, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(1).ToString(), 11, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(Util.AliasNumero("CESANTIPODOC", dr.GetValue(0).ToString(), " "), 2, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(2).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(3).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim(), 64, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(6).ToString(), 2, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(7).ToString(), -3) + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dValor.ToString(), 12, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(12).ToString(), 12, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(13).ToString(), 12, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(11).ToString(), 1, 4) + sDelimitador);
                                        sbArchivo.Append(sMes + sDelimitador);
                                        sbArchivo.Append(DateTime.Parse(dr.GetValue(9).ToString()).ToString("MM/dd/yyyy") + sDelimitador);
                                        sbArchivo.Append(sFechaRetiro + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(15)?.ToString() + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(16).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(17).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(18).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(19));


                                    }
                                    // Option 3 matches option 2 except that the three amounts are
                                    // zero-padded.
                                    if (iOpcion == 3)
                                    {
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(10).ToString() + dr.GetValue(20).ToString(), 14, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(1).ToString(), 11, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(Util.AliasNumero("CESANTIPODOC", dr.GetValue(0).ToString(), " "), 2, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(2).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(3).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim(), 64, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(6).ToString(), 2, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(7).ToString(), -3) + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dValor.ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(12).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(13).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(11).ToString(), 1, 4) + sDelimitador);
                                        sbArchivo.Append(sMes + sDelimitador);
                                        sbArchivo.Append(DateTime.Parse(dr.GetValue(9).ToString()).ToString("MM/dd/yyyy") + sDelimitador);
                                        sbArchivo.Append(sFechaRetiro + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(15)?.ToString() + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(16).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(17).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(18).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(19));

                                    }
                                    // Option 4 matches option 3 but writes the limit date computed
                                    // above in place of the payroll entry date. This is the only
                                    // layout that uses sFechaLimMax.
                                    if (iOpcion == 4)
                                    {
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(10).ToString() + dr.GetValue(20).ToString(), 14, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(1).ToString(), 11, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(Util.AliasNumero("CESANTIPODOC", dr.GetValue(0).ToString(), " "), 2, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(2).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(3).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim(), 64, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(6).ToString(), 2, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(7).ToString(), -3) + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dValor.ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(12).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(13).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(11).ToString(), 1, 4) + sDelimitador);
                                        sbArchivo.Append(sMes + sDelimitador);
                                        sbArchivo.Append(sFechaLimMax + sDelimitador);
                                        sbArchivo.Append(sFechaRetiro + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(15)?.ToString() + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(16).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(17).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(18).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(19));

                                    }
                                    // Option 5 widens the NIT and the document number to 15, adds
                                    // the delimiter after the sign, and appends column 23 as a
                                    // final field with its own trailing delimiter.
                                    if (iOpcion == 5)
                                    {
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(10).ToString()  + dr.GetValue(20).ToString(), 15, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(1).ToString(), 15, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(Util.AliasNumero("CESANTIPODOC", dr.GetValue(0).ToString(), " "), 2, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(2).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(3).ToString(), 25, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.RPad(dr.GetValue(4).ToString().Trim() + " " + dr.GetValue(5).ToString().Trim(), 64, ' ') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(6).ToString(), 2, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(7).ToString(), -3) + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dValor.ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(12).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(13).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.Substr(dr.GetValue(11).ToString(), 1, 4) + sDelimitador);
                                        sbArchivo.Append(sMes + sDelimitador);
                                        sbArchivo.Append(DateTime.Parse(dr.GetValue(9).ToString()).ToString("MM/dd/yyyy") + sDelimitador);
                                        sbArchivo.Append(sFechaRetiro + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(15)?.ToString() + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(16).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(17).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(Funcion.LPad(dr.GetValue(18).ToString(), 12, '0') + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(19).ToString() + sDelimitador);
                                        sbArchivo.Append(dr.GetValue(23).ToString() + sDelimitador); // Código COBIS

                                    }


                                    // Replacement returns a builder that takes the place of the
                                    // current one, so it must happen before the line is written.
                                    if (bCterEspeciales) sbArchivo = prcHerramientas.ReemplazarCaracteresEspeciales(sbArchivo);

                                    // GenerarNodoGuia receives the reader while it still points at
                                    // the current row, so it must run before the next Read.
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(sbArchivo, true, false);
                                }
                            }
                        }
                    } else
                        ErrorControlado("La estructura generada no se encuentra. Consulte con su proveedor de programa");
   
                    // Reached after both the normal loop and the unknown-option branch, so an
                    // unknown option still ends with the file stored and a Terminado status.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    // The file must be closed before it can be inserted below.
                    prcHerramientas.TerminarGeneracionArchivo();

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    // Stores the generated file against the request with type TXT.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);

                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception e)
            {
                // The exception goes to the shared handler first and is then recorded as the
                // request's status. No partial file is stored on this path.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The using block has already disposed the connection on normal exit. This close
                // only acts if it is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Writes the message as a line of the current file. It relies on
        /// inicializarGeneracionArchivo having already run.
        /// </summary>
        public void ErrorControlado(string Mensaje)
        {
            StringBuilder sArchivoLinea = new StringBuilder(Mensaje);
            prcHerramientas.EscribirLinea(sArchivoLinea, true, false);
        }

        /// <summary>
        /// Must be called before Ejecutar. It stores the request XML, the request code and both
        /// flags, and it sets the request to "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // Replaces the PeticionBD made in the constructor with a new one on the same engine.
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Reparses sParamXML on every call and returns the Valor of the Param at position iIndex
        /// under PeticionReporte/Params. When there are fewer Param nodes than the index requires,
        /// the lookup yields null and the next access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal iCod;
            object xValor;
            string sTipoDato;

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sParamXML);

            XmlNode xnPeticionReporte = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode xnParam = xnPeticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            // Cod must parse as a decimal or the call throws, even though only Valor is returned.
            iCod = decimal.Parse(xnParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = xnParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F values must be written exactly as yyyy/MM/dd and come back as DateTime. Every
            // other type comes back as the raw text.
            if (sTipoDato == "F")
                xValor = DateTime.ParseExact(xnParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                xValor = xnParam.SelectSingleNode("Valor").InnerText.ToString();


            return xValor;
        }

    }
}
