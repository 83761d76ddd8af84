/*
 * Builds a semicolon-separated CSV report from payroll data and stores it against a request.
 * Inicializar must run first, since it keeps the request XML, request code and flags that Ejecutar
 * reads. Ejecutar runs a master query of amounts per contract-period-level-cargo key and per
 * collection/account/concept name, and Pivote turns it into a table with one row per key and one
 * decimal column per name, kept in name order by OrdinalColumna. Those names give the header
 * lines; a detail query then yields one line per employee, contract, month, level and cargo, with
 * 20 fixed fields followed by the pivot row whose key matches. Progress, completion and errors go
 * to the request state through PeticionBD.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using System;
using System.Data;
using System.Text;
using System.Xml;

namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// State set by Inicializar lives in fields and is read by Ejecutar, so calling Inicializar
    /// again before a run ends changes what that run reads.
    /// </summary>
    public class UgppArchivoV2 : BaseBD, IArchivosPLanos
    {
        #region Campos de Clase

        /// <summary>
        /// Does the output work: starts and ends the file, replaces special characters, writes
        /// lines and guide nodes, and stores the finished file for the request.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Assigned by the using statement in Ejecutar; kept as a field so the finally block there
        /// can still reach it after an exception.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes request states; the constructor creates one and Inicializar replaces it with a
        /// new one on the same Motor.
        /// </summary>
        private PeticionBD bdPeticion;
        /// <summary>
        /// Supplies LPad, used with ';' for the blank leading cells of the header lines and for
        /// detail lines that have no pivot row.
        /// </summary>
        UtilHG Funcion;
        UtilRptBD Util;

        int iFila;
        /// <summary>
        /// Request parameters XML set by Inicializar; ResultadoParametro parses it again on every
        /// call and reads its Param entries by position.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Request code passed to every CambiarEstado call and to InsertarArchivoPlano.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, the header buffer and every detail line go through
        /// ReemplazarCaracteresEspeciales before being written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and InsertarArchivoPlano.
        /// </summary>
        bool bArchivoBase;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the helpers on the Motor that BaseBD receives; no connection is opened here.
        /// </summary>
        public UgppArchivoV2(Motor MotorBD) : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

            iFila = 0;
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// Overload taking an object, whose shape fits delegates such as WaitCallback or
        /// ParameterizedThreadStart; the argument is ignored.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        /// <summary>
        /// Produces the whole report for the request set by Inicializar. Any exception is caught,
        /// logged through UtilHG.EventoCatch and stored as the request's Error state, so callers
        /// never see it; Terminado is set only after the file has been inserted.
        /// </summary>
        public void Ejecutar()
        {
            #region Variables

            // Cell separator despite its name; every cell, the last one on a line included, is
            // followed by it.
            string sPipe = ";";
            string cAño = "";
            string cMes = "";
            // Counts detail rows only for the progress message.
            decimal Contador = 0;
            StringBuilder lcLinea;
            IDbCommand cmdConsulta;
            IDbCommand cmdDetalle;
            IDataReader drConsulta;
            IDataReader drDetalle;

            string[] Columna;
            string cadenaencabezado = "";
            string cadenaencabezado1 = "";
            string cadenaencabezado2 = "";
            string cadenaencabezado3 = "";
            // Reused as the index of both column loops below, each starting at 1 to skip the key
            // column.
            int i = 1;
            // Number of value columns in the pivot table, set after the headers are written.
            int iPosicion = 0;

            #endregion

            try
            {
                // cnBD is assigned here so the finally block can still close it when an exception
                // leaves the using block.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();

                    // Called before any EscribirLinea; TerminarGeneracionArchivo pairs with it
                    // after the last line.
                    prcHerramientas.inicializarGeneracionArchivo("UgppArchivoV2", "Ugpp", bArchivoBase);
                    // I. DATOS FIJOS POR TRABAJADOR
                    // se debe crear una tabla temporal para almacenar e imprimir ordenadamente la información

                    #region Consulta Maestros

                    using (cmdConsulta = Motor.CrearCommand(cnBD))
                    {
                        // The column positions are fixed by Pivote: 0 is the row key, 1 is the
                        // column name and 2 is the amount. The key has the shape
                        // vinculación-period-level-cargo, which is what idfila rebuilds further
                        // down. The name has the shape alias-colección-cuenta-cuenta
                        // contable-concepto, which the header code splits on '-'. RI amounts are
                        // negated, and each vacation group counts for only one kind of
                        // procedencia. Any row whose amount is zero is dropped here,
                        // before Pivote adds the amounts together.
                        cmdConsulta.CommandText = " SELECT  l.numvinculacion " + Motor.Sql.Concat() + " '-' " +
                                    " " + Motor.Sql.Concat() + Motor.Sql.SubStr() + "(l.codnomina,0,6) " +
                                    " " + Motor.Sql.Concat() + " '-' " +
                                    " " + Motor.Sql.Concat() + " vd.codnivelcontratacion " +
                                    " " + Motor.Sql.Concat() + " '-' " +
                                    " " + Motor.Sql.Concat() + " case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end, co.coleccionAlias" + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " co.coleccion" + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " (case when " + Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPCTA_PUC', ca.codcuenta) is null then ca.codcuenta else " + Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPCTA_PUC', ca.codcuenta) end )" + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " ca.cuentacontable " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " co.concepto, " +

                                    " (CASE WHEN (L.CODPROCEDENCIA = 4  AND co.coleccionAlias = 'UGPP043VACDI') OR " +
                                    " (L.CODPROCEDENCIA <> 4  AND co.coleccionAlias = 'UGPP041VACTIEM') OR " +
                                    " (co.coleccionAlias in ('UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP042VACDIVIG')) " +
                                    " THEN " +
                                    " (CASE WHEN l.ClaseConcepto = 'RI' THEN l.Valor*(-1) ELSE l.Valor END) ELSE 0 END) AS VALOR " +
                                    " from coleccionconcepto_tcl cc , " +
                                    " Coleccion_th co, " +
                                    " liquidacion_tcl l, " +
                                    " cuentaconcepto_tcl ct, " +
                                    " cuentascontables_tcl ca, " +
                                    " concepto_tcl co, vinculaciondet_tpp vd " +
                                    " where co.coleccionAlias in ('UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP041VACTIEM','UGPP042VACDIVIG','UGPP043VACDI') " +
                                    " and cc.codcoleccion = co.codcoleccion " +
                                    " and l.codconcepto = cc.codconcepto " +
                                    " and l.codconcepto = ct.codconcepto " +
                                    " and l.ctadebito = ct.codcuenta " +
                                    " and ct.codcuenta = ca.codcuenta " +
                                    " and l.codnomina between " + Motor.CrearParam(cmdConsulta, "PeriodoIni") + " and " + Motor.CrearParam(cmdConsulta, "PeriodoFin") +
                                    " " + Motor.Sql.Concat() + "'999999' " +
                                    " And Exists (Select * From EsquemaGrupoDet_TCL eg " +
                                    "             Where eg.CodEsquema = l.CodEsquema " +
                                    "               And eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdConsulta, "Esquemas") + ") " +
                                    " And Exists (Select * From GrupoProcedenciaDet_TCL p " +
                                    "             Where p.CodProcedencia = l.CodProcedencia " +
                                    "               And p.CodGrupoProcedencia = " + Motor.CrearParam(cmdConsulta, "Procedencias") + ") " +
                                    " AND L.CODCENTROCOSTO like " + Motor.CrearParam(cmdConsulta, "CentroCosto") + " and ct.cuentatipo = 'D' " +
                                    " and co.codconcepto = cc.codconcepto " +
                                    " and l.codconcepto = co.codconcepto" +
                                    " and vd.codempleado = l.codempleado " +
                                    " and vd.numvinculacion = l.numvinculacion " +
                                    " and vd.vinculaciondet = l.vinculaciondet " +
                                    " AND (CASE WHEN (L.CODPROCEDENCIA = 4  AND co.coleccionAlias = 'UGPP043VACDI') OR " +
                                    " (L.CODPROCEDENCIA <> 4  AND co.coleccionAlias = 'UGPP041VACTIEM') " +
                                    " OR " +
                                    " (co.coleccionAlias in ('UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP042VACDIVIG')) " +
                                    " THEN " +
                                    " (CASE WHEN l.ClaseConcepto = 'RI' THEN l.Valor*(-1) ELSE l.Valor END) ELSE 0 END) <> 0 " +
                                    " ORDER BY l.numvinculacion ,l.codnomina,vd.codnivelcontratacion,case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end";

                        // Parameters are read by position from the request XML: 0 start period, 1
                        // end period, 2 scheme group, 3 procedencia group, 4 cost centre. The SQL
                        // appends '999999' to the end value, so an end period 202312 gives an
                        // upper bound of 202312999999 and every codnomina starting with 202312
                        // falls inside it under text comparison.
                        Motor.ValorParam(cmdConsulta, "PeriodoIni", ResultadoParametro(0));
                        Motor.ValorParam(cmdConsulta, "PeriodoFin", ResultadoParametro(1));
                        Motor.ValorParam(cmdConsulta, "Esquemas", ResultadoParametro(2));
                        Motor.ValorParam(cmdConsulta, "Procedencias", ResultadoParametro(3));
                        // The appended % makes the cost centre a prefix match under LIKE, so 01
                        // matches 01, 0105 and 01XYZ.
                        Motor.ValorParam(cmdConsulta, "CentroCosto", ResultadoParametro(4) + "%");
                        // Rows come ordered by the parts that make up the key, which Pivote relies
                        // on to group them.
                        drConsulta = Motor.EjecutarReader(cmdConsulta);

                        //Llamado al metodo Pivote
                        DataTable dt = Pivote(drConsulta);
                        // Pivote has read this reader to its end. The PrimaryKey set next throws
                        // unless every key in column 0 is unique, and it is what lets Rows.Find
                        // look rows up by key later.
                        drConsulta.Close();

                        // especificamos que la columna a utilizar es la primera columna del datatable
                        dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };

                        // Holds four header lines written by one EscribirLinea call: three naming
                        // each value column's collection, account name and account, and a fourth
                        // with the 20 fixed titles followed by one Valor title per value column.
                        StringBuilder lcLinea1 = new StringBuilder();
                        //Recorremos las columnas de la tabla resultado para pintar los encabezados con los nombres de las columnas.
                        for (i = 1; i < dt.Columns.Count; i++)
                        {
                            // Split('-') puts the alias at 0 and the four header parts at 1 to 4;
                            // a part that itself holds '-' shifts the later indices, and a name
                            // with fewer than five parts makes the indexing throw.
                            string nombreColumna = dt.Columns[i].ToString();

                            Columna = nombreColumna.Split('-');

                            //Los encabezados mapeados se ubican en el orden de las columnas de la tabla resultado.
                            cadenaencabezado1 += Columna[1] + sPipe;
                            cadenaencabezado2 += string.Format("Nombre cuenta contable : {0}", Columna[3]) + sPipe;
                            cadenaencabezado3 += string.Format("Cuenta contable  {0}", Columna[2]) + sPipe;
                            cadenaencabezado += string.Format("Valor  {0}", Columna[4]) + sPipe;
                        }

                        // LPad to 20 with ';' in front of each of the three upper lines leaves the
                        // cells above the 20 fixed titles empty, so each value header lands over
                        // its value column; this count has to follow the number of fixed titles.
                        lcLinea1.Append(Funcion.LPad("", 20, ';'));
                        cadenaencabezado1 += Environment.NewLine;
                        lcLinea1.Append(cadenaencabezado1);
                        lcLinea1.Append(Funcion.LPad("", 20, ';'));
                        cadenaencabezado2 += Environment.NewLine;
                        lcLinea1.Append(cadenaencabezado2);
                        lcLinea1.Append(Funcion.LPad("", 20, ';'));
                        cadenaencabezado3 += Environment.NewLine;
                        lcLinea1.Append(cadenaencabezado3);
                        lcLinea1.Append("1. Tipo de vinculacion laboral" + sPipe +
                                "2. Actividad de alto riesgo para AFP" + sPipe +
                                "3. Tipo de documento de identificacion actual del trabajador" + sPipe +
                                "4. Documento de identificacion actual del trabajador" + sPipe +
                                "5. Tipo de documento de identificacion del trabajador (pago de aportes)" + sPipe +
                                "6. Documento de identificacion del trabajador (pago de aportes)" + sPipe +
                                "7. Nombre del trabajador" + sPipe +
                                "8. Cargo del trabajador" + sPipe +
                                "9. Fecha de vinculacion" + sPipe +
                                "10. Fecha de retiro" + sPipe +
                                "11. Año nomina" + sPipe +
                                "12. Mes nomina" + sPipe +
                                "13. Salario integral" + sPipe +
                                "14. Numero dias trabajados en el mes" + sPipe +
                                "15. Numero dias incapacidades en el mes" + sPipe +
                                "16. Numero dias de suspension, permiso o licencia,remuneradas en el mes" + sPipe +
                                "17. Numero dias de suspension, permiso o licencia, no remuneradas en el mes" + sPipe +
                                "18. Numero de dias vacaciones DISFRUTADAS en el mes" + sPipe +
                                "19. Total dias reportados en el mes (la suma de las columnas 14 a 18 debe ser como maximo 30 dias)" + sPipe +
                                "20. Novedad dias inferiores a 30" + sPipe
                           );

                        // Value titles share a line with the fixed titles and follow the same
                        // column order as the three lines above, since every loop walks dt.Columns
                        // from index 1.
                        lcLinea1.Append(cadenaencabezado);

                        // ReemplazarCaracteresEspeciales returns the builder used from here on.
                        if (bCterEspeciales)
                            lcLinea1 = prcHerramientas.ReemplazarCaracteresEspeciales(lcLinea1);

                        // Written once, before any detail line.
                        prcHerramientas.EscribirLinea(lcLinea1, true, false, 0);

                        // Column 0 is the key, so a key plus six value columns gives 6; an empty
                        // master result leaves only the key column and gives 0.
                        iPosicion = dt.Columns.Count - 1;

                    #endregion

                    #region Consulta Detalles

                        ////Consulta donde se envian los Parámetros
                        using (cmdDetalle = Motor.CrearCommand(cnBD))
                        {
                            // Period parameters are read as text whose first four characters are
                            // the year and next two the month, so 202301 gives 1 January 2023.
                            // Shorter text or a month outside 1 to 12 throws and the request ends
                            // in Error; a parameter typed F comes back as a DateTime whose text
                            // does not have this shape.
                            DateTime DesdeMes = new DateTime(int.Parse(ResultadoParametro(0).ToString().Substring(0, 4)), int.Parse(ResultadoParametro(0).ToString().Substring(4, 2)), 1);
                            DateTime HastaMes = new DateTime(int.Parse(ResultadoParametro(1).ToString().Substring(0, 4)), int.Parse(ResultadoParametro(1).ToString().Substring(4, 2)), 1);
                            // The detail query filters lq.Fecha by literal dates, from DesdeMes to
                            // what Fecha.UltimoDiaMes returns for HastaMes, while the master query
                            // filters by codnomina.
                            DateTime UltimoDiaMes = Fecha.UltimoDiaMes(HastaMes);
                            string wheremes = " AND lq.Fecha >= " + Motor.Sql.Fecha(DesdeMes) + " AND lq.Fecha <= " + Motor.Sql.Fecha(UltimoDiaMes);
                            cmdDetalle.CommandText =
                                    " SELECT  em.codempleado,    lq.numvinculacion,  " +
                                    " " + Motor.Sql.DatePart("lq.fecha", "year") + Motor.Sql.Concat() + Motor.Sql.DatePart("lq.fecha", "month") + ", " + Motor.Sql.Owner() + " AliasNumero_FRTH('UGPPNIVCON',vd.codnivelcontratacion) as NivelContratacion,   " + Motor.Sql.Owner() + " AliasNumero_FRTH('UGPPTIPODOC', em.codtipodocumento) as TipoDocumento,   em.numdocumento,  em.apellidos,   em.nombres,    CASE WHEN vd.codencargo is not null then (select cargoempresa from cargoempresa_tpp where codcargoempresa = vd.codencargo) WHEN vd.codencargo is null then (select cargoempresa from cargoempresa_tpp where codcargoempresa = vd.codcargoempresa) else '' end as CargoTrabajador,   v.fechaingresoempresa,  CASE WHEN v.retiroconfirmado = 'S' then v.retirofecha ELSE null end  retirofecha,   CASE WHEN SUM(CASE cc.codcoleccion WHEN 'UGPPSALIN' then lq.valor ELSE 0 end) <> 0 then 'X' else '' end as SalarioIntegral,   SUM(CASE cc.codcoleccion WHEN 'UGPPDIASL' then lq.valor ELSE null end) DiasTrabajados,     SUM(CASE cc.codcoleccion WHEN 'UGPPDINCAP' then lq.valor ELSE null end)DiasIncapacidad,    SUM(CASE cc.codcoleccion WHEN 'UGPPDLSSP' then lq.valor ELSE null end)DiasLICNOREM,  SUM(CASE cc.codcoleccion WHEN 'UGPPDREMLSSP' then lq.valor ELSE null end)DiasLICREM,  SUM(CASE cc.codcoleccion WHEN 'UGPPDVAC' then lq.valor ELSE null end)DiasVacDisfrutadas,  SUM(CASE cc.codcoleccion WHEN 'UGPPTOTDIAS' then lq.valor ELSE null end)TotalDiasRep,    " + Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPGRP_RSG',vd.codgruporiesgo) as ActividadAltoRiesgoAFP ,  case when SUM(CASE cc.codcoleccion WHEN 'UGPPTOTDIAS' then lq.valor ELSE null end) < 30  and v.retiroconfirmado = 'S' and v.codcausaretiro is not null then 'Retiro'  when SUM(CASE cc.codcoleccion WHEN 'UGPPTOTDIAS' then lq.valor ELSE null end) < 30  and max(vd.codvinculacionnovedad) = 1 then 'Ingreso'  else '' end as novedad,  vd.codnivelcontratacion,  case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end  FROM    liquidacion_tcl lq,  vinculaciondet_tpp vd,     empleado_vipp em,   coleccion_th c,    coleccionconcepto_tcl cc,    liquidacionbase_tcl lb,   gruporiesgo_tpp gr,   vinculacion_tpp v    WHERE     vd.numvinculacion = lq.numvinculacion    AND vd.vinculaciondet = lq.vinculaciondet     AND lb.codnomina = lq.codnomina     AND lb.numvinculacion = lq.numvinculacion     AND lb.numvinculacion = vd.numvinculacion    AND lq.codempleado = em.codempleado    AND lq.CodConcepto = cc.CodConcepto     AND c.codColeccion = cc.CodColeccion    AND vd.codgruporiesgo = gr.codgruporiesgo    AND cc.codcoleccion IN ('UGPPSALIN','UGPPDIASL','UGPPDINCAP','UGPPDLSSP','UGPPDREMLSSP','UGPPDVAC','UGPPTOTDIAS')  AND Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdDetalle, "Esquemas") + ")  AND Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(cmdDetalle, "Procedencias") + ")  AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(cmdDetalle, "CentroCosto") + " And vd.codempleado= v.codempleado    And vd.numvinculacion = v.numvinculacion    " + wheremes + " And lq.TIPOCONCEPTO in ('N','I')  GROUP BY    em.codempleado,    lq.numvinculacion,  " +
                                    " " + Motor.Sql.DatePart("lq.fecha", "year") + Motor.Sql.Concat() + Motor.Sql.DatePart("lq.fecha", "month") + ",  vd.codnivelcontratacion,    em.codtipodocumento ,   em.numdocumento,     em.apellidos,    em.nombres,    vd.codencargo,  vd.codcargoempresa,  v.fechaingresoempresa,    v.retiroconfirmado,  v.retirofecha,  vd.codgruporiesgo,  v.codcausaretiro  " +
                                    " ORDER BY em.codempleado,lq.numvinculacion , " +
                                    " " + Motor.Sql.DatePart("lq.fecha", "year") + Motor.Sql.Concat() + Motor.Sql.DatePart("lq.fecha", "month") +
                                    ",vd.codnivelcontratacion,case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end";

                            // Only parameters 2 to 4 are bound here; the period comes from
                            // wheremes.
                            Motor.ValorParam(cmdDetalle, "Esquemas", ResultadoParametro(2));
                            Motor.ValorParam(cmdDetalle, "Procedencias", ResultadoParametro(3));
                            Motor.ValorParam(cmdDetalle, "CentroCosto", ResultadoParametro(4) + "%");

                            // Rows arrive ordered by employee, contract, year-month, level and
                            // cargo, and each becomes one output line in that order.
                            using (drDetalle = Motor.EjecutarReader(cmdDetalle))
                            {
                                while (drDetalle.Read())
                                {
                                    // Every row also writes a progress state through
                                    // CambiarEstado, one database update per output line.
                                    Contador += 1;

                                    // Cambiamos el estado de la Petición
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + Contador.ToString());

                                    // Column 2 is the year and month joined; the first four
                                    // characters are the year and the rest the month, so 202305
                                    // gives 2023 and 05.
                                    cAño = drDetalle.GetValue(2).ToString().Substring(0, 4);
                                    cMes = drDetalle.GetValue(2).ToString().Substring(4);

                                    // Fields below are taken by position, in the order of the 20
                                    // titles: 3 the level alias, 18 turned into X when not empty,
                                    // 4 and 5 each written twice for the current and the
                                    // contribution document, 6 then 7 for the name, 8 the cargo, 9
                                    // and 10 the dates, then 11 to 19, with 15 written before 14
                                    // so remunerated leave comes before unremunerated as the
                                    // titles list.
                                    lcLinea = new StringBuilder();

                                    //Tipo de vinculacion laboral
                                    lcLinea.Append(drDetalle.GetValue(3).ToString() + sPipe);

                                    // Actividad de alto riesgo para AFP
                                    lcLinea.Append((drDetalle.GetValue(18).ToString() == "" ? "" : "X") + sPipe);

                                    // Tipo de documento de identificacion actual del trabajador
                                    lcLinea.Append(drDetalle.GetValue(4).ToString() + sPipe);

                                    //* Documento de identificacion actual del trabajador
                                    lcLinea.Append(drDetalle.GetValue(5).ToString() + sPipe);

                                    // Tipo de documento (pago de aportes)
                                    lcLinea.Append(drDetalle.GetValue(4).ToString() + sPipe);

                                    //* Documento de identificacion del trabajador (pago de aportes)
                                    lcLinea.Append(drDetalle.GetValue(5).ToString() + sPipe);

                                    //Nombre del Trabajador
                                    lcLinea.Append(drDetalle.GetValue(6).ToString() + " " + drDetalle.GetValue(7).ToString() + sPipe);

                                    //Cargo del Trabajador
                                    lcLinea.Append(drDetalle.GetValue(8).ToString() + sPipe);

                                    //Fecha de vinculación
                                    lcLinea.Append(DateTime.Parse(drDetalle.GetValue(9).ToString()).ToString("dd/MM/yyyy") + sPipe);

                                    //Fecha de retiro
                                    if (drDetalle.GetValue(10).ToString() != "")
                                    {
                                        // DateTime.Parse and ToString both use the current culture
                                        // and reformat the stored date as day/month/year; the
                                        // start date above is parsed the same way with no empty
                                        // check, so a null there throws.
                                        lcLinea.Append(DateTime.Parse(drDetalle.GetValue(10).ToString()).ToString("dd/MM/yyyy") + sPipe);
                                    }
                                    else
                                    {
                                        // A retirement not confirmed comes back null and leaves an
                                        // empty cell, but the separator keeps the column count
                                        // fixed.
                                        lcLinea.Append(sPipe);
                                    }

                                    //Año de procensamiento
                                    lcLinea.Append(cAño + sPipe);

                                    //Mes de procesamiento
                                    lcLinea.Append(cMes + sPipe);

                                    //Salario Integral
                                    lcLinea.Append(drDetalle.GetValue(11).ToString() + sPipe);

                                    //Dias Trabajados

                                    lcLinea.Append(drDetalle.GetValue(12).ToString() + sPipe);

                                    //DiasIncapacidad

                                    lcLinea.Append(drDetalle.GetValue(13).ToString() + sPipe);

                                    //DiasLICREM

                                    lcLinea.Append(drDetalle.GetValue(15).ToString() + sPipe);

                                    //DiasLICNOREM

                                    lcLinea.Append(drDetalle.GetValue(14).ToString() + sPipe);

                                    //DiasVacDisfrutadas
                                    lcLinea.Append(drDetalle.GetValue(16).ToString() + sPipe);

                                    //TotalDiasRep
                                    lcLinea.Append(drDetalle.GetValue(17).ToString() + sPipe);

                                    //Novedad
                                    lcLinea.Append(drDetalle.GetValue(19).ToString() + sPipe);

                                    // Rebuilt from contract, year-month, level and cargo to equal
                                    // column 0 of the master query, such as 1234-202301-2-15; a
                                    // match needs this year-month text to equal the first six
                                    // characters of codnomina there.
                                    string idfila = drDetalle.GetValue(1).ToString() + '-' + drDetalle.GetValue(2).ToString() + '-' + drDetalle.GetValue(20).ToString() + '-' + drDetalle.GetValue(21).ToString();

                                    // Find uses the primary key on column 0 and returns null when
                                    // no master row has this key.
                                    DataRow dr = dt.Rows.Find(idfila);

                                    // Agregar las Columnas al Cuerpo del archivo de la colección
                                    if (dr != null)
                                    {
                                        //Eliminar Algun valor en 0
                                        for (i = 1; i < dt.Columns.Count; i++)
                                        {
                                            // Cells whose text is exactly 0 are written empty, and
                                            // cells left null in the pivot table also print as
                                            // empty.
                                            lcLinea.Append(((dr[i].ToString() == "0") ? "" : dr[i].ToString()) + sPipe);
                                        }
                                    }
                                    else
                                    {
                                        // No master amounts for this key: iPosicion is the number
                                        // of value columns, so this run of ';' keeps the line as
                                        // wide as matched lines.
                                        lcLinea.Append(Funcion.LPad("", iPosicion, ';'));
                                    }

                                    if (bCterEspeciales)
                                        lcLinea = prcHerramientas.ReemplazarCaracteresEspeciales(lcLinea);

                                    // Called with the reader on the current row, before that row's
                                    // line is written.
                                    prcHerramientas.GenerarNodoGuia(drDetalle);
                                    prcHerramientas.EscribirLinea(lcLinea, true, false, 0);
                                }
                            }
                        }

                    #endregion
                    }

                    // Cambiamos el estado de la Petición
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                    // Ends the output after the reader and both commands are disposed; the state
                    // set before each of the next steps shows how far a failed run got.
                    prcHerramientas.TerminarGeneracionArchivo();

                    // Cambiamos el estado de la Petición
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                    // Stores the finished output as CSV for CodPeticion, after which the request
                    // is marked Terminado.
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV");

                    // Cambiamos el estado de la Petición
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }
            }
            catch (Exception ex)
            {
                // Failures never leave Ejecutar; the request state receives the full exception
                // text instead.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // Closes only when the field holds a connection that is still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open) cnBD.Close();
            }
        }

        /// <summary>
        /// Finds where a new column goes so value columns from ColumnaInicio on stay in ascending
        /// name order under string.Compare, which is culture-sensitive. It returns the first
        /// position whose name is not lower than NuevaColumna; since the new column is already in
        /// the table with that name, the scan stops on it at the latest. Example: key, A, C and a
        /// just added B give 2, and SetOrdinal(2) yields key, A, B, C.
        /// </summary>
        int OrdinalColumna(DataTable dt, int ColumnaInicio, string NuevaColumna)
        {
            for (int i = ColumnaInicio; i < dt.Columns.Count; i++)
            {
                if (string.Compare(dt.Columns[i].ColumnName, NuevaColumna) >= 0)
                {
                    return i;
                }
            }
            return dt.Columns.Count;
        }

        /// <summary>
        /// Turns a reader of (key, column name, amount) rows into one string key column plus one
        /// decimal column per distinct name, adding amounts with the same key and name. Rows with
        /// the same key must be consecutive: a new row starts when the key changes, so a key that
        /// returns later yields a second row. Example: (K1,A,5), (K1,A,3), (K1,B,2), (K2,A,1) give
        /// K1 with A 8, B 2 and K2 with A 1, B 0. An empty reader gives only the key column.
        /// </summary>
        public DataTable Pivote(IDataReader drDatos)
        {
            DataTable dt = new DataTable("Pivote");
            DataRow dr = null;

            int iColumnaGrupo = 0;
            int iColumnaValor = 1;
            // Column 0 takes the reader's first column name and holds the key as text.
            dt.Columns.Add(drDatos.GetName(iColumnaGrupo), System.Type.GetType("System.String"));
            if (drDatos.Read())
            {
                string col;

                // concova holds the key of the row being filled; it starts empty so the first key
                // always opens a row.
                string concova = "";//Condigo Inicial de la Vinculacación
                string codigo = drDatos.GetValue(iColumnaGrupo).ToString(); //Condigo Actual de la Vinculacación
                bool bLeerMas = false;

                // Cargar el Datatable con las columnas y los datos
                while (!bLeerMas)
                {
                    if (codigo != concova)
                    {
                        // Agregar un nueva fila en el Datatable
                        dr = dt.NewRow();
                        dr[iColumnaGrupo] = codigo;
                    }

                    // Agregar una nueva columna en el Datatable
                    col = drDatos.GetValue(iColumnaValor).ToString();
                    // A new name gets a decimal column, moved into name order, with 0 as default
                    // for rows created afterwards. The current row existed before the column, so
                    // it gets 0 explicitly; otherwise the cast below would not find a decimal.
                    if (dt.Columns.Contains(col) == false)
                    {
                        DataColumn colum = dt.Columns.Add(col, System.Type.GetType("System.Decimal"));
                        int Posicion = OrdinalColumna(dt, 1, col);
                        colum.SetOrdinal(Posicion);
                        colum.DefaultValue = 0;
                        dr[col] = 0;
                    }
                    // GetDecimal(2) needs the third column to be a non-null number.
                    dr[col] = (decimal)dr[col] + drDatos.GetDecimal(2);

                    concova = codigo;

                    // Reads ahead so the next key decides whether the current row is complete; at
                    // the end the key becomes empty and the loop stops.
                    if (drDatos.Read())
                    {
                        codigo = drDatos.GetValue(iColumnaGrupo).ToString();
                    }
                    else
                    {
                        codigo = "";
                        bLeerMas = true;
                    }

                    // Each row is added to the table once, when its key changes or the reader
                    // ends, and stays detached until then.
                    if (codigo != concova)
                    {
                        dt.Rows.Add(dr);
                    }
                }
            }
            return dt;
        }



        /// <summary>
        /// Inicializa los parametros a validar
        /// </summary>
        /// <param name="ParamXML">Parametros de la peticion en XML</param>
        /// <param name="pCodPeticion">Codigo de la peticion</param>
        /// <param name="CterEspeciales">Indica si se reemplazan los caracteres especiales</param>
        /// <param name="ArchivoBase">Indica si es archivo base</param>
        public void Inicializar(string ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            // Nothing is parsed here; malformed XML fails only when Ejecutar first calls
            // ResultadoParametro, and that run ends in the Error state.
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            // A new PeticionBD replaces the constructor's; the state change right after marks the
            // request as started.
            bdPeticion = new PeticionBD(Motor);

            // Cambiamos el estado de la Petición
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }
        #endregion

        #region Metodos Privados


        /// <summary>
        /// Returns the Valor of the Param at position iIndex under the Params child of the first
        /// PeticionReporte element, parsing the XML again on every call. Cod must hold a decimal
        /// number or the call throws. A missing element or an index past the last Param also ends
        /// in an exception, which Ejecutar's catch turns into the Error state.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            decimal pCodParametro;
            object value;
            string sTipoDato;

            XmlDocument docXml = new XmlDocument();
            docXml.LoadXml(sParamXML);

            XmlNode parametrosXml;

            parametrosXml = docXml.GetElementsByTagName("PeticionReporte")[0];

            XmlNode selectSingleNode = parametrosXml.SelectSingleNode("Params");
            var parametroXml = selectSingleNode.SelectNodes("Param")[iIndex];
            pCodParametro = decimal.Parse(parametroXml.SelectSingleNode("Cod").InnerText);
            sTipoDato = parametroXml.SelectSingleNode("TipoDato").InnerText.ToString();

            // TipoDato F turns Valor into a DateTime; with a null provider the current culture
            // applies, so '/' in the pattern matches that culture's date separator. Any other type
            // returns the text.
            if (sTipoDato == "F")
                value = DateTime.ParseExact(parametroXml.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                value = parametroXml.SelectSingleNode("Valor").InnerText.ToString();

            return value;
        }
        #endregion
    }
}
