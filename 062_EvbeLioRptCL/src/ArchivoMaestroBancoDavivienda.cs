/*
 * Writes a fixed-width bank file in one of two layouts, chosen by request parameter 5. With 1, it
 * writes an RC header per company row from the company's own account, then TR lines of each
 * employee's net pay per account. With 2, it writes an RC header per scheme group, then TR lines
 * of amounts summed per third party. Headers carry pipe placeholders, and after the detail loop
 * SobreEscribir fills them with the truncated total and record count gathered while reading.
 * Inicializar must run first to store the request XML read by ResultadoParametro, and progress,
 * completion and any exception are recorded as the request's state.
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
    public class ArchivoMaestroBancoDavivienda : BaseBD, IArchivosPLanos
    {
        /// <summary>
        /// prcHerramientas owns the output file being built, cnBD is assigned by Ejecutar's using
        /// block and checked again in its finally, and bdPeticion records the request's state.
        /// </summary>
        HerramientasReportes prcHerramientas; IDbConnection cnBD; PeticionBD bdPeticion;
        UtilHG Funcion;
        /// <summary>
        /// Request XML stored by Inicializar and parsed again by each ResultadoParametro call. It
        /// must be loaded before Ejecutar runs, because the first parameter read needs it.
        /// </summary>
        private string sParamXML = "";
        private long CodPeticion;
        /// <summary>
        /// When true, every RC and TR line goes through ReemplazarCaracteresEspeciales before it is
        /// written.
        /// </summary>
        private bool bCterEspeciales;
        /// <summary>
        /// Passed unchanged to inicializarGeneracionArchivo and to InsertarArchivoPlano.
        /// </summary>
        private bool bArchivoBase;

        public ArchivoMaestroBancoDavivienda(Motor MotorBD)
            : base(MotorBD)
        {
            prcHerramientas = new HerramientasReportes(Motor);
            bdPeticion = new PeticionBD(Motor);
            Funcion = new UtilHG();
        }

        /// <summary>
        /// The argument is ignored; this overload only forwards to Ejecutar().
        /// </summary>
        public void Ejecutar(object o)
        {
            Ejecutar();
        }

        public void Ejecutar()
        {
            String Area = "ArchivoMaestroBancoDavivienda";
            String sDriver = "ArchivoMaestroBancoDavivienda";

            // ValorTotal holds the truncated amount of the current detail row. TotalOperacion and
            // Registro accumulate it for layout 1, and TotalTerceros and Registro2 do so for
            // layout 2, so each layout patches its header with its own sums.
            Decimal ValorTotal = 0;
            StringBuilder Linea = new StringBuilder();
            // Consecutivo is handed to each header EscribirLinea call and replaced by what that
            // call returns, so the value carries from one RC line to the next. Detail lines use
            // the shorter overload and leave it untouched.
            Int64 Consecutivo = 0;
            Decimal TotalEmpresa = 0;
            Decimal TotalTerceros = 0;
            Decimal TotalOperacion = 0;
            Int32 Registro = 0;
            Int32 Registro2 = 0;
            Int32 iTipoArchivo = 0;

            try
            {
                using (cnBD = Motor.CrearConnection())
                {
                    cnBD.Open();
                    prcHerramientas.inicializarGeneracionArchivo(Area, sDriver, bArchivoBase);

                    // Parameter 5 is turned into text and read with int.Parse, so non-integer text
                    // throws into the catch. Only the values 1 and 2 select a layout; with any
                    // other value no lines are written.
                    iTipoArchivo = int.Parse(ResultadoParametro(5).ToString());
                    // The state is set after the connection opens and the parameter is read, so a
                    // failure in either is recorded directly as Error.
                    bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "En Proceso");

                    if (iTipoArchivo == 1)//Nomina
                    {
                        #region Empresa
                        using (IDbCommand cmdConsulta = Motor.CrearCommand())
                        {
                            // The company query has no WHERE, so one RC line is written for every
                            // Empresa_TPP row. Column 0 is NIT and check digit concatenated in
                            // SQL. Columns 1 and 2 are the account number and its mapped type from
                            // cuentaempresa_frcl, and column 3 is the bank's CODSUPERBANCARIA, all
                            // for the bank read from configuration 6121.
                            cmdConsulta.CommandText = "Select nitempresa " + Motor.Sql.Concat() + " digitoverificacion,"
                                                            + Motor.Sql.Owner() + " cuentaempresa_frcl(codempresa," + Motor.Sql.Owner() + "CONFIGURACION_FRH(6121),1),"
                                                            + Motor.Sql.Owner() + " aliasnumero_frth('DAVIVIENDATIPOCUENTA'," + Motor.Sql.Owner() + " cuentaempresa_frcl(codempresa," + Motor.Sql.Owner() + "CONFIGURACION_FRH(6121),2)), "
                                                            + " (select codsuperbancaria from banco_th where codbanco=" + Motor.Sql.Owner() + "configuracion_frh(6121)) codbanco"
                                                            + " From Empresa_TPP Emp";

                            cmdConsulta.Connection = cnBD;
                            using (IDataReader dr = cmdConsulta.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    Linea.Clear();
                                    //PreImpreso
                                    Linea.Append("RC");
                                    // The joined NIT is zero-padded to 16, followed by the fixed
                                    // NOMINOMI, the account zero-padded to 16, the account type
                                    // space-padded to 2 and the bank code zero-padded to 6.
                                    Linea.Append(Funcion.LPad(dr.GetValue(0).ToString(), 16, '0'));
                                    Linea.Append("NOMINOMI");
                                    Linea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 16, '0'));
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 2, ' '));
                                    Linea.Append(Funcion.LPad(dr.GetValue(3).ToString(), 6, '0'));
                                    Linea.Append(Funcion.LPad("|", 16, '|') + "00");  //Turn Around 1 y 2
                                    Linea.Append(Funcion.LPad("|", 6, '|')); //Tipo y clase
                                    // Parameter 4 is turned back into text and parsed in the
                                    // current culture, so it works whether it came as a DateTime
                                    // or as a date string. The time of day comes from the clock.
                                    Linea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));
                                    Linea.Append(DateTime.Now.ToString("HHmmss"));
                                    Linea.Append("000099990000000000000000");
                                    Linea.Append("01");
                                    Linea.Append(Funcion.LPad("0", 56, '0'));
                                    if (bCterEspeciales)
                                        Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    // The returned value becomes the Consecutivo for the next
                                    // header line.
                                    Consecutivo = prcHerramientas.EscribirLinea(Linea, true, true, Consecutivo);
                                }
                            }
                        }
                        #endregion
                        #region Detalle
                        using (IDbCommand cmdConsulta2 = Motor.CrearCommand())
                        {
                            // One row per document, account, account type and bank for the payroll
                            // run in parameter 0, summing income minus deductions from
                            // sumaingresosegresos_vicl. A row counts only if its scheme is in
                            // scheme group parameter 1 and its origin is in origin group parameter
                            // 2, both through the EXISTS, its bank is in bank group parameter 3,
                            // and its cost center starts with parameter 8.
                            cmdConsulta2.CommandText = "Select numdocumento, numcuenta," + Motor.Sql.Owner() + " aliasnumero_frth('DAVIVIENDATIPOCUENTA',tipocuenta) as tipocuenta, lb.codbanco, sum(sumaingresos-sumaegresos),"
                                                        + Motor.Sql.Owner() + " aliasnumero_frth('DAVIVIENDATIPODOC',codtipodocumento), B.CODSUPERBANCARIA"
                                                        + " from empleado_tpp e, liquidacionbase_tcl lb inner join BANCO_TH B ON B.CODBANCO=LB.CODBANCO , vinculacion_tpp v, vinculaciondet_tpp vd, sumaingresosegresos_vicl s, bancogrupodet_tcl bg"
                                                        + " where s.codnomina = lb.codnomina and s.numvinculacion = lb.numvinculacion and v.numvinculacion=lb.numvinculacion and vd.numvinculacion=lb.numvinculacion and vd.vinculaciondet=lb.vinculaciondet and e.codempleado = v.codempleado and bg.codbanco=lb.codbanco and exists( select 'x' from esquemagrupodet_tcl e,grupoprocedenciadet_tcl p where e.codesquema=vd.codesquema and e.codesquemagrupo="
                                                        + Motor.CrearParam(cmdConsulta2, "Esquemas") + " and p.codprocedencia=s.codprocedencia and p.codgrupoprocedencia="
                                                        + Motor.CrearParam(cmdConsulta2, "Procedencias") + " ) and lb.codnomina="
                                                        + Motor.CrearParam(cmdConsulta2, "Liquidacion") + " and bg.codbancogrupo="
                                                        + Motor.CrearParam(cmdConsulta2, "BancoGrupo") + " And vd.CodCentroCosto like CONCAT("
                                                        + Motor.CrearParam(cmdConsulta2, "CentroCosto") + ",'%') group by numdocumento, numcuenta," + Motor.Sql.Owner() + " aliasnumero_frth('DAVIVIENDATIPOCUENTA',tipocuenta), lb.codbanco, B.CODSUPERBANCARIA," + Motor.Sql.Owner() + " aliasnumero_frth('DAVIVIENDATIPODOC',codtipodocumento)";
                            Motor.ValorParam(cmdConsulta2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmdConsulta2, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmdConsulta2, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cmdConsulta2, "BancoGrupo", ResultadoParametro(3));
                            Motor.ValorParam(cmdConsulta2, "CentroCosto", ResultadoParametro(8));
                            cmdConsulta2.Connection = cnBD;
                            // CommandTimeout is in seconds, so this grouped query may run up to
                            // 1000 seconds before the provider stops it.
                            cmdConsulta2.CommandTimeout = 1000;
                            using (IDataReader dr = cmdConsulta2.ExecuteReader())
                            {
                                // Both configuration values are read once, before the loop, and
                                // written unchanged on every TR line, padded to 3 and 13
                                // characters.
                                String wCuentasDavivienda = Motor.LeerConfiguracion(6107, "");
                                String wCodigoOperacion = Motor.LeerConfiguracion(6106, "");

                                while (dr.Read())
                                {
                                    // Each amount is truncated before it is added, so the header
                                    // total matches the sum of the detail lines. For example,
                                    // 100.60 and 200.60 give lines of 100 and 200 and a header
                                    // total of 300.
                                    // Decimal.Parse reads the value's string form in the current
                                    // culture.
                                    ValorTotal = Decimal.Truncate(Decimal.Parse(dr.GetValue(4).ToString()));
                                    TotalOperacion = TotalOperacion + ValorTotal;
                                    // Registro counts TR lines for the header's record-count
                                    // field.
                                    Registro++;

                                    Linea.Clear();
                                    //PreImpreso
                                    Linea.Append("TR");
                                    // The document number is zero-padded to 16, followed by the
                                    // two configuration values, the account zero-padded to 16, the
                                    // mapped account type space-padded to 2 and CODSUPERBANCARIA
                                    // from column 6 zero-padded to 6.
                                    Linea.Append(Funcion.LPad(dr.GetValue(0).ToString(), 16, '0'));
                                    Linea.Append(Funcion.LPad(wCuentasDavivienda, 3, '0'));
                                    Linea.Append(Funcion.LPad(wCodigoOperacion, 13, '0'));
                                    Linea.Append(Funcion.LPad(dr.GetValue(1).ToString(), 16, '0'));
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 2, ' '));
                                    Linea.Append(Funcion.LPad(dr.GetValue(6).ToString(), 6, '0'));
                                    // The amount in whole units is zero-padded to 16, followed by
                                    // 00 for cents, so 1500 becomes 000000000000150000 across the
                                    // 18 characters.
                                    Linea.Append(Funcion.LPad(ValorTotal.ToString(), 16, '0') + "00");
                                    Linea.Append("000000");
                                    // Column 5, the document type mapped through
                                    // DAVIVIENDATIPODOC, passes through Funcion.Nvl with "0"
                                    // before it is zero-padded to 2.
                                    Linea.Append(Funcion.LPad((Funcion.Nvl(dr,5,"0")).ToString(),2, '0'));
                                    Linea.Append("19999" + Funcion.LPad("0", 81, '0'));
                                    if (bCterEspeciales)
                                        Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(Linea, true);
                                }
                            }
                        }
                        #endregion
                        // The totals are known only after the detail loop, so the header is
                        // patched afterwards. Widths 16 and 6 match the two pipe placeholders
                        // written in the header. The total is already in whole units, since each
                        // amount was truncated before it was added, so 1234567 is written as
                        // 0000000001234567 and the header keeps its literal "00".
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(Math.Truncate(TotalOperacion).ToString(), 16, '0'));
                        // Registro is the number of TR lines written, so with 42 employees the
                        // count field becomes 000042.
                        prcHerramientas.SobreEscribir(2, Funcion.LPad(Registro.ToString(), 6, '0'));

                        // The file is finished before InsertarArchivoPlano stores it with type
                        // TXT, and Terminado is set last.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }

                    // This layout is tested separately from layout 1, but one value of parameter 5
                    // can match only one of the two tests.
                    if (iTipoArchivo == 2)//Prestaciones
                    {

                        #region Empresa
                        using (IDbCommand cmdConsulta = Motor.CrearCommand())
                        {
                            // One row per NIT, check digit and scheme group for the run in
                            // parameter 0. Rows are limited to third parties between parameters 6
                            // and 7 that are flagged esotro S and are neither juzgado nor fondo,
                            // whose scheme is in group parameter 1 and whose origin is in group
                            // parameter 2, with the company code fixed at 1. Columns 2 and 3 are
                            // the paying account looked up by scheme group and that account's
                            // mapped type.
                            cmdConsulta.CommandText = " SELECT "
                                                        + " e.nitempresa, "
                                                        + " e.digitoverificacion, "
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('PAGTERCUENTA', eS.CodEsquemaGrupo), "
                                                        + Motor.Sql.Owner() + "AliasNumero_FRTH('PAGTIPOCUENTA',"
                                                        + Motor.Sql.Owner() + " AliasNumero_FRTH('PAGTERCUENTA', eS.CodEsquemaGrupo))"
                                                        + " FROM "
                                                        + " liquidacion_tcl l, "
                                                        + " terceros_tcl t, "
                                                        + " empresa_tpp e, "
                                                        + " EsquemaGrupoDet_TCL ES "
                                                        + " WHERE l.codnomina = " + Motor.CrearParam(cmdConsulta, "Liquidacion")
                                                        + " AND t.codtercero = l.codtercero "
                                                        + " AND t.codtercero BETWEEN  "
                                                        + Motor.CrearParam(cmdConsulta, "TerceroIni")
                                                        + " AND "
                                                        + Motor.CrearParam(cmdConsulta, "TerceroFin")
                                                        + " AND t.esotro = 'S' "
                                                        + " AND t.esjuzgado NOT IN ('S')  "
                                                        + " AND t.esfondo NOT IN ('S') "
                                                        + " AND eS.CodEsquemaGrupo =  "
                                                        + Motor.CrearParam(cmdConsulta, "Esquemas")
                                                        + " AND eS.CodEsquema = l.CodEsquema "
                                                        + " AND EXISTS ( "
                                                        + "  SELECT 'X' FROM GrupoProcedenciaDet_TCL p "
                                                        + "  WHERE p.CodProcedencia = l.codprocedencia "
                                                        + "  AND p.CodGrupoProcedencia = "
                                                        + Motor.CrearParam(cmdConsulta, "Procedencias")
                                                        + " ) "
                                                        + " AND e.codempresa = 1 "
                                                        + " GROUP BY "
                                                        + " e.nitempresa, "
                                                        + " e.digitoverificacion, "
                                                        + " eS.CodEsquemaGrupo";
                            // Parameters 6 and 7 bound the third-party range in both queries of
                            // this layout, so the header and detail lines cover the same third
                            // parties.
                            Motor.ValorParam(cmdConsulta, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmdConsulta, "TerceroIni", ResultadoParametro(6));
                            Motor.ValorParam(cmdConsulta, "TerceroFin", ResultadoParametro(7));
                            Motor.ValorParam(cmdConsulta, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmdConsulta, "Procedencias", ResultadoParametro(2));
                            cmdConsulta.Connection = cnBD;

                            using (IDataReader dr = cmdConsulta.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Remove(0, Length) empties the builder, just as Clear does in
                                    // layout 1.
                                    Linea.Remove(0, Linea.Length);
                                    //PreImpreso
                                    Linea.Append("RC");
                                    // The NIT is trimmed before its check digit is appended, so
                                    // spaces stored with the NIT do not end up inside the
                                    // 16-character field.
                                    Linea.Append(Funcion.LPad(dr.GetValue(0).ToString().Trim() + dr.GetValue(1).ToString(), 16, '0'));
                                    Linea.Append("PROV");
                                    Linea.Append("PROV");
                                    Linea.Append(Funcion.LPad(dr.GetValue(2).ToString(), 16, '0'));
                                    Linea.Append(Funcion.Decode(dr.GetValue(3).ToString(), "C", "CC", "A", "CA", "CA"));
                                    Linea.Append("000051");
                                    Linea.Append(Funcion.LPad("|", 16, '|') + "00");  //Turn Around 1 y 2
                                    Linea.Append(Funcion.LPad("|", 6, '|')); //Tipo y clase
                                    // The date comes from parameter 4 as in layout 1, but here the
                                    // time field is also taken from parameter 4 rather than from
                                    // the clock.
                                    Linea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("yyyyMMdd"));
                                    Linea.Append(DateTime.Parse(ResultadoParametro(4).ToString()).ToString("hhmmss"));
                                    Linea.Append(Funcion.LPad("0", 4, '0'));
                                    Linea.Append("9999");
                                    Linea.Append(Funcion.LPad("0", 8, '0'));
                                    Linea.Append(Funcion.LPad("0", 6, '0'));
                                    Linea.Append(Funcion.LPad("0", 2, '0'));
                                    Linea.Append("01");
                                    Linea.Append(Funcion.LPad("0", 12, '0'));
                                    Linea.Append(Funcion.LPad("0", 4, '0'));
                                    Linea.Append(Funcion.LPad("0", 40, '0'));
                                    if (bCterEspeciales)
                                        Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    // As in layout 1, each RC line passes Consecutivo in and keeps
                                    // the value returned for the next header.
                                    Consecutivo = prcHerramientas.EscribirLinea(Linea, true, true, Consecutivo);
                                }
                            }
                        }
                        #endregion
                        #region Detalle
                        using (IDbCommand cmdConsulta2 = Motor.CrearCommand())
                        {
                            // One row per third party and account, summing liquidacion_tcl.valor
                            // for the run. It uses the same third-party range, flag and group
                            // filters as the header query, restricted to bank group parameter 3
                            // and cost-center prefix parameter 8, and is ordered by third-party
                            // name. Configuration 1146 is spliced into the text rather than bound,
                            // so it must hold codes that form a valid list inside NOT IN (...).
                            cmdConsulta2.CommandText = " SELECT "
                                                     + " t.nit, "
                                                     + " t.dv, "
                                                     + " t.codtercero, "
                                                     + " t.tercero, "
                                                     + " t.numcuenta, "
                                                     + Motor.Sql.Owner() + "  AliasNumero_FRTH('BANDAVTIPOCUENTA',t.cuentatipo) AS cuentatipo, "
                                                     + " t.codbanco, "
                                                     + " SUM(l.valor) AS valor "
                                                     + " FROM liquidacion_tcl l, "
                                                     + " terceros_tcl t, "
                                                     + " bancogrupodet_tcl bg, "
                                                     + " vinculaciondet_tpp vd"
                                                     + " WHERE l.codnomina = " + Motor.CrearParam(cmdConsulta2, "Liquidacion")
                                                     + " and vd.numvinculacion = l.numvinculacion and vd.vinculaciondet = l.vinculaciondet"
                                                     + " AND t.codtercero BETWEEN "
                                                     + Motor.CrearParam(cmdConsulta2, "TerceroIni")
                                                     + " AND "
                                                     + Motor.CrearParam(cmdConsulta2, "TerceroFin")
                                                     + " AND t.codtercero = l.codtercero "
                                                     + " AND t.esotro = 'S' "
                                                     + " AND t.esjuzgado NOT IN ('S') "
                                                     + " AND t.esfondo NOT IN ('S') "
                                                     + " AND EXISTS (   SELECT 'X' FROM EsquemaGrupoDet_TCL e,GrupoProcedenciaDet_TCL p "
                                                     + "  WHERE "
                                                     + "  e.CodEsquema = l.CodEsquema "
                                                     + "  AND p.CodProcedencia = l.CodProcedencia "
                                                     + "  AND e.CodEsquemaGrupo = "
                                                     + Motor.CrearParam(cmdConsulta2, "Esquemas")
                                                     + "  AND p.CodGrupoProcedencia = "
                                                     + Motor.CrearParam(cmdConsulta2, "Procedencias")
                                                     + " ) "
                                                     + " AND bg.codbanco = t.codbanco "
                                                     + " AND bg.codbancogrupo = " + Motor.CrearParam(cmdConsulta2, "BancoGrupo")
                                                     + " AND t.codtercero not in (" + Motor.LeerConfiguracion(1146, "") + ")"
                                                     + " And vd.CodCentroCosto like CONCAT(" + Motor.CrearParam(cmdConsulta2, "CentroCosto") + ",'%')"
                                                     + " GROUP BY "
                                                     + " t.nit, "
                                                     + " t.dv, "
                                                     + " t.codtercero, "
                                                     + " t.tercero, "
                                                     + " t.numcuenta, "
                                                     + " t.cuentatipo, "
                                                     + " t.codbanco "
                                                     + " ORDER BY t.tercero ";
                            Motor.ValorParam(cmdConsulta2, "Liquidacion", ResultadoParametro(0));
                            Motor.ValorParam(cmdConsulta2, "TerceroIni", ResultadoParametro(6));
                            Motor.ValorParam(cmdConsulta2, "TerceroFin", ResultadoParametro(7));
                            Motor.ValorParam(cmdConsulta2, "Esquemas", ResultadoParametro(1));
                            Motor.ValorParam(cmdConsulta2, "Procedencias", ResultadoParametro(2));
                            Motor.ValorParam(cmdConsulta2, "BancoGrupo", ResultadoParametro(3));
                            Motor.ValorParam(cmdConsulta2, "CentroCosto", ResultadoParametro(8));
                            cmdConsulta2.Connection = cnBD;

                            using (IDataReader dr = cmdConsulta2.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // Each amount is truncated before it is added, as on its
                                    // detail line, so the header total matches their sum.
                                    ValorTotal = Decimal.Truncate(Decimal.Parse(dr.GetValue(7).ToString()));
                                    TotalTerceros = TotalTerceros + ValorTotal;
                                    // Registro2 counts these TR lines; layout 1's Registro stays
                                    // at zero on this path.
                                    Registro2++;

                                    Linea.Remove(0, Linea.Length);
                                    //PreImpreso
                                    Linea.Append("TR");
                                    // The trimmed NIT plus check digit is padded to 16, followed
                                    // by a zero-filled 16-character field, the third party's
                                    // account padded to 16, the mapped account type right-padded
                                    // with zeros to 2, and t.codbanco itself padded to 6 rather
                                    // than a CODSUPERBANCARIA.
                                    Linea.Append(Funcion.LPad(dr.GetValue(0).ToString().Trim() + dr.GetValue(1).ToString(), 16, '0'));
                                    Linea.Append(Funcion.LPad("0", 16, '0'));
                                    Linea.Append(Funcion.LPad(dr.GetValue(4).ToString(), 16, '0'));
                                    Linea.Append(Funcion.RPad(dr.GetValue(5).ToString(), 2, '0'));
                                    Linea.Append(Funcion.LPad(dr.GetValue(6).ToString(), 6, '0'));
                                    // The amount is in whole units, zero-padded to 16 and followed
                                    // by 00, as in layout 1.
                                    Linea.Append(Funcion.LPad(ValorTotal.ToString(), 16, '0') + "00");
                                    Linea.Append(Funcion.LPad("0", 6, '0'));
                                    Linea.Append("01");
                                    Linea.Append("1");
                                    Linea.Append("9999");
                                    Linea.Append(Funcion.LPad("0", 40, '0'));
                                    Linea.Append(Funcion.LPad("0", 18, '0'));
                                    Linea.Append(Funcion.LPad("0", 8, '0'));
                                    Linea.Append(Funcion.LPad("0", 4, '0'));
                                    Linea.Append(Funcion.LPad("0", 4, '0'));
                                    Linea.Append(Funcion.LPad("0", 7, '0'));
                                    if (bCterEspeciales)
                                        Linea = prcHerramientas.ReemplazarCaracteresEspeciales(Linea);
                                    prcHerramientas.GenerarNodoGuia(dr);
                                    prcHerramientas.EscribirLinea(Linea, true);
                                }
                            }
                        }
                        #endregion
                        // This layout patches the same two placeholders with TotalTerceros and
                        // Registro2, which span every TR line written after all the RC headers
                        // above.
                        prcHerramientas.SobreEscribir(1, Funcion.LPad(Math.Truncate(TotalTerceros).ToString(), 16, '0'));
                        prcHerramientas.SobreEscribir(2, Funcion.LPad(Registro2.ToString(), 6, '0'));

                        // The file is finished before it is stored, and Terminado is set only
                        // after InsertarArchivoPlano returns.
                        prcHerramientas.TerminarGeneracionArchivo();
                        prcHerramientas.InsertarArchivoPlano(bArchivoBase, CodPeticion, "TXT");
                        bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Terminado, "Archivo Terminado");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and its full text becomes the request's Error state. It
                // is not rethrown, so the caller sees a normal return.
                UtilHG.EventoCatch(ex);
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, ex.ToString());
            }
            finally
            {
                // cnBD is a field that stays null until the using block assigns it, hence the null
                // check before closing.
                if (cnBD != null && cnBD.State == ConnectionState.Open)
                    cnBD.Close();
            }
        }

        /// <summary>
        /// Stores the request XML, request code and the two flags that Ejecutar reads, then marks
        /// the request as started with a fresh PeticionBD that replaces the constructor's.
        /// </summary>
        public void Inicializar(String ParamXML, long pCodPeticion, bool CterEspeciales, bool ArchivoBase)
        {
            sParamXML = ParamXML;
            CodPeticion = pCodPeticion;
            CterEspeciales = CterEspeciales;
            ArchivoBase = ArchivoBase;
            bCterEspeciales = CterEspeciales;
            bArchivoBase = ArchivoBase;
            bdPeticion = new PeticionBD(Motor);
            bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Proceso, "Iniciando...");
        }

        /// <summary>
        /// Finds the Param at a zero-based position under Params of the first PeticionReporte
        /// element, loading the XML again on each call. TipoDato F yields a DateTime parsed with
        /// yyyy/MM/dd; any other type yields the Valor text as is. A missing node, an out-of-range
        /// position or a Cod that does not parse as a number throws, and Ejecutar's catch then
        /// records the error.
        /// </summary>
        private object ResultadoParametro(int iIndex)
        {
            Decimal Cod;
            XmlDocument doc = new XmlDocument();
            XmlNode Nodo;
            XmlNode NodoParam;
            doc.LoadXml(sParamXML);

            Nodo = doc.GetElementsByTagName("PeticionReporte")[0];
            NodoParam = Nodo.SelectSingleNode("Params").SelectNodes("Param")[iIndex];

            Cod = Decimal.Parse(NodoParam.SelectSingleNode("Cod").InnerText);
            Object Valor;
            String TipoDato;
            TipoDato = NodoParam.SelectSingleNode("TipoDato").InnerText.ToString();
            if (TipoDato == "F")
                Valor = DateTime.ParseExact(NodoParam.SelectSingleNode("Valor").InnerText, "yyyy/MM/dd", null);
            else
                Valor = NodoParam.SelectSingleNode("Valor").InnerText.ToString();
            return Valor;
        }


    }
}
