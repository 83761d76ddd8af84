/*
 * Builds a pipe-separated flat file of accounting entries from payroll liquidation rows and stores
 * it against a report request. Inicializar stores the request XML, the request code and two flags,
 * and Ejecutar depends on those values. Ejecutar opens a connection and writes a header line. It
 * then runs one grouped union query and writes one detail line per result row through
 * HerramientasReportes. Finally it closes and inserts the file. PeticionBD records the request's
 * progress throughout, and any exception moves the request to the Error state. ResultadoParametro
 * supplies the three query parameters by position from the request XML.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;

namespace EvbeLio.Rpt.CL {
    /// <summary>
    /// Report job that turns liquidation rows into an accounting interface file. It reuses the
    /// Motor from BaseBD for connections, commands and parameters.
    /// </summary>
    public class InterfazContableBraralor : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// File-building helper. It accumulates lines between inicializarGeneracionArchivo and
        /// TerminarGeneracionArchivo, and then inserts the finished file.
        /// </summary>
        private HerramientasReportes prcHerramientas;
        /// <summary>
        /// Kept as a field so the finally block in Ejecutar can still see the connection after the
        /// using block has ended or failed.
        /// </summary>
        private IDbConnection cnBD;
        /// <summary>
        /// Writes state and message updates for request CodPeticion. Inicializar replaces the
        /// instance created in the constructor.
        /// </summary>
        private PeticionBD bdPeticion;

        /// <summary>
        /// Request XML set by Inicializar. ResultadoParametro reloads it on every call.
        /// </summary>
        string sParamXML = "";
        /// <summary>
        /// Running count of detail rows that drives the progress messages. Ejecutar does not reset
        /// it, so a second run on the same instance keeps counting from the previous total.
        /// </summary>
        decimal iFila = 0;
        /// <summary>
        /// Request identifier passed to every CambiarEstado call and to InsertarArchivoPlano.
        /// </summary>
        long CodPeticion;
        /// <summary>
        /// When true, each line passes through ReemplazarCaracteresEspeciales before it is written.
        /// </summary>
        bool bCterEspeciales;
        /// <summary>
        /// Passed both when generation starts and when the file is inserted, so both calls see the
        /// same setting.
        /// </summary>
        bool bArchivoBase;

        /// <summary>
        /// Both helpers are built on the base Motor, so they use the same database engine as this
        /// class.
        /// </summary>
        public InterfazContableBraralor(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
        }

        /// <summary>
        /// Overload that ignores its argument and runs the same generation as the parameterless
        /// Ejecutar.
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }
        /// <summary>
        /// Runs the whole generation. Progress messages go to the request as each phase starts, and
        /// the request ends as Terminado, or as Error with the exception text.
        /// </summary>
        public void Ejecutar()
        {
            #region Variables Locales
            // Used as the name passed to inicializarGeneracionArchivo.
            string sIndNomCodMom = "InterfazContableBraralor";
            string sTitArchivo = "InterfazContableBraralor";
            string sSep = "|";
            // Line counter threaded through EscribirLinea: each call receives the current count
            // and returns the updated one, which is stored back here.
            long iLinArchivo = 0;
            #endregion

            // Placed before the try, so a failure in this call is not turned into an Error state
            // by the catch below.
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
            try
            {
                // The using block disposes the connection at its end, and the field keeps a
                // reference for the finally check.
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    // Must run before any EscribirLinea call so the helper knows which file it is
                    // building.
                    prcHerramientas.inicializarGeneracionArchivo(sIndNomCodMom, sTitArchivo, bArchivoBase);

                    #region Encabezado del Plano
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Encabezado");

                    // Header of 34 column names joined by the separator, with no trailing
                    // separator. Each detail line below must produce the same 34 fields in the
                    // same order.
                    StringBuilder sbFilaPlano = new StringBuilder();
                    sbFilaPlano.Append("INTERCON_ANO" + sSep);
                    sbFilaPlano.Append("INTERCON_MES" + sSep);
                    sbFilaPlano.Append("INTERCON_PERIODO" + sSep);
                    sbFilaPlano.Append("INTERCON_FECHA" + sSep);
                    sbFilaPlano.Append("INTERCON_FECHA_DESDE" + sSep);
                    sbFilaPlano.Append("INTERCON_FECHA_HASTA" + sSep);
                    sbFilaPlano.Append("INTERCON_CUENTA_NIVEL1" + sSep);
                    sbFilaPlano.Append("INTERCON_CUENTA_NIVEL2" + sSep);
                    sbFilaPlano.Append("INTERCON_CUENTA_NIVEL3" + sSep);
                    sbFilaPlano.Append("INTERCON_CUENTA_NIVEL4" + sSep);
                    sbFilaPlano.Append("INTERCON_CUENTA_NIVEL5" + sSep);
                    sbFilaPlano.Append("INTERCON_CUENTA_NATU" + sSep);
                    sbFilaPlano.Append("INTERCON_VALOR_ORIGEN" + sSep);
                    sbFilaPlano.Append("INTERCON_VALOR" + sSep);
                    sbFilaPlano.Append("INTERCON_CENCOS" + sSep);
                    sbFilaPlano.Append("INTERCON_CC1" + sSep);
                    sbFilaPlano.Append("INTERCON_CC2" + sSep);
                    sbFilaPlano.Append("INTERCON_CC3" + sSep);
                    sbFilaPlano.Append("INTERCON_CC4" + sSep);
                    sbFilaPlano.Append("INTERCON_EN5" + sSep);
                    sbFilaPlano.Append("INTERCON_EN6" + sSep);
                    sbFilaPlano.Append("INTERCON_SOCIEDAD" + sSep);
                    sbFilaPlano.Append("INTERCON_LOCALIDAD" + sSep);
                    sbFilaPlano.Append("INTERCON_DOCU1" + sSep);
                    sbFilaPlano.Append("INTERCON_DOCU2" + sSep);
                    sbFilaPlano.Append("INTERCON_OTROS1" + sSep);
                    sbFilaPlano.Append("INTERCON_OTROS2" + sSep);
                    sbFilaPlano.Append("INTERCON_OTROS3" + sSep);
                    sbFilaPlano.Append("INTERCON_OTROS4" + sSep);
                    sbFilaPlano.Append("INTERCON_OTROS5" + sSep);
                    sbFilaPlano.Append("COD_TIPCOMP" + sSep);
                    sbFilaPlano.Append("FORM_LIQ" + sSep);
                    sbFilaPlano.Append("INTERCON_CC_CONSEC" + sSep);
                    sbFilaPlano.Append("INTERCON_CONSEC_COMP");

                    // The helper returns a StringBuilder, and the reference is replaced with it.
                    // Later appends and Clear therefore act on the returned instance.
                    if (bCterEspeciales)
                        sbFilaPlano = prcHerramientas.ReemplazarCaracteresEspeciales(sbFilaPlano);

                    // The return value replaces iLinArchivo, so the next write continues the line
                    // count.
                    iLinArchivo = prcHerramientas.EscribirLinea(sbFilaPlano, true, false, iLinArchivo); //Segundo Parametro Saltar Linea, Tercero Ultima Linea
                    #endregion

                    using (IDbCommand cmdTransaccion = Motor.CrearCommand())
                    {
                        // The inner union has four branches. The first two post l.ctadebito as
                        // 'DEB' and l.ctacredito as 'CRE'. The last two post the account that
                        // aliasconceptointerfaz_frh returns at position 8 with type 'X', and keep
                        // only rows where that value is not null. Every branch takes the first six
                        // characters of codnomina as yyyymm, plus day 01, to get the year a, the
                        // month number b, the half c ('1' for months 1 to 6, so month 03 gives '1'
                        // and month 07 gives '2'), today's date d, and the first day e and last
                        // day f of that month. The outer query sums valor twice, to fill
                        // VALOR_ORIGEN and VALOR. It regroups by all other columns, so equal
                        // entries coming from different branches merge into one line.
                        cmdTransaccion.CommandText = "select a,b,c,d,e,f,g,h,sum(valor),sum(valor),i,j,k,l,m " +
"from( " +
"select  to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'yyyy') a, " +
" to_number(to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm')) b, " +
" case when to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') < 7            and to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') >= 1 then '1' else '2' end c, " +
" to_char(sysdate,'dd-mm-yyyy') d, " +
" to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'dd-mm-yyyy') e, " +
" to_char(last_day(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd')),'dd-mm-yyyy') f, " +
" l.ctadebito g, " +
" 'DEB' h, " +
" sum(l.valor) valor, " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),6),'S',l.codcentrocosto,null) i, " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)) j, " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),5),'S',nvl(t.nit,0),null) k, " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),7) l, " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),3) m " +
"from liquidacion_tcl l, terceros_tcl t " +
"where l.codnomina=" + Motor.CrearParam(cmdTransaccion, "Liquidacion") + " " +
" and l.ctadebito is not null " +
" and t.codtercero(+)=l.codtercero " +
" and exists( " +
"select 'X' from esquemagrupodet_tcl e, grupoprocedenciadet_tcl p " +
"where e.codesquema=l.codesquema " +
" and p.codprocedencia=l.codprocedencia " +
" and e.codesquemagrupo=" + Motor.CrearParam(cmdTransaccion, "Esquemas") + " " +
" and p.codgrupoprocedencia=" + Motor.CrearParam(cmdTransaccion, "Procedencias") + ") " +
"group by l.codnomina,l.ctadebito, " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),6),'S',l.codcentrocosto,null), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),5),'S',nvl(t.nit,0),null), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),7), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D',l.tipoconcepto,decode(l.codesquema,1,'1','2'),3) " +
"union all " +
"select to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'yyyy'), " +
" to_number(to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm')), " +
" case when to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') < 7            and to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') >= 1 then '1' else '2' end, " +
" to_char(sysdate,'dd-mm-yyyy'), " +
" to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'dd-mm-yyyy'), " +
" to_char(last_day(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd')),'dd-mm-yyyy'), " +
" l.ctacredito, " +
" 'CRE', " +
" sum(l.valor), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),6),'S',l.codcentrocosto,null), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),5),'S',nvl(t.nit,0),null), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),7), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),3) " +
"from liquidacion_tcl l, terceros_tcl t " +
"where l.codnomina=" + Motor.NombreParam("Liquidacion")+" " +
" and l.ctacredito is not null " +
" and t.codtercero(+)=l.codtercero " +
" and exists( " +
"select 'X' from esquemagrupodet_tcl e, grupoprocedenciadet_tcl p " +
"where e.codesquema=l.codesquema " +
" and p.codprocedencia=l.codprocedencia " +
" and e.codesquemagrupo=" + Motor.NombreParam("Esquemas") + " " +
" and p.codgrupoprocedencia=" + Motor.NombreParam("Procedencias") + ") " +
"group by l.codnomina,l.ctacredito, " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),6),'S',l.codcentrocosto,null), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),5),'S',nvl(t.nit,0),null), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),7), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C',l.tipoconcepto,decode(l.codesquema,1,1,2),3) " +
"union all " +
"select to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'yyyy'), " +
" to_number(to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm')), " +
" case when to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') < 7            and to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') >= 1 then '1' else '2' end, " +
" to_char(sysdate,'dd-mm-yyyy'), " +
" to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'dd-mm-yyyy'), " +
" to_char(last_day(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd')),'dd-mm-yyyy'), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,1,2),8), " +
" 'DEB', " +
" sum(l.valor), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),6),'S',l.codcentrocosto,null), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),5),'S',nvl(t.nit,0),null), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),7), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),3) " +
"from liquidacion_tcl l, terceros_tcl t " +
"where l.codnomina=" + Motor.NombreParam("Liquidacion")+" " +
" and l.ctadebito is not null " +
" and aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,1,2),8) is not null " +
" and t.codtercero(+)=l.codtercero " +
" and exists( " +
"select 'X' from esquemagrupodet_tcl e, grupoprocedenciadet_tcl p " +
"where e.codesquema=l.codesquema " +
" and p.codprocedencia=l.codprocedencia " +
" and e.codesquemagrupo=" + Motor.NombreParam("Esquemas") + " " +
" and p.codgrupoprocedencia=" + Motor.NombreParam("Procedencias") + ") " +
"group by l.codnomina,aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,1,2),8), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),6),'S',l.codcentrocosto,null), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),5),'S',nvl(t.nit,0),null), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),7), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'D','X',decode(l.codesquema,1,'1','2'),3) " +
"union all " +
"select to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'yyyy'), " +
" to_number(to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm')), " +
" case when to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') < 7            and to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'mm') >= 1 then '1' else '2' end, " +
" to_char(sysdate,'dd-mm-yyyy'), " +
" to_char(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd'),'dd-mm-yyyy'), " +
" to_char(last_day(to_date(substr(l.codnomina,1,6)||'01','yyyymmdd')),'dd-mm-yyyy'), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),8), " +
" 'CRE', " +
" sum(l.valor), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),6),'S',l.codcentrocosto,null), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),5),'S',nvl(t.nit,0),null), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),7), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),3) " +
"from liquidacion_tcl l, terceros_tcl t " +
"where l.codnomina=" + Motor.NombreParam("Liquidacion") + " " +
" and l.ctacredito is not null " +
" and aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),8) is not null " +
" and t.codtercero(+)=l.codtercero " +
" and exists( " +
"select 'X' from esquemagrupodet_tcl e, grupoprocedenciadet_tcl p " +
"where e.codesquema=l.codesquema " +
" and p.codprocedencia=l.codprocedencia " +
" and e.codesquemagrupo=" + Motor.NombreParam("Esquemas") + " " +
" and p.codgrupoprocedencia=" + Motor.NombreParam("Procedencias") + ") " +
"group by l.codnomina,aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),8), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),6),'S',l.codcentrocosto,null), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),7),null,null,aliasnumero_frth('CODUNIDADPRESUPUESTO',l.codesquema)), " +
" decode(aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),5),'S',nvl(t.nit,0),null), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),7), " +
" aliasconceptointerfaz_frh('INTCONTABLE',l.codconcepto,'C','X',decode(l.codesquema,1,1,2),3) " +
")" +
"group by a,b,c,d,e,f,g,h,i,j,k,l,m";

                        /*Para Sacar la Agrupacion Final pongo debajo los que puedan ser los mismos elementos que
                         podrían hacer el mismo asiento de Asiento contable*/

                        Motor.ValorParam(cmdTransaccion, "Liquidacion", ResultadoParametro(0));
                        // Values are bound by position in the XML. Param 0 goes to Liquidacion, 1
                        // to Esquemas and 2 to Procedencias, so reordering the Param nodes changes
                        // the filters. The first branch builds its placeholders with CrearParam
                        // and the other branches with NombreParam under the same three names. Only
                        // one value is set per name.
                        Motor.ValorParam(cmdTransaccion, "Esquemas", ResultadoParametro(1));
                        Motor.ValorParam(cmdTransaccion, "Procedencias", ResultadoParametro(2));
                        // The command is bound to the connection opened above before it executes.
                        cmdTransaccion.Connection = cnBD;
                        using (IDataReader drConsulta = cmdTransaccion.ExecuteReader())
                        {
                            // The whole query runs when ExecuteReader is called, so this state is
                            // set only after the query returns.
                            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Detalle (Final)");
                            while (drConsulta.Read())
                            {
                                iFila++;
                                // Reports progress on the first row and then on every 500th row
                                // (500, 1000, …), so the request is not updated on every row.
                                if (iFila == 1 || iFila % 500 == 0)
                                {
                                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso Fila: " + iFila.ToString());
                                }

                                #region Detalle del Plano
                                // Reuses the builder that held the header. Clearing it drops the
                                // previous line before the fields are appended.
                                sbFilaPlano.Clear();

                                // A database null arrives as DBNull, not as a null reference. Its
                                // ToString gives an empty field, so null columns stay blank
                                // between separators.
                                sbFilaPlano.Append(drConsulta.GetValue(0)?.ToString() + sSep);//INTERCON_ANO
                                sbFilaPlano.Append(drConsulta.GetValue(1)?.ToString() + sSep);//INTERCON_MES
                                sbFilaPlano.Append(drConsulta.GetValue(2)?.ToString() + sSep);//INTERCON_PERIODO
                                sbFilaPlano.Append(drConsulta.GetValue(3)?.ToString() + sSep);//INTERCON_FECHA
                                sbFilaPlano.Append(drConsulta.GetValue(4)?.ToString() + sSep);//INTERCON_FECHA_DESDE
                                sbFilaPlano.Append(drConsulta.GetValue(5)?.ToString() + sSep);//INTERCON_FECHA_HASTA
                                sbFilaPlano.Append(drConsulta.GetValue(6)?.ToString() + sSep);//INTERCON_CUENTA_NIVEL1
                                // Three pipes plus the separator make four empty fields, NIVEL2
                                // through NIVEL5.
                                sbFilaPlano.Append("|||" + sSep);//INTERCON_CUENTA_NIVEL2 a 5
                                // Column 7 is the 'DEB' or 'CRE' literal from the branch that
                                // produced the row.
                                sbFilaPlano.Append(drConsulta.GetValue(7)?.ToString() + sSep);//INTERCON_CUENTA_NATU
                                // Columns 8 and 9 are the same sum, so the origin value and the
                                // value are always equal.
                                sbFilaPlano.Append(drConsulta.GetValue(8)?.ToString() + sSep);//INTERCON_VALOR_ORIGEN
                                sbFilaPlano.Append(drConsulta.GetValue(9)?.ToString() + sSep);//INTERCON_VALOR
                                // Column 10 holds the cost centre only when position 6 of the
                                // concept alias is 'S'. Otherwise it is null and the field is
                                // empty.
                                sbFilaPlano.Append(drConsulta.GetValue(10)?.ToString() + sSep);//INTERCON_CENCOS
                                // Fills ten fields: CC1 gets the constant 1, and the nine fields
                                // from CC2 through DOCU2 are left empty.
                                sbFilaPlano.Append("1|||||||||" + sSep); //INTERCON_CC1 a INTERCON_DOCU2
                                // Column 11 is the budget unit code, present only when alias
                                // position 7 is not null. Column 12 is the third party's nit when
                                // alias position 5 is 'S', or 0 when the outer join finds no nit.
                                sbFilaPlano.Append(drConsulta.GetValue(11)?.ToString() + sSep); //INTERCON_OTROS1
                                sbFilaPlano.Append(drConsulta.GetValue(12)?.ToString() + sSep); //INTERCON_OTROS2
                                // One pipe plus the separator leave OTROS3 and OTROS4 empty.
                                sbFilaPlano.Append("|" + sSep);//INTERCON_OTROS3 e INTERCON_OTROS4
                                // Column 13 is the raw value at alias position 7, and column 14 is
                                // the value at alias position 3.
                                sbFilaPlano.Append(drConsulta.GetValue(13)?.ToString() + sSep); //INTERCON_OTROS5
                                sbFilaPlano.Append(drConsulta.GetValue(14)?.ToString() + sSep); //COD_TIPCOMP
                                // After COD_TIPCOMP's separator this writes FORM_LIQ empty,
                                // INTERCON_CC_CONSEC as 0 and INTERCON_CONSEC_COMP empty. That
                                // matches the header's 34 fields.
                                sbFilaPlano.Append("|0|"); //FORM_LIQ a INTERCON_CONSEC_COMP

                                if (bCterEspeciales)
                                    sbFilaPlano = prcHerramientas.ReemplazarCaracteresEspeciales(sbFilaPlano);
                                // Runs with the reader on the current row and before the line is
                                // written, so it sees the same row as the line.
                                prcHerramientas.GenerarNodoGuia(drConsulta);
                                iLinArchivo = prcHerramientas.EscribirLinea(sbFilaPlano, true, false, iLinArchivo);
                                #endregion
                            }/*fin for registros*/
                        }/*fin using result*/
                    }/*fin using command*/
                    // After the reader and command are disposed, the file is closed, inserted as
                    // "TXT", and only then is the request marked Terminado. A failure at any of
                    // these steps leaves the request in Error, not Terminado.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Terminar Generacion de Archivo");
                    prcHerramientas.TerminarGeneracionArchivo();
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Insertar Archivo");
                    prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                }/*fin using connection*/
            }
            catch (Exception e)
            {
                // The exception is passed to UtilHG.EventoCatch first, then its full text is
                // stored as the request's Error message.
                UtilHG.EventoCatch(e);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, e.ToString());
            }
            finally
            {
                // The null check covers the case where CrearConnection threw before the field was
                // set.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Must be called before Ejecutar: it supplies the XML, the request code and the two flags.
        /// It also replaces bdPeticion with a new instance and sets the request to Proceso with the
        /// same "Iniciando..." message that Ejecutar sends again.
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
        /// Returns the value of the iIndex-th Param under PeticionReporte/Params. The value is a
        /// DateTime when TipoDato is "F" and the raw text otherwise. The XML is parsed again on
        /// each call.
        /// </summary>
        object ResultadoParametro(int iIndex)
        {
            decimal dCodParametro;
            object sValParam;
            string sTipoDato;
            #region lecura del XML
            XmlDocument doc = new XmlDocument();
            // No resolver is set, so external DTDs or entities are not fetched while the XML
            // loads.
            doc.XmlResolver = null;
            doc.LoadXml(sParamXML);

            // XmlNodeList indexers return null when no node exists, so a missing PeticionReporte,
            // Params or Param node ends in a NullReferenceException that Ejecutar's catch records.
            XmlNode Node = doc.GetElementsByTagName("PeticionReporte")[0];

            XmlNode nodeParam = Node.SelectSingleNode("Params").SelectNodes("Param")[iIndex];
            // Cod must be numeric text, because decimal.Parse throws a FormatException otherwise,
            // even though only Valor is returned.
            dCodParametro = decimal.Parse(nodeParam.SelectSingleNode("Cod").InnerText);
            sTipoDato = nodeParam.SelectSingleNode("TipoDato").InnerText.ToString();
            // For dates, Valor must match "yyyy/MM/dd" exactly. With a null provider, the "/" in
            // the format stands for the current culture's date separator.
            if (sTipoDato == "F")//es def DataType.Date es para fecha
                sValParam = DateTime.ParseExact(nodeParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                sValParam = nodeParam.SelectSingleNode("Valor").InnerText.ToString();
            #endregion
            // The returned object is passed directly to Motor.ValorParam for binding.
            return sValParam;
        }
    }
}
