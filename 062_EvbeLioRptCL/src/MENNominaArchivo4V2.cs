/*
 * Builds a semicolon-separated flat file of payroll contribution data for one request, over one
 * open connection, in three passes. First comes a header row with the entity name, request code
 * and request date. Next come the detail rows read from the liquidation tables for the period.
 * Last come extra rows read from NominaArchivo4_TCL for the same scheme group and month.
 * Inicializar must run before Ejecutar, because it stores the parameter XML, request code and
 * flags that Ejecutar and ResultadoParametro read. Every row is written through the shared
 * HerramientasReportes instance, and PeticionBD gets status updates as rows are written and when
 * the run ends or fails.
 */
using System;
using System.Xml;
using System.Data;
using System.Text;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// Generator for the "MENNominaArchivo4" flat file, driven through IArchivosPLanos: first
    /// Inicializar, then one of the Ejecutar overloads.
    /// </summary>
    public class MENNominaArchivo4V2 : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// Helper that owns the output file: Ejecutar starts it, writes rows through it, rewrites
        /// the header row and stores the result through it.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field rather than a local so the finally block in Ejecutar can still close the
        /// connection after an exception.
        /// </summary>
        private IDbConnection cnBD;

        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        /// <summary>
        /// Request whose status is updated throughout the run and under which the finished file is
        /// stored; set only by Inicializar.
        /// </summary>
        private long CodPeticion;
        /// <summary>
        /// When true, each row is passed through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed both to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;
        /// <summary>
        /// Parameter XML read by ResultadoParametro; it stays empty until Inicializar supplies it,
        /// so Ejecutar cannot read its parameters before that call.
        /// </summary>
        private string sParamXML = "";

        /// <summary>
        /// Only builds the helpers, all sharing the base class's Motor; no connection is opened
        /// here.
        /// </summary>
        public MENNominaArchivo4V2(Motor MotorBD)
            : base(MotorBD)
        {
            this.prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            this.Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);
        }
        /// <summary>
        /// The object argument is ignored; this overload only forwards to the parameterless
        /// Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Runs the header query, the detail query and the stored-rows query in that order on one
        /// connection. It then rewrites header row 1 with the row count and stores the file. Any
        /// exception moves the request to the Error state instead of propagating.
        /// </summary>
        public void Ejecutar()
        {

            // The flat-file code and the template code are the same value here.
            string codArchivoPlano = "MENNominaArchivo4";
            string codPlantilla = "MENNominaArchivo4";
            // Field separator; the last field of each row is appended without a trailing
            // separator.
            string Sep = ";";
            // Running value returned by EscribirLinea and fed back into the next call during the
            // header and detail passes.
            long Longitud = 0;
            // Counts detail rows and stored rows, not the header; the total drives the progress
            // messages and the count written into row 1.
            int Linea = 0;
            string prmPeriodo;
            int prmAnio,prmMes ;
            DateTime FechaCorte;
            StringBuilder sbFila;
            

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(codArchivoPlano, codPlantilla, bArchivoBase);
                    
                    // Param 0 is the year and Param 1 the month; both must be integer text or
                    // int.Parse throws and the run ends in the Error state.
                    prmAnio = int.Parse(this.ResultadoParametro(0).ToString());
                    prmMes = int.Parse(this.ResultadoParametro(1).ToString());
                    // Last day of the selected month, for example year 2024, month 2 gives
                    // 2024-02-29; used as the cut-off for choosing a contract detail and for the
                    // yyyyMM filter of the stored rows.
                    FechaCorte = new DateTime(prmAnio, prmMes, DateTime.DaysInMonth(prmAnio, prmMes));
                    // LIKE pattern on CodNomina for every payroll of the month, for example 2023
                    // and 4 give "2023" + "04" + "%" = "202304%".
                    prmPeriodo = prmAnio.ToString() + Funcion.LPad(prmMes.ToString(), 2, '0') + "%";

                    using (IDbCommand cmdEntidad = Motor.CrearCommand())
                    {
                        // Created before the header query so the stored-rows pass can reuse it
                        // even when the header query returns no row.
                        sbFila = new StringBuilder();
                        // Reads the name of company 1, the request code and the request date
                        // formatted DDMMYYYY for the header row.
                        cmdEntidad.CommandText = "select (select emp.empresa from empresa_tpp emp where emp.codempresa = 1) entidad, " +
                        "pet.codpeticion, " +
                        "to_char(pet.fecha,'DDMMYYYY') " +
                        "from peticion_th pet " +
                        "where pet.codpeticion = " + CodPeticion.ToString() + "and rownum = 1 group by pet.codpeticion, pet.fecha";
                        cmdEntidad.Connection = cnBD;
                        using (IDataReader rdEntidad = cmdEntidad.ExecuteReader())
                        {
                            while (rdEntidad.Read())
                            {
                                // Clears the builder so each header row starts empty.
                                sbFila.Remove(0, sbFila.Length);
                                sbFila.Append(rdEntidad.GetValue(0)?.ToString() + Sep);
                                sbFila.Append(rdEntidad.GetValue(1)?.ToString() + Sep);
                                sbFila.Append(rdEntidad.GetValue(2)?.ToString() + Sep);
                                // A single pipe left-padded with pipes to six characters; the
                                // count later written into row 1 is also padded to six characters.
                                sbFila.Append(Funcion.LPad("|", 6, '|'));
                                // ReemplazarCaracteresEspeciales returns a builder, and that
                                // builder replaces sbFila.
                                if (bCterEspeciales) sbFila = prcHerramientas.ReemplazarCaracteresEspeciales(sbFila);

                                prcHerramientas.GenerarNodoGuia(rdEntidad);
                                // The second true here marks the header; detail and stored rows
                                // pass false.
                                Longitud = prcHerramientas.EscribirLinea(sbFila, true, true, Longitud);
                            }
                        }
                    }

                    using (IDbCommand cmdDetalle = Motor.CrearCommand())
                    {
                        // The inner query unions three blocks of liquidation values for
                        // collections matching 'MNED06AP%' in the chosen scheme group and month,
                        // with 'RI' concepts negated. Block '1' holds concepts mapped through
                        // CODCONCEPTOSGP, block '2' concepts mapped through CODCONCEPTORP, and
                        // block '0' concepts in neither mapping. Each employee is joined to the
                        // contract detail with the latest FechaIni on or before FechaCorte.
                        // CodArea takes the block number, or vd.CodArea for block '0'. The outer
                        // query sums the values again per output column. Only the first Esquemas
                        // reference creates the parameter; the rest reuse it by name.
                        cmdDetalle.CommandText = "SELECT anio,mes,coddepartamento,codciudad,ubicacion,CodArea,cargotipo,codigoaporte,sum(valor),CodTipoDocumento,NumDocumento,CodSituacionLaboral, " +
                            "CodAlterno,Opciones,tipoPadre,ClaseConcepto,CostoAcumulado,CodCargoNivel,Cargo " +
                            "FROM " +
                            "( " +
                            "SELECT " + Motor.CrearParam(cmdDetalle, "Anio") + " AS anio, " +//Pr_Anio
                            "lpad(" + Motor.CrearParam(cmdDetalle, "Mes") + ", 2, '0') " +//Pr_Mes
                            "AS mes, lpad(c.CodDepartamento, 2, '0') AS coddepartamento, " +
                            "decode(ep.OrdenTerritorial, 'D', '000', substr(c.CodCiudad, -3)) as codciudad, " +
                            "0 ubicacion, " +
                            "case when " + Motor.Sql.ConvNumber("l.opcion") + " = 0 then vd.CodArea else " + Motor.Sql.ConvNumber("l.opcion") + " end CodArea, " +
                            "CASE WHEN vc.CodCargoTipoEncargo IS NULL THEN vc.CodCargoTipo " +
                            "ELSE CodCargoTipoEncargo " +
                            "END AS cargotipo, l.ColeccionAlias AS codigoaporte, SUM(l.Valor) AS valor, e.CodTipoDocumento, " +
                            "e.NumDocumento, vd.CodSituacionLaboral, d2.CodAlterno, dt.Opciones, " +
                            "( " +
                            "SELECT  dt2.opciones " +
                            "FROM  dependenciatipo_teo dt2 " +
                            "WHERE " +
                            "dt2.coddependenciatipo = ( " +
                            "SELECT coddependenciatipo " +
                            "FROM dependencia_teo d3 " +
                            "WHERE coddependencia = d.codpadre " +
                            ") " +
                            ") tipoPadre," +
                            "l.ClaseConcepto, " +
                            "(select case when count(*) > 0 then '1' else '0' end " +
                            "from coleccionconcepto_tcl cc " +
                            "where codcoleccion = 'MENTIPDEVEN' " +
                            "and cc.codconcepto = l.codconcepto ) CostoAcumulado, " +
                            "CASE WHEN vc.CodCargoNivelEncargo IS NULL THEN vc.CodCargoNivel " +
                            "ELSE CodCargoNivelEncargo " + //Cargo actual asumido 
                            "END AS CodCargoNivel, " +
                            "CASE WHEN vc.CodEncargo IS NULL THEN vc.CodCargoEmpresa " +
                            "ELSE vc.CodEncargo END Cargo " +
                            "FROM EMPLEADO_TPP e " +
                            "INNER JOIN VINCULACION_TPP v " +
                            "ON v.CODEMPLEADO = e.CODEMPLEADO " +
                            "INNER JOIN VINCULACIONDET_TPP vd " +
                            "ON vd.NUMVINCULACION = v.NUMVINCULACION " +
                            "INNER JOIN VINCULACIONCARGOEMPRESA_VIPP vc " +
                            "ON vc.NumVinculacion = vd.NumVinculacion " +
                            "AND vc.VinculacionDet = vd.VinculacionDet " +
                            "INNER JOIN DEPENDENCIA_TEO d " +
                            "ON d.CODDEPENDENCIA = vd.CODDEPENDENCIA " +
                            "INNER JOIN DEPENDENCIATIPO_TEO dt " +
                            "ON dt.CODDEPENDENCIATIPO = d.CODDEPENDENCIATIPO " +
                            "INNER JOIN DEPENDENCIAGOBIERNAXTIPO_VREO dg " +
                            "ON dg.CODDEPENDENCIA = d.CODDEPENDENCIA " +
                            "INNER JOIN EMPRESA_TPP ep " +
                            "ON ep.CODEMPRESA = 1 " +
                            "INNER JOIN CIUDAD_TH c " +
                            "ON c.CODCIUDAD = ep.CODCIUDAD " +
                            "LEFT JOIN DEPENDENCIA_TEO d2 " +
                            "ON d2.CODDEPENDENCIA = dg.CODDEPENDENCIAGOBIERNA " +
                            "INNER JOIN (SELECT  '1' Opcion,v.NUMVINCULACION ,v.CodEmpleado,l.vinculaciondet, " +
                                      "c.ColeccionAlias, " +
                                      "SUM(CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * (-1) " +
                                          "ELSE l.Valor END) Valor, " +
                                      "l.ClaseConcepto, " +
                                      "l.codConcepto, " +
                                      "SUM(l.ValorBase)        ValorBase " +
                              "FROM    Liquidacion_TCL l " +
                                      "INNER JOIN Vinculacion_TPP v ON v.NumVinculacion = l.NumVinculacion " +
                                       "INNER JOIN ColeccionConcepto_TCL cc ON l.CodConcepto = cc.CodConcepto " +
                                       "INNER JOIN Coleccion_TH c ON cc.CodColeccion = c.CodColeccion " +
                                       "INNER JOIN EsquemaGrupoDet_TCL eg ON eg.CodEsquema = l.CodEsquema " +
                                       "INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTOSGP = l.CODCONCEPTO " +
                              "WHERE c.CodColeccion like 'MNED06AP%' " +//Pr_CodColeccion 
                              "AND c.EsGrupo = 'N' " +
                              "AND eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdDetalle, "Esquemas") + " " +//Pr_CodEsquemaGrp
                              "AND l.CodNomina LIKE   \'" + prmPeriodo + "\' " +//Pr_CodNomina
                              "GROUP BY v.NUMVINCULACION , v.CodEmpleado,l.vinculaciondet, l.ClaseConcepto, c.ColeccionAlias,l.codConcepto " +

                                      "union all " +

                              "SELECT  '2' Opcion,v.NUMVINCULACION ,v.CodEmpleado,l.vinculaciondet, " +
                                      "c.ColeccionAlias, " +
                                      "SUM(CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * (-1) " +
                                          "ELSE l.Valor END) Valor, " +
                                      "l.ClaseConcepto, " +
                                      "l.codConcepto, " +
                                      "SUM(l.ValorBase)        ValorBase " +
                              "FROM    Liquidacion_TCL l " +
                                      "INNER JOIN Vinculacion_TPP v ON v.NumVinculacion = l.NumVinculacion " +
                                       "INNER JOIN ColeccionConcepto_TCL cc ON l.CodConcepto = cc.CodConcepto " +
                                       "INNER JOIN Coleccion_TH c ON cc.CodColeccion = c.CodColeccion " +
                                       "INNER JOIN EsquemaGrupoDet_TCL eg ON eg.CodEsquema = l.CodEsquema " +
                                       "INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTORP = l.CODCONCEPTO " +
                              "WHERE c.CodColeccion like 'MNED06AP%' " +//Pr_CodColeccion 
                              "AND c.EsGrupo = 'N' " +
                              "AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +//Pr_CodEsquemaGrp
                              "AND l.CodNomina LIKE  \'" + prmPeriodo + "\' " + //Pr_CodNomina
                              "GROUP BY v.NUMVINCULACION , v.CodEmpleado,l.vinculaciondet, l.ClaseConcepto, c.ColeccionAlias,l.codConcepto " +

                                      "union all " +

                              "SELECT  '0' Opcion,v.NUMVINCULACION ,v.CodEmpleado,l.vinculaciondet, " +
                                      "c.ColeccionAlias, " +
                                      "SUM(CASE l.ClaseConcepto WHEN 'RI' THEN l.Valor * (-1) " +
                                          "ELSE l.Valor END) Valor, " +
                                      "l.ClaseConcepto, " +
                                      "l.codConcepto, " +
                                      "SUM(l.ValorBase)        ValorBase " +
                              "FROM    Liquidacion_TCL l " +
                                     "INNER JOIN Vinculacion_TPP v ON v.NumVinculacion = l.NumVinculacion " +
                                      "INNER JOIN ColeccionConcepto_TCL cc ON l.CodConcepto = cc.CodConcepto " +
                                      "INNER JOIN Coleccion_TH c ON cc.CodColeccion = c.CodColeccion " +
                                      "INNER JOIN EsquemaGrupoDet_TCL eg ON eg.CodEsquema = l.CodEsquema " +
                             "WHERE c.CodColeccion like 'MNED06AP%' " +//Pr_CodColeccion 
                             "AND c.EsGrupo = 'N' " +
                             "AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +//Pr_CodEsquemaGrp
                             "AND l.CodNomina LIKE   \'" + prmPeriodo + "\' " +//Pr_CodNomina
                             "and not exists(select* from (SELECT l.NumVinculacion, l.VINCULACIONDET, CAL.codConcepto, CAL.CODCONCEPTOSGP " +
                                                         "FROM    Liquidacion_TCL l " +
                                                         "INNER JOIN Vinculacion_TPP v ON v.NumVinculacion    = l.NumVinculacion " +
                                                         "INNER JOIN ColeccionConcepto_TCL cc ON l.CodConcepto = cc.CodConcepto " +
                                                         "INNER JOIN Coleccion_TH c ON cc.CodColeccion = c.CodColeccion " +
                                                         "INNER JOIN EsquemaGrupoDet_TCL eg ON eg.CodEsquema = l.CodEsquema " +
                                                         "INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTOSGP = l.CODCONCEPTO " +
                                                         "WHERE c.CodColeccion like 'MNED06AP%' AND c.EsGrupo = 'N' AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +//Pr_CodEsquemaGrp
                                                         "AND l.CodNomina LIKE   \'" + prmPeriodo + "\' " +//Pr_CodNomina
                                                         "GROUP BY l.NumVinculacion,l.VINCULACIONDET,CAL.codConcepto,CAL.CODCONCEPTOSGP " +

                                                         "union all " +

                                                         "SELECT  l.NumVinculacion,l.VINCULACIONDET,CAL.codConcepto,CAL.CODCONCEPTORP " +
                                                         "FROM    Liquidacion_TCL l " +
                                                         "INNER JOIN Vinculacion_TPP v ON v.NumVinculacion = l.NumVinculacion " +
                                                         "INNER JOIN ColeccionConcepto_TCL cc ON l.CodConcepto = cc.CodConcepto " +
                                                         "INNER JOIN Coleccion_TH c ON cc.CodColeccion = c.CodColeccion " +
                                                         "INNER JOIN EsquemaGrupoDet_TCL eg ON eg.CodEsquema = l.CodEsquema " +
                                                         "INNER JOIN CONCEPTOAREALIQUIDACION_TCL CAL ON CAL.CODCONCEPTORP = l.CODCONCEPTO " +
                                                         "WHERE c.CodColeccion like 'MNED06AP%' AND c.EsGrupo = 'N' AND eg.CodEsquemaGrupo = " + Motor.NombreParam("Esquemas") + " " +//Pr_CodEsquemaGrp
                                                         "AND l.CodNomina LIKE   \'" + prmPeriodo + "\' " +//Pr_CodNomina
                                                         "GROUP BY l.NumVinculacion,l.VINCULACIONDET,CAL.codConcepto,CAL.CODCONCEPTORP) t " +
                                            "where t.NUMVINCULACION = l.NUMVINCULACION AND t.VINCULACIONDET = l.VINCULACIONDET  AND(t.codConcepto = l.codConcepto or t.CODCONCEPTOSGP = l.codConcepto)) " +
                             "GROUP BY v.NUMVINCULACION , v.CodEmpleado,l.vinculaciondet, l.ClaseConcepto, c.ColeccionAlias,l.codConcepto" +
                     ") l ON l.CodEmpleado = vd.CodEmpleado AND l.NumVinculacion = vd.NumVinculacion " +
                     "WHERE vd.TipoReg IN( 1, 2 ) " +
                     "AND vd.FechaIni IS NOT NULL " +
                     "AND vd.FechaIni = ( SELECT  MAX(vd2.FechaIni) " +
                     "FROM    VinculacionDet_TPP vd2, " +
                             "Vinculacion_TPP v2, " +
                             "ESQUEMAGRUPODET_TCL EG " +
                     "WHERE   v2.NumVinculacion   = vd2.NumVinculacion " +
                     "AND EG.CODESQUEMA = VD2.CODESQUEMA " +
                     "and vd2.NUMVINCULACION = l.NUMVINCULACION " +
                     "AND EG.CODESQUEMAGRUPO = " + Motor.NombreParam("Esquemas") + " " +//Pr_CodEsquemaGrp
                     "AND v2.CodEmpleado      = v.CodEmpleado " +
                     "AND vd2.FechaIni IS NOT NULL " +
                     "AND vd2.TipoReg         IN(1, 2) " +
                     "AND vd2.FechaIni <= " + Motor.CrearParam(cmdDetalle, "FechaCorte", DbType.DateTime, 0) + " " +
                   ")   " +
                   "GROUP BY  c.CodDepartamento, " +
                             " c.CodCiudad, " +
                             "ep.OrdenTerritorial, " +
                             "e.CodTipoDocumento, " +
                             "e.NumDocumento, " +
                             "vc.CodCargoTipoEncargo, " +
                             "vc.CodCargoTipo, " +
                             "vc.CodCargoNivelEncargo, " +
                             "vc.CodCargoNivel, " +
                             "vd.CodArea, " +
                             "vd.CodNivelContratacion, " +
                             "l.ColeccionAlias, " +
                             "vd.Grado, " +
                             "vd.CodSituacionLaboral, " +
                             "d2.CodAlterno, " +
                             "dt.Opciones, " +
                             "d.codpadre, " +
                             "l.ClaseConcepto, " +
                             "vc.CodEncargo, " +
                             "vc.CodCargoEmpresa, " +
                             "vc.CodEncargo, " +
                             "l.ValorBase, " +
                             "l.codconcepto," +
                             "l.opcion " +
                   "ORDER BY e.NumDocumento, l.ColeccionAlias " +
                " ) " +        
               "GROUP BY anio,mes,coddepartamento,codciudad,ubicacion,CodArea,cargotipo,codigoaporte,CodTipoDocumento, " +
                  "NumDocumento,CodSituacionLaboral,CodAlterno,Opciones,tipoPadre,ClaseConcepto,CostoAcumulado, " +
                  "CodCargoNivel,Cargo";
                        // Year and month are bound as the raw parameter text; the SQL pads the
                        // month to two digits.
                        Motor.ValorParam(cmdDetalle, "Anio", ResultadoParametro(0));
                        Motor.ValorParam(cmdDetalle, "Mes", ResultadoParametro(1));
                        // Param 2 is the scheme group used in every EsquemaGrupo filter of both
                        // the detail query and the stored-rows query.
                        Motor.ValorParam(cmdDetalle, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmdDetalle, "FechaCorte", FechaCorte);

                        // Read once for the whole detail pass, with "0" as the default when the
                        // setting is absent.
                        string sOrdenTerritorial = Motor.LeerConfiguracion(5009, "0");
                        cmdDetalle.Connection = cnBD;
                        using (IDataReader rdDatos = cmdDetalle.ExecuteReader())
                        {
                            while (rdDatos.Read())
                            {
                                string opcion;
                                    Linea++;
                                    // Progress is reported on row 1 and then on every 500th row
                                    // (500, 1000, ...), so long runs do not update the request on
                                    // each row.
                                    if (Linea == 1 || Linea % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Linea.ToString());
                                    StringBuilder sbDatos = new StringBuilder();
                                    // Contract-type code, chosen in order: "3" when the labour
                                    // situation (column 11) has alias "1" under R166ENCOMISION.
                                    // Otherwise "1" when CodAlterno (column 12) is present and not
                                    // "0". Otherwise "2" when Opciones (column 13) has bit 2 set,
                                    // for example 6 & 2 = 2. Otherwise "4", for example 5 & 2 = 0.
                                    if (Util.AliasNumero("R166ENCOMISION", rdDatos.GetDecimal(11).ToString(), "0").Equals("1"))
                                        opcion = "3";
                                    else if (!Funcion.Nvl(rdDatos, 12, "0").ToString().Equals("0"))
                                        opcion = "1";
                                    else if ((int.Parse(rdDatos.GetDecimal(13).ToString()) & 2) == 2)
                                        opcion = "2";
                                    else
                                        opcion = "4";
                                    sbDatos.Append(rdDatos.GetValue(0)?.ToString() + Sep); //anio
                                    sbDatos.Append(rdDatos.GetValue(1)?.ToString() + Sep); //mes 
                                    // Configuration value cut to at most five characters, for
                                    // example "1234567" becomes "12345".
                                    sbDatos.Append((sOrdenTerritorial.Length > 5 ? sOrdenTerritorial.Substring(0, 5) : sOrdenTerritorial) + Sep);
                                    sbDatos.Append(rdDatos.GetValue(2)?.ToString() + Sep); //CodDepartamento
                                    sbDatos.Append(rdDatos.GetValue(3)?.ToString() + Sep); //CodCiudad
                                    // Document type and, later, area are written as their alias
                                    // values, not as the raw codes.
                                    sbDatos.Append(Util.AliasNumero("R16606TIPODOC", rdDatos.GetValue(9).ToString()) + Sep);//Tipo de Documento  CodTipoDocumento
                                    sbDatos.Append(rdDatos.GetValue(10)?.ToString() + Sep); //NumDocumento
                                    sbDatos.Append(opcion + Sep);
                                    sbDatos.Append(Util.AliasNumero("R166AREA", rdDatos.GetValue(5).ToString()) + Sep); //CodArea
                                    sbDatos.Append(rdDatos.GetValue(6)?.ToString() + Sep); //CargoTipo
                                    // Concept class field: "4" for concepts in the MENTIPDEVEN
                                    // collection, otherwise "1" for VN, "2" for RJ and "3" for any
                                    // other class.
                                    if (int.Parse(rdDatos["CostoAcumulado"].ToString()) == 1)
                                        sbDatos.Append("4" + Sep);
                                    else
                                        sbDatos.Append((rdDatos.GetValue(15).ToString() == "VN" ? "1" : rdDatos.GetValue(15).ToString() == "RJ" ? "2" : "3") + Sep);
                                    sbDatos.Append(rdDatos.GetValue(7)?.ToString() + Sep);//codigoAporte
                                    // Summed value is the last field, so no separator follows it.
                                    sbDatos.Append(rdDatos.GetValue(8)); //valor
                                    if (bCterEspeciales) sbDatos = prcHerramientas.ReemplazarCaracteresEspeciales(sbDatos);

                                    prcHerramientas.GenerarNodoGuia(rdDatos);
                                    Longitud = prcHerramientas.EscribirLinea(sbDatos, true, false, Longitud);
                            }
                        }
                    }

                    // This command is created already bound to cnBD, unlike the two earlier ones,
                    // which set Connection explicitly.
                    using (IDbCommand cmdPie = Motor.CrearCommand(cnBD))
                    {
                        // Reads stored rows for company 1 whose scheme belongs to the chosen group
                        // and whose year text joined to mes equals FechaCorte as yyyyMM, for
                        // example 2023 and "04" give "202304". A match therefore needs mes stored
                        // as two-digit text.
                        cmdPie.CommandText = "SELECT  a.anio, a.mes, a.tipodocumento, a.numerodocumento, a.codesquema, a.ubicacion, a.fuenterecursos, a.cargo, a.tipoaporte, " +
                        "a.detalleaporte, a.totalaporte, c.codciudad, c.coddepartamento, e.ordenterritorial FROM NominaArchivo4_TCL a, Empresa_TPP e INNER JOIN Ciudad_TH c ON e.codciudad = c.codciudad WHERE e.codempresa = 1 " +
                            "AND     EXISTS (  SELECT 1 FROM EsquemaGrupoDet_TCL eg " +
                            "WHERE   eg.codesquema = a.codesquema  AND eg.codesquemagrupo = " + Motor.CrearParam(cmdPie, "Esquemas") + " )" +
                              " and " + Motor.Sql.ConvChar("a.anio") + " " + Motor.Sql.Concat() + " a.mes = " + FechaCorte.ToString("yyyyMM");
                        Motor.ValorParam(cmdPie, "Esquemas", ResultadoParametro(2));
                        using (IDataReader rdDatos = cmdPie.ExecuteReader())
                        {
                            while (rdDatos.Read())
                            {
                                    Linea++;
                                    if (Linea == 1 || Linea % 500 == 0) bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Linea.ToString());
                                    // Read again on every stored row, with the same five-character
                                    // cut as in the detail pass.
                                    string sOrdenTerritorial = Motor.LeerConfiguracion(5009, "0");
                                    // Department code (column 12) padded to two digits, for
                                    // example 5 becomes "05".
                                    string prmUbicacionPago = Funcion.LPad(rdDatos.GetDecimal(12).ToString(), 2, '0');
                                    // Same rule as the codciudad column of the detail query: "000"
                                    // when the territorial order is "D", otherwise the last three
                                    // digits of the city code.
                                    string prmCodigoMunicipio = rdDatos.GetString(13).Equals("D") ? "000" : Funcion.Substr(rdDatos.GetDecimal(11).ToString(), -3);
                                    // Reuses the header builder; codesquema (column 4) is read but
                                    // not written.
                                    sbFila.Clear();
                                    sbFila.Append(rdDatos.GetDecimal(0).ToString() + Sep);//Pr_Anio
                                    sbFila.Append(rdDatos.GetString(1) + Sep);//Pr_Mes
                                    sbFila.Append((sOrdenTerritorial.Length > 5 ? sOrdenTerritorial.Substring(0, 5) : sOrdenTerritorial) + Sep);
                                    sbFila.Append(prmUbicacionPago + Sep);//Pr_UbicacionPago +
                                    sbFila.Append(prmCodigoMunicipio + Sep); //Pr_CodigoMunicipio
                                    sbFila.Append(rdDatos.GetDecimal(2).ToString() + Sep);//Pr_TipoDocumento
                                    sbFila.Append(rdDatos.GetDecimal(3).ToString() + Sep);//Pr_NumDocumento
                                    sbFila.Append(rdDatos.GetDecimal(5).ToString() + Sep);//Pr_Ubicacion
                                    sbFila.Append(rdDatos.GetDecimal(6).ToString() + Sep);//Pr_FuenteRecursos
                                    sbFila.Append(rdDatos.GetDecimal(7).ToString() + Sep);//Pr_Cargo
                                    sbFila.Append(rdDatos.GetDecimal(8).ToString() + Sep);//Pr_TipoAporte
                                    sbFila.Append(rdDatos.GetDecimal(9).ToString() + Sep);//Pr_DetalleAporte
                                    // Total contribution is the last field, with no separator
                                    // after it.
                                    sbFila.Append(rdDatos.GetDecimal(10));//Pr_TotalAporte

                                    if (bCterEspeciales) sbFila = prcHerramientas.ReemplazarCaracteresEspeciales(sbFila);

                                    prcHerramientas.GenerarNodoGuia(rdDatos);
                                    // This overload's return value is not kept, so Longitud stays
                                    // at its value after the detail pass.
                                    prcHerramientas.EscribirLinea(sbFila, true, false);
                            }
                        }
                    }



                    // Row 1 is rewritten with the count of detail and stored rows, padded to six
                    // digits, for example 42 becomes "000042".
                    prcHerramientas.SobreEscribir(1, Funcion.LPad(Linea.ToString(), 6, '0'));
                    // With no detail or stored rows, the file is neither finished nor stored, yet
                    // the request is still marked Terminado below.
                    if (Linea > 0)
                    {
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    }
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception exc)
            {
                // The full exception text is logged and also saved as the request's Error status
                // message.
                UtilHG.EventoCatch(exc);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, exc.ToString());
            }
            finally
            {
                // The using block already disposes the connection on the normal path; this closes
                // it if an exception left it open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Must run before Ejecutar: it stores the XML, request code and flags, and moves the
        /// request to Proceso with "Iniciando...".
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
        /// Reloads and parses sParamXML on every call and returns the Valor of the iIndex-th Param
        /// under the first PeticionReporte/Params. A missing PeticionReporte, Params or Param
        /// leaves a null node, and the next member access throws.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal prmCod;
            object prmValor;
            string prmTipoDato;
            XmlDocument oXmlDoc = new XmlDocument();
            oXmlDoc.LoadXml(this.sParamXML);
            XmlNode peticionReporte = oXmlDoc.GetElementsByTagName("PeticionReporte")[0];
            XmlNode param = peticionReporte.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            prmCod = decimal.Parse(param.SelectSingleNode("Cod").InnerText);
            prmTipoDato = param.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type "F" values are parsed as dates in yyyy/MM/dd format, for example "2023/04/30";
            // any other type is returned as its text.
            if (prmTipoDato == "F")
                prmValor = DateTime.ParseExact(param.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                prmValor = param.SelectSingleNode("Valor").InnerText.ToString();

            return prmValor;
        }        
    }
}
