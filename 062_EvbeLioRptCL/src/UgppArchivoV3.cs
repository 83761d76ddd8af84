/*
 * Builds a semicolon-separated UGPP payroll report for one report request and stores it as a CSV
 * file. Ejecutar writes a company block, then pivots liquidation amounts per vinculación, period,
 * hiring level and job into a DataTable whose sorted columns become the dynamic amount columns,
 * and writes four title rows from those columns. It then reads grouped day counts per employee and
 * month and folds rows of the same employee and month into one pending line. Each finished line
 * goes with its pivot amounts to EscribirLinea. Inicializar must run first, because Ejecutar reads
 * the request XML and request code it stores, and request status is updated throughout.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;



namespace EvbeLio.Rpt.CL
{
    /// <summary>
    /// One instance serves one request: Inicializar stores the request parameters in fields that
    /// Ejecutar, EscribirLinea and ResultadoParametro read, and the line buffer sbLinea is shared
    /// between Ejecutar and EscribirLinea.
    /// </summary>
    public class UgppArchivoV3 :BaseBD, IArchivosPLanos
    {

        /// <summary>
        /// Output writer for the whole file: every line goes through its EscribirLinea, and it also
        /// starts, finishes and stores the file.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        private IDbConnection cnBD;
        private IDbConnection cnBD2;
        /// <summary>
        /// Updates the request status; created here and created again in Inicializar.
        /// </summary>
        private PeticionBD bdPeticion;
        private UtilHG Funcion;
        private UtilRptBD Util;
        private int iFila = 0;
        /// <summary>
        /// Line buffer shared by Ejecutar and EscribirLinea; each puts a fresh StringBuilder here
        /// before building a line, so its content only lasts until the next line starts.
        /// </summary>
        StringBuilder sbLinea;
        /// <summary>
        /// Request code set by Inicializar, used for every status change and when the finished file
        /// is stored.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, every line goes through ReemplazarCaracteresEspeciales just before it is
        /// written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both when file generation starts and when the finished file is stored.
        /// </summary>
        bool bArchivoBase;
        /// <summary>
        /// Scratch values of EscribirLinea: the retirement date as MMyyyy and the line's month and
        /// year in the same form, compared to decide whether the retirement date is printed.
        /// </summary>
        string sAniomes;
        string sCompararFecha;
        /// <summary>
        /// Request XML set by Inicializar; ResultadoParametro parses it again on each call.
        /// </summary>
        string sParamXML = "";

        /// <summary>
        /// Creates the helpers on the given engine; no request data is set until Inicializar runs.
        /// </summary>
        public UgppArchivoV3(Motor MotorBD)
            : base(MotorBD)
        {

            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
            Util = new UtilRptBD(Motor);

        }




        /// <summary>
        /// The object argument is ignored; this overload only gives Ejecutar the shape of a
        /// callback that takes one object, such as a thread or thread-pool start method.
        /// </summary>
        public void Ejecutar(object o)
        {


            Ejecutar();
        }

        /// <summary>
        /// Runs the whole report over one connection: company block, amount pivot, title rows,
        /// detail lines, then storing the file. Any exception ends in the catch below and becomes
        /// an Error status instead of reaching the caller.
        /// </summary>
        public void Ejecutar()
        {
            // Field separator for every line, the title rows and pivot columns included.
            char cSeparador = ';';
            IDataReader drDatos, datInforme, datFuera, drEmpresa;
            IDbCommand cmd, cmdEmpresa, cmdInforme, datFuera2;
            string sAliasNumero = "";
            string sAlias = "";
            // Counts detail rows read inside the grouping loop and drives the progress messages.
            decimal RecNum = 0;
            int iTotalColumnasDinamicas = 0;
            string[] sSplit;
            // Folded dates of the pending line: the earliest hire date and the latest retirement
            // date among its merged rows.
            DateTime dtfechaDesde = DateTime.Now, dtFechaHasta = DateTime.Now;
            string nC = "", nCE = "", nCT = "", sCCE = "";
            string nC2 = "";
            string aliasL = "", aliasQ = "", liquidacionC = "";
            // Running day counts of the pending line, each tied to one detail query position:
            // numDiasNovedad 12, vacAliasD 13, ValNovedadDAPNR 14, ValNovedadDALOFC 15,
            // ValNovedadDIAGIN 16 and TotalDiasNovedad 17.
            decimal ValNovedadDIAGIN = 0;
            decimal ValNovedadDAPNR = 0;
            decimal ValNovedadDALOFC = 0;
            decimal vacAliasD = 0;
            decimal numDiasNovedad = 0;
            decimal TotalDiasNovedad = 0;
            DataTable dt;
            string[] aux;
            try
            {
                // The company, pivot, account and detail queries all run on this connection, one
                // after another.
                using (cnBD = Motor.CrearConnection())
                {
                cnBD.Open();


                // Starts the output file, with the bArchivoBase flag from Inicializar, before any
                // line is written.
                prcHerramientas.inicializarGeneracionArchivo("UgppArchivoV3", "Ugpp", bArchivoBase);



                // CABECERA DEL ARCHIVO

                sbLinea = new StringBuilder();
                // First block: a title line with four fields, then one line per row of
                // Empresa_tpp.
                sbLinea.Append("Nit" + cSeparador);
                sbLinea.Append("Razon Social" + cSeparador);
                sbLinea.Append("Expediente" + cSeparador);
                sbLinea.Append("Software Utilizado" + cSeparador);

                prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                using (cmdEmpresa = Motor.CrearCommand(cnBD))
                {

                    // Both columns are read with GetString, so each company row needs non-null
                    // text in NIT and name.
                    cmdEmpresa.CommandText = "SELECT  nitempresa,   empresa   From Empresa_tpp";
                    using (drEmpresa = Motor.EjecutarReader(cmdEmpresa))
                    {

                        while (drEmpresa.Read())
                        {

                            sbLinea = new StringBuilder();
                            sbLinea.Append(drEmpresa.GetString(0) + cSeparador);
                            sbLinea.Append(drEmpresa.GetString(1) + cSeparador);
                            sbLinea.Append(Funcion.LPad("0", 9, '0') + cSeparador);

                            // The last field has no trailing separator, unlike the last field of
                            // the title line above.
                            sbLinea.Append("Sistema RRHH Humano");

                            if (bCterEspeciales)
                                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

                            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);
                        }
                    }
                }

                    // CABECERA ARCHIVO DETALLE


                using (cmdInforme = Motor.CrearCommand(cnBD))
                {
                    // Pivot source: column 0 is the key (vinculación-period-level-job), column 1
                    // the concept column name, column 2 the amount. The ORDER BY follows the key's
                    // parts so that equal keys stay contiguous for Pivote. VALOR is 0 unless the
                    // alias applies: procedencia 4 counts UGPP043VACDI and every other procedencia
                    // counts UGPP041VACTIEM. Class RI is negated, and only rows whose amount is
                    // not 0 are kept.
                    cmdInforme.CommandText = " SELECT " + Motor.Sql.ConvChar("l.Numvinculacion") + Motor.Sql.Concat() + " '-' "  + Motor.Sql.Concat() + Motor.Sql.SubStr2("l.codnomina", 0, 6) + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + Motor.Sql.ConvChar("vd.codnivelcontratacion") + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end, case when co.coleccionAlias = 'UGPP031INCAP' then  co.coleccionAlias " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " co.coleccion " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " co.codcoleccion " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + "co.coleccion  else co.coleccionAlias" + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " co.coleccion" + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " cc.codconcepto " + Motor.Sql.Concat() + " '-' " + Motor.Sql.Concat() + " con.concepto end,  (CASE WHEN (L.CODPROCEDENCIA = 4  AND co.coleccionAlias = 'UGPP043VACDI') OR (L.CODPROCEDENCIA <> 4  AND co.coleccionAlias = 'UGPP041VACTIEM') OR (co.coleccionAlias in ('UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP042VACDIVIG','UGPP043VACDI', 'UGPP03PRESPAG', 'UGPP03OTROPAG', 'UGPP03BENAD')) THEN (CASE WHEN l.ClaseConcepto = 'RI' THEN l.Valor*(-1) ELSE l.Valor END) ELSE 0 END) AS VALOR  from coleccionconcepto_tcl cc ,  Coleccion_th co, liquidacion_tcl l,  cuentaconcepto_tcl ct,  cuentascontables_tcl ca,  concepto_tcl con, vinculaciondet_tpp vd  where co.coleccionAlias in ('UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP041VACTIEM','UGPP042VACDIVIG','UGPP043VACDI', 'UGPP03PRESPAG', 'UGPP03OTROPAG', 'UGPP03BENAD') and cc.codcoleccion = co.codcoleccion and l.codconcepto = cc.codconcepto  and l.codconcepto = ct.codconcepto  and l.ctadebito = ct.codcuenta  and ct.codcuenta = ca.codcuenta  and l.codnomina between " + Motor.CrearParam(cmdInforme, "PeriodoIni") + " and " + Motor.CrearParam(cmdInforme, "PeriodoFin") + Motor.Sql.Concat() + "'999999'  And Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = l.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(cmdInforme, "Esquemas") + ")  And Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = l.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(cmdInforme, "Procedencias") + ")  AND L.CODCENTROCOSTO like " + Motor.CrearParam(cmdInforme, "CentroCosto") + " and ct.cuentatipo = 'D'  and con.codconcepto = cc.codconcepto  and l.codconcepto = con.codconcepto  and vd.codempleado = l.codempleado  and vd.numvinculacion = l.numvinculacion  and vd.vinculaciondet = l.vinculaciondet  AND (CASE WHEN (L.CODPROCEDENCIA = 4  AND co.coleccionAlias = 'UGPP043VACDI') OR  (L.CODPROCEDENCIA <> 4  AND co.coleccionAlias = 'UGPP041VACTIEM')  OR  (co.coleccionAlias in ('UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP042VACDIVIG', 'UGPP03PRESPAG', 'UGPP03OTROPAG', 'UGPP03BENAD')) THEN (CASE WHEN l.ClaseConcepto = 'RI' THEN l.Valor*(-1) ELSE l.Valor END) ELSE 0 END) <> 0  ORDER BY l.numvinculacion , " + Motor.Sql.SubStr2("l.codnomina", 0, 6) + ", vd.codnivelcontratacion,case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end";

                    // Request parameters by position: 0 and 1 are the start and end period, 2 the
                    // schema group, 3 the procedencia group and 4 the cost-center prefix. In the
                    // SQL the end period is concatenated with '999999', so with 202401 and 202403
                    // the codnomina range runs from 202401 to 202403999999 and takes in every
                    // payroll code of the end period.
                    Motor.ValorParam(cmdInforme, "PeriodoIni", ResultadoParametro(0));
                    Motor.ValorParam(cmdInforme, "PeriodoFin", ResultadoParametro(1));
                    Motor.ValorParam(cmdInforme, "Esquemas", ResultadoParametro(2));
                    Motor.ValorParam(cmdInforme, "Procedencias", ResultadoParametro(3));
                    // A '%' is appended for LIKE, so a cost center of 01 matches every center code
                    // that starts with 01.
                    Motor.ValorParam(cmdInforme, "CentroCosto", ResultadoParametro(4) + "%");

                    try
                    {
                        // The pivot query may run for up to 1000 seconds.
                        cmdInforme.CommandTimeout = 1000;
                        datInforme = Motor.EjecutarReader(cmdInforme);
                        // Pivote consumes the whole reader; the reader is closed afterwards,
                        // before the per-column queries open their own readers on cnBD.
                        dt = Pivote(datInforme);
                        if (!datInforme.IsClosed)
                            datInforme.Close();

                        try
                        {
                            // Rows.Find on this table, here and in the detail loop, needs column
                            // 0, the pivot key, as the primary key.
                            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
                        }
                        catch (Exception ex)
                        {
                            ex.Message.ToString();
                        }


                        sbLinea = new StringBuilder();

                        // OBTENER Y AGREGAR COLUMNAS DINAMICAS
                        for (int i = 1; i < dt.Columns.Count; i++)
                        {
                            
                            // Pivot column names have the form alias-coleccion-code-name and are
                            // split on '-' into aux; the code is codcoleccion for UGPP031INCAP and
                            // codconcepto otherwise, as the pivot query builds them, so a part
                            // that itself holds '-' would shift these indexes.
                            sAliasNumero = dt.Columns[i].ToString();
                            aux = sAliasNumero.Split('-');

                            using (datFuera2 = Motor.CrearCommand(cnBD))
                            {

                                // Finds the debit accounts behind this dynamic column, used to
                                // fill the account-name and account-code title rows.
                                datFuera2.CommandText = "SELECT   distinct(ca.codcuenta), ca.cuentacontable \r\n                                                                   from cuentascontables_tcl ca\r\n                                                                   inner join cuentaconcepto_tcl ct on ct.codcuenta = ca.codcuenta\r\n                                                                   inner join coleccionconcepto_tcl cc on  cc.codconcepto = ct.codconcepto\r\n                                                                   inner join Coleccion_th co on cc.codcoleccion = co.codcoleccion\r\n                                                                    where co.coleccionAlias in ('UGPP01IBC','UGPP02NOIBC','UGPP031INCAP','UGPP032REMLSSP','UGPP033LSSP','UGPP041VACTIEM','UGPP042VACDIVIG','UGPP043VACDI') \r\n                                                                   and ct.cuentatipo = 'D' ";

                                // For UGPP031INCAP the column name carries a collection code
                                // rather than a concept code, so accounts are filtered by
                                // collection; any other column is filtered by the concept code
                                // aux[2], quoted by Motor.Sql.Cadena.
                                if (aux[0].ToString() == "UGPP031INCAP")
                                {
                                    datFuera2.CommandText += " and cc.codColeccion = 'UGPPINCAP'";

                                }
                                else
                                    datFuera2.CommandText = datFuera2.CommandText + " and cc.codconcepto = " + Motor.Sql.Cadena(aux[2].ToString());

                                datFuera = Motor.EjecutarReader(datFuera2);
                                sAlias = "";

                                // Each account code is appended with a leading '-', so codes 10
                                // and 20 give "-10-20" and the title "Cuenta contable -10-20"; nC2
                                // ends with the name from the last row read.
                                while (datFuera.Read())
                                {
                                    sAlias = sAlias + "-" + datFuera[0].ToString();
                                    nC2 = datFuera[1].ToString();
                                }

                                // nC, nCE, nCT and sCCE each get one entry per dynamic column in
                                // column order, so the four title rows line up with the amounts
                                // that EscribirLinea writes in the same order.
                                nC = nC + aux[1] + cSeparador;
                                nCE = nCE + string.Format("Nombre cuenta contable : {0}", nC2) + cSeparador;
                                nCT = nCT + "Cuenta contable " + sAlias;

                            }

                            datFuera.Close();
                            datFuera.Dispose();
                            nCT = nCT + cSeparador;
                            // The Valor title uses aux[3], which is the concept name, or the
                            // collection name for UGPP031INCAP.
                            sCCE = sCCE + string.Format("Valor  {0}", aux[3]) + cSeparador;
                        }

                        // The first three title rows start with separator padding so their entries
                        // sit over the dynamic columns, which on the fourth row follow the twenty
                        // fixed titles.
                        sbLinea.Append(Funcion.LPad("", 20, ';'));
                        nC += Environment.NewLine;
                        sbLinea.Append(nC);

                        sbLinea.Append(Funcion.LPad("", 20, ';'));
                        nCE += Environment.NewLine;
                        sbLinea.Append(nCE);

                        sbLinea.Append(Funcion.LPad("", 20, ';'));
                        nCT += Environment.NewLine;
                        sbLinea.Append(nCT);

                        // Twenty fixed titles, each closed by the separator; EscribirLinea writes
                        // its twenty fixed fields in this same order before the amounts.
                        sbLinea.Append("1. Tipo de vinculacion laboral" + cSeparador +
                       "2. Actividad de alto riesgo para AFP" + cSeparador +
                       "3. Tipo de documento de identificacion actual del trabajador" + cSeparador +
                       "4. Documento de identificacion actual del trabajador" + cSeparador +
                       "5. Tipo de documento de identificacion del trabajador (pago de aportes)" + cSeparador +
                       "6. Documento de identificacion del trabajador (pago de aportes)" + cSeparador +
                       "7. Nombre del trabajador" + cSeparador +
                       "8. Cargo del trabajador" + cSeparador +
                       "9. Fecha de vinculacion" + cSeparador +
                       "10. Fecha de retiro" + cSeparador +
                       "11. Año nomina" + cSeparador +
                       "12. Mes nomina" + cSeparador +
                       "13. Salario integral" + cSeparador +
                       "14. Numero dias trabajados en el mes" + cSeparador +
                       "15. Numero dias incapacidades en el mes" + cSeparador +
                       "16. Numero dias de suspension, permiso o licencia,remuneradas en el mes" + cSeparador +
                       "17. Numero dias de suspension, permiso o licencia, no remuneradas en el mes" + cSeparador +
                       "18. Numero de dias vacaciones DISFRUTADAS en el mes" + cSeparador +
                       "19. Total dias reportados en el mes (la suma de las columnas 14 a 18 debe ser como maximo 30 dias)" + cSeparador +
                       "20. Novedad dias inferiores a 30" + cSeparador);

                        sbLinea.Append(sCCE);


                        sAlias = "";

                        if (bCterEspeciales)
                            sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);


                        // The four title rows form one builder joined by Environment.NewLine and
                        // are written in a single call.
                        prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

                        //FIN CABECERA

                        //   DETALLE


                        iTotalColumnasDinamicas = dt.Columns.Count - 1;


                        using (cmd = Motor.CrearCommand(cnBD))
                        {
                            string sMenorPeriodo;
                            // The periods must start with yyyyMM text: 202401 gives 2024-01-01 for
                            // dtPer1, and dtPer2 is the first day of the end period's month in the
                            // same way.
                            DateTime dtPer1 = new DateTime(Int32.Parse(ResultadoParametro(0).ToString().Substring(0, 4)), Int32.Parse(ResultadoParametro(0).ToString().Substring(4, 2)), 1);
                            DateTime dtPer2 = new DateTime(Int32.Parse(ResultadoParametro(1).ToString().Substring(0, 4)), Int32.Parse(ResultadoParametro(1).ToString().Substring(4, 2)), 1);

                            DateTime dtPer3 = EVROLIN.HG.Comun.Fecha.UltimoDiaMes(dtPer2);
                            // Detail rows are limited by lq.Fecha, from the first day of the start
                            // month to the date UltimoDiaMes gives for the end month, unlike the
                            // codnomina range the pivot query uses.
                            sMenorPeriodo = " AND lq.Fecha >= " + Motor.Sql.Fecha(dtPer1) + " AND lq.Fecha <= " + Motor.Sql.Fecha(dtPer3);
                            // Positions used below: 0 employee, 1 vinculación, 2 year and month, 3
                            // hiring-level alias, 4 document type, 5 document number, 6 surnames,
                            // 7 names, 8 job name, 9 hire date, 10 retirement date when confirmed,
                            // 11 'X' for integral salary, 12 worked days, 13 incapacity days, 14
                            // unpaid leave days, 15 paid leave days, 16 vacation days, 17 total
                            // days, 18 risk alias, 19 novelty, 20 hiring level, 21 job code. Rows
                            // come ordered by employee, vinculación and month, which the grouping
                            // loop relies on.
                            cmd.CommandText = " SELECT  em.codempleado,    lq.numvinculacion,  " + Motor.Sql.DatePart2("lq.fecha", "year") + Motor.Sql.Concat() + Motor.Sql.DatePart2("lq.fecha", "month") + ", " + Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPNIVCON',vd.codnivelcontratacion) as NivelContratacion,   " + Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPTIPODOC', em.codtipodocumento) as TipoDocumento,   em.numdocumento,  em.apellidos,   em.nombres,    CASE WHEN vd.codencargo is not null then (select cargoempresa from cargoempresa_tpp where codcargoempresa = vd.codencargo) WHEN vd.codencargo is null then (select cargoempresa from cargoempresa_tpp where codcargoempresa = vd.codcargoempresa) else '' end as CargoTrabajador,   v.fechaingresoempresa,  CASE WHEN v.retiroconfirmado = 'S' then v.retirofecha ELSE null end  retirofecha,   CASE WHEN SUM(CASE cc.codcoleccion WHEN 'UGPPSALIN' then lq.valor ELSE 0 end) <> 0 then 'X' else '' end as SalarioIntegral,   SUM(CASE cc.codcoleccion WHEN 'UGPPDIASL' then lq.valor ELSE null end) DiasTrabajados,     SUM(CASE cc.codcoleccion WHEN 'UGPPDINCAP' then lq.valor ELSE null end)DiasIncapacidad,    SUM(CASE cc.codcoleccion WHEN 'UGPPDLSSP' then lq.valor ELSE null end)DiasLICNOREM,  SUM(CASE cc.codcoleccion WHEN 'UGPPDREMLSSP' then lq.valor ELSE null end)DiasLICREM,  SUM(CASE cc.codcoleccion WHEN 'UGPPDVAC' then lq.valor ELSE null end)DiasVacDisfrutadas,  SUM(CASE cc.codcoleccion WHEN 'UGPPTOTDIAS' then lq.valor ELSE null end)TotalDiasRep,   " + Motor.Sql.Owner() + "AliasNumero_FRTH('UGPPGRP_RSG',vd.codgruporiesgo) as ActividadAltoRiesgoAFP ,  case when SUM(CASE cc.codcoleccion WHEN 'UGPPTOTDIAS' then lq.valor ELSE null end) < 30  and v.retiroconfirmado = 'S' and v.codcausaretiro is not null then 'Retiro'  when SUM(CASE cc.codcoleccion WHEN 'UGPPTOTDIAS' then lq.valor ELSE null end) < 30  and max(vd.codvinculacionnovedad) = 1 then 'Ingreso'  else '' end as novedad,  vd.codnivelcontratacion,  case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end  FROM    liquidacion_tcl lq,  vinculaciondet_tpp vd,     empleado_vipp em,   coleccion_th c,    coleccionconcepto_tcl cc,    liquidacionbase_tcl lb,   gruporiesgo_tpp gr,   vinculacion_tpp v    WHERE     vd.numvinculacion = lq.numvinculacion    AND vd.vinculaciondet = lq.vinculaciondet     AND lb.codnomina = lq.codnomina     AND lb.numvinculacion = lq.numvinculacion     AND lb.numvinculacion = vd.numvinculacion    AND lq.codempleado = em.codempleado    AND lq.CodConcepto = cc.CodConcepto     AND c.codColeccion = cc.CodColeccion    AND vd.codgruporiesgo = gr.codgruporiesgo    AND cc.codcoleccion IN ('UGPPSALIN','UGPPDIASL','UGPPDINCAP','UGPPDLSSP','UGPPDREMLSSP','UGPPDVAC','UGPPTOTDIAS')  AND Exists (Select * From EsquemaGrupoDet_TCL eg Where eg.CodEsquema = vd.CodEsquema And eg.CodEsquemaGrupo = " + Motor.CrearParam(cmd, "Esquemas") + ")  AND Exists (Select * From GrupoProcedenciaDet_TCL p Where p.CodProcedencia = lq.CodProcedencia And p.CodGrupoProcedencia = " + Motor.CrearParam(cmd, "Procedencias") + ")  AND Lq.CODCENTROCOSTO like " + Motor.CrearParam(cmd, "CentroCosto") + " And vd.codempleado= v.codempleado    And vd.numvinculacion = v.numvinculacion    " + sMenorPeriodo + " And lq.TIPOCONCEPTO in ('N','I')  GROUP BY    em.codempleado,    lq.numvinculacion,  " + Motor.Sql.DatePart2("lq.fecha", "year") + Motor.Sql.Concat() + Motor.Sql.DatePart2("lq.fecha", "month") + ",  vd.codnivelcontratacion,    em.codtipodocumento ,   em.numdocumento,     em.apellidos,    em.nombres,    vd.codencargo,  vd.codcargoempresa,  v.fechaingresoempresa,    v.retiroconfirmado,  v.retirofecha,  vd.codgruporiesgo,  v.codcausaretiro  ORDER BY em.codempleado,lq.numvinculacion , " + Motor.Sql.DatePart("lq.fecha", "year") + Motor.Sql.Concat() + Motor.Sql.DatePart("lq.fecha", "month") + " ,vd.codnivelcontratacion,case when vd.codencargo is null then vd.codcargoempresa else vd.codencargo end";

                            //incializa parámetros
                            Motor.ValorParam(cmd, "Esquemas", ResultadoParametro(2));
                            // Same schema group, procedencia group and cost-center prefix as the
                            // pivot query; this command has no period parameters because
                            // sMenorPeriodo holds the date range inline.
                            Motor.ValorParam(cmd, "Procedencias", ResultadoParametro(3));
                            Motor.ValorParam(cmd, "CentroCosto", ResultadoParametro(4) + "%");

                            cmd.CommandTimeout = 1000;
                            // Dates of the row being merged into the pending line.
                            DateTime dtIngresoUgpp = new DateTime();
                            DateTime dtRetiroUgpp = new DateTime();

                            // The configuration value read here, "0" when absent, is searched for
                            // the pending line's hiring level to decide whether rows of another
                            // level or job of the same employee and month start a new line.
                            string colecciones = Motor.LeerConfiguracion(5008, "0");
                            using (drDatos = Motor.EjecutarReader(cmd))
                            {
                                // The first row becomes the pending line; with no rows nothing is
                                // written after the title rows.
                                if (drDatos.Read())
                                {
                                    // The pending line is kept as text: all columns are joined
                                    // with '*' and split again, so sSplit indexes match the query
                                    // positions; a value containing '*' would shift them.
                                    string txtLinea = drDatos.GetValue(0).ToString();

                                    // lectura columnas campos estáticos
                                    for (int i = 1; i < drDatos.FieldCount; i++)
                                        txtLinea = txtLinea + "*" + drDatos.GetValue(i).ToString();

                                    sSplit = txtLinea.Split('*');

                                    // aliasL identifies the pending line by employee, month,
                                    // hiring level and job.
                                    aliasL = sSplit.GetValue(0).ToString() + "-" + sSplit.GetValue(2).ToString() + "-" + sSplit.GetValue(20).ToString() + "-" + sSplit.GetValue(21).ToString();
                                    // Day counts are truncated to whole days: "30.75" gives 30,
                                    // and an empty or null sum gives 0.
                                    numDiasNovedad = int.Parse(sSplit.GetValue(12).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(12).ToString())).ToString());
                                    vacAliasD = int.Parse(sSplit.GetValue(13).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(13).ToString())).ToString());
                                    ValNovedadDAPNR = int.Parse(sSplit.GetValue(14).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(14).ToString())).ToString());
                                    ValNovedadDALOFC = int.Parse(sSplit.GetValue(15).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(15).ToString())).ToString());
                                    ValNovedadDIAGIN = int.Parse(sSplit.GetValue(16).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(16).ToString())).ToString());
                                    TotalDiasNovedad = int.Parse(sSplit.GetValue(17).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(17).ToString())).ToString());
                                    // aliasQ uses the vinculación number in place of the employee,
                                    // the form of the pivot key, to find the pending line's
                                    // amounts.
                                    aliasQ = sSplit.GetValue(1).ToString() + "-" + sSplit.GetValue(2).ToString() + "-" + sSplit.GetValue(20).ToString() + "-" + sSplit.GetValue(21).ToString();
                                    // Null when the pivot has no row for that key; EscribirLinea
                                    // then writes empty amount columns.
                                    DataRow drEncontrado = dt.Rows.Find(aliasQ);
                                    // Set while merging when a merged row's hire month equals the
                                    // pending line's retirement month; it makes the novelty field
                                    // read Ingreso - Retiro.
                                    bool acumuladorDias = false;
                                    // True while the pending line's own dates have not yet been
                                    // loaded into dtfechaDesde and dtFechaHasta.
                                    bool bFechasPendiente = true;
                                    // Pivot key last added into drEncontrado, so consecutive
                                    // merged rows with the same vinculación, month, level and job
                                    // add their amounts only once.
                                    string aliasSumado = "";
                                    while (drDatos.Read())
                                    {
                                        RecNum++;

                                        // Progress is reported when RecNum is 1 and at each
                                        // multiple of 500; RecNum does not count the first row,
                                        // which is read before the loop.
                                        if (RecNum == 1 || (RecNum % 500 == 0))
                                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle - Fila: " + RecNum.ToString());

                                        // Key of the current row in the same form as aliasL.
                                        liquidacionC = drDatos.GetValue(0).ToString() + "-" + drDatos.GetValue(2).ToString() + "-" + drDatos.GetValue(20).ToString() + "-" + drDatos.GetValue(21).ToString();

                                        // Dates are taken from the pending row on the first pass
                                        // after it becomes pending, before any write or merge, and
                                        // are then folded. An empty hire date becomes the current
                                        // time and an empty retirement date stays unset.
                                        if (bFechasPendiente)
                                        {
                                            if (sSplit.GetValue(9).ToString() != "")
                                                dtfechaDesde = DateTime.Parse(sSplit.GetValue(9).ToString());
                                            else
                                                dtfechaDesde = DateTime.Now;

                                            if (sSplit.GetValue(10).ToString() != "")
                                                dtFechaHasta = DateTime.Parse(sSplit.GetValue(10).ToString());
                                            else
                                                dtFechaHasta = default(DateTime);
                                            bFechasPendiente = false;
                                        }


                                        // A different key ends the pending line unless the merge
                                        // branch below takes the row in.
                                        if (aliasL != liquidacionC)
                                        {
                                            string[] sSplitAlias = aliasL.Split('-');

                                            // Parts 0 and 1 of aliasL are the employee and the
                                            // month, so a match means the row differs only in
                                            // hiring level or job.
                                            if (sSplitAlias[0] == drDatos.GetValue(0).ToString() && sSplitAlias[1] == drDatos.GetValue(2).ToString())//mismo empleado
                                            {
                                                // When the pending line's hiring level is found in
                                                // the configured text, the row starts a new line
                                                // even for the same employee and month; this is a
                                                // substring search, so a level code found anywhere
                                                // inside that text counts.
                                                if (colecciones.Contains(sSplitAlias[2]))
                                                {

                                                    // The running counts replace the pending fields,
                                                    // with 0 printed as empty: 28 worked days and 0
                                                    // incapacity days give "28" and "".
                                                    sSplit[12] = numDiasNovedad == 0 ? "" : numDiasNovedad.ToString();
                                                    sSplit[13] = vacAliasD == 0 ? "" : vacAliasD.ToString();
                                                    sSplit[14] = ValNovedadDAPNR == 0 ? "" : ValNovedadDAPNR.ToString();
                                                    sSplit[15] = ValNovedadDALOFC == 0 ? "" : ValNovedadDALOFC.ToString();
                                                    sSplit[16] = ValNovedadDIAGIN == 0 ? "" : ValNovedadDIAGIN.ToString();
                                                    sSplit[17] = TotalDiasNovedad == 0 ? "" : TotalDiasNovedad.ToString();
                                                    EscribirLinea(sSplit, cSeparador.ToString(), dt, drDatos, iTotalColumnasDinamicas, dtfechaDesde, dtFechaHasta, drEncontrado, acumuladorDias);
                                                    acumuladorDias = false;
                                                    // After writing, the current row becomes the new
                                                    // pending line: its dates are marked as not loaded,
                                                    // and its counts and pivot row are read again below.
                                                    bFechasPendiente = true;
                                                    txtLinea = drDatos.GetValue(0).ToString();

                                                    // lectura columnas campos estáticos
                                                    for (int i = 1; i < drDatos.FieldCount; i++)
                                                        txtLinea = txtLinea + "*" + drDatos.GetValue(i).ToString();

                                                    sSplit = txtLinea.Split('*');

                                                    aliasL = sSplit.GetValue(0).ToString() + "-" + sSplit.GetValue(2).ToString() + "-" + sSplit.GetValue(20).ToString() + "-" + sSplit.GetValue(21).ToString();
                                                    numDiasNovedad = int.Parse(sSplit.GetValue(12).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(12).ToString())).ToString());
                                                    vacAliasD = int.Parse(sSplit.GetValue(13).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(13).ToString())).ToString());
                                                    ValNovedadDAPNR = int.Parse(sSplit.GetValue(14).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(14).ToString())).ToString());
                                                    ValNovedadDALOFC = int.Parse(sSplit.GetValue(15).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(15).ToString())).ToString());
                                                    ValNovedadDIAGIN = int.Parse(sSplit.GetValue(16).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(16).ToString())).ToString());
                                                    TotalDiasNovedad = int.Parse(sSplit.GetValue(17).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(17).ToString())).ToString());

                                                    aliasQ = sSplit.GetValue(1).ToString() + "-" + sSplit.GetValue(2).ToString() + "-" + sSplit.GetValue(20).ToString() + "-" + sSplit.GetValue(21).ToString();
                                                    drEncontrado = dt.Rows.Find(aliasQ);

                                                }
                                                else
                                                {
                                                    // Merge branch: another level or job of the same
                                                    // employee and month joins the pending line, adding
                                                    // its dates, pivot amounts and day counts.
                                                    if (drDatos.GetValue(9).ToString() != "")
                                                        dtIngresoUgpp = DateTime.Parse(drDatos.GetValue(9).ToString());
                                                    else dtIngresoUgpp = DateTime.Now;

                                                    if (drDatos.GetValue(10).ToString() != "")
                                                        dtRetiroUgpp = DateTime.Parse(drDatos.GetValue(10).ToString());
                                                    else dtRetiroUgpp = default(DateTime);
                                                    // Compared before dtFechaHasta is widened below: a
                                                    // pending retirement on 15 March and a merged hire
                                                    // on 20 March of the same year set the flag.
                                                    if (dtFechaHasta.Year == dtIngresoUgpp.Year && dtFechaHasta.Month == dtIngresoUgpp.Month)
                                                        acumuladorDias = true;




                                                    // The earliest hire and the latest retirement win; a
                                                    // missing retirement is default(DateTime), so any
                                                    // real date replaces it.
                                                    dtfechaDesde = dtfechaDesde < dtIngresoUgpp ? dtfechaDesde : dtIngresoUgpp;
                                                    dtFechaHasta = dtFechaHasta > dtRetiroUgpp ? dtFechaHasta : dtRetiroUgpp;
                                                    // The pivot amounts of this row are added to the pending line's amounts,
                                                    // once for each pivot row.
                                                    string aliasM = drDatos.GetValue(1).ToString() + "-" + drDatos.GetValue(2).ToString() + "-" + drDatos.GetValue(20).ToString() + "-" + drDatos.GetValue(21).ToString();
                                                    if (aliasM != aliasSumado)
                                                        drEncontrado = SumarFilaPivote(dt, drEncontrado, dt.Rows.Find(aliasM));
                                                    aliasSumado = aliasM;
                                                    // The merged row's day counts are truncated and
                                                    // added, as for the pending row.
                                                    numDiasNovedad = numDiasNovedad + int.Parse(drDatos.GetValue(12).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(12).ToString())).ToString());
                                                    vacAliasD = vacAliasD + int.Parse(drDatos.GetValue(13).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(13).ToString())).ToString());
                                                    ValNovedadDAPNR = ValNovedadDAPNR + int.Parse(drDatos.GetValue(14).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(14).ToString())).ToString());
                                                    ValNovedadDALOFC = ValNovedadDALOFC + int.Parse(drDatos.GetValue(15).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(15).ToString())).ToString());
                                                    ValNovedadDIAGIN = ValNovedadDIAGIN + int.Parse(drDatos.GetValue(16).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(16).ToString())).ToString());
                                                    TotalDiasNovedad = TotalDiasNovedad + int.Parse(drDatos.GetValue(17).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(17).ToString())).ToString());
                                                }
                                            }
                                            else
                                            {

                                                // escribimos la linea
                                                sSplit[12] = numDiasNovedad == 0 ? "" : numDiasNovedad.ToString();
                                                sSplit[13] = vacAliasD == 0 ? "" : vacAliasD.ToString();
                                                sSplit[14] = ValNovedadDAPNR == 0 ? "" : ValNovedadDAPNR.ToString();
                                                sSplit[15] = ValNovedadDALOFC == 0 ? "" : ValNovedadDALOFC.ToString();
                                                sSplit[16] = ValNovedadDIAGIN == 0 ? "" : ValNovedadDIAGIN.ToString();
                                                sSplit[17] = TotalDiasNovedad == 0 ? "" : TotalDiasNovedad.ToString();
                                                // Another employee or month: the pending line is
                                                // written, and the current row starts the next one
                                                // with the same steps as in the branch above.
                                                EscribirLinea(sSplit, cSeparador.ToString(), dt, drDatos, iTotalColumnasDinamicas, dtfechaDesde, dtFechaHasta, drEncontrado, acumuladorDias);
                                                acumuladorDias = false;
                                                bFechasPendiente = true;

                                                // volvemos a inicializar
                                                txtLinea = drDatos.GetValue(0).ToString();

                                                // lectura columnas campos estáticos
                                                for (int i = 1; i < drDatos.FieldCount; i++)
                                                    txtLinea = txtLinea + "*" + drDatos.GetValue(i).ToString();

                                                sSplit = txtLinea.Split('*');
                                                aliasL = sSplit.GetValue(0).ToString() + "-" + sSplit.GetValue(2).ToString() + "-" + sSplit.GetValue(20).ToString() + "-" + sSplit.GetValue(21).ToString();
                                                numDiasNovedad = int.Parse(sSplit.GetValue(12).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(12).ToString())).ToString());
                                                vacAliasD = int.Parse(sSplit.GetValue(13).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(13).ToString())).ToString());
                                                ValNovedadDAPNR = int.Parse(sSplit.GetValue(14).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(14).ToString())).ToString());
                                                ValNovedadDALOFC = int.Parse(sSplit.GetValue(15).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(15).ToString())).ToString());
                                                ValNovedadDIAGIN = int.Parse(sSplit.GetValue(16).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(16).ToString())).ToString());
                                                TotalDiasNovedad = int.Parse(sSplit.GetValue(17).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(sSplit.GetValue(17).ToString())).ToString());

                                                aliasQ = sSplit.GetValue(1).ToString() + "-" + sSplit.GetValue(2).ToString() + "-" + sSplit.GetValue(20).ToString() + "-" + sSplit.GetValue(21).ToString();
                                                drEncontrado = dt.Rows.Find(aliasQ);

                                            }
                                        }
                                        else
                                        {

                                            // Same key as the pending row, so only the day counts
                                            // and dates are folded in. An empty hire date becomes
                                            // the current time here.
                                            if (drDatos.GetValue(9).ToString() != "")
                                                dtIngresoUgpp = DateTime.Parse(drDatos.GetValue(9).ToString());
                                            else dtIngresoUgpp = DateTime.Now;

                                            if (drDatos.GetValue(10).ToString() != "")
                                                dtRetiroUgpp = DateTime.Parse(drDatos.GetValue(10).ToString());
                                            else dtRetiroUgpp = default(DateTime);

                                            // Same check of hire month against retirement month as
                                            // in the merge branch.
                                            if (dtFechaHasta.Year == dtIngresoUgpp.Year && dtFechaHasta.Month == dtIngresoUgpp.Month)
                                                acumuladorDias = true;

                                            // Same folding of dates as in the merge branch;
                                            // drEncontrado is not changed in this branch.
                                            dtfechaDesde = dtfechaDesde < dtIngresoUgpp ? dtfechaDesde : dtIngresoUgpp;
                                            dtFechaHasta = dtFechaHasta > dtRetiroUgpp ? dtFechaHasta : dtRetiroUgpp;
                                            numDiasNovedad = numDiasNovedad + int.Parse(drDatos.GetValue(12).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(12).ToString())).ToString());
                                            vacAliasD = vacAliasD + int.Parse(drDatos.GetValue(13).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(13).ToString())).ToString());
                                            ValNovedadDAPNR = ValNovedadDAPNR + int.Parse(drDatos.GetValue(14).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(14).ToString())).ToString());
                                            ValNovedadDALOFC = ValNovedadDALOFC + int.Parse(drDatos.GetValue(15).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(15).ToString())).ToString());
                                            ValNovedadDIAGIN = ValNovedadDIAGIN + int.Parse(drDatos.GetValue(16).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(16).ToString())).ToString());
                                            TotalDiasNovedad = TotalDiasNovedad + int.Parse(drDatos.GetValue(17).ToString().Equals("") ? "0" : decimal.Truncate(decimal.Parse(drDatos.GetValue(17).ToString())).ToString());



                                        }


                                    }
                                    // True when the last pending line was started by the final
                                    // row, or is the only row, so no loop pass loaded its dates.
                                    if (bFechasPendiente)
                                    {
                                        dtfechaDesde = sSplit.GetValue(9).ToString() != "" ? DateTime.Parse(sSplit.GetValue(9).ToString()) : DateTime.Now;
                                        dtFechaHasta = sSplit.GetValue(10).ToString() != "" ? DateTime.Parse(sSplit.GetValue(10).ToString()) : default(DateTime);
                                    }
                                    // The counts are already whole numbers, so Truncate leaves
                                    // them as they are; 0 still prints as empty.
                                    sSplit[12] = numDiasNovedad == 0 ? "" : decimal.Truncate(decimal.Parse(numDiasNovedad.ToString())).ToString();
                                    sSplit[13] = vacAliasD == 0 ? "" : decimal.Truncate(decimal.Parse(vacAliasD.ToString())).ToString();
                                    sSplit[14] = ValNovedadDAPNR == 0 ? "" : decimal.Truncate(decimal.Parse(ValNovedadDAPNR.ToString())).ToString();
                                    sSplit[15] = ValNovedadDALOFC == 0 ? "" : decimal.Truncate(decimal.Parse(ValNovedadDALOFC.ToString())).ToString();
                                    sSplit[16] = ValNovedadDIAGIN == 0 ? "" : decimal.Truncate(decimal.Parse(ValNovedadDIAGIN.ToString())).ToString();
                                    sSplit[17] = TotalDiasNovedad == 0 ? "" : decimal.Truncate(decimal.Parse(TotalDiasNovedad.ToString())).ToString();

                                    // drEncontrado already holds the pending line's amounts, merged rows included.
                                    // escribimos la linea
                                    EscribirLinea(sSplit, cSeparador.ToString(), dt, drDatos, iTotalColumnasDinamicas, dtfechaDesde, dtFechaHasta, drEncontrado, false);
                                }
                            }

                        }




                    }
                    finally
                    {
                        // Closed once the pivot and detail reads finish, whether or not they
                        // threw.
                        cnBD.Close();
                    }
                }

                // fin lectura datos




                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Termina Generacion de Archivo");

                // Finishes the file before it is stored.
                prcHerramientas.TerminarGeneracionArchivo();

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Inserta Archivo");

                // Stores the file as CSV for the request; the request becomes Terminado only after
                // this.
                prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "CSV", null);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");

                }
            }
            catch (Exception Ex)
            {

                // Failures of any step, XML parameter parsing and queries included, end here: the
                // request is marked Error with the full exception text and nothing is rethrown.
                UtilHG.EventoCatch(Ex);

                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, Ex.ToString());

            }
            finally
            {
                // cnBD may already be closed by the inner finally, so it is closed here only if
                // still open.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                {
                    cnBD.Close();
                }

            }


        }
        /// <summary>
        /// Returns the first ordinal from ColumnaInicio whose column name sorts at or after
        /// NuevaColumna under string.Compare, or the column count if none does. Pivote calls it
        /// after adding the column at the end, so the loop stops on the new column at the latest:
        /// with key, A, C and then the new B, it returns 2, and SetOrdinal(2) gives key, A, B, C.
        /// </summary>
        private int OrdinalColumna(DataTable dt, int ColumnaInicio, string NuevaColumna)
        {
            int I = ColumnaInicio;
            for (; I < dt.Columns.Count; I++)
            {
                if (string.Compare(dt.Columns[I].ColumnName, NuevaColumna) >= 0)
                {
                    break;
                }
            }
            return I;
        }

        /// <summary>
        /// Returns a detached row holding, per pivot column, the sum of both rows. A missing row
        /// counts as zero, and when drSuma is missing drBase is returned as is.
        /// </summary>
        private DataRow SumarFilaPivote(DataTable dt, DataRow drBase, DataRow drSuma)
        {
            if (drSuma == null)
                return drBase;
            // NewRow gives a detached row with column 0 unset, so the sum is never found by
            // Rows.Find; only EscribirLinea reads it.
            DataRow drNueva = dt.NewRow();
            for (int i = 1; i < dt.Columns.Count; i++)
            {
                // Pivot columns are decimal, so the casts hold; null cells count as 0.
                decimal nBase = (drBase == null || drBase.IsNull(i)) ? 0 : (decimal)drBase[i];
                decimal nSuma = drSuma.IsNull(i) ? 0 : (decimal)drSuma[i];
                drNueva[i] = nBase + nSuma;
            }
            return drNueva;
        }

        /// <summary>
        /// Turns a reader of key, column name and amount into one row per run of equal keys and one
        /// decimal column per distinct name, adding up amounts that share key and name. Keys must
        /// arrive grouped, as the ORDER BY of the pivot query delivers them.
        /// </summary>
        public DataTable Pivote(IDataReader drDatos)

        {


            DataTable dt;
            DataRow row = null;
            int viewCol = 0, iCol = 1;
            string cur;
            string prev;
            string laCol;

            dt = new DataTable("Pivote");
            // Column 0 takes the reader's first column name and holds the key as text.
            dt.Columns.Add(drDatos.GetName(viewCol), Type.GetType("System.String"));

            // An empty reader gives a table with only the key column, so no dynamic columns are
            // written.
            if (drDatos.Read())
            {
                prev = "";
                cur = drDatos.GetValue(viewCol).ToString();
                bool fin = false;

                while (fin == false)
                {

                    // On the first pass prev is empty, so the first key always opens a row.
                    if (cur != prev)
                    {
                        row = dt.NewRow();
                        row[viewCol] = cur;
                    }
                    laCol = drDatos.GetValue(iCol).ToString();

                    // ADICIONAMOS UNA NUEVA COLUMNA
                    if (!dt.Columns.Contains(laCol))
                    {
                        DataColumn nf;
                        // Each new name is moved to its sorted place among the dynamic columns, so
                        // the columns end up in string.Compare order of their names, not in the
                        // reader's order.
                        nf = dt.Columns.Add(laCol, Type.GetType("System.Decimal"));
                        nf.SetOrdinal(this.OrdinalColumna(dt, 1, laCol));
                        nf.DefaultValue = 0;

                        // The row being built was created before this column existed, so its cell
                        // is set to 0 here for the addition below; cells of other rows may be
                        // null, and the readers of this table count null as 0.
                        row[laCol] = 0;
                    }

                    // Amounts with the same key and name add up: 100 and -20 for one concept give
                    // 80. The reader's third column must be readable as decimal.
                    row[laCol] = (decimal)row[laCol] + drDatos.GetDecimal(2);
                    prev = cur;


                    //LECTURA OTRO ROW

                    if (drDatos.Read())
                    {
                        cur = drDatos.GetValue(viewCol).ToString();
                    }
                    else
                    {
                        // End of data: an empty key differs from the last key, so the last row is
                        // added below.
                        cur = "";
                        fin = true;
                    }

                    // INSERTAMOS ROW
                    if (cur != prev)
                    {
                        // A row is added only when the next key differs or the data ends, so it
                        // first collects every amount of its key.
                        dt.Rows.Add(row);
                    }

                }
            }
            
            return dt;
        }




        /// <summary>
        /// Writes one detail line from the pending text fields in sLinea: twenty fixed fields, then
        /// one amount per pivot column. dtFechaIngreso and dtFechaRetiro are the folded dates of
        /// the pending line, and bIngresoRetiro forces the novelty text Ingreso - Retiro.
        /// </summary>
        public void EscribirLinea(string[] sLinea, string sSeparador, DataTable dtPivote, IDataReader drDetalle, int iTotalColumnasDinamicas, DateTime dtFechaIngreso, DateTime dtFechaRetiro, DataRow drEncontrado, bool bIngresoRetiro)
        {
            string Anio;
            string Mes;
            // Position 2 holds the year and month as text; the first four characters are the year
            // and the rest is the month, so 202403 gives 2024 and 03.
            Anio = sLinea.GetValue(2).ToString().Substring(0, 4);
            Mes = sLinea.GetValue(2).ToString().Substring(4);
            sbLinea = new StringBuilder();
            // Fields 1 to 8: hiring-level alias, 'X' when a risk alias exists, document type and
            // number written twice, surnames and names, then job name.
            sbLinea.Append(sLinea.GetValue(3).ToString() + sSeparador);
            sbLinea.Append((sLinea.GetValue(18).ToString()==""?"":"X") + sSeparador);
            sbLinea.Append(sLinea.GetValue(4).ToString() + sSeparador);
            sbLinea.Append( sLinea.GetValue(5).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(4).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(5).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(6).ToString() +" "+ sLinea.GetValue(7).ToString()  + sSeparador);
            sbLinea.Append(sLinea.GetValue(8).ToString() + sSeparador);
            // The hire date is the folded earliest one, or the run time when the data had none.
            sbLinea.Append(dtFechaIngreso.ToString("dd/MM/yyyy") + sSeparador);
            
            // Uses position 10 of the pending row, not the folded dtFechaRetiro: its MMyyyy form
            // is compared with the month padded to two places followed by the year, and only an
            // equal month and year print the date; otherwise the field stays empty.
            if (sLinea.GetValue(10).ToString() != "")
            {
                sAniomes = string.Format("{0:MMyyyy}", DateTime.Parse(sLinea.GetValue(10).ToString()));
                sCompararFecha = Funcion.LPad(Mes, 2, '0');
                sCompararFecha += Anio;
                if(sAniomes == sCompararFecha)
                    sbLinea.Append( DateTime.Parse(sLinea.GetValue(10).ToString()).ToString("dd/MM/yyyy") + sSeparador);
                else { sbLinea.Append(  sSeparador);
                }
            }
            else
            {
            sbLinea.Append(  sSeparador);
            }

            sbLinea.Append(Anio+ sSeparador);
            sbLinea.Append(Mes + sSeparador);
            // The day fields follow titles 13 to 19; positions 15 and 14 are written in that order
            // so paid leave comes before unpaid leave.
            sbLinea.Append(sLinea.GetValue(11).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(12).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(13).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(15).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(14).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(16).ToString() + sSeparador);
            sbLinea.Append(sLinea.GetValue(17).ToString() + sSeparador);
            // Without the flag, the novelty compares the hire and retirement dates with the line's
            // month and year; an unset retirement date has year 1 and never matches.
            if (!bIngresoRetiro)
            {
                if (    string.Format("{0:MM}" , dtFechaIngreso) == Mes &&
                        string.Format("{0:yyyy}", dtFechaIngreso) == Anio.ToString())
                    if (string.Format("{0:MM}", dtFechaRetiro) == Mes &&
                        string.Format("{0:yyyy}", dtFechaRetiro) == Anio.ToString())
                        sbLinea.Append("Ingreso - Retiro" + sSeparador);
                    else
                        sbLinea.Append("Ingreso" + sSeparador);
                else if (   string.Format("{0:MM}", dtFechaRetiro) == Mes &&
                            string.Format("{0:yyyy}", dtFechaRetiro) == Anio.ToString())
                {
                     sbLinea.Append("Retiro" + sSeparador);
                }
                else
                    sbLinea.Append( sSeparador);

            }
            else
                sbLinea.Append("Ingreso - Retiro" + sSeparador);

            try
            {
                // Amounts come from drEncontrado, which may be a merged sum from SumarFilaPivote,
                // plus a second pivot row looked up by LiquidacionQ.
                if (drEncontrado != null)
                {
                    string LiquidacionQ;
                    // LiquidacionQ is the pivot key with "1" appended to the vinculación number;
                    // when no row has that key, only drEncontrado's amounts count.
                    LiquidacionQ = sLinea.GetValue(1).ToString() + (1).ToString() + "-" + sLinea.GetValue(2).ToString() + "-" + sLinea.GetValue(20).ToString() + "-" + sLinea.GetValue(21).ToString();
                    DataRow drRow = dtPivote.Rows.Find(LiquidacionQ);
                    for (int i = 1; i < dtPivote.Columns.Count; i++)
                    {
                        // Null cells read as empty text and count as 0.
                        decimal nValor = decimal.Parse(string.IsNullOrWhiteSpace(drEncontrado[i].ToString()) ? "0" : drEncontrado[i].ToString());
                        decimal nValor2;
                        nValor2 = 0;
                        if (drRow != null)
                            nValor2 = decimal.Parse(string.IsNullOrWhiteSpace(drRow[i].ToString()) ? "0" : drRow[i].ToString());

                        // A zero total prints as an empty field: 1500 and -1500 give "", while
                        // 1500 and 0 give "1500".
                        sbLinea.Append((nValor + nValor2 == 0 ? "" : (nValor + nValor2).ToString()) + sSeparador);
                    }


                }
                else
                {
                    // Without pivot amounts, the line ends in separator padding sized by the
                    // number of dynamic columns.
                    sbLinea.Append(Funcion.LPad("", iTotalColumnasDinamicas, ';'));
                }



            }
            catch (Exception ex)
            {
                // If an amount cannot be read, the exception message is written into the line in
                // place of the remaining amounts.
                sbLinea.Append(ex.Message);
            }


            if (bCterEspeciales)
                sbLinea = prcHerramientas.ReemplazarCaracteresEspeciales(sbLinea);

            // Called with the reader at its current row, before the line is written.
            prcHerramientas.GenerarNodoGuia(drDetalle);

            prcHerramientas.EscribirLinea(sbLinea, true, false, 0);

        }




        /// <summary>
        /// Stores the request XML, request code and flags that Ejecutar needs, and sets the request
        /// to Proceso with Iniciando...; it must run before Ejecutar.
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


        private object ResultadoParametro(int iIndex)
        {
            XmlDocument XMLDoc;
            XmlNode XmlPeticion, XmlParam;
            decimal dCodParam;

            object oValor;
            string sTipoDato;

            XMLDoc = new XmlDocument();
            // The XML is parsed again on every call, and only the first PeticionReporte element is
            // used.
            XMLDoc.LoadXml(sParamXML);

            XmlPeticion = XMLDoc.GetElementsByTagName("PeticionReporte")[0];

            // iIndex picks the Param child of Params in document order; an index past the last one
            // gives null, the next line throws, and Ejecutar reports this as an Error status.
            XmlParam = XmlPeticion.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            dCodParam = decimal.Parse(XmlParam.SelectSingleNode("Cod").InnerText);

            sTipoDato = XmlParam.SelectSingleNode("TipoDato").InnerText.ToString();

            // Type F is parsed with the exact format yyyy/MM/dd, for example 2024/03/31; every
            // other type comes back as the raw text, from which Ejecutar takes the yyyyMM
            // substrings of the periods.
            if (sTipoDato == "F")
                oValor = DateTime.ParseExact(XmlParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                oValor = XmlParam.SelectSingleNode("Valor").InnerText.ToString();


            return oValor;

        }




    }


}
