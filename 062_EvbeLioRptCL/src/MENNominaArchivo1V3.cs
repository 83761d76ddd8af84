/*
 * Builds a semicolon-separated flat payroll file for one report request: a header line, then one
 * detail line per grouped liquidation row, then one line per stored overtime row. Inicializar must
 * run first, because it stores the request XML, the request code and the special-character and
 * base-file flags that Ejecutar reads. ResultadoParametro re-parses that XML each time it is
 * called and returns a parameter by position (year, month, scheme group). Ejecutar opens one
 * connection, hands each formatted line to HerramientasReportes, and keeps one running row counter
 * across both data queries. It writes that count over the header placeholder and moves the request
 * through the Proceso, Terminado or Error states via PeticionBD.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System.Linq;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Implements IArchivosPLanos on top of BaseBD; the Motor given to the base constructor
    /// supplies the connections, commands, parameters and configuration values used by every query
    /// here.
    /// </summary>
    public class MENNominaArchivo1V3 : BaseBD, IArchivosPLanos
    {
        private EVROLIN.HG.Proceso.HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still reach it
        /// and close it; each Ejecutar call assigns a new connection to it.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Created in the constructor and created again in Inicializar; every state change for
        /// request CodPeticion goes through this instance.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;

        /// <summary>
        /// Holds the request XML given to Inicializar; ResultadoParametro reloads it on every call
        /// instead of caching parsed values.
        /// </summary>
        private string sParamXML = "";
        /// <summary>
        /// Request code set by Inicializar; it is concatenated into the header query, passed to
        /// every CambiarEstado call and to InsertarArchivoPlano.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each line goes through ReemplazarCaracteresEspeciales before it is written,
        /// in all three loops.
        /// </summary>
        private Boolean bCterEspeciales;
        /// <summary>
        /// Passed both when the file generation starts and when the finished file is inserted.
        /// </summary>
        private Boolean bArchivoBase;

        public MENNominaArchivo1V3(Motor MotorBD)
            : base(MotorBD)
        {
            // All helpers share the same Motor, so they work against the same database engine as
            // the queries in Ejecutar.
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }

        //Ejecutar funcion dinamicamente
        public void Ejecutar(object o)
        {
            // The object argument is ignored; the overload only gives Ejecutar a signature that
            // fits delegates taking one object.
            Ejecutar();
        }

        /// <summary>
        /// Runs the whole generation. Any exception is caught, logged through UtilHG.EventoCatch
        /// and stored as the request's Error state, so this method does not rethrow.
        /// </summary>
        public void Ejecutar()
        {
            //Destino del archivo
            StringBuilder sTexDato = new StringBuilder();
            // Both the user and the file code passed to inicializarGeneracionArchivo are this same
            // literal.
            string sUsuario = "MENNominaArchivo1";
            string sCodArchivo = "MENNominaArchivo1";
            string sSeparador = ";";
            string sPeriodo;
            string sGrado;
            // Running count of data rows. It is not reset between the detail and overtime queries,
            // so its final value is the total written to the header.
            decimal iIdReg = 0;
            int anio1;
            int mes1;
            // Starting value only; the classification chain inside the detail loop assigns cod_pfv
            // again for every row.
            string cod_pfv = "4";
            DateTime dFechaCorte;
            long aux;
            aux = 0;

            try
            {
                // The using block disposes the connection at its end; the finally block below also
                // closes it if it is still open.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must come before any EscribirLinea call. It reads bArchivoBase, so
                    // Inicializar has to have run already.
                    prcHerramientas.inicializarGeneracionArchivo(sUsuario, sCodArchivo, bArchivoBase);

                    // Parameters 0 and 1 are read as year and month through ToString and
                    // int.Parse. A non-numeric value throws, and the catch block then marks the
                    // request as Error.
                    anio1 = int.Parse(ResultadoParametro(0).ToString());
                    mes1 = int.Parse(ResultadoParametro(1).ToString());
                    // Builds a LIKE pattern for CodNomina: the year, the month run through LPad to
                    // width 2 with '0', then '%'. Any CodNomina that starts with that year-month
                    // prefix matches.
                    sPeriodo = anio1.ToString() + Funcion.LPad(mes1.ToString(), 2, '0') + "%";

                    // Cut-off date is the last day of the chosen month; for example, a February in
                    // a leap year gives day 29 from DateTime.DaysInMonth.
                    dFechaCorte = new DateTime(anio1, mes1, DateTime.DaysInMonth(anio1, mes1));
                    // Read once from configuration key 5009 with "0" as default. Every detail and
                    // overtime line uses it, cut to at most 5 characters.
                    string n_e = Motor.LeerConfiguracion(5009, "0");
                    using (var comando = Motor.CrearCommand())
                    {
                        sTexDato = new StringBuilder();

                        // Header query: the name of company 1, the request code and the request
                        // date formatted DDMMYYYY. CodPeticion is concatenated into the text, and
                        // rownum = 1 lets Oracle return at most one row.
                        comando.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, \r\n                        pet.codpeticion, \r\n                        to_char(pet.fecha,'DDMMYYYY') \r\n                        from peticion_th pet\r\n                        where pet.codpeticion = " + CodPeticion + "and rownum = 1 group by pet.codpeticion, pet.fecha";
                        comando.Connection = cnBD;
                        using (var reader = comando.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The builder is emptied before each row so that text from an
                                // earlier row cannot leak into the line.
                                sTexDato.Remove(0, sTexDato.Length);
                                sTexDato.Append(reader.GetValue(0)?.ToString() + sSeparador);                //entidad
                                sTexDato.Append(reader.GetValue(1)?.ToString() + sSeparador);                //Peticion
                                sTexDato.Append(reader.GetValue(2)?.ToString() + sSeparador);                //fecha
                                // Six '|' characters are appended as the record-counter slot.
                                // After both data queries, SobreEscribir puts the real count here.
                                sTexDato.Append(Funcion.LPad("|", 6, '|')); //Contador de registros
                                //Reemplazar caracteres especiales si lo piden
                                if (bCterEspeciales)
                                    sTexDato = prcHerramientas.ReemplazarCaracteresEspeciales(sTexDato);
                                // Every loop calls GenerarNodoGuia with the current reader just
                                // before EscribirLinea, in the same order for all three line
                                // kinds.
                                prcHerramientas.GenerarNodoGuia(reader);
                                // Only the header call passes true for the second flag and keeps
                                // the long that EscribirLinea returns in aux. Detail and overtime
                                // lines pass false and 0L and ignore the result.
                                aux = prcHerramientas.EscribirLinea(sTexDato, true, true, aux);
                            }
                        }
                    }
                    // Detail query. The outer SELECT fixes the column positions that the loop
                    // reads by index: 0 CodDepartamento, 1 CodCiudad, 2 OrdenTerritorial, 3
                    // CodTipoDocumento, 4 NumDocumento, 5 CodCargoTipo, 6 CodCargoNivel, 8
                    // CodArea, 9 CodNivelContratacion, 10 Grado, 11 ColeccionAlias, 12 valor, 13
                    // CodSituacionLaboral, 14 CodAlterno, 15 Opciones, 16 tipoPadre, 17
                    // ClaseConcepto, 18 CostoAcumulado, 19 Cargo. Reordering columns breaks the
                    // positional reads.
                    using (var comando = Motor.CrearCommand(cnBD))
                    {
                        // The inner LIQUIDACION union has three branches. Opcion '1' matches
                        // concepts through CODCONCEPTOSGP, '2' through CODCONCEPTORP, and '0'
                        // takes concepts matched by neither (the NOT EXISTS). 'RI' values are
                        // negated before summing. CodArea becomes the Opcion number, or the
                        // VinculacionDet area when Opcion is 0. Only the latest VinculacionDet
                        // with TipoReg 1 or 2 and FechaIni on or before FechaCorte is joined.
                        // Concepts in collection MENTIPDEVEN get an empty ClaseConcepto, so their
                        // classes merge into one summed row.
                        comando.CommandText = "SELECT CodDepartamento,CodCiudad,OrdenTerritorial,CodTipoDocumento,NumDocumento,CodCargoTipo,CodCargoNivel, " +
        " 0 Ubicacion,CodArea,CodNivelContratacion,Grado,ColeccionAlias,SUM(Valor) AS valor, CodSituacionLaboral, " +
        " CodAlterno, Opciones, tipoPadre, CASE WHEN CostoAcumulado = 1 THEN '' ELSE ClaseConcepto END ClaseConcepto, CostoAcumulado, Cargo " +
        " FROM ( " +
        " SELECT CIUDAD_TH.CODDEPARTAMENTO, CIUDAD_TH.CODCIUDAD, EMPRESA_TPP.ORDENTERRITORIAL, " +
        " EMPLEADO_TPP.CODTIPODOCUMENTO, EMPLEADO_TPP.NUMDOCUMENTO, " +
        " CASE WHEN VINCULACIONCARGOEMPRESA_VIPP.CodCargoTipoEncargo IS NULL THEN VINCULACIONCARGOEMPRESA_VIPP.CodCargoTipo ELSE CodCargoTipoEncargo END CodCargoTipo, " +
        " CASE WHEN VINCULACIONCARGOEMPRESA_VIPP.CodCargoNivelEncargo IS NULL THEN VINCULACIONCARGOEMPRESA_VIPP.CodCargoNivel ELSE CodCargoNivelEncargo END CodCargoNivel, " +
        " 0 Ubicacion, " +
        " case when TO_NUMBER(LIQUIDACION.opcion)  = 0 then VINCULACIONDET_TPP.CodArea else TO_NUMBER(LIQUIDACION.opcion) end CodArea, " +
        " VINCULACIONDET_TPP.CodNivelContratacion, VINCULACIONDET_TPP.Grado, LIQUIDACION.ColeccionAlias, " +
        " SUM(LIQUIDACION.Valor) AS valor, VINCULACIONDET_TPP.CodSituacionLaboral, " +
        " DEPENDENCIA_TEO2.CodAlterno, DEPENDENCIATIPO_TEO.Opciones, " +
        " (SELECT dt2.opciones FROM dependenciatipo_teo dt2 " +
        " WHERE dt2.coddependenciatipo = (SELECT coddependenciatipo FROM dependencia_teo d3 WHERE coddependencia = DEPENDENCIA_TEO.codpadre) " +
        " ) tipoPadre, " +
        " LIQUIDACION.ClaseConcepto, " +
        " (select case when count(1)>0 then '1' else '0' end from coleccionconcepto_tcl cc " +
        " where codcoleccion = 'MENTIPDEVEN' and cc.codconcepto = LIQUIDACION.codconcepto " +
        " ) CostoAcumulado, " +
        " CASE WHEN VINCULACIONCARGOEMPRESA_VIPP.CodEncargo IS NULL THEN VINCULACIONCARGOEMPRESA_VIPP.CodCargoEmpresa " +
        " ELSE VINCULACIONCARGOEMPRESA_VIPP.CodEncargo END Cargo, " +
        " LIQUIDACION.ValorBase " +
        " FROM EMPLEADO_TPP " +
        " INNER JOIN VINCULACION_TPP ON VINCULACION_TPP.CODEMPLEADO = EMPLEADO_TPP.CODEMPLEADO " +
        " INNER JOIN VINCULACIONDET_TPP ON VINCULACIONDET_TPP.NUMVINCULACION = VINCULACION_TPP.NUMVINCULACION " +
        " INNER JOIN VINCULACIONCARGOEMPRESA_VIPP ON VINCULACIONCARGOEMPRESA_VIPP.NumVinculacion = VINCULACIONDET_TPP.NumVinculacion AND " +
        " VINCULACIONCARGOEMPRESA_VIPP.VinculacionDet = VINCULACIONDET_TPP.VinculacionDet " +
        " INNER JOIN DEPENDENCIA_TEO ON DEPENDENCIA_TEO.CODDEPENDENCIA = VINCULACIONDET_TPP.CODDEPENDENCIA " +
        " INNER JOIN DEPENDENCIATIPO_TEO ON DEPENDENCIATIPO_TEO.CODDEPENDENCIATIPO = DEPENDENCIA_TEO.CODDEPENDENCIATIPO " +
        " INNER JOIN DEPENDENCIAGOBIERNAXTIPO_VREO ON DEPENDENCIAGOBIERNAXTIPO_VREO.CODDEPENDENCIA = DEPENDENCIA_TEO.CODDEPENDENCIA " +
        " INNER JOIN EMPRESA_TPP ON EMPRESA_TPP.CODEMPRESA = 1 " +
        " INNER JOIN CIUDAD_TH ON CIUDAD_TH.CODCIUDAD = EMPRESA_TPP.CODCIUDAD " +
        " LEFT JOIN DEPENDENCIA_TEO DEPENDENCIA_TEO2 ON DEPENDENCIA_TEO2.CODDEPENDENCIA = DEPENDENCIAGOBIERNAXTIPO_VREO.CODDEPENDENCIAGOBIERNA " +
        " INNER JOIN ( SELECT '1' Opcion, Vinculacion_TPP.CodEmpleado, " +
        " Liquidacion_TCL.NumVinculacion, liquidacion_tcl.vinculaciondet, Coleccion_TH.ColeccionAlias, " +
        " SUM( CASE Liquidacion_TCL.ClaseConcepto WHEN 'RI' THEN Liquidacion_TCL.Valor * ( -1 ) ELSE Liquidacion_TCL.Valor END ) Valor, " +
        " Liquidacion_TCL.ClaseConcepto, Liquidacion_TCL.codConcepto, SUM(Liquidacion_TCL.ValorBase) ValorBase " +
        " FROM Liquidacion_TCL " +
        " INNER JOIN Vinculacion_TPP ON Vinculacion_TPP.NUMVINCULACION = Liquidacion_TCL.NUMVINCULACION " +
        " INNER JOIN ColeccionConcepto_TCL ON ColeccionConcepto_TCL.CODCONCEPTO = Liquidacion_TCL.CODCONCEPTO " +
        " INNER JOIN Coleccion_TH ON Coleccion_TH.CODCOLECCION = ColeccionConcepto_TCL.CODCOLECCION " +
        " INNER JOIN EsquemaGrupoDet_TCL ON  EsquemaGrupoDet_TCL.CodEsquema = Liquidacion_TCL.CodEsquema " +
        " INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTOSGP = Liquidacion_TCL.CODCONCEPTO " +
        " WHERE Coleccion_TH.CODCOLECCION LIKE 'MNED06IN%' AND Coleccion_TH.ESGRUPO = 'N' " +
        " AND   EsquemaGrupoDet_TCL.CodEsquemaGrupo =  " + Motor.CrearParam(comando, "Esquemas") + " " +
        " AND   Liquidacion_TCL.CodNomina LIKE " + Motor.CrearParam(comando, "Periodo") + " " +
        " GROUP BY  Vinculacion_TPP.CodEmpleado, Liquidacion_TCL.NumVinculacion, liquidacion_tcl.vinculaciondet,Liquidacion_TCL.ClaseConcepto, Coleccion_TH.ColeccionAlias, Liquidacion_TCL.codconcepto " +
        " union all " +
        " SELECT '2' Opcion,Vinculacion_TPP.CodEmpleado, " +
        " Liquidacion_TCL.NumVinculacion, liquidacion_tcl.vinculaciondet, Coleccion_TH.ColeccionAlias, " +
        " SUM( CASE Liquidacion_TCL.ClaseConcepto WHEN 'RI' THEN Liquidacion_TCL.Valor * ( -1 ) ELSE Liquidacion_TCL.Valor END ) Valor, " +
        " Liquidacion_TCL.ClaseConcepto, Liquidacion_TCL.codConcepto, SUM(Liquidacion_TCL.ValorBase) ValorBase " +
        " FROM Liquidacion_TCL " +
        " INNER JOIN Vinculacion_TPP ON Vinculacion_TPP.NUMVINCULACION = Liquidacion_TCL.NUMVINCULACION " +
        " INNER JOIN ColeccionConcepto_TCL ON ColeccionConcepto_TCL.CODCONCEPTO = Liquidacion_TCL.CODCONCEPTO " +
        " INNER JOIN Coleccion_TH ON Coleccion_TH.CODCOLECCION = ColeccionConcepto_TCL.CODCOLECCION " +
        " INNER JOIN EsquemaGrupoDet_TCL ON  EsquemaGrupoDet_TCL.CodEsquema = Liquidacion_TCL.CodEsquema " +
        " INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTORP = Liquidacion_TCL.CODCONCEPTO " +
        " WHERE Coleccion_TH.CODCOLECCION LIKE 'MNED06IN%' AND Coleccion_TH.ESGRUPO = 'N' " +
        " AND   EsquemaGrupoDet_TCL.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +
        " AND   Liquidacion_TCL.CodNomina LIKE " + Motor.NombreParam("Periodo") + " " +
        " GROUP BY  Vinculacion_TPP.CodEmpleado, Liquidacion_TCL.NumVinculacion, liquidacion_tcl.vinculaciondet,Liquidacion_TCL.ClaseConcepto, Coleccion_TH.ColeccionAlias, Liquidacion_TCL.codconcepto " +
        " union all " +
        " SELECT '0' Opcion,Vinculacion_TPP.CodEmpleado, " +
        " Liquidacion_TCL.NumVinculacion, liquidacion_tcl.vinculaciondet, Coleccion_TH.ColeccionAlias, " +
        " SUM( CASE Liquidacion_TCL.ClaseConcepto WHEN 'RI' THEN Liquidacion_TCL.Valor * ( -1 ) ELSE Liquidacion_TCL.Valor END ) Valor, " +
        " Liquidacion_TCL.ClaseConcepto, Liquidacion_TCL.codConcepto, SUM(Liquidacion_TCL.ValorBase) ValorBase " +
        " FROM Liquidacion_TCL " +
        " INNER JOIN Vinculacion_TPP ON Vinculacion_TPP.NUMVINCULACION = Liquidacion_TCL.NUMVINCULACION " +
        " INNER JOIN ColeccionConcepto_TCL ON ColeccionConcepto_TCL.CODCONCEPTO = Liquidacion_TCL.CODCONCEPTO " +
        " INNER JOIN Coleccion_TH ON Coleccion_TH.CODCOLECCION = ColeccionConcepto_TCL.CODCOLECCION " +
        " INNER JOIN EsquemaGrupoDet_TCL ON  EsquemaGrupoDet_TCL.CodEsquema = Liquidacion_TCL.CodEsquema " +
        " WHERE Coleccion_TH.CODCOLECCION LIKE 'MNED06IN%' AND Coleccion_TH.ESGRUPO = 'N' " +
        " AND   EsquemaGrupoDet_TCL.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +
        " AND   Liquidacion_TCL.CodNomina LIKE " + Motor.NombreParam("Periodo") + " " +
        " AND not exists (select * from(SELECT Liquidacion_TCL.NumVinculacion,Liquidacion_TCL.VINCULACIONDET,CAL.codConcepto,CAL.CODCONCEPTOSGP " +
        " FROM Liquidacion_TCL " +
        " INNER JOIN Vinculacion_TPP ON Vinculacion_TPP.NUMVINCULACION = Liquidacion_TCL.NUMVINCULACION " +
        " INNER JOIN ColeccionConcepto_TCL ON ColeccionConcepto_TCL.CODCONCEPTO = Liquidacion_TCL.CODCONCEPTO " +
        " INNER JOIN Coleccion_TH ON Coleccion_TH.CODCOLECCION = ColeccionConcepto_TCL.CODCOLECCION " +
        " INNER JOIN EsquemaGrupoDet_TCL ON  EsquemaGrupoDet_TCL.CodEsquema = Liquidacion_TCL.CodEsquema " +
        " INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTOSGP = Liquidacion_TCL.CODCONCEPTO " +
        " WHERE Coleccion_TH.CODCOLECCION LIKE 'MNED06IN%' AND Coleccion_TH.ESGRUPO = 'N' " +
        " AND   EsquemaGrupoDet_TCL.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +
        " AND   Liquidacion_TCL.CodNomina LIKE " + Motor.NombreParam("Periodo") + " " +
        " GROUP BY Liquidacion_TCL.NumVinculacion,Liquidacion_TCL.VINCULACIONDET,CAL.codConcepto, CAL.CODCONCEPTOSGP " +
        " union all " +
        " SELECT Liquidacion_TCL.NumVinculacion,Liquidacion_TCL.VINCULACIONDET,CAL.codConcepto,CAL.CODCONCEPTORP " +
        " FROM Liquidacion_TCL " +
        " INNER JOIN Vinculacion_TPP ON Vinculacion_TPP.NUMVINCULACION = Liquidacion_TCL.NUMVINCULACION " +
        " INNER JOIN ColeccionConcepto_TCL ON ColeccionConcepto_TCL.CODCONCEPTO = Liquidacion_TCL.CODCONCEPTO " +
        " INNER JOIN Coleccion_TH ON Coleccion_TH.CODCOLECCION = ColeccionConcepto_TCL.CODCOLECCION " +
        " INNER JOIN EsquemaGrupoDet_TCL ON  EsquemaGrupoDet_TCL.CodEsquema = Liquidacion_TCL.CodEsquema " +
        " INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTORP = Liquidacion_TCL.CODCONCEPTO " +
        " WHERE Coleccion_TH.CODCOLECCION LIKE 'MNED06IN%' AND Coleccion_TH.ESGRUPO = 'N' " +
        " AND   EsquemaGrupoDet_TCL.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +
        " AND   Liquidacion_TCL.CodNomina LIKE " + Motor.NombreParam("Periodo") + " " +
        " GROUP BY Liquidacion_TCL.NumVinculacion,Liquidacion_TCL.VINCULACIONDET, CAL.codConcepto, CAL.CODCONCEPTORP " +
        " ) t where t.NUMVINCULACION = LIQUIDACION_TCL.NUMVINCULACION AND t.VINCULACIONDET = LIQUIDACION_TCL.VINCULACIONDET " +
        " AND (t.codConcepto = Liquidacion_TCL.codConcepto or t.CODCONCEPTOSGP = Liquidacion_TCL.codConcepto)) " +
        " GROUP BY  Vinculacion_TPP.CodEmpleado, Liquidacion_TCL.NumVinculacion, Liquidacion_TCL.ClaseConcepto,liquidacion_tcl.vinculaciondet, Coleccion_TH.ColeccionAlias, Liquidacion_TCL.codconcepto " +
        " ) LIQUIDACION ON LIQUIDACION.CodEmpleado = EMPLEADO_TPP.CodEmpleado AND LIQUIDACION.NumVinculacion = VINCULACIONDET_TPP.NumVinculacion " +
        " WHERE VINCULACIONDET_TPP.TIPOREG IN (1, 2) AND VINCULACIONDET_TPP.FechaIni IS NOT NULL AND " +
        " VINCULACIONDET_TPP.FechaIni = (SELECT MAX(vd2.FechaIni) " +
        " FROM VinculacionDet_TPP vd2, Vinculacion_TPP v2 " +
        " WHERE v2.NumVinculacion = vd2.NumVinculacion " +
        " AND v2.CodEmpleado  = VINCULACION_TPP.CodEmpleado " +
        " AND v2.NumVinculacion = LIQUIDACION.NumVinculacion " +
        " AND vd2.FechaIni    IS NOT NULL " +
        " AND vd2.TipoReg     IN ( 1, 2 ) " +
        " AND vd2.FechaIni <= " + Motor.CrearParam(comando, "FechaCorte", DbType.DateTime, 0) + " ) " +
        " GROUP BY CIUDAD_TH.CodDepartamento, CIUDAD_TH.CodCiudad, EMPRESA_TPP.OrdenTerritorial, " +
        " EMPLEADO_TPP.CodTipoDocumento, EMPLEADO_TPP.NumDocumento, VINCULACIONCARGOEMPRESA_VIPP.CodCargoTipoEncargo, " +
        " VINCULACIONCARGOEMPRESA_VIPP.CodCargoTipo, VINCULACIONCARGOEMPRESA_VIPP.CodCargoNivelEncargo, " +
        " VINCULACIONCARGOEMPRESA_VIPP.CodCargoNivel, VINCULACIONDET_TPP.CodArea, VINCULACIONDET_TPP.CodNivelContratacion, " +
        " LIQUIDACION.ColeccionAlias, VINCULACIONDET_TPP.Grado, VINCULACIONDET_TPP.CodSituacionLaboral, DEPENDENCIA_TEO2.CodAlterno, DEPENDENCIATIPO_TEO.Opciones, " +
        " DEPENDENCIA_TEO.codpadre, LIQUIDACION.ClaseConcepto, VINCULACIONCARGOEMPRESA_VIPP.CodEncargo, VINCULACIONCARGOEMPRESA_VIPP.CodCargoEmpresa, " +
        " VINCULACIONCARGOEMPRESA_VIPP.CodEncargo, LIQUIDACION.ValorBase, LIQUIDACION.codconcepto, LIQUIDACION.opcion) " +
        " GROUP BY CodDepartamento,CodCiudad,OrdenTerritorial,CodTipoDocumento,NumDocumento,CodCargoTipo,CodCargoNivel, " +
        " CodArea,CodNivelContratacion,Grado,ColeccionAlias,CodSituacionLaboral, " +
        " CodAlterno,Opciones,tipoPadre,CASE WHEN CostoAcumulado = 1 THEN '' ELSE ClaseConcepto END,CostoAcumulado,Cargo";

                        // Values are set only after the text is built, because CrearParam
                        // registers the parameters on comando while the SQL is assembled. Esquemas
                        // comes from parameter index 2 as returned by ResultadoParametro.
                        Motor.ValorParam(comando, "Periodo", sPeriodo);
                        Motor.ValorParam(comando, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(comando, "FechaCorte", dFechaCorte);
                        using (var lector = comando.ExecuteReader())
                        {
                            while (lector.Read())
                            {
                                iIdReg = iIdReg + 1;
                                // Progress is reported on the first row and then on every 500th
                                // (1, 500, 1000, ...), which limits state updates on large
                                // results.
                                if ((iIdReg == 1) || (iIdReg % 500 == 0)) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iIdReg.ToString());

                                // Picks the link type in priority order. If CodSituacionLaboral
                                // maps to "1" through R166ENCOMISION, the type is "3". Otherwise a
                                // CodAlterno other than "0" (null counts as "0") gives "1".
                                // Otherwise, if bit 2 is set in Opciones (for example Opciones 6:
                                // 6 & 2 = 2), the type is "2". Otherwise a null tipoPadre gives
                                // "2", as does tipoPadre with bit 2 set. Anything else gives "4".
                                // Opciones must be a non-null whole number, or the int.Parse step
                                // throws.
                                if (Util.AliasNumero("R166ENCOMISION", lector.GetDecimal(13).ToString(), "0").Equals("1"))     //Enc
                                    cod_pfv = "3";
                                else if (!(Funcion.Nvl(lector, 14, "0")).ToString().Equals("0"))      //Temporal
                                    cod_pfv = "1";
                                else if ((int.Parse(lector.GetDecimal(15).ToString()) & 2) == 2)     //Vaca
                                    cod_pfv = "2";
                                else if (lector.IsDBNull(16))     
                                    cod_pfv = "2";
                                else if ((int.Parse(lector.GetDecimal(16).ToString()) & 2) == 2)     //Encargo
                                    cod_pfv = "2";
                                else
                                    cod_pfv = "4";

                                // Funcion.Decode receives CodCargoTipo (column 5), the value "3",
                                // an R16606GRADO lookup on CodCargoNivel (column 6) and a
                                // MENAR1_HGRADO lookup on Grado (column 10).
                                sGrado = Funcion.Decode(lector.GetValue(5).ToString(), "3", Util.AliasNumero("R16606GRADO", lector.GetValue(6).ToString(), ""), Util.AliasNumero("MENAR1_HGRADO", lector.GetValue(10).ToString(), "")).ToString();

                                sTexDato.Clear();
                                // Detail lines use the requested year and month, not values from
                                // the row.
                                sTexDato.Append(anio1.ToString()+ sSeparador);							//Año Pago Nomina
                                sTexDato.Append(Funcion.LPad(mes1.ToString(), 2, '0') + sSeparador);	//Mes de Pago Nomina
                                // Configuration value cut to its first five characters; for
                                // example, "123456" becomes "12345".
                                sTexDato.Append((n_e.Length > 5 ? n_e.Substring(0, 5) : n_e) + sSeparador);			//Fuente Recursos numerica
                                // Column 0 (CodDepartamento) run through LPad to width 2 with '0'.
                                sTexDato.Append(Funcion.LPad(lector.GetValue(0).ToString(), 2, '0')+ sSeparador);  //Ubica ent territorial 
                                // Same rule as the overtime loop spells out with an explicit
                                // condition: OrdenTerritorial "D" gives "000", anything else gives
                                // Substr of CodCiudad with -3.
                                sTexDato.Append(Funcion.Decode(lector.GetValue(2).ToString(), "D", "000", Funcion.Substr(lector.GetValue(1).ToString(), -3))?.ToString() + sSeparador); //Ubica adm territorial
                                sTexDato.Append(Util.AliasNumero("R16606TIPODOC", lector.GetValue(3).ToString(), "") + sSeparador); //Tipo Docu

                                sTexDato.Append(lector.GetValue(4)?.ToString() + sSeparador);			//No Documento
                                sTexDato.Append(lector.GetValue(5)?.ToString() + sSeparador);			//Cargo
                                // Read by column name "Cargo", the encargo code or, when there is
                                // none, the company post code chosen in the query.
                                sTexDato.Append(Util.AliasNumero("R166NOMCARGO", lector["Cargo"].ToString(), "") + sSeparador);	//Nombre del Cargo
                                sTexDato.Append(cod_pfv + sSeparador);			                        //Tipo de vinculacion
                                // CodArea (column 8) goes to Decode with "3" and "2", and the area
                                // itself is the fallback argument.
                                sTexDato.Append(Funcion.Decode(lector.GetValue(8).ToString(),"3", "2", lector.GetValue(8).ToString())?.ToString() + sSeparador);		//Dependencia
								// CostoAcumulado arrives as the string '1' or '0' from the query's
								// CASE. A '1' gives accrual type "4". Otherwise ClaseConcepto VN
								// gives "1", RJ gives "2" and any other class gives "3".
								if (Int32.Parse(lector["CostoAcumulado"].ToString()).Equals(1))
									sTexDato.Append("4" + sSeparador);
								else
									sTexDato.Append((lector.GetValue(17).ToString() == "VN" ? "1" : (lector.GetValue(17).ToString() == "RJ" ? "2" : "3")) + sSeparador);
                                // CodNivelContratacion (column 9) is translated through the
                                // R16606NIVCON alias list, with an empty default.
                                sTexDato.Append(Util.AliasNumero("R16606NIVCON", lector.GetValue(9).ToString(), "") + sSeparador);
                                sTexDato.Append(sGrado + sSeparador);                                   //Grado
                                sTexDato.Append(lector.GetValue(11)?.ToString() + sSeparador);          //Id adicional
                                // Summed value from column 12 is the last field, so no separator
                                // follows it. Each detail line has sixteen fields.
                                sTexDato.Append(lector.GetValue(12));                                   //Valor
                                //Reemplazar caracteres especiales si lo piden
                                if (bCterEspeciales)
                                    sTexDato = prcHerramientas.ReemplazarCaracteresEspeciales(sTexDato);
                                prcHerramientas.GenerarNodoGuia(lector);
                                // Detail lines are written without keeping EscribirLinea's return
                                // value, unlike the header.
                                prcHerramientas.EscribirLinea(sTexDato, true, false, 0L);
                            }
                        }
                    }

                    //Horas extra
                    using (var comando = Motor.CrearCommand(cnBD))
                    {
                        // Overtime rows come from NominaArchivo1_TCL, joined to company 1 for city
                        // and territorial order. Only schemes in the requested scheme group are
                        // taken. The period filter compares the text year concatenated with the
                        // month against dFechaCorte formatted yyyyMM; for month 3 that is the year
                        // digits followed by 03. That value is inlined into the SQL rather than
                        // bound as a parameter.
                        comando.CommandText = "SELECT  a.anio, a.mes, a.tipodocumento, a.numerodocumento, a.codesquema, a.cargo, a.nombrecargo, a.ubicacion, a.fuenterecursos, a.tipodevengo, a.tipovinculacion, a.grado, a.detalledevengo, a.horasextras, a.totaldevengo, c.codciudad, c.coddepartamento, e.ordenterritorial " +
                                "FROM NominaArchivo1_TCL a, Empresa_TPP e INNER JOIN Ciudad_TH c ON e.codciudad = c.codciudad " +
                                "WHERE e.codempresa = 1 " +
                                "AND EXISTS (  SELECT 1 FROM EsquemaGrupoDet_TCL eg  WHERE eg.codesquema = a.codesquema  AND eg.codesquemagrupo = " + Motor.CrearParam(comando, "Esquemas") + " ) " +
                                "AND " + Motor.Sql.ConvChar("a.anio") + " " + Motor.Sql.Concat() + " a.mes = " + dFechaCorte.ToString("yyyyMM");
                        // Only Esquemas is bound here; the period is already part of the SQL text.
                        Motor.ValorParam(comando, "Esquemas", ResultadoParametro(2));
                        using (var lector = comando.ExecuteReader())
                        {
                            while (lector.Read())
                            {
                                iIdReg = iIdReg + 1;
                                // Progress numbering continues from the detail rows because iIdReg
                                // is shared.
                                if ((iIdReg == 1) || (iIdReg % 500 == 0)) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + iIdReg.ToString());

                                // Columns 15, 16 and 17 are codciudad, coddepartamento and
                                // ordenterritorial from the join. The typed Get calls require
                                // non-null values of those types, or the catch block takes over.
                                string sDepOrden = Funcion.LPad(lector.GetDecimal(16).ToString(), 2, '0');
                                string sUbicTerr = (lector.GetString(17).Equals("D") ? "000" : Funcion.Substr(lector.GetDecimal(15).ToString(), -3));

                                //Abrir campos
                                sTexDato.Clear();
                                // Unlike detail lines, year and month come from the stored row.
                                // Columns 4 (codesquema) and 13 (horasextras) are selected but not
                                // written, which keeps the line at sixteen fields.
                                sTexDato.Append(lector.GetDecimal(0).ToString() + sSeparador);			//Año Pago Nomina
                                sTexDato.Append(lector.GetString(1) + sSeparador);						//Mes de Pago Nomina
                                sTexDato.Append((n_e.Length > 5 ? n_e.Substring(0, 5) : n_e) + sSeparador);			//Fuente Recursos numerica
                                sTexDato.Append(sDepOrden + sSeparador);								//Ubica ent territorial
                                sTexDato.Append(sUbicTerr + sSeparador);								//Ubica adm territorial
                                sTexDato.Append(lector.GetDecimal(2).ToString() + sSeparador);			//Tipo Docu
                                sTexDato.Append(lector.GetDecimal(3).ToString() + sSeparador);			//No Documento
                                sTexDato.Append(lector.GetDecimal(5).ToString() + sSeparador);			//Cargo
                                sTexDato.Append(lector.GetDecimal(6).ToString() + sSeparador);			//Nombre del Cargo
                                sTexDato.Append(lector.GetDecimal(7).ToString() + sSeparador);			//Dependencia
                                sTexDato.Append(lector.GetDecimal(8).ToString() + sSeparador);
                                sTexDato.Append(lector.GetDecimal(9).ToString() + sSeparador);	        //Tipo Devengo
                                sTexDato.Append(lector.GetDecimal(10).ToString() + sSeparador);         //Tipo vinculacion
                                sTexDato.Append(lector.GetString(11) + sSeparador);						//Grado
                                sTexDato.Append(lector.GetDecimal(12).ToString() + sSeparador);			//Detalle devengo
                                // Column 14 (totaldevengo) closes the line without a trailing
                                // separator.
                                sTexDato.Append(lector.GetDecimal(14));						            //Devengo
                                //Reemplazar caracteres especiales si lo piden
                                if (bCterEspeciales)
                                    sTexDato = prcHerramientas.ReemplazarCaracteresEspeciales(sTexDato);
                                prcHerramientas.GenerarNodoGuia(lector);
                                prcHerramientas.EscribirLinea(sTexDato, true, false, 0L);
                            }
                        }
                    }

                    //Sobreescribir la cantidad de registros generados
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(iIdReg.ToString(), 6, '0'));
                    // SobreEscribir runs even when no rows were found. With zero rows, the file is
                    // neither closed nor inserted, yet the request is still marked Terminado.
                    if (iIdReg > 0)
                    {
                        //Cerrar el archivo fisicamente
                        prcHerramientas.TerminarGeneracionArchivo();
                        //Insertar el archivo plano
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT", null);
                    }
                    // Marcar como terminado
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception x)
            {
                // The full exception text, stack included, becomes the request's Error message.
                UtilHG.EventoCatch(x);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, x.ToString());
            }
            finally
            {
                // cnBD can still be null if the failure happened before the connection was
                // created, hence the check before Close.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: it stores everything Ejecutar and ResultadoParametro
        /// read. It replaces the PeticionBD built in the constructor and sets the request to
        /// Proceso with "Iniciando...".
        /// </summary>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;

            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Expects PeticionReporte/Params/Param elements, each with Cod, TipoDato and Valor
        /// children, and picks the Param at position iIndex. A missing root or an index past the
        /// end yields a null node, so the next member access throws. TipoDato "F" returns a
        /// DateTime parsed strictly as yyyy/MM/dd; any other type returns Valor as a string.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {

      	        /*Declaracion de variables*/
                decimal iCod;
                object vValoresParam;
                string iTipoDato;
                /*Fin Declaracion de variables*/

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(sParamXML);
                XmlNode rootNode = xmlDoc.GetElementsByTagName("PeticionReporte")[0];
                XmlNode xmlNodeParams = rootNode.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

                iCod = decimal.Parse(xmlNodeParams.SelectSingleNode("Cod").InnerText);
                iTipoDato = xmlNodeParams.SelectSingleNode("TipoDato").InnerText.ToString();
                if (iTipoDato =="F")
                    vValoresParam = DateTime.ParseExact(xmlNodeParams.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
                else
                  vValoresParam = xmlNodeParams.SelectSingleNode("Valor").InnerText.ToString();

                return vValoresParam;
        }

    }
}
